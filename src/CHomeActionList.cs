/*
 * Holds actions per idol. Each CActionList carries a voice pack and one CClassData per class, and
 * each CClassData lists timed actions plus a default motion with face and hand IDs.
 */
using UnityEngine;

public class CHomeActionList
{
	public class CDefActionData		//Rt笆鳘蛤蔼骇
	{
		public int		MotionID = 0;
		public int		FaceID = 0;
		public int		LeftHandID = 0;
		public int		RightHandID = 0;
	}

	public class CActionData		//nⅳe骇
	{
		public int		ActionID = 0;
		public int		MotionID = 0;
		public int		FaceID = 0;
		public int		LeftHandID = 0;
		public int		RightHandID = 0;
		public float	Time = 0;
		public int		VoiceID = 0;
	}

	public class CClassData			//ㄑΤClass舱瞷戈
	{
		public int								MotCtrlID = 0;
		public float							CollModelScale = 0.0f;
		public int								LipPackID = 0;
		public int								MorphPackID = 0;
		public float							YRotValue = 0.0f;
		public CActionData[]					ActionData = null;
		public CDefActionData					DefActionData = null;
	}

	public class CActionList		//ㄑΤ@SΑ丁逞
	{
		public int			IdolID = 0;
		public int			VoicePackID = 0;
		public CClassData[]	ClassData = null;
	}

	public CActionList[]	HomeActionList;

	/// <summary>
	/// Returns the ClassData of the first list whose IdolID matches, or null if none does;
	/// HomeActionList itself must be non-null.
	/// </summary>
	public CClassData[] GetClassData( int a_mst_character_id )
	{
		CClassData[] ClassData = null;

		foreach( CActionList actionList in HomeActionList )
		{
			if( actionList.IdolID == a_mst_character_id )
			{
				ClassData = actionList.ClassData;
				break;
			}
		}

		// A match whose ClassData was never filled also returns null, so callers cannot tell it
		// from no match.
		return ClassData;
	}
}

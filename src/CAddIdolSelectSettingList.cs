/*
 * Holds per-idol model settings and looks them up by idol ID and a 1-based class ID. Each getter
 * scans add_select_idol_setting_list in order and stops at the first entry whose IdolID matches.
 * It then reads that entry's ClassData at class ID minus one, and returns its own default when no
 * idol matches.
 */
using UnityEngine;

public class CAddIdolSelectSettingList
{
	public class CClassData
	{
		public float Scale;
		public int MotCtrlID;
		public int MorphPackID;
		public float YRotValue;
		public int [] MorphID;
	};

	public class CAddIdolSelectSettingListData
	{
		public int IdolID;
		public CClassData[] ClassData;
	};

	//Morph惠
	public enum eMORPH_TYPE
	{
		eFACE = 0,
		eLEFT_HAND,
		eRIGHT_HAND,
		eMAX
	};

	/// <summary>
	/// Must be assigned before any getter runs, because every getter enumerates it directly.
	/// </summary>
	public CAddIdolSelectSettingListData[] add_select_idol_setting_list = null;

	public float GetYRotValue(int a_mst_character_id , int a_mst_class_id )
	{
		float fYRot = 0.0f;
		foreach( CAddIdolSelectSettingListData t in add_select_idol_setting_list )
		{
			if( t.IdolID == a_mst_character_id )
			{
				// Class IDs are 1-based, so class 1 reads ClassData[0], while class 0 or a class
				// past the array's length throws IndexOutOfRangeException.
				fYRot = t.ClassData[(a_mst_class_id-1)].YRotValue;
				break;
			}
		}
		// With no matching idol the result stays 0.
		return fYRot;
	}

	public float GetScale(int a_mst_character_id , int a_mst_class_id )
	{
		// Defaults to 1 when no idol matches.
		float fScale = 1.0f;
		foreach( CAddIdolSelectSettingListData t in add_select_idol_setting_list )
		{
			if( t.IdolID == a_mst_character_id )
			{
				fScale = t.ClassData[(a_mst_class_id-1)].Scale;
				break;
			}
		}
		return fScale;
	}

	public int GetMorphPackID(int a_mst_character_id , int a_mst_class_id )
	{
		// Stays -1 when no idol matches.
		int id = -1;
		foreach( CAddIdolSelectSettingListData t in add_select_idol_setting_list )
		{
			if( t.IdolID == a_mst_character_id )
			{
				id = t.ClassData[(a_mst_class_id-1)].MorphPackID;
				break;
			}
		}
		return id;
	}

	public int GetMotCtrlID(int a_mst_character_id , int a_mst_class_id )
	{
		int id = 1;
		foreach( CAddIdolSelectSettingListData t in add_select_idol_setting_list )
		{
			if( t.IdolID == a_mst_character_id )
			{
				id = t.ClassData[(a_mst_class_id-1)].MotCtrlID;
				break;
			}
		}
		return id;
	}

	public int[] GetMorphID(int a_mst_character_id , int a_mst_class_id )
	{
		// The fallback holds eMAX (3) zeros, one per eMORPH_TYPE, but a match replaces it with the
		// stored MorphID array reference itself.
		int[] mid = new int[(int)eMORPH_TYPE.eMAX];
		foreach( CAddIdolSelectSettingListData t in add_select_idol_setting_list )
		{
			if( t.IdolID == a_mst_character_id )
			{
				mid = t.ClassData[(a_mst_class_id-1)].MorphID;
				break;
			}
		}
		return mid;
	}
};

/*
 * Hand-pose morph that binds the left and right hand meshes as its two nodes and applies one pack
 * ID to each through the shared transition code.
 */
using UnityEngine;

public class CMorphHand : CMorphBase
{
	public enum eSkinType		// モーフメッシュ
	{
		eST_HAND_L = 0,
		eST_HAND_R = 1,
		eST_MAX = 2,
	};
	
	//! コンストラクタ
	public CMorphHand()
	{
	}

	//! セットアップ
	public override void Setup()
	{
		m_skinNode = new string[(int)eSkinType.eST_MAX];
		m_skinNode[(int)eSkinType.eST_HAND_L] = "L_HAND";
		m_skinNode[(int)eSkinType.eST_HAND_R] = "R_HAND";
	}
	
	//! モーフ値を適用する
	public bool Set( int a_LeftHandID, int a_RightHandID, float a_fTime = 0.0f )
	{
		int[] IDs = { a_LeftHandID, a_RightHandID };
		
		return base.Set( IDs, a_fTime );
	}
}

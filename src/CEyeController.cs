/*
 * Moves the two eye UV locators through position transitions managed by the `CTransformCompletion`
 * base. Four transition IDs are used, a move and a follow for each side. `Setup` stores the four
 * eye objects, adds `CUVAnimation` to the locators and records their starting local positions,
 * which the reset methods return to. Move sets a fixed target, AddMove sets a target offset from
 * the position at first evaluation, and Follow recomputes a target each evaluation from the angle
 * between an eye's parent forward and a target object; Follow can also re-register itself on
 * completion to loop. All horizontal and vertical inputs are scaled by 0.01.
 * `stTransitionPosInfoCustom` adds a cached vector that is cleared each time a transition is set,
 * so additive moves compute their end point once.
 */
using System.Collections.Generic;
using UnityEngine;

/*
*	眼球情報
*/
public class CEyeController : CTransformCompletion
{
	/// <summary>
	/// Indices into `m_targetInfoArray`: the locators come first and the eye nodes second, so
	/// `eOT_MAX / 2` covers just the two locators.
	/// </summary>
	public enum eOBJECT_TYPE
	{
		eOT_LEFT_LOCATOR = 0,
		eOT_RIGHT_LOCATOR,
		eOT_LEFT_EYE,
		eOT_RIGHT_EYE,
		eOT_MAX,
	}

	/// <summary>
	/// MoveLeft, AddMoveLeft and ResetLeft all share `eTI_MOVE_LEFT`, and the right side works the
	/// same way. Follow and Reset share the follow IDs.
	/// </summary>
	private enum eTransitionID
	{
		eTI_MOVE_LEFT = 0,
		eTI_MOVE_RIGHT,
		eTI_FOLLOW_LEFT,
		eTI_FOLLOW_RIGHT,
		eTI_MAX,
	}

	private struct stTargetInfo
	{
		public GameObject m_targetObj;
		/// <summary>
		/// Filled only for the two locators, in `Setup`; the reset methods move back to it.
		/// </summary>
		public Vector3 m_initVec;
	}

	// maya上で作成した時の何倍の数値を参照するか
	private const float m_fMayaCoeff = 0.01f;

	// 情報
	private stTargetInfo[] m_targetInfoArray = null;

	// セットアップ
	public void Setup( GameObject[] a_Obj )
	{
		// Always four slots. If `a_Obj` is null or has more than four entries, every slot is left
		// without an object.
		m_targetInfoArray = new stTargetInfo[4];
		if( a_Obj != null && a_Obj.Length <= m_targetInfoArray.Length )
		{
			for( int i = 0; i < a_Obj.Length; i++ )
			{
				m_targetInfoArray[i].m_targetObj = a_Obj[i];
			}

			CUVAnimation anim = null;
			// Only the locators get a `CUVAnimation` (added if absent) and a recorded initial
			// position.
			for( int i = 0; i < (int)eOBJECT_TYPE.eOT_MAX / 2; ++i )
			{
				if( m_targetInfoArray[i].m_targetObj != null )
				{
					anim = m_targetInfoArray[i].m_targetObj.GetComponent<CUVAnimation>();
					if( anim == null )
					{
						m_targetInfoArray[i].m_targetObj.AddComponent<CUVAnimation>();
					}

					m_targetInfoArray[i].m_initVec = m_targetInfoArray[i].m_targetObj.transform.localPosition;
				}
			}
		}
	}
	// a_fTime一つで、H,V値を変更(ターゲット指定でスライダーから値を貰うか迷う） 斜めには移動しない
	// 左目を動かす
	public void MoveLeft( float a_fHoriVal, float a_fVertVal, float a_fTime=0.0f, int a_iType=0, LoopFunc a_func = null )
	{
		int iArrayIndex = (int)eOBJECT_TYPE.eOT_LEFT_LOCATOR;

		// Example: hori 10 and vert -5 give an end vector of (0.1, -0.05, 0).
		Vector3 end_vec = new Vector3( a_fHoriVal, a_fVertVal, 0.0f ) * m_fMayaCoeff;

		SetTransitionPosInfo(	(int)eTransitionID.eTI_MOVE_LEFT,							// ID
									m_targetInfoArray[ iArrayIndex ].m_targetObj,				// オブジェクト
									a_fTime,													// 移動時間
									( a_info ) =>{ return end_vec; },							// 移動先ベクトル関数
									a_iType,													// 移動方法の指定
									a_func,														// 移動終了時の処理
									1.0f,														// 係数
									true,														// 上書きを許可するか
									true														// 新規の場合に移動をさせるか
								  );
	}

	// 右目を動かす
	public void MoveRight( float a_fHoriVal, float a_fVertVal, float a_fTime=0.0f, int a_iType=0, LoopFunc a_func = null )
	{
		int iArrayIndex = (int)eOBJECT_TYPE.eOT_RIGHT_LOCATOR;

		Vector3 end_vec = new Vector3( a_fHoriVal, a_fVertVal, 0.0f ) * m_fMayaCoeff;

		SetTransitionPosInfo(	(int)eTransitionID.eTI_MOVE_RIGHT,							// ID
									m_targetInfoArray[ iArrayIndex ].m_targetObj,				// オブジェクト
									a_fTime,													// 移動時間
									( a_info ) =>{ return end_vec;},		 						// 移動先ベクトル関数
									a_iType,													// 移動方法の指定
									a_func,														// 移動終了時の処理
									1.0f,														// 係数
									true,														// 上書きを許可するか
									true														// 新規の場合に移動をさせるか
		);
	}

	public void Move( Vector3 a_LeftVal, Vector3 a_RightVal, int a_iType )
	{
		// The z component of each vector is used as the transition time.
		MoveLeft( a_LeftVal.x, a_LeftVal.y, a_LeftVal.z, a_iType, null );
		MoveRight( a_RightVal.x, a_RightVal.y, a_RightVal.z, a_iType, null );
	}

	// 左目を追加移動させる
	public void AddMoveLeft( float a_fHoriVal, float a_fVertVal, float a_fTime=0.0f, int a_iType=0, LoopFunc a_func = null )
	{
		int index = (int)eOBJECT_TYPE.eOT_LEFT_LOCATOR;

		Vector3 add_vec = new Vector3( a_fHoriVal, a_fVertVal, 0.0f ) * m_fMayaCoeff;

		SetTransitionPosInfo(	(int)eTransitionID.eTI_MOVE_LEFT,							// ID
								m_targetInfoArray[ index ].m_targetObj,						// オブジェクト
								a_fTime,													// 移動時間
								( a_info ) =>{												// 移動先ベクトル関数
									// On the first evaluation, the target is the locator's current
									// position plus the offset; later evaluations return the
									// cached value, so the target does not drift as the locator
									// moves. Example: at (0.02, 0, 0) with hori 3, the target is
									// (0.05, 0, 0).
									stTransitionPosInfoCustom info = a_info as stTransitionPosInfoCustom;
									if( !info.m_ExistTempVector )
									{
										info.m_TempVector = m_targetInfoArray[ index ].m_targetObj.transform.localPosition + add_vec;
										info.m_ExistTempVector = true;
									}
									return info.m_TempVector;
								},
								a_iType,													// 移動方法の指定
								a_func,														// 移動終了時の処理
								1.0f,														// 係数
								true,														// 上書きを許可するか
								false														// 新規の場合に移動をさせるか
		);
	}

	// 右目を追加移動させる
	public void AddMoveRight( float a_fHoriVal, float a_fVertVal, float a_fTime=0.0f, int a_iType=0, LoopFunc a_func = null )
	{
		int index = (int)eOBJECT_TYPE.eOT_RIGHT_LOCATOR;

		Vector3 add_vec = new Vector3( a_fHoriVal, a_fVertVal, 0.0f ) * m_fMayaCoeff;

		SetTransitionPosInfo(	(int)eTransitionID.eTI_MOVE_RIGHT,							// ID
								m_targetInfoArray[ index ].m_targetObj,						// オブジェクト
								a_fTime,													// 移動時間
								( a_info ) =>{												// 移動先ベクトル関数
									stTransitionPosInfoCustom info = a_info as stTransitionPosInfoCustom;
									if( !info.m_ExistTempVector )
									{
										info.m_TempVector = m_targetInfoArray[ index ].m_targetObj.transform.localPosition + add_vec;
										info.m_ExistTempVector = true;
									}
									return info.m_TempVector;
								},
								a_iType,													// 移動方法の指定
								a_func,														// 移動終了時の処理
								1.0f,														// 係数
								true,														// 上書きを許可するか
								false														// 新規の場合に移動をさせるか
		);
	}

	// 左右目を追加移動させる
	public void AddMove( Vector3 a_LeftVal, Vector3 a_RightVal, int a_iType )
	{
		AddMoveLeft( a_LeftVal.x, a_LeftVal.y, a_LeftVal.z, a_iType );
		AddMoveRight( a_RightVal.x, a_RightVal.y, a_RightVal.z, a_iType );
	}

	public bool IsLeftEnd()
	{
		// True when the base reports the move transition for that side has ended; `IsEnd` needs
		// both sides.
		return IsEnd( (int)eTransitionID.eTI_MOVE_LEFT );
	}

	public bool IsRightEnd()
	{
		return IsEnd( (int)eTransitionID.eTI_MOVE_RIGHT );
	}

	public bool IsEnd()
	{
		return IsLeftEnd() && IsRightEnd();
	}

	// 左目を戻す
	public void ResetLeft( float a_fTime=0.0f, int a_iType=0 )
	{
		int iResetIndex = (int)eOBJECT_TYPE.eOT_LEFT_LOCATOR;

		// 移動用の移動終了
		SetTransitionPosInfo(  (int)eTransitionID.eTI_MOVE_LEFT,						// ID
									m_targetInfoArray[ iResetIndex ].m_targetObj,			// オブジェクト
									a_fTime,												// 移動時間
									( a_info ) =>{ return m_targetInfoArray[ iResetIndex ].m_initVec;},	// 移動先ベクトル関数
									a_iType,												// 移動方法の指定
									null,													// 移動終了時の処理
									1.0f,													// 係数
									false,													// 上書きを許可するか
									true													// 新規の場合に移動をさせるか
		);

		// 追従用にも設定しておく
		SetTransitionPosInfo(  (int)eTransitionID.eTI_FOLLOW_LEFT,						// ID
									m_targetInfoArray[ iResetIndex ].m_targetObj,			// オブジェクト
									a_fTime,												// 移動時間
									( a_info ) =>{ return m_targetInfoArray[ iResetIndex ].m_initVec;},	// 移動先ベクトル関数
									a_iType,												// 移動方法の指定
									null,													// 移動終了時の処理
									1.0f,													// 係数
									false,													// 上書きを許可するか
									true													// 新規の場合に移動をさせるか
		);

	}

	// 右目を戻す
	public void ResetRight( float a_fTime=0.0f, int a_iType=0 )
	{
		int iResetIndex = (int)eOBJECT_TYPE.eOT_RIGHT_LOCATOR;

		// 移動用の移動終了
		SetTransitionPosInfo(  (int)eTransitionID.eTI_MOVE_RIGHT,						// ID
									m_targetInfoArray[ iResetIndex ].m_targetObj,			// オブジェクト
									a_fTime,												// 移動時間
									( a_info ) =>{ return m_targetInfoArray[ iResetIndex ].m_initVec;},	// 移動先ベクトル関数
									a_iType,												// 移動方法の指定
									null,													// 移動終了時の処理
									1.0f,													// 係数
									false,													// 上書きを許可するか
									true													// 新規の場合に移動をさせるか
		);

		// 追従用にも設定しておく
		SetTransitionPosInfo(  (int)eTransitionID.eTI_FOLLOW_RIGHT,					// ID
									m_targetInfoArray[ iResetIndex ].m_targetObj,			// オブジェクト
									a_fTime,												// 移動時間
									( a_info ) =>{ return m_targetInfoArray[ iResetIndex ].m_initVec;},	// 移動先ベクトル関数
									a_iType,												// 移動方法の指定
									null,													// 移動終了時の処理
									1.0f,													// 係数
									false,													// 上書きを許可するか
									true													// 新規の場合に移動をさせるか
		);
	}

	public void Reset( float a_fLeftTime=0.0f, float a_fRightTime=0.0f, int a_iType=0 )
	{
		ResetLeft( a_fLeftTime, a_iType );
		ResetRight( a_fRightTime, a_iType );
	}

	public void FollowObjectLeft( GameObject a_obj, float a_fTime=0.0f, int a_iType=0, bool a_bLoop=false )
	{
		if( a_obj != null )
		{
			LoopFunc loopFunc = null;
			// ループが有効なら
			if( a_bLoop )
			{
				// When looping, the completion callback starts the follow again with zero time,
				// which registers a new transition each time one ends.
				loopFunc = 
					() => {
								FollowObjectLeft( a_obj, 0.0f, a_iType, a_bLoop );
					};
			}

			int index = (int)eOBJECT_TYPE.eOT_LEFT_LOCATOR;

			SetTransitionPosInfo(  (int)eTransitionID.eTI_FOLLOW_LEFT,						// ID
										m_targetInfoArray[ index ].m_targetObj,					// オブジェクト
										a_fTime,												// 移動時間
										( a_info ) =>{											// 移動先ベクトル関数
											Vector2 vec;
											vec = new Vector2();
											// Passes the follow ID (2) as an array index, so the
											// angle is measured from the left eye node's parent
											// while the left locator is the object moved.
											vec = GetMoveValueFromObjectToFollowObject( (int)eTransitionID.eTI_FOLLOW_LEFT, a_obj);
											return new Vector3( vec.x, vec.y, 0.0f )*m_fMayaCoeff;
										},
										a_iType,												// 移動方法の指定
										loopFunc,												// 移動終了時の処理
										1.0f,													// 係数
										true,													// 上書きを許可するか
										true													// 新規の場合に移動をさせるか
		);
		}
	}

	public void UnFollowObjectLeft()
	{
		// Stops the follow loop through the base.
		base.SetUnloopTransitionPosInfo( (int)eTransitionID.eTI_FOLLOW_LEFT );
	}

	public void FollowObjectRight( GameObject a_obj, float a_fTime=0.0f, int a_iType=0, bool a_bLoop=false )
	{
		if( a_obj != null )
		{	
			LoopFunc loopFunc = null;
			// ループが有効なら
			if( a_bLoop ){
				loopFunc = 
					() => {
								FollowObjectRight( a_obj, 0.0f, a_iType, a_bLoop );
							};
			}

			int index = (int)eOBJECT_TYPE.eOT_RIGHT_LOCATOR;

			SetTransitionPosInfo(  (int)eTransitionID.eTI_FOLLOW_RIGHT,					// ID
										m_targetInfoArray[ index ].m_targetObj,					// オブジェクト
										a_fTime,												// 移動時間
										( a_info ) =>{											// 移動先ベクトル関数
											Vector2 vec;
											vec = new Vector2();
											vec = GetMoveValueFromObjectToFollowObject( (int)eTransitionID.eTI_FOLLOW_RIGHT, a_obj);
											return new Vector3( vec.x, vec.y, 0.0f )*m_fMayaCoeff;
										},
										a_iType,												// 移動方法の指定
										loopFunc,												// 移動終了時の処理
										1.0f,													// 係数
										true,													// 上書きを許可するか
										true													// 新規の場合に移動をさせるか
			);
		}
	}

	public void UnFollowObjectRight()
	{
		base.SetUnloopTransitionPosInfo( (int)eTransitionID.eTI_FOLLOW_RIGHT );
	}

	public bool IsFollowObjectLeft()
	{
		bool bRet = false;

		// Counts as following only if an active transition with this ID has a loop callback,
		// meaning it was started with `a_bLoop` true.
		List<int> list = base.GetTransitionPosInfoIndex( (int)eTransitionID.eTI_FOLLOW_LEFT );

		for( int i = 0; i < list.Count; ++i )
		{
			if( m_execPosInfo[ list[i] ].m_commonInfo.m_isTrans && m_execPosInfo[ list[i] ].m_commonInfo.m_loopFunc != null )
			{
				bRet = true;
				break;
			}
		}

		return bRet;
	}

	public bool IsFollowObjectRight()
	{
		bool bRet = false;

		List<int> list = base.GetTransitionPosInfoIndex( (int)eTransitionID.eTI_FOLLOW_RIGHT );

		for( int i = 0; i < list.Count; ++i )
		{
			if( m_execPosInfo[ list[i] ].m_commonInfo.m_isTrans && m_execPosInfo[ list[i] ].m_commonInfo.m_loopFunc != null )
			{
				bRet = true;
				break;
			}
		}

		return bRet;
	}

	public bool IsFollowObject()
	{
		// True only while both sides are looping follows.
		return IsFollowObjectLeft() && IsFollowObjectRight();
	}

	// インデックス指定での同時制御用関数
	public void FollowObject( GameObject a_obj, float a_fTime=0.0f, int a_iType=0, bool a_bLoop=false )
	{
		FollowObjectLeft( a_obj, a_fTime, a_iType, a_bLoop );
		FollowObjectRight( a_obj, a_fTime, a_iType, a_bLoop );
	}

	// インデックス指定での同時制御用関数
	public void UnFollowObject()
	{
		UnFollowObjectLeft();
		UnFollowObjectRight();
	}

	Vector2 GetMoveValueFromObjectToFollowObject( int a_index, GameObject a_obj )
	{
		Vector2 vec;
		vec = new Vector2();

		// 定数以外の値が来たら無視
		if( a_index >= m_targetInfoArray.Length )
		{
			return vec;
		}

		if( m_targetInfoArray[ a_index ].m_targetObj != null && m_targetInfoArray[ a_index ].m_targetObj.transform.parent != null )
		{
			float hori = 0.0f;
			float vert = 0.0f;

			Vector3 front = m_targetInfoArray[ a_index].m_targetObj.transform.parent.forward;
			Vector3 focus = a_obj.transform.position - m_targetInfoArray[ a_index].m_targetObj.transform.parent.position;
			// `Vector2.Angle` gives an unsigned angle of 0 to 180 degrees, measured in the x-z
			// plane for horizontal and the y-z plane for vertical; the cross products below supply
			// the sign.
			float target_x = Vector2.Angle( new Vector2( focus.x, focus.z), new Vector2(front.x, front.z) );
			float target_y = Vector2.Angle( new Vector2( focus.y, focus.z), new Vector2(front.y, front.z) );

			Vector3 out_v = Vector3.Cross( focus, front);
			// Example: 30 degrees gives 0.099 horizontal before the 0.01 scaling in the caller,
			// with its sign set by the cross product's y.
			hori = target_x * 0.0033f * Mathf.Sign( out_v.y );

			// Both z components are made non-negative before the second cross product, so the
			// vertical sign comes from the y difference alone; 20 degrees then gives a magnitude
			// of 0.08.
			focus.z = focus.z * Mathf.Sign( focus.z );
			front.z = front.z * Mathf.Sign( front.z );
			out_v = Vector3.Cross( focus, front);
			vert = target_y * -0.004f * Mathf.Sign( out_v.x);

			vec.Set( hori, vert );
		}

		return vec;
	}

	// 遷移情報の設定
	public override stTransitionPosInfo SetTransitionPosInfo(	int a_id,
																GameObject a_target,
																float a_fTotalTime,
																CalcVectorFunc a_vecFunc,
																int a_iType,
																LoopFunc a_loopFunc,
																float a_fCoeff,
																bool a_IsForce,
																bool a_IsOverwrite	)
	{
		// Wraps the base call and clears the cached vector on the returned info, so each new
		// additive move computes its target anew.
		stTransitionPosInfoCustom info = base.SetTransitionPosInfo(	a_id,
																	a_target,
																	a_fTotalTime,
																	a_vecFunc,
																	a_iType,
																	a_loopFunc,
																	a_fCoeff,
																	a_IsForce,
																	a_IsOverwrite ) as stTransitionPosInfoCustom;
	   if( info != null ){
			info.m_ExistTempVector = false;
	   }

	   return info;
	}

	protected override stTransitionPosInfo newTransitionPosInfo()
	{
		// Makes the base allocate the custom type, which the cast in the AddMove callbacks depends
		// on.
		return new stTransitionPosInfoCustom();
	}

	protected class stTransitionPosInfoCustom : stTransitionPosInfo
	{
		public bool			m_ExistTempVector;
		public Vector3		m_TempVector;
	}
}

/**
 * @file	GachaShopHeadController.cs
 * @brief	Wあ]R锣iト亥Z回例j_攻沥四
 * @version 1.0
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a head and a separate head-body object with one transition each; every ID is run twice,
/// once as given and once offset by eTI_MAX for the body object.
/// </summary>
public class CHeadController : CTransformCompletion
{

	//=========================================================================================
	// NEW:	\ezも腹品薄
	//=========================================================================================
	/**
	 * @brief	Cvi`Fi^ンコ团`Pj
	 */
	protected class stTransitionRotInfoCustom : CTransformCompletion.stTransitionRotInfo
	{
		/// <summary>
		/// Set false on every new transition so AddRotate computes its target only once per
		/// transition.
		/// </summary>
		public bool m_ExistTempRotation;			///< @brief	ㄇeI菠小]鞭鞭菲BQ葼W@ΩNw_d笆Fj
		public Quaternion m_TempRotation;			///< @brief	ㄇeI菠小
	}

	//!< Cvi@Fi^ンコ团`Pj
	private enum eTransitionID
	{
		/// <summary>
		/// IDs must stay below eTI_MAX, because ID plus eTI_MAX is used as the paired body-object
		/// transition.
		/// </summary>
		eTI_MOVE = 0,
		eTI_FOLLOW,
		eTI_MAX,
	}

	//=========================================================================================
	// NEW:	ㄑΤlる拆计
	//=========================================================================================
	Quaternion	m_InitModelRotation;	///< @brief	㎝gΩCve惠
	private GameObject	m_headObj = null;	///< @brief	内揣
	private GameObject	m_headBodyObj = null;	///< @brief	I篓揣

	//=========================================================================================
	// NEW:	\ezㄧΑ郅莘k
	//=========================================================================================
	/**
	 * @brief	C@Ωlる
	 *
	 * @param	GameObject	a_head		: 内揣
	 * @param	GameObject	a_headbody	: I篓揣
	 */
	public void Setup(GameObject a_head, GameObject a_headbody)
	{
		if(a_head == null)
		{
			Debug.Log("CHeadController:Setup head is null");
			return;
		}

		this.m_headObj = a_head;
		this.m_headBodyObj = a_headbody;
		// The starting world rotation is kept so FollowObject can apply it on top of the look
		// direction.
		this.m_InitModelRotation = a_head.transform.rotation;
	}

	/**
	 * @brief	CwoI挎
	 *
	 * @param	Vector3	a_val			: ]q计j
	 * @param	float	a_fTime			: selT啥啥j
	 */
	public void Rotate(Vector3 a_Val, float a_fTime, int a_iType)
	{
		// Does nothing until Setup has stored a head.
		if(m_headObj != null)
		{
			Quaternion qua = Quaternion.Euler(a_Val);

			SetTransitionRotInfo((int)eTransitionID.eTI_MOVE,
					m_headObj, a_fTime, (stTransitionRotInfo a_info)=>{
					return qua;},a_iType,null, 1.0f, true, true);
		}
	}

	/**
	 * @brief	iwoI挎
	 *
	 * @param	Vector3	a_val			: ]q计j
	 * @param	float	a_fTime			: selT啥啥j
	 */
	public void AddRotate(Vector3 a_Val, float a_fTime, int a_iType)
	{
		if(m_headObj != null)
		{
			SetTransitionRotInfo((int)eTransitionID.eTI_MOVE,
					m_headObj, a_fTime, (stTransitionRotInfo a_info)=>
			{
				// The cast works because newTransitionRotInfo always creates
				// stTransitionRotInfoCustom.
				stTransitionRotInfoCustom custom = a_info as stTransitionRotInfoCustom;
				// The target is frozen on the first evaluation; otherwise the offset would be
				// added again to the already-rotating head on every frame.
				if(custom.m_ExistTempRotation == false)
				{
					// Euler offsets are added per axis; for example, current (0,30,0) plus
					// (0,15,0) gives a target of (0,45,0).
					custom.m_TempRotation = Quaternion.Euler(m_headObj.transform.rotation.eulerAngles + a_Val);
					custom.m_ExistTempRotation = true;
				}
				return custom.m_TempRotation;
			},a_iType,null, 1.0f, true, false);
		}
	}

	/**
	 * @brief	o_どI挎绚
	 */
	public bool IsEnd()
	{
		return IsEnd((int)eTransitionID.eTI_MOVE);
	}

	/**
	 * @brief	歙莱oI挎ん
	 *
	 * @param	a_fTime	: _菠啥啥j
	 * @param	a_iType	: _菠较￥
	 */
	public void Reset( float a_fTime = 0.0f, int a_iType = 0)
	{
		//I挎
		SetTransitionRotInfo((int)eTransitionID.eTI_MOVE, m_headObj, a_fTime,
				(stTransitionRotInfo a_info)=>{
				// The target is the current rotation, so both transitions stop where the head is
				// now; for a_fTime 0 this happens immediately.
				return m_headObj.transform.rotation;},a_iType,null, 1.0f, false, true);

		//l
		SetTransitionRotInfo((int)eTransitionID.eTI_FOLLOW, m_headObj, a_fTime,
				(stTransitionRotInfo info)=>{
				return m_headObj.transform.rotation;},a_iType,null, 1.0f, false, true);
	}

	/**
	 * @brief	CwolI挎塘
	 *
	 * @param	a_obj	: lㄣH揣
	 * @param	a_fTime	: lsT啥啥j
	 */
	public void FollowObject(GameObject a_obj, float a_fTime = 0.0f, int a_iType = 0,
							bool a_bLoop = false)
	{
		if(a_obj != null)
		{
			// When looping, the loop callback restarts the follow with zero time, so the head
			// keeps tracking a moving target.
			CTransformCompletion.LoopFunc loop = null;
			if(a_bLoop)
			{
				loop = ()=>{
					FollowObject(a_obj, 0.0f, a_iType, a_bLoop);
				};
			}

			SetTransitionRotInfo((int)eTransitionID.eTI_FOLLOW, m_headObj, a_fTime,
					(stTransitionRotInfo a_info)=>{

						Vector3 val = new Vector3();
						val = GetRotateValueFromObjectToFollowObject(a_obj);

						// LookRotation of a zero vector (head and target at the same spot, or no
						// head) gives identity, leaving only the initial rotation.
						return Quaternion.LookRotation(val) * m_InitModelRotation;},a_iType, loop, 1.0f, true, true);
		}
	}

	/**
	 * @brief	oo藉︿
	 */
	public void UnFollowObject()
	{
		SetUnloopTransitionRotInfo((int)eTransitionID.eTI_FOLLOW);
	}

	/**
	 * @brief	o_挡板lи
	 * @return	bool	: true = lい, false = lぃい
	 */
	public bool IsFollowObject()
	{
		bool isFollow = false;
		List<int> index = base.GetTransitionRotInfoIndex((int)eTransitionID.eTI_FOLLOW);
		for(int i=0; i<index.Count; ++i)
		{
			// A follow counts only while it is running and looping; a one-shot follow returns
			// false.
			if(m_execRotInfo[index[i]].m_commonInfo.m_isTrans == true && m_execRotInfo[index[i]].m_commonInfo.m_loopFunc != null)
			{
				isFollow = true;
				break;
			}
		}
		return isFollow;
	}

	/**
	 * @brief	oqlㄣH揣
	 *
	 * @param	a_obj	: ㄣH揣
	 */
	private Vector3 GetRotateValueFromObjectToFollowObject(GameObject a_obj)
	{
		Vector3 val = new Vector3();
		if(m_headObj != null)
		{
			// The direction runs from head to target in world space; the vector is not normalized,
			// and LookRotation does not need that.
			val = a_obj.transform.position - m_headObj.transform.position;
		}
		return val;
	}

	//=========================================================================================
	// Override:	\ezㄧΑ郅
	//=========================================================================================
	/**
	 * @brief	i崭lAзs羆h郅
	 *
	 * @param	a_id			: 崭lsID
	 * @param	a_target		: ンコn郾 歙莱GameObject(Ю磅)
	 * @param	a_fTotalTime	: ン启锤瞅啥啥j
	 * @param	a_quaFunc		: ン哎L@hqㄑΑ郅
	 * @param	a_iType			: ン呼よΑ
	 * @param	a_loopFunc		: Γlóh@hqㄑΑ郅
	 * @param	a_fCoeff		: 坝j_
	 *
	 * @param	a_IsForce		: 讲lć罽(a_target陪拜-1伐BqD猭F]w@Α空j逼bタ阑姚㏄ABIon)
	 * @param	a_IsOverwrite	: 辫┯]wAン啥
	 *							  true = 歙莱s崭lFsAunder astic啥p逼bタ绷络窥ン逆l
	 *							  false= `ぃ|斗l欷send窥ン逆l
	 */
	public override stTransitionRotInfo SetTransitionRotInfo(int a_id, GameObject a_target, float a_fTotalTime,
									CTransformCompletion.CalcQuaternionFunc a_quaFunc,
									int a_iType, CTransformCompletion.LoopFunc a_loopFunc,
									float a_fCoeff, bool a_IsForce, bool a_IsOverwrite)
	{
		// With a null target no transition is made and null is returned, even for the body object.
		if(a_target == null)
		{
			return null;
		}

		//I螟筁@Ω
		stTransitionRotInfoCustom info = base.SetTransitionRotInfo(a_id +(int)eTransitionID.eTI_MAX, m_headBodyObj, a_fTotalTime,
									a_quaFunc, a_iType, a_loopFunc, a_fCoeff, a_IsForce, a_IsOverwrite) as stTransitionRotInfoCustom;
		if(info != null)
		{
			info.m_ExistTempRotation = false;
			// Both transitions start from the head target's rotation, not the body object's own,
			// so the two move together.
			info.m_startQua = a_target.transform.rotation;		//a_target]卦XGameObject
		}

		//内揣篓Ω
		info = base.SetTransitionRotInfo(a_id, a_target, a_fTotalTime,
									a_quaFunc, a_iType, a_loopFunc, a_fCoeff, a_IsForce, a_IsOverwrite) as stTransitionRotInfoCustom;
		if(info != null)
		{
			info.m_ExistTempRotation = false;
			info.m_startQua = a_target.transform.rotation;		//a_target]卦XGameObject
		}

		return info;
	}

	/**
	 * @brief	搅jI挎KQ
	 *
	 * @param	a_index	: へ天索
	 */
	protected override Quaternion CalcRotationForce(int a_index)
	{
		// The forced rotation is whatever the target already has, so a forced step holds the
		// current pose.
		return m_execRotInfo[a_index].m_commonInfo.m_targetObject.transform.rotation;
	}

	/**
	 * @brief	]wI挎A瓜ン惠
	 *
	 * @param	a_index	: へ天索
	 * @param	a_qua	: tòT}  I挎Aタン蛤惠
	 */
	protected override void SetRotation(int a_index, Quaternion a_qua)
	{
		m_execRotInfo[a_index].m_commonInfo.m_targetObject.transform.rotation = a_qua;
	}

	//=========================================================================================
	// Override:	\ezヘ一
	//=========================================================================================
	/**
	 * @brief	sンコΤlる氨fs
	 */
	protected override stTransitionRotInfo newTransitionRotInfo()
	{
		return new stTransitionRotInfoCustom();
	}

	/**
	 * @brief	ンコ猭Rヘ幛@ΩnwθΑ[代NΑ
	 *
	 * @param	a_id	: 崭lsID
	 */
	protected override void DeleteTransitionRotInfo(int a_id)
	{
		// Deleting or unlooping an ID always acts on its paired body transition too, keeping the
		// pair in step.
		base.DeleteTransitionRotInfo(a_id);
		base.DeleteTransitionRotInfo(a_id +(int)eTransitionID.eTI_MAX);
	}

	/**
	 * @brief	ンコ猭鲍╰骥`︿
	 *
	 * @param	a_id	: 崭lsID
	 */
	protected override void SetUnloopTransitionRotInfo(int a_id)
	{
		base.SetUnloopTransitionRotInfo(a_id);
		base.SetUnloopTransitionRotInfo(a_id +(int)eTransitionID.eTI_MAX);
	}
}

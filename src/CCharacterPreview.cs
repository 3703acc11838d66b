/*
 * Shows a 3D character built from costume data and reacts to costume drops. Update first loads and
 * deserializes the preview action list JSON, then runs MainUpdate every frame as a stage machine.
 * LoadRequest releases the old actor and raises m_bLoad. Stage 0 builds and attaches a character
 * from m_RequestParam for the current class. Stage 1 waits for model and motion, then places,
 * scales and starts it. Stage 2 returns to motion 0 after a reaction and reloads on a class
 * change. The Setup overloads fill m_RequestParam beforehand, and the single-garment overload also
 * picks the emotion reaction.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class CCharacterPreview : MonoBehaviour
{
	public CLookCursor m_LookCursor;
	public float[] m_CharacterPos;
	[HideInInspector]
	public int m_ChangeCosType = 0;// キャラクターデータの変更用

	[HideInInspector]
	public stPreviewRequestParam[] m_RequestParam = new stPreviewRequestParam[3]
	{
		new stPreviewRequestParam(),
		new stPreviewRequestParam(),
		new stPreviewRequestParam(),
	};

	public string m_LayerName = "Default";
	/// <summary>
	/// Euler angles in degrees applied when a load finishes in stage 1; SetRot overwrites them.
	/// </summary>
	private float[] m_CharacterRot = new float[]{ 0.0f, -175.0f, 0.0f };

	/// <summary>
	/// When this list is not empty, OnDrop hands the dropped object to these delegates instead of
	/// changing the costume itself.
	/// </summary>
	public List<EventDelegate> m_Event = new List<EventDelegate>();

	private bool m_bLoad;
	private int m_iJsonLoadTarget;
	private int m_iLoadClass;
	/// <summary>
	/// Actor handle returned by CActorManager.Attach; -1 means no character is held, which OnDrag
	/// and Release check.
	/// </summary>
	private int m_iLoadTarget = -1;
	private eMAIN_PROG m_iMainProgress;// 初期化のプロセス
	/// <summary>
	/// Stage of MainUpdate: 0 creates, 1 waits and places, 2 idles; LoadRequest resets it to 0.
	/// </summary>
	private int m_iSubProgress;// 処理進行状況
	private string m_sAttachNode = "CharacterNode";

	/// <summary>
	/// Master wear IDs per part slot, which ActionValueCalc sums emotion reactions over.
	/// </summary>
	private List<int> m_MstWearIDList = new List<int>();
	/// <summary>
	/// Copy of m_MstWearIDList taken before the per-class loop in Setup, so every class starts from
	/// the same list.
	/// </summary>
	private List<int> m_MstWearIDListTemp = new List<int>();

	/// <summary>
	/// eMAX means no reaction has been chosen; ActionSetup sets it.
	/// </summary>
	private eACTION_TYPE m_ActionType = eACTION_TYPE.eMAX;
	/// <summary>
	/// -1 means the currently selected idol's master character ID is used.
	/// </summary>
	private int m_SelectMstCharacter = -1;

	/// <summary>
	/// Set by LoadRequest; true makes the next load play a reaction motion and lip track.
	/// </summary>
	private bool m_MotionChange;
	private int m_iMotionID;
	private int m_iVoiceID;

	private CPreviewActionList m_ActionList;// プレビュー用パラメータ

	private enum eACTION_TYPE
	{
		eHAPPY,
		eGOOD,
		eNOT_GOOD,
		eBAD,

		eMAX
	}

	/// <summary>
	/// Load request for one class: part resource IDs by resource slot, accessory part IDs, and the
	/// motion, voice pack and lip IDs that CharacterCreate fills.
	/// </summary>
	public struct stPreviewRequestParam
	{
		public int[] m_iPartID;
		public int m_iMotCtrlID;
		public int[] m_iAccPartsID;
		public int m_iVoicePackID;
		public int m_iLipID;
	};

	private enum eMAIN_PROG
	{
		eSTART,
		eJSON_LOAD_WAIT,
		eCHARA_UPDATE,
	};

	void Awake()
	{
		// The arrays must exist before any Setup or CCharacterPreviewAll.StartPreview writes into
		// them; the sizes fix six part slots and two accessory slots.
		for( int i=0;i<m_RequestParam.Length;i++ )
		{
			m_RequestParam[i].m_iPartID = new int[6];
			m_RequestParam[i].m_iAccPartsID = new int[2];
		}
	}

	// Use this for initialization
	void Start()
	{
		if( m_LookCursor != null )
		{
			// Taking the cursor's class here makes the first load match the cursor.
			m_iLoadClass = m_LookCursor.m_Class;
		}
	}

	// Update is called once per frame
	void Update()
	{
		switch( m_iMainProgress )
		{
		case eMAIN_PROG.eSTART:

			// The JSON is requested once and its handle kept for polling.
			m_iJsonLoadTarget = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.preview_action_list);
			m_iMainProgress = eMAIN_PROG.eJSON_LOAD_WAIT;
			break;

		case eMAIN_PROG.eJSON_LOAD_WAIT:
			// Stays in this stage each frame until the resource manager reports the load done.
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iJsonLoadTarget) == false )
			{
				break;
			}

			// MainUpdate runs only after this, so CharacterCreate always finds m_ActionList set.
			JsonSetup();
			m_iMainProgress = eMAIN_PROG.eCHARA_UPDATE;

			break;

		case eMAIN_PROG.eCHARA_UPDATE:
			MainUpdate();
			break;
		}
	}

	// Jsonデータの設定
	void JsonSetup()
	{
		string d_TableData = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iJsonLoadTarget);
		m_ActionList = JsonReader.Deserialize<CPreviewActionList>(d_TableData);
	}

	// 読込中かどうか
	public bool isLoad()
	{
		// True from LoadRequest until stage 1 has finished placing the character.
		return m_bLoad;
	}

	// メイン処理
	void MainUpdate()
	{
		switch( m_iSubProgress )
		{
		case 0:
			// Waits for LoadRequest; the stage moves to 1 right after creation is requested.
			if( m_bLoad == true )
			{
				//※一段階目…モデルデータ・モーションデータリクエスト
				CharacterCreate();

				m_iSubProgress++;
			}

			break;

		case 1:
			if( m_bLoad == true )
			{
				CCharacter d_Chara = CMonoSingleton<CActorManager>.Instance.GetActor(m_iLoadTarget) as CCharacter;
				// Creation and motion loading finish later, so this polls each frame and stays in
				// stage 1 until both are done.
				if( d_Chara.m_bCreate == true && d_Chara.IsLoadMotionEnd() == true )
				{
					// Clearing the flag here lets LoadRequest accept the next request.
					m_bLoad = false;

					CMonoSingleton<CActorManager>.Instance.GetActor(m_iLoadTarget).SetLayer(LayerMask.NameToLayer(m_LayerName));
					d_Chara.SetPosition(m_CharacterPos[0], m_CharacterPos[1], m_CharacterPos[2]);
					d_Chara.SetRotate(Quaternion.Euler(m_CharacterRot[0], m_CharacterRot[1], m_CharacterRot[2]));

					// スケール変更
					foreach (CPreviewActionList.CPreviewActionListData d_ActionListData in m_ActionList.preview_action_list)
					{
						// MstIDから検索
						int idol_id = 0;
						// Scale comes from the first action list entry whose IdolID matches; with
						// no match the scale is left as it is.
						if(m_SelectMstCharacter == -1)
						{
							idol_id = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id;
						}else
						{
							idol_id = m_SelectMstCharacter;
						}

						if( d_ActionListData.IdolID != idol_id ){
							continue;
						}

						// クラス別でスケール変更
						float scale = d_ActionListData.ClassData[m_iLoadClass].Scale;
						d_Chara.SetScale(scale, scale, scale);

						break;
					}
					
					d_Chara.SetActive(true);

					// The motion and voice IDs used here were picked in CharacterCreate from the
					// emotion chosen by Setup.
					if(m_MotionChange == true)
					{
						d_Chara.ChangeLip(m_iVoiceID);
						d_Chara.PlayLip(0.0f);
						d_Chara.GetMotion().ChangeMotion(m_iMotionID, -1.0f);
					}

					// モーション再生開始
					d_Chara.GetMotion().PlayMotion();

					//※二段階目…LoadEnd
					m_iSubProgress++;
				}else
				{
					break;
				}
			}

			break;

		case 2:
			// A reaction motion plays once; when it ends, motion 0 replaces it and m_iMotionID
			// becomes 0, so this runs only once per load.
			if(m_MotionChange == true)
			{
				if(m_iMotionID != 0)
				{
					if(m_iLoadTarget >= 0)
					{
						CCharacter d_Chara = CMonoSingleton<CActorManager>.Instance.GetActor(m_iLoadTarget) as CCharacter;
						if(d_Chara != null)
						{
							if(d_Chara.GetMotion() != null)
							{
								if(d_Chara.GetMotion().isMotionEnd() == true)
								{
									m_iMotionID = 0;
									d_Chara.GetMotion().ChangeMotion(m_iMotionID);
								}
							}
						}
					}
				}
			}

			if(m_LookCursor != null)
			{
				// A class change on the cursor rebuilds the character with that class's request
				// and no reaction motion.
				if(m_iLoadClass != m_LookCursor.m_Class)
				{
					LoadRequest(false);
				}
			}
			break;
		}
	}

	// パラメータを各リクエスト配列にセットアップ
	public void Setup(CAsWearSet a_WearSet)
	{
		CAsGetMyCharacter d_IdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		for( int j=0;j<m_RequestParam.Length;j++ )
		{
			// request is a struct copy, but its arrays are the same references, so writes through
			// request.m_iPartID land in m_RequestParam[j].
			var request = m_RequestParam[j];
			for( int i=0;i<m_RequestParam[j].m_iAccPartsID.Length;i++ )
			{
				// Accessory part IDs are cleared first so that accessory entries without wear stay
				// 0.
				m_RequestParam[j].m_iAccPartsID[i] = 0;
			}

			// Wear ID i fills part slot i; the resource for class j+1 comes from the selected
			// idol's character with the wear's ID and color.
			for( int i=0;i<a_WearSet.usr_wear_id_list.Length;i++ )
			{
				string wearID = a_WearSet.usr_wear_id_list[i];
				CAsWear wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(wearID);
				if(wear != null)
				{
					request.m_iPartID[i] = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(d_IdolParam.mst_character_id, wear.mst_wear_id, j+1, wear.mst_wear_color_id);

					// Set indices 3 and 4 are the accessory slots; their wear part IDs go to
					// accessory entries 0 and 1.
					if(i == 3)
					{
						m_RequestParam[j].m_iAccPartsID[0] = wear.mst_wear_part_id;
					}else if(i == 4)
					{
						m_RequestParam[j].m_iAccPartsID[1] = wear.mst_wear_part_id;
					}
				}else
				{
					// A wear ID without data gives resource 0 for that slot.
					request.m_iPartID[i] = 0;
				}
			}
		}
	}

	// パラメータを各リクエスト配列にセットアップ
	public void Setup(CAsWear a_Wear, CCharacterBase.eACCESSORY_DATA a_AccData)
	{
		CAsGetMyCharacter d_IdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		// The base list comes from the selected idol's saved wear set, not from a set passed in.
		CAsWearSet d_WearSet = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParamFromSetNum(d_IdolParam.wear_set_num);

		// MstIDだけにして持っておく
		m_MstWearIDList.Clear();
		// Converts the equipped set into master wear IDs per slot, with 0 where a wear ID has no
		// data.
		foreach(string wearID in d_WearSet.usr_wear_id_list)
		{
			CAsWear wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(wearID);
			int wear_mst_id = 0;
			if(wear != null)
			{
				wear_mst_id = wear.mst_wear_id;
			}
			m_MstWearIDList.Add(wear_mst_id);
		}

		// 単体で解除ボタンを押された時だけ
		if(a_Wear == null)
		{
			// A null a_Wear means the accessory named by a_AccData was removed, so its slot, 3 or
			// 4, is cleared in the list.
			if(a_AccData == CCharacterBase.eACCESSORY_DATA.eDATA_1)
			{
				m_MstWearIDList[3] = 0;
			}else if(a_AccData == CCharacterBase.eACCESSORY_DATA.eDATA_2)
			{
				m_MstWearIDList[4] = 0;
			}
		}

		// 検索パターン用
		m_MstWearIDListTemp.Clear();
		for(int i=0; i<m_MstWearIDList.Count; ++i) 
		{
			m_MstWearIDListTemp.Add(m_MstWearIDList[i]);
		}

		for( int j=0;j<m_RequestParam.Length;j++ )
		{
			// 検索パターン用にリストを複製
			m_MstWearIDList.Clear();
			// The switch below edits m_MstWearIDList; restoring it for each class keeps edits from
			// piling up, and the list left after the last class feeds ActionValueCalc.
			for(int i=0; i<m_MstWearIDListTemp.Count; ++i) 
			{
				m_MstWearIDList.Add(m_MstWearIDListTemp[i]);
			}

			var request = m_RequestParam[j];

			for( int i=0;i<request.m_iAccPartsID.Length;i++ )
			{
				// The base request is the idol's equipped accessories and parts for class j+1;
				// a_Wear then overrides single slots.
				request.m_iAccPartsID[i] = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolEquipAccessoryPartID()[i];
			}
			for( int i=0;i<(int)CCharacterBase.CSetupParameter.eResourceType.eRT_MAX;i++ )
			{
				request.m_iPartID[i] = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolResourceID(d_IdolParam.usr_character_id, j+1)[i];
			}
			if(a_Wear != null)
			{
				int wearResource = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(d_IdolParam.mst_character_id, a_Wear.mst_wear_id, j+1, a_Wear.mst_wear_color_id);

				switch(a_Wear.mst_wear_part_id)
				{
				// A full-body garment fills both body and hip with one resource; the list keeps
				// its wear ID only under hip, so its reactions are counted once.
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY:
					m_RequestParam[j].m_iPartID[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY] = wearResource;
					m_RequestParam[j].m_iPartID[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP] = wearResource;

					m_MstWearIDList[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY] = 0;
					m_MstWearIDList[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP] = a_Wear.mst_wear_id;
					break;

				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eTOPS:// トップス
					m_RequestParam[j].m_iPartID[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY] = wearResource;

					// An equipped full-body piece also covers the hip, so putting on tops alone
					// switches hip to the idol's first bottoms wear.
					CAsWear d_EquipCostume = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolCostume(CCharacterBase.CSetupParameter.eResourceType.eRT_BODY);
					int cos_no = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP;
					if(d_EquipCostume.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY)
					{
						CAsWear d_DefaultCostume = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetFirstPartsWear(d_IdolParam.usr_character_id, CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS);
						m_RequestParam[j].m_iPartID[cos_no] = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(d_IdolParam.mst_character_id, d_DefaultCostume.mst_wear_id, j + 1, d_DefaultCostume.mst_wear_color_id);
						m_MstWearIDList[cos_no] = d_DefaultCostume.mst_wear_id;
					}
					m_MstWearIDList[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY] = a_Wear.mst_wear_id;
					break;

				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS: // ボトムス
					m_RequestParam[j].m_iPartID[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP] = wearResource;

					// Mirrors the tops case: over an equipped full-body piece, body switches to
					// the idol's first tops wear.
					CAsWear d_EquipCostume2 = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolCostume(CCharacterBase.CSetupParameter.eResourceType.eRT_HIP);
					int cos_no2 = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY;
					if(d_EquipCostume2.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY)
					{
						CAsWear d_DefaultCostume = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetFirstPartsWear(d_IdolParam.usr_character_id, CCostumeParam.eCOSTUME_PARTS_ID.eTOPS);
						m_RequestParam[j].m_iPartID[cos_no2] = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(d_IdolParam.mst_character_id, d_DefaultCostume.mst_wear_id, j + 1, d_DefaultCostume.mst_wear_color_id);
						m_MstWearIDList[cos_no2] = d_DefaultCostume.mst_wear_id;
					}
					m_MstWearIDList[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP] = a_Wear.mst_wear_id;
					break;

				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE:
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HEAD:
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FACE:
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_EAR:
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_ARM:
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_BACK:
				case (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HIP:
					// With eMAX no accessory slot was named, so an accessory changes nothing here.
					if(a_AccData != CCharacterBase.eACCESSORY_DATA.eMAX)
					{
						// The accessory slot is eRT_ACC_1 plus the eACCESSORY_DATA value.
						// The paired slot is the other of eRT_ACC_1 and eRT_ACC_2.
						int no = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1 + (int)a_AccData;
						m_RequestParam[j].m_iPartID[no] = wearResource;
						m_MstWearIDList[no] = a_Wear.mst_wear_id;

						//同じパーツが当たった場合は、反対のアクセサリを外す
						int conflict = 0;
						if(no == (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1)
						{
							conflict = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_2;
						}else
						{
							conflict = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1;
						}

						// For example, a head accessory placed in eRT_ACC_1 while eRT_ACC_2 holds
						// another head accessory clears eRT_ACC_2 in both the list and the
						// request.
						CMstWear.CMstWearData set_wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(m_MstWearIDList[no]);
						CMstWear.CMstWearData cf_wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(m_MstWearIDList[conflict]);

						if(set_wear != null && cf_wear != null)
						{
							if(set_wear.mst_wear_part_id == cf_wear.mst_wear_part_id)
							{
								m_MstWearIDList[conflict] = 0;
								m_RequestParam[j].m_iPartID[conflict] = 0;
							}
						}
					}
					break;
				}
			}

			// アクセサリのパーツIDをセット
			if(a_AccData != CCharacterBase.eACCESSORY_DATA.eMAX)
			{
				// The accessory part entry index equals the eACCESSORY_DATA value, 0 or 1.
				if(a_Wear != null)
				{
					m_RequestParam[j].m_iAccPartsID[(int)a_AccData] = a_Wear.mst_wear_part_id;
				}else{
					m_RequestParam[j].m_iAccPartsID[(int)a_AccData] = 0;

					// 未装着にされたら、アクセリを外す
					int ap_parts_no = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1 + (int)a_AccData;
					m_RequestParam[j].m_iPartID[ap_parts_no] = 0;
				}
			}
		}

		// 各アクションの値を計算
		int[] action_total_value =  ActionValueCalc();

		// 表情を計算
		ActionSetup(action_total_value);
	}

	// アクションの設定
	void ActionSetup(int[] a_iTotalValue)
	{
		// Picks the first emotion whose total no other total exceeds: totals {2,5,5,1} give eGOOD,
		// and all-zero totals give eHAPPY, so with four totals the result never stays eMAX.
		m_ActionType = eACTION_TYPE.eMAX;
		for( int i=0;i<(int)eACTION_TYPE.eMAX;i++ )
		{
			int check = a_iTotalValue[i];
			bool flag = false;

			foreach(int value in a_iTotalValue)
			{
				if(value > check)
				{
					flag = true;
					break;
				}
			}

			if(flag == false)
			{
				m_ActionType = (eACTION_TYPE)i;
				break;
			}
		}

		Debug.Log(m_ActionType);
	}

	// Emotionの計算
	int[] ActionValueCalc()
	{
		// Sums reaction values by emotion over each wear ID in m_MstWearIDList for the chosen
		// character; each wear ID adds at most four matching rows, and a repeated wear ID counts
		// again.
		int[] d_TotalValue = new int[(int)eACTION_TYPE.eMAX]{
			0,0,0,0,
		};

		int character_id = 0;
		if(m_SelectMstCharacter == -1)
		{
			character_id = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id;
		}else
		{
			character_id = m_SelectMstCharacter;
		}

		foreach(int part_id in m_MstWearIDList)
		{
			int equipment_num = 0;
			foreach(CMstWearReaction.CMstWearReactionData d_MstWearReactionData in CMonoSingleton<CTableManager>.Instance.m_MstWearReaction.mst_wear_reaction)
			{
				if(d_MstWearReactionData.mst_wear_id != part_id)
				{
					continue;
				}

				if(d_MstWearReactionData.mst_character_id != character_id)
				{
					continue;
				}

				// The emotion value is used as an index, so it must lie between 0 and 3; a wear
				// with rows (HAPPY, 3) and (BAD, 1) gives {3,0,0,1}.
				d_TotalValue[(int)d_MstWearReactionData.emotion] += d_MstWearReactionData.value;

				equipment_num++;
				if(equipment_num == 4)
				{
					break;
				}
			}
		}

		return d_TotalValue;
	}

	// キャラのオブジェクト生成
	void CharacterCreate()
	{
		CActorManager d_ActorManager = CMonoSingleton<CActorManager>.Instance;
		// The component is created first, then parameters are filled, then Attach returns the
		// handle that stage 1 polls.
		CCharacter d_CharaClass = d_ActorManager.CreateActorComponent<CCharacter>();

		//※パラメータ情報生成
		CCharacter.CSetupParameter d_Param = new CCharacter.CSetupParameter();

		// MstIDから検索
		int idol_id = 0;
		if(m_SelectMstCharacter == -1)
		{
			idol_id = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id;
		}else
		{
			idol_id = m_SelectMstCharacter;
		}

		// Only the first entry matching the idol is used; without a match, the class request keeps
		// its earlier motion, lip and voice IDs.
		foreach (CPreviewActionList.CPreviewActionListData d_ActionListData in m_ActionList.preview_action_list)
		{
			if( d_ActionListData.IdolID != idol_id ){
				continue;
			}

			m_RequestParam[m_iLoadClass].m_iMotCtrlID = d_ActionListData.ClassData[m_iLoadClass].MotCtrID;
			m_RequestParam[m_iLoadClass].m_iLipID = d_ActionListData.ClassData[m_iLoadClass].LipPackID;
			m_RequestParam[m_iLoadClass].m_iVoicePackID = d_ActionListData.VoicePackID;

			// A random entry from this class's list for the chosen emotion supplies the motion and
			// voice IDs that stage 1 plays.
			if(m_MotionChange == true && m_ActionType != eACTION_TYPE.eMAX)
			{
				CPreviewActionList.CEmotionData motion_data = null;
				switch(m_ActionType)
				{
				case CCharacterPreview.eACTION_TYPE.eHAPPY:
					motion_data = CDefine.Random(d_ActionListData.ClassData[m_iLoadClass].Happy);
					break;
				case CCharacterPreview.eACTION_TYPE.eGOOD:
					motion_data = CDefine.Random(d_ActionListData.ClassData[m_iLoadClass].Good);
					break;
				case CCharacterPreview.eACTION_TYPE.eNOT_GOOD:
					motion_data = CDefine.Random(d_ActionListData.ClassData[m_iLoadClass].NotGood);
					break;
				case CCharacterPreview.eACTION_TYPE.eBAD:
					motion_data = CDefine.Random(d_ActionListData.ClassData[m_iLoadClass].Bad);
					break;
				}

				if(motion_data != null)
				{
					m_iMotionID = motion_data.MotID;
					m_iVoiceID = motion_data.VoiceID;
				}else
				{
					Debug.LogError("[CCharacterPreview::CharacterCreate] EmotionData null Error");
				}
			}

			break;
		}
		
		d_Param.Create();

		//※モデルデータリクエスト
		d_Param.m_iCategory = 1;// PREVIEW用の1で固定
		d_Param.m_iMotionID = m_RequestParam[m_iLoadClass].m_iMotCtrlID;
		d_Param.m_iVoiceID = m_RequestParam[m_iLoadClass].m_iVoicePackID;
		d_Param.m_iLipID = m_RequestParam[m_iLoadClass].m_iLipID;
		d_Param.m_iMstIdolID = idol_id;
		d_Param.m_uiClassNum = (uint)m_iLoadClass;
		d_Param.m_sAttachNodeName = m_sAttachNode;
		
		// 衣装のパーツをコピー
		for(int i=0; i<d_Param.m_iModelIDList.Length; ++i)
		{
			// Copies as many slots as the parameter's model list holds, which must not exceed the
			// six request slots.
			d_Param.m_iModelIDList[i] = m_RequestParam[m_iLoadClass].m_iPartID[i];
		}
		
		d_CharaClass.SetAccPartsID(m_RequestParam[m_iLoadClass].m_iAccPartsID);

		m_iLoadTarget = d_ActorManager.Attach(d_CharaClass, d_Param);
	}

	// 読込開始
	public void LoadRequest(bool a_bMotionChange)
	{
		// Requests made while a load is running are dropped, including their a_bMotionChange
		// value.
		if( m_bLoad == true ) {
			return;
		}

		Release();

		// 次のロードのためリリースが必ず先
		m_bLoad = true;
		if( m_LookCursor != null )
		{
			// The class is read again so a cursor change since the last load takes effect.
			m_iLoadClass = m_LookCursor.m_Class;
		}

		m_MotionChange = a_bMotionChange;

		m_iSubProgress = 0;
	}

	// セットされたノードの変更
	public void SetAttachNode(string a_sName)
	{
		m_sAttachNode = a_sName;
	}

	// 解放
	public void Release()
	{
		// 確保したキャラの解放
		CActorManager d_ActorManager = CMonoSingleton<CActorManager>.Instance;
		// With no held actor or a failed lookup, nothing is detached and the handle is kept.
		if( m_iLoadTarget >= 0 )
		{
			CCharacter d_Chara = CMonoSingleton<CActorManager>.Instance.GetActor(m_iLoadTarget) as CCharacter;
			if(d_Chara != null)
			{
				// Lip playback is stopped before the actor is detached.
				d_Chara.StopLip(0.0f);
				d_ActorManager.Detach(m_iLoadTarget);
				m_iLoadTarget = -1;
			}
		}
	}

	// ドラッグした時の回転処理
	void OnDrag(Vector2 delta)
	{
		if(m_iLoadTarget == -1)
		{
			return;
		}

		CCharacter d_Chara = CMonoSingleton<CActorManager>.Instance.GetActor(m_iLoadTarget) as CCharacter;
		Quaternion rot = d_Chara.GetRotate();
		Vector3 euler = rot.eulerAngles;
		// A horizontal drag turns the character about Y: delta.x of 10 lowers the yaw by 10
		// degrees.
		euler.y -= delta.x;
		d_Chara.SetRotate(Quaternion.Euler(euler));
	}

	// キャラクターIDを決め打ちで指定
	public void SetCharaID(int a_iCharaID)
	{
		m_SelectMstCharacter = a_iCharaID;
	}

	// クラスIDを決め打ちで指定
	public void SetClassID(int a_iClassID)
	{
		m_iLoadClass = a_iClassID;
	}

	// ドロップされた時の処理
	void OnDrop(GameObject drag)
	{
		Debug.Log("DropItem:" + drag.name);

		CCostumeIcon costume = drag.GetComponent<CCostumeIcon>();
		if(costume == null)
		{
			return;
		}

		// 切り替えるパーツの指定がない場合は何もせず返す
		if(m_ChangeCosType == 0)
		{
			return;
		}
		
		if(m_Event.Count > 0)
		{
			// The dragged object goes into the first parameter of the first delegate, then every
			// delegate in the list runs.
			EventDelegate.Parameter param = m_Event[0].parameters[0];
			param.obj = drag;

			EventDelegate.Execute(m_Event);
		}else
		{
			CAsWear a_Wear = costume.m_Wear;
			CCharacterBase.eACCESSORY_DATA d_AccData = CCharacterBase.eACCESSORY_DATA.eMAX;

			// Slots that are not accessories leave eMAX, so Setup applies the garment by its own
			// part type and touches no accessory entry.
			if(m_ChangeCosType == (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1)
			{
				d_AccData = CCharacterBase.eACCESSORY_DATA.eDATA_1;
			}else if(m_ChangeCosType == (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_2)
			{
				d_AccData = CCharacterBase.eACCESSORY_DATA.eDATA_2;
			}

			Setup(a_Wear, d_AccData);
			// true makes the new load play the reaction motion chosen by Setup.
			LoadRequest(true);
		}
	}

	// セットポジションを換える(エディタから呼び出し用
	public void SetPos(float a_x, float a_y, float a_z)
	{
		// Stored values take effect only when the next load finishes in stage 1.
		m_CharacterPos[0] = a_x;
		m_CharacterPos[1] = a_y;
		m_CharacterPos[2] = a_z;
	}

	// セットローテーションを換える(エディタから呼び出し用
	public void SetRot(float a_x, float a_y, float a_z)
	{
		m_CharacterRot[0] = a_x;
		m_CharacterRot[1] = a_y;
		m_CharacterRot[2] = a_z;
	}
}

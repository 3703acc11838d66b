/*
 * Runs the costume-strengthening scene as a frame-driven state machine in Update. It sends the
 * scene-start requests, loads the config table, waits for the effect actor, starts the base-select
 * view and the tutorial, then idles until a menu, back button or status tap sets the end state. A
 * coroutine switches between the two sub-views, base select and strengthening, masking input while
 * one animates out and the other in; m_SceneID names the active view. Leaving the scene plays the
 * active view's out animation, saves its sort via Exit, then changes scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCostumeStrengtheningMain : CSceneBase
{
	public enum eCOS_SCENE_ID
	{
		eCOS_BASE = 0,
		eCOS_STR,
	};

	private enum eLOAD_TARGET
	{
		eMST_CONFIG = 0,

		eMAX,
	}
	private enum ePROG_UPDATE
	{
		ePROG_NET_START = 0,
		ePROG_JSON,
		ePROG_START,
		ePROG_TUTORIAL,
		ePROG_TUTORIAL_WAIT,
		ePROG_MAIN,
		ePROG_END_ANIM,
		ePROG_END,

		ePROG_MAX,
	};
	public CCostumeBaseSelect m_CostumeBaseSelect;
	public CCostumeStrengthening m_CostumeStringThening;
	public eCOS_SCENE_ID m_SceneID;

	/// <summary>
	/// Holds an ePROG_UPDATE value; ePROG_MAX means finished, and Update does nothing further.
	/// </summary>
	private int m_iMainProgress;
	/// <summary>
	/// Step counter shared by NetworkSceneStart and JsonLoad; each resets it to 0 when it hands
	/// off.
	/// </summary>
	private int m_iSubProgress;
	
	[HideInInspector]
	public CCostumeIcon m_sSelectCostume { get ;set;}
	
	private int m_iMaxCosLv = 0;

	private int[] m_iLoadTarget = new int[(int)eLOAD_TARGET.eMAX];

	/// <summary>
	/// Target scene of the exit sequence; -1 until an exit is requested.
	/// </summary>
	private int m_iMoveSceneID = -1;

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// 演出開始
		CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);

		// The effect actor load starts here, and ePROG_START waits for it to finish.
		this.GetComponent<CCostumeStrengtheningEvent>().LoadRequest();
	}

	// Update is called once per frame
	void Update ()
	{
		switch( m_iMainProgress )
		{
		case (int)ePROG_UPDATE.ePROG_NET_START:
			NetworkSceneStart();
			break;
		case (int)ePROG_UPDATE.ePROG_JSON:
			JsonLoad();
			break;
		case (int)ePROG_UPDATE.ePROG_START:
			// Stays in this state until the effect actor has loaded.
			if( this.GetComponent<CCostumeStrengtheningEvent>().isLoadEnd() == true )
			{
				// ベース選択の演出・初期化
				m_CostumeBaseSelect.PlayAnimation(true,true);
				// バックボタン演出開始
				CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true );

				SetupBaseSelect();

				m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL;
			}
			break;
		case (int)ePROG_UPDATE.ePROG_TUTORIAL:
			CMonoSingleton<CTutorialMain>.Instance.TutorialStart(25);
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL_WAIT;
			break;
		case (int)ePROG_UPDATE.ePROG_TUTORIAL_WAIT:
			if( CMonoSingleton<CTutorialMain>.Instance.IsEnd() == true )
			{
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;
			}
			break;
		// Idle; progress moves on only when ChangeScene, ChangeProfileScene, ChangeIdolSelectScene
		// or TouchBackButton sets ePROG_END_ANIM.
		case (int)ePROG_UPDATE.ePROG_MAIN:
			break;
		case (int)ePROG_UPDATE.ePROG_END_ANIM:
			EndAnimation();
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_END;
			break;
		case ( int)ePROG_UPDATE.ePROG_END:
			if( IsPlayingEndAnimation() == true)
			{
				// 終了処理
				SaveSort();
				
				// シーン遷移
				CSceneBase.CCreateSceneParameter param = null;
				// Only the profile and idol-select targets get a parameter telling them to return
				// here; other targets receive null.
				switch( m_iMoveSceneID )
				{
				case (int)CSceneList.eSCENE.ePROFILE:
					param = new CProfile.CProfileCreateParam();
					((CProfile.CProfileCreateParam)param).m_iBackSceneID = (int)CSceneList.eSCENE.eCOSTUME_STRENGTHENING;
					break;
				case (int)CSceneList.eSCENE.eIDOL_SELECT:
					param = new CIdolSelect.CIdolSelectCreateParam();
					((CIdolSelect.CIdolSelectCreateParam)param).m_iBackSceneID = (int)CSceneList.eSCENE.eCOSTUME_STRENGTHENING;
					break;
				default:
					break;
				}
				CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iMoveSceneID,param,false);
				
				// Matches no case, so the scene change runs once.
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAX;
			}
			break;
		default:
			break;
		}

	}

	public void UpdateShelfNum()
	{
		switch(m_SceneID)
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			// ベース選択
			m_CostumeBaseSelect.UpdateShelfNum();
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			// 育成
			m_CostumeStringThening.UpdateShelfNum();
			break;
		default:
			break;
		}
	}

	// 現在の表示中のソートを保存
	public void SaveSort()
	{
		switch(m_SceneID)
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			// ベース選択
			m_CostumeBaseSelect.Exit();
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			// 育成
			m_CostumeStringThening.Exit();
			break;
		default:
			break;
		}
	}

	private void EndAnimation()
	{
		switch(m_SceneID)
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			// ベース選択
			m_CostumeBaseSelect.PlayAnimation(false,true);
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			// 育成
			m_CostumeStringThening.PlayAnimation(false,true);
			break;
		default:
			break;
		}

		// The back button is animated away only when the target is eMANAGE.
		if( m_iMoveSceneID == (int)CSceneList.eSCENE.eMANAGE )
		{
			// バックボタン演出開始
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(false );
		}
	}

	/// <summary>
	/// Asks whichever view m_SceneID names; ePROG_END polls this every frame.
	/// </summary>
	private bool IsPlayingEndAnimation()
	{
		bool ret = false;
		switch(m_SceneID)
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			// ベース選択
			ret = m_CostumeBaseSelect.IsEndAnimation();
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			// 育成
			ret = m_CostumeStringThening.IsEndAnimation();
			break;
		default:
			break;
		}
		return ret;
	}

	/// <summary>
	/// Step 0 starts the config table load. Step 1 polls it, then applies the coin cap and the
	/// maximum costume level before moving to ePROG_START.
	/// </summary>
	private void JsonLoad()
	{
		switch( m_iSubProgress )
		{
		case 0:
			// 衣装強化 config
			m_iLoadTarget[(int)eLOAD_TARGET.eMST_CONFIG] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_CONFIG );
			
			++m_iSubProgress;
			break;
		case 1:
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iLoadTarget[(int)eLOAD_TARGET.eMST_CONFIG]) == true )
			{
				string tableData = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadTarget[(int)eLOAD_TARGET.eMST_CONFIG]);
				CMstConfig config = JsonFx.Json.JsonReader.Deserialize<CMstConfig>(tableData);
				//コイン保存最大値設定
				CMonoSingleton<CParamManager>.Instance.m_PlayerParam.MaxCoin = config.mst_config.COIN_MAX.int_value;

				int size = CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.mst_wear_experience.Length;
				// The maximum level is the level of the last experience entry, so the table needs
				// at least one entry.
				m_iMaxCosLv = CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.mst_wear_experience[size-1].level;

				m_iMainProgress = (int)ePROG_UPDATE.ePROG_START;
				m_iSubProgress = 0;
			}
			break;
		default:
			break;
		};
	}

	/// <summary>
	/// Step 0 waits until no request is in flight, step 1 sends the scene-start batch, and step 2
	/// waits for the replies.
	/// </summary>
	private void NetworkSceneStart()
	{
		switch( m_iSubProgress )
		{
		case 0:
			if( this.GetComponent<CCostumeStrengtheningNetwork>().isRequest() == false )
			{
				++m_iSubProgress;
			}
			break;
		case 1:
			// リクエスト
			this.GetComponent<CCostumeStrengtheningNetwork>().Request((int)CCostumeStrengtheningNetwork.eREQUEST_TYPE.eREQUEST_SCENESTART);
			++m_iSubProgress;
			break;
		case 2:
			if( this.GetComponent<CCostumeStrengtheningNetwork>().isRequest() == true )
			{
				break;
			}
			List<int> codeList = this.GetComponent<CCostumeStrengtheningNetwork>().GetStatusCodes();
			// Any status code other than 20003 sends the sequence back to step 0 to resend. An
			// empty list, or one holding only 20003 codes, moves on to ePROG_JSON.
			if( codeList.Count > 0 )
			{
				foreach( int code in codeList )
				{
					if( code != 20003 )
					{
						m_iSubProgress = 0;
						return;
					}
				}
			}
		
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_JSON;
			m_iSubProgress = 0;
			break;
		default:
			break;
		};
	}

	// 衣装上限レベル
	public int GetGameMaxCosLv()
	{
		return m_iMaxCosLv;
	}

	// 表示レベル
	public int GetNextLevel( int a_experience, int a_iSumMaterialExp)
	{
		// Walks the experience table in order, keeping the level of the last entry whose threshold
		// is at most the current plus material experience, and stops at the first entry above it.
		// With entries (1,0), (2,100), (3,250), 80 + 50 = 130 gives level 2. If the first
		// threshold already exceeds the total, the result is 1.
		int level = 1;
		int nowExp = a_experience + a_iSumMaterialExp;
		
		int experience = 0;
		foreach( CMstWearExperience.CMstWearExperienceData data in CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.mst_wear_experience )
		{
			experience = data.experience;
			if( experience > nowExp)
			{
				break;
			}
			level = data.level;
		}
		return level;
	}

	private void SetupBaseSelect()
	{
		m_CostumeBaseSelect.SetNow();
	}

	private void SetupCostumeStringThening()
	{
		// つよさ強化
		m_CostumeStringThening.SetNow();
	}
	
	/// <summary>
	/// Masks input, exits the strengthening view and prepares base select before the coroutine
	/// animates the swap; CostumeBaseToStr is the mirror image.
	/// </summary>
	public void CostumeStrToBase()
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);

		m_CostumeStringThening.Exit();

		SetupBaseSelect();

		StartCoroutine(CostumeViewChangeWait( eCOS_SCENE_ID.eCOS_STR, eCOS_SCENE_ID.eCOS_BASE ));
	}
	
	public void CostumeBaseToStr()
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);

		m_CostumeBaseSelect.Exit();

		SetupCostumeStringThening();

		StartCoroutine(CostumeViewChangeWait( eCOS_SCENE_ID.eCOS_BASE, eCOS_SCENE_ID.eCOS_STR ));
	}
	
	public void ChangeScene( CCommonMenu a_menu )
	{
		a_menu.SetClickActive(false);

		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		m_iMoveSceneID = a_menu.m_SceneID;
	}

	public void ChangeProfileScene( CPlayerStatus a_status)
	{
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		m_iMoveSceneID = (int)CSceneList.eSCENE.ePROFILE;
	}

	public void ChangeIdolSelectScene( CIdoleStatus a_status)
	{
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		m_iMoveSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
	}

	// バックボタンをさわる
	public void TouchBackButton()
	{
		// On base select the back button leaves for eMANAGE; on strengthening it returns to base
		// select.
		switch(m_SceneID)
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			// 終了
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
			m_iMoveSceneID = (int)CSceneList.eSCENE.eMANAGE;
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			CostumeStrToBase();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Runs over several frames. It plays the outgoing view's out animation, waits a frame before
	/// polling IsEndAnimation, then lifts the input mask and plays the incoming view's in
	/// animation.
	/// </summary>
	private IEnumerator CostumeViewChangeWait( eCOS_SCENE_ID a_NowSceneID,eCOS_SCENE_ID a_NextSceneID  )
	{
		// 今のシーンを非表示にするための演出開始
		switch( a_NowSceneID )
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			m_CostumeBaseSelect.PlayAnimation(false,false);
			
			// Yields once so the out animation has started before its end is polled.
			yield return 0;
			
			while( m_CostumeBaseSelect.IsEndAnimation() == false )
			{
				yield return 0;
			}
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			m_CostumeStringThening.PlayAnimation(false,false);
			
			yield return 0;
			
			while( m_CostumeStringThening.IsEndAnimation() == false )
			{
				yield return 0;
			}
			break;
		default:
			break;
		}
		
		CMonoSingleton<CControlMask>.Instance.SetActive(false);

		// 次のシーンを表示するための演出開始
		switch( a_NextSceneID )
		{
		case eCOS_SCENE_ID.eCOS_BASE:
			m_CostumeBaseSelect.PlayAnimation(true,false);
			break;
		case eCOS_SCENE_ID.eCOS_STR:
			m_CostumeStringThening.PlayAnimation(true,false);
			break;
		default:
			break;
		}

		// m_SceneID changes only here, so until the swap finishes UpdateShelfNum, SaveSort and
		// TouchBackButton still act on the outgoing view.
		m_SceneID = a_NextSceneID;
	}
}

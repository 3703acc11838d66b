/*
 * Runs the startup steps that follow the title screen and then leaves for the next scene. Each
 * frame, Update looks up the handler for m_iMainProgress in m_ExecTable. Each handler advances
 * m_iSubProgress one step at a time, polling loaders, network requests, popups and fades.
 * StartExec prepares data and services, and LiveCheckExec handles an interrupted live.
 * NextSceneExec picks the destination from the flags that the earlier phases set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAfterTitle : CSceneBase
{
	[SerializeField] CTitleNetwork m_TitleNetwork = null;
	[SerializeField] CPopup m_Popup = null;
	CPushNotification m_PushNotification = new CPushNotification();
	/// <summary>
	/// LiveCheckExec's switch uses the plain numbers 0 to 6, which match these members in declared
	/// order.
	/// </summary>
	enum eLIVE_CHECK_PROG
	{
		eSTART = 0,
		eCHECK_WIN_START,
		eCHECK_WIN_YESNO,

		eAFTER_CHECK_WIN_START,
		eAFTER_CHECK_WIN_YESNO,
		eCHECK_WIN_RETURN,

		eEND_LIVE,
	}
	
	enum eMAIN_PROGRESS
	{
		eSTART = 0,
		eLIVE_CHECK,
		
		eNEXT_SCENE,
		
		eMAX,
	}
	
	private delegate void ExecProc( ref int a_iMainProgress );
	Dictionary<eMAIN_PROGRESS, ExecProc> m_ExecTable = new Dictionary<eMAIN_PROGRESS, ExecProc>();
	
	/// <summary>
	/// True while the saved firstFlag equals eDef_Choice_No; it later decides between the prologue
	/// and home.
	/// </summary>
	bool m_bFirst;
	/// <summary>
	/// Set when the player chooses to resume the interrupted live.
	/// </summary>
	bool m_bNextMusicScene = false;
	bool m_bHomeFade = false;
	int m_iMainProgress = (int)eMAIN_PROGRESS.eSTART;
	/// <summary>
	/// Update resets this to 0 on each phase change. After a scene change, NextSceneExec sets it to
	/// -1, which matches no case, so the handler then idles.
	/// </summary>
	int m_iSubProgress = 0;
	
	void Start()
	{
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		CMonoSingleton<CSaveDataManager>.Instance.Load<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
		
		CUserParameter UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		m_bFirst = ( UserParam.firstFlag == (int)CDefine.CHOICE_TYPE.eDef_Choice_No ) ? true : false;

		m_PushNotification.InitializeNotification();
		
		m_ExecTable[ eMAIN_PROGRESS.eSTART ]			= new ExecProc( StartExec );
		m_ExecTable[ eMAIN_PROGRESS.eLIVE_CHECK ]		= new ExecProc( LiveCheckExec );
		
		m_ExecTable[ eMAIN_PROGRESS.eNEXT_SCENE ]		= new ExecProc( NextSceneExec );
	}
	
	void Update()
	{
		// The handler works on a copy so that a phase change can be detected. The reset below then
		// overrides any sub-step the handler wrote; for example, LiveCheckExec step 2 choosing
		// eNEXT_SCENE makes NextSceneExec start at step 0.
		int iMainProgress = m_iMainProgress;
		m_ExecTable[ (eMAIN_PROGRESS)m_iMainProgress ]( ref iMainProgress );
		
		if( m_iMainProgress != iMainProgress )
		{
			m_iMainProgress = iMainProgress;
			m_iSubProgress = 0;
		}
	}
	
	void StartExec( ref int a_Main )
	{		
		switch( m_iSubProgress )
		{
		case 0:
			Debug.Log("[CAfterTitle::StartExec] Start");

			//静的リソース
			CMonoSingleton<CTableManager>.Instance.LoadRequestResident();
			
			if( m_bFirst )
			{
				//初回通信
				m_TitleNetwork.Request( CTitleNetwork.eCOMMAND.eTUTORIAL_FIRST );
			}
			m_iSubProgress++;
			break;
		case 1:
			// Stays on this step while isLoad() reports true and, for a first-run player, also
			// while the tutorial request is pending.
			if( CMonoSingleton<CTableManager>.Instance.isLoad() )
			{
				break;
			}

			if( m_bFirst )
			{
				if( m_TitleNetwork.isRequest() )
				{
					break;
				}
				// First-run ends only when the management flag is Yes. firstFlag is then saved as
				// Yes, so the next launch starts with m_bFirst false.
				if( CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetManageMentFlag() == (int)CDefine.CHOICE_TYPE.eDef_Choice_Yes )
				{
					CUserParameter UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
					m_bFirst = false;
					UserParam.firstFlag = (int)CDefine.CHOICE_TYPE.eDef_Choice_Yes;
					CMonoSingleton<CSaveDataManager>.Instance.Save( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
				}
			}
			m_iSubProgress++;
			break;
		case 2:
			if( m_PushNotification.Register() )
			{
				m_iSubProgress++;
			}
			break;
		case 3:
			// CShopBilling must be on this same GameObject; step 4 waits until isWait() turns
			// false.
			gameObject.GetComponent<CShopBilling>().StartRestore();
			m_iSubProgress++;
			break;
		case 4:
			if( !gameObject.GetComponent<CShopBilling>().isWait() )
			{
				m_iSubProgress++;
			}
			break;			
		case 5:
			a_Main = (int)eMAIN_PROGRESS.eLIVE_CHECK;
			Debug.Log("[CAfterTitle::StartExec] End");
			break;
		}
	}
	
	void LiveCheckExec( ref int a_iMainProgress )
	{
		switch( m_iSubProgress )
		{
		case 0:
			CMusicParameter MusParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
			// Without an interrupted live, no popup appears and the phase goes straight to
			// eNEXT_SCENE.
			if( MusParam.m_isLive )
			{
				CMonoSingleton<CFadeManager>.Instance.FadeOut(0.2f);
				m_iSubProgress = (int)eLIVE_CHECK_PROG.eCHECK_WIN_START;
			}
			else
			{
				a_iMainProgress = (int)eMAIN_PROGRESS.eNEXT_SCENE;
			}
			break;
			
		case 1:
			if( CMonoSingleton<CFadeManager>.Instance.IsFade() )
			{
				break;
			}
			
			m_Popup.Create( "中断されたライブのデータが存在します。\nライブを再開しますか？\n", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
			m_Popup.PlayViewAnimation( true );
			m_iSubProgress = (int)eLIVE_CHECK_PROG.eCHECK_WIN_YESNO;
			break;
			
		case 2:
			// OK only sets m_bNextMusicScene and switches phase. NO closes this prompt, and step 3
			// opens a second confirmation once IsEndAnimation() reports true.
			if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
			{
				m_bNextMusicScene = true;
				m_Popup.PlayViewAnimation( false );
				a_iMainProgress = (int)eMAIN_PROGRESS.eNEXT_SCENE;
			}
			else if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO )
			{
				//確認ウィンドウ終了
				m_Popup.PlayViewAnimation( false );
				m_iSubProgress = (int)eLIVE_CHECK_PROG.eAFTER_CHECK_WIN_START;
			}
			break;
			
		case 3:
			//確認ウィンドウ出現待ち
			if( m_Popup.IsEndAnimation() )
			{
				m_Popup.Create( "ライブを再開せずにゲームを開始します。\nよろしいですか？\n※消費したゲンキ！は戻りません。\n", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
				m_Popup.PlayViewAnimation( true );
				m_iSubProgress = (int)eLIVE_CHECK_PROG.eAFTER_CHECK_WIN_YESNO;
			}
			break;
			
		case 4:
			// On OK, the saved log_live_id is handed over before the eLIVE_END request, and the
			// popup stays open until step 6 sees the request finish. NO goes back to the first
			// prompt through step 5.
			if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
			{
				// ライブの完了
				// ライブ情報に記録していたライブが中断になっているライブIDを保持する
				CMusicParameter MusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
				m_TitleNetwork.SetSetLastLiveArg( MusicParam.log_live_id );

				m_TitleNetwork.Request( CTitleNetwork.eCOMMAND.eLIVE_END );
				m_iSubProgress = (int)eLIVE_CHECK_PROG.eEND_LIVE;
			}
			else if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO )
			{
				//確認ウィンドウ終了
				m_Popup.PlayViewAnimation( false );				
				m_iSubProgress = (int)eLIVE_CHECK_PROG.eCHECK_WIN_RETURN;
			}
			break;
			
		// Only after the live-end request is done does this step set m_bHomeFade, close the popup
		// and move on.
		case 6:
			// ライブ完了通信終了検知
			if( m_TitleNetwork.isRequest() )
			{
				break;
			}
			m_bHomeFade = true;
			
			m_Popup.PlayViewAnimation( false );
			a_iMainProgress = (int)eMAIN_PROGRESS.eNEXT_SCENE;
			break;
			
		case 5:
			// 質問に戻ってきたとき
			// 確認ウィンドウの上のウィンドウの終了を検知
			if( m_Popup.IsEndAnimation() )
			{
				m_iSubProgress = (int)eLIVE_CHECK_PROG.eCHECK_WIN_START;
			}
			break;
		}
	}

	void NextSceneExec( ref int a_iMainProgress )
	{
		switch( m_iSubProgress )
		{
		case 0:
			m_PushNotification.FinalizeNotification();

			//灰色ボタンの情報を獲得
			m_TitleNetwork.Request( CTitleNetwork.eCOMMAND.eRESIDENT_PARAM );
			m_iSubProgress++;
			break;
		case 1:
			//灰色ボタンの情報獲得確認
			if( m_TitleNetwork.isRequest() )
			{
				break;
			}
			m_iSubProgress++;
			break;
		// A resumed live goes to the music scene with m_isRecovery set and is checked before
		// anything else. Otherwise a first-run player fetches home parameters in step 3 before the
		// prologue, and everyone else goes home.
		case 2:
			//ライブ復帰
			if( m_bNextMusicScene )
			{
				CMusicMain.CMusicMainCreateParam CreateParam = new CMusicMain.CMusicMainCreateParam();
				CreateParam.m_isRecovery = true;
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eMUSIC, CreateParam, true);
			
				m_iSubProgress = -1;
			}
			else
			{
				if( m_bFirst )
				{
					m_TitleNetwork.Request( CTitleNetwork.eCOMMAND.eHOME_PARAM_GET_ONLY );
					m_iSubProgress ++;
				}
				else
				{
					CHome.CHomeCreateParam CreateParam = new CHome.CHomeCreateParam();
					CreateParam.m_bFade = true;
					CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eHOME, CreateParam, m_bHomeFade );
					m_iSubProgress = -1;
				}
			}
			break;
		case 3:
			//ホーム情報獲得
			if( m_TitleNetwork.isRequest() )
			{
				break;
			}

			//オープニング
			CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_BGM );
			CAdventure.CAdventureCreateParam AdvParam = new CAdventure.CAdventureCreateParam();
			// The script, word and story IDs all come from the prologue entry of the story
			// parameters.
			AdvParam.m_iScriptID = CMonoSingleton<CParamManager>.Instance.m_StoryParam.GetPrologueParam().script_resource_id;
			AdvParam.m_iWordsID = CMonoSingleton<CParamManager>.Instance.m_StoryParam.GetPrologueParam().script_word_resource_id;
			// プロローグも mst_story のストーリー: 一覧から読むものと同じく、終わりに終了を通知する
			AdvParam.m_iStoryID = CMonoSingleton<CParamManager>.Instance.m_StoryParam.GetPrologueParam().mst_story_id;
			// After the prologue, the adventure returns to the first idol select (CInitialEnd) and not to home.
			AdvParam.m_iBackSceneID = (int)CSceneList.eSCENE.eADD_IDOL_SELECT;
			CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eADVENTURE, AdvParam, false );
				
			m_iSubProgress = -1;
			break;
		}
	}
}

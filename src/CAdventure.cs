/*
 * Runs the Adventure scene as a state machine that advances one state per Update. It builds the
 * script engine and text and select windows and waits for the script, words and character table to
 * load. The script is then played with input enabled until it ends or is skipped. Input is blocked
 * from Start until the first fade ends, and again from the closing fade on. After that fade, a
 * story from the list waits for the endStory request, and then the back scene is loaded once.
 */
using UnityEngine;

//*****************************************************************
// Sceneクラス - アドベンチャー (ストーリー・プロローグの再生)
//*****************************************************************
/// <summary>
/// The Adventure scene: loads the script and word table named by its create parameter, plays the
/// script with a tap for each message (CCmdTable), keeps the lines read in the back log, and at
/// the end (or on skip) covers the screen, sends endStory when it played a story of the list, and
/// changes to the scene it came back for.
/// </summary>
public class CAdventure : CAdventureBase
{
	/// <summary>
	/// 生成パラメータ
	/// </summary>
	public class CAdventureCreateParam : CCreateSceneParameter
	{
		public int m_iScriptID;		// スクリプトのデータID
		public int m_iWordsID;		// 単語テーブルのデータID
		public int m_iBackSceneID;	// 終了後のシーン (CSceneList.eSCENE)
		public int m_iStoryID;		// ストーリーのマスタID (-1 はストーリー一覧のものでない: 終了通信なし)
		public CCreateSceneParameter m_BackSceneParam;	// 終了後のシーンに渡すパラメータ (null は既定)

		public CAdventureCreateParam()
		{
			m_iScriptID = 0;
			m_iWordsID = 0;
			m_iBackSceneID = (int)CSceneList.eSCENE.eHOME;
			m_iStoryID = -1;
			m_BackSceneParam = null;
		}
	}

	/// <summary>
	/// States advance with m_iState++, so their order is the flow.
	/// </summary>
	public enum eSTATE
	{
		eSTART,
		eLOAD,
		eLOAD_WAIT,
		eFADE_OUT,
		eFADE_OUT_WAIT,
		eSCRIPT,
		eFADE_IN,
		eFADE_IN_WAIT,
		eNETWORK_WAIT,
		eCHANGE_SCENE,
		eEND,
	}

	public const float kAUTO_WAIT = 1.0f;		// オート: 文字送りが終わってから次へ進むまで(秒)

	[SerializeField]
	private CAdventureNetwork m_Network = null;
	public CBackLog m_BackLog = null;

	private eSTATE m_iState = eSTATE.eSTART;
	private CAdventureCreateParam m_Param = null;
	private bool m_bAuto = false;
	private bool m_bSkip = false;

	//-------------------------------------------------------------------
	//! 開始
	//-------------------------------------------------------------------
	void Start()
	{
		Initialize();

		// Without a CAdventureCreateParam the defaults apply: script and words 0, back to home,
		// and no story.
		m_Param = m_CreateParam as CAdventureCreateParam;
		if( m_Param == null )
		{
			m_Param = new CAdventureCreateParam();
		}
		SetScriptNum( m_Param.m_iScriptID );
		SetWordsNum( m_Param.m_iWordsID );
		// A story id also becomes the selected story in the parameter manager, presumably so the
		// endStory request can read it.
		if( m_Param.m_iStoryID != -1 )
		{
			CMonoSingleton<CParamManager>.Instance.m_StoryParam.m_SelectedStoryMstID = m_Param.m_iStoryID;
		}

		// キャラクターの初期衣装に使う
		CMonoSingleton<CTableManager>.Instance.LoadRequest( CTableManager.eTABLE_TYPE.eMST_CHARACTER );

		// 操作無効化
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
	}

	//-------------------------------------------------------------------
	//! 更新
	//-------------------------------------------------------------------
	void Update()
	{
		switch( m_iState )
		{
		case eSTATE.eSTART:
			m_iState++;
			break;

		case eSTATE.eLOAD:
			ScriptEngineCreate();
			m_iState++;
			break;

		case eSTATE.eLOAD_WAIT:
			// Moves on once Load() reports true and the character table has finished loading.
			if( Load() && !CMonoSingleton<CTableManager>.Instance.isLoad( CTableManager.eTABLE_TYPE.eMST_CHARACTER ) )
			{
				m_iState++;
			}
			break;

		case eSTATE.eFADE_OUT:
			CMonoSingleton<CFadeManager>.Instance.FadeOut( 0.2f, (int)CFadeManager.eTYPE.eNORMAL );
			m_iState++;
			break;

		case eSTATE.eFADE_OUT_WAIT:
			if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
			{
				// Input opens only after this fade has ended, so taps reach the script only in
				// eSCRIPT.
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
				m_iState++;
			}
			break;

		case eSTATE.eSCRIPT:
			ScriptUpdate();
			// A skip leaves the script mid-way; both cases go on to the closing fade.
			if( m_bSkip || m_ScriptEngine.IsEnd() )
			{
				m_iState++;
			}
			break;

		case eSTATE.eFADE_IN:
			// Input is blocked again for the closing fade and the scene change.
			CMonoSingleton<CControlMask>.Instance.SetActive( true );
			CMonoSingleton<CFadeManager>.Instance.FadeIn( 0.2f, (int)CFadeManager.eTYPE.eNORMAL );
			m_iState++;
			break;

		case eSTATE.eFADE_IN_WAIT:
			if( CMonoSingleton<CFadeManager>.Instance.IsFade() )
			{
				break;
			}
			// ストーリー一覧から読んだものは終了を通知
			if( m_Param.m_iStoryID != -1 )
			{
				m_Network.Request( (int)CAdventureNetwork.eREQUEST_TYPE.eREQUEST_END_STORY );
				// Set directly rather than incremented, so a non-story script skips eNETWORK_WAIT
				// and goes straight to eCHANGE_SCENE.
				m_iState = eSTATE.eNETWORK_WAIT;
			}
			else
			{
				m_iState = eSTATE.eCHANGE_SCENE;
			}
			break;

		case eSTATE.eNETWORK_WAIT:
			if( !m_Network.isRequest() )
			{
				m_iState++;
			}
			break;

		case eSTATE.eCHANGE_SCENE:
			// eEND does nothing, so the release and the scene change happen once.
			EndRelease();
			CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_Param.m_iBackSceneID, GetBackSceneParam(), false );
			m_iState++;
			break;

		case eSTATE.eEND:
			break;
		}
	}

	//-------------------------------------------------------------------
	//! スクリプトエンジンの作成
	//-------------------------------------------------------------------
	private void ScriptEngineCreate()
	{
		TextWindowCreate();

		CScriptEngine.stEngineCreateParam param = new CScriptEngine.stEngineCreateParam();
		// 本体と並列処理の2つ
		param.m_iBuffMax       = 2;
		param.m_iFloatVarMax   = 10;
		param.m_iIntVarMax     = 20;
		param.m_iStringVarMax  = 10;

		param.m_TextWindow = m_TextWindow;
		param.m_SelectWindow = m_SelectWindow;
		param.m_CmdTable = new CCmdTable();
		param.m_ScriptParam = new CScriptParam();
		param.m_ScriptParam.m_ADV = this;
		param.m_CmdTable.Create();

		m_ScriptEngine = new CScriptEngine();
		m_ScriptEngine.Create( param );
	}

	//-------------------------------------------------------------------
	//! スクリプトの更新
	//-------------------------------------------------------------------
	private void ScriptUpdate()
	{
		// バックログを閉じたら再開
		if( m_bIdolPause && !m_BackLog.Visible )
		{
			AllIdolPause( false );
		}
		// While paused nothing advances: not the engine, the text, the fade or m_fAdvTime.
		if( m_bIdolPause )
		{
			return;
		}

		// メニューで消した選択肢はテキストウィンドウと一緒に戻す
		if( m_TextWindow.IsVisible() && m_SelectWindow.IsOpen() && !m_SelectWindow.GetVisible() )
		{
			m_SelectWindow.SetVisible( true, false );
		}

		// Example: m_fAccelTime 2 turns a 0.016 s frame into 0.032 s for the engine, the auto
		// timer, the text window and the fade.
		m_fDeltaTime = Time.deltaTime * m_fAccelTime;
		m_ScriptEngine.Update( m_fDeltaTime );
		// Runs after the engine update so that it sees the key wait of the current message.
		AutoUpdate();
		m_TextWindow.Update( m_fDeltaTime );
		m_Fade.Update( m_fDeltaTime );
		m_fAdvTime += m_fDeltaTime;
	}

	//-------------------------------------------------------------------
	//! オート: 文字送りが終わって kAUTO_WAIT 秒、ボイスと並列処理が終わっていたら次へ
	//-------------------------------------------------------------------
	private void AutoUpdate()
	{
		// Any failed condition resets the timer, so only unbroken waiting after typing ends
		// counts. At 0.02 s per frame, kAUTO_WAIT is reached after 50 frames.
		if( !m_bAuto || !m_TextWindow.KeyWaitFlag || m_TextWindow.IsUserHide() || !m_TextWindow.GetAnimEnd() )
		{
			m_fAutoTime = 0.0f;
			return;
		}
		m_fAutoTime += m_fDeltaTime;
		if( m_fAutoTime < kAUTO_WAIT || IsPlayingVoice() || !m_ScriptEngine.GetOtherProcessEnd() )
		{
			return;
		}
		m_fAutoTime = 0.0f;
		// Clearing the flag is what a tap does, so the script moves to the next line.
		m_TextWindow.KeyWaitFlag = false;
	}

	//-------------------------------------------------------------------
	//! 画面タップ: 消したウィンドウを戻す、文字送りを終える、次のメッセージへ
	//-------------------------------------------------------------------
	public void OnScreenClick()
	{
		// Taps are checked in order: restore a hidden window, ignore while choices are open,
		// finish the typing, then advance.
		if( m_iState != eSTATE.eSCRIPT || m_bIdolPause || m_BackLog.Visible )
		{
			return;
		}
		if( m_TextWindow.IsUserHide() )
		{
			m_TextWindow.Fade( true, false );
			return;
		}
		if( m_SelectWindow.IsOpen() )
		{
			return;
		}
		if( !m_TextWindow.GetAnimEnd() )
		{
			// The first tap only completes the typing, and a second one advances.
			m_TextWindow.SetForcedAnimEndFlag( true );
			return;
		}
		if( m_TextWindow.KeyWaitFlag )
		{
			m_TextWindow.KeyWaitFlag = false;
			// The forced flag is reset so the next message types normally, and the auto wait
			// starts over.
			m_TextWindow.SetForcedAnimEndFlag( false );
			m_fAutoTime = 0.0f;
		}
	}

	/// <summary>
	/// 選択肢ボタン (0から)
	/// </summary>
	public void OnClickSelect( int a_iIndex )
	{
		if( m_iState != eSTATE.eSCRIPT || m_bIdolPause )
		{
			return;
		}
		m_SelectWindow.Select( a_iIndex );
	}

	//-------------------------------------------------------------------
	//! メニュー
	//-------------------------------------------------------------------
	/// <summary>
	/// スキップ: スクリプトを最後まで飛ばして終了する
	/// </summary>
	public void RunSkip()
	{
		if( m_iState != eSTATE.eSCRIPT )
		{
			return;
		}
		// The script is left on the next Update while still in eSCRIPT.
		m_bSkip = true;
	}

	public void SetAutoFlag( bool a_bAuto )
	{
		m_bAuto = a_bAuto;
		m_fAutoTime = 0.0f;
	}

	public bool GetAutoFlag()
	{
		return m_bAuto;
	}

	public override void AddBackLog( string a_sName, string a_sText )
	{
		m_BackLog.AddLog( a_sName, a_sText );
	}

	public eSTATE GetState()
	{
		return m_iState;
	}

	//-------------------------------------------------------------------
	//! 戻り先のパラメータ (無ければ画面を出すよう指定した既定のもの)
	//-------------------------------------------------------------------
	private CCreateSceneParameter GetBackSceneParam()
	{
		// A given parameter is passed on unchanged. Home and story get default parameters with
		// their fade flags set, and other scenes get null.
		if( m_Param.m_BackSceneParam != null )
		{
			return m_Param.m_BackSceneParam;
		}
		switch( (CSceneList.eSCENE)m_Param.m_iBackSceneID )
		{
		case CSceneList.eSCENE.eHOME:
			CHome.CHomeCreateParam HomeParam = new CHome.CHomeCreateParam();
			HomeParam.m_bFade = true;
			return HomeParam;
		case CSceneList.eSCENE.eSTORY:
			CStoryMain.CStoryMainCreateParam StoryParam = new CStoryMain.CStoryMainCreateParam();
			StoryParam.m_bFadeOut = true;
			return StoryParam;
		}
		return null;
	}
}

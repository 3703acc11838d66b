/*
 * Runs the home screen as a per-frame state machine driven by m_iMainProgress. It waits for
 * network requests, loads an action-list JSON and a config table, builds the selected idol's
 * character and a hidden collision copy of it, then plays enter animations with a render-texture
 * fade before handing control to the user. In the main state, a touch on the collision model or 15
 * seconds without a touch picks a random action for that case and plays its motion, face, hand
 * morphs and lip sync; LateUpdate times each action and returns the character to its default pose.
 * m_iSubProgress is shared by the staged helpers, and m_iSceneID holds the pending destination
 * that public handlers set and the main state turns into an exit animation and scene change.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class CHome : CSceneBase
{
	/// <summary>
	/// ホームシーン生成パラメータ
	/// </summary>
	public class CHomeCreateParam : CSceneBase.CCreateSceneParameter
	{
		/// <summary>
		/// 背景の時間
		/// </summary>
		public float m_fBackBGTime;
		
		/// <summary>
		/// フェードをおこなうか
		/// </summary>
		public bool m_bFade;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CHomeCreateParam()
		{
			m_fBackBGTime = 0f;
			// With m_bFade false, ePROG_START goes straight to ePROG_SCENE_ANIM_START without
			// fading.
			m_bFade = false;
		}
	}
	
	// 進行状況
	private enum ePROG_UPDATE
	{
		/// <summary>
		/// Normal order is NET_START, JSON, START, optional FADE_WAIT, SCENE_ANIM_START,
		/// SCENE_ANIM_WAIT, then INFO only while InfoWinFirst is false, then LOGIN_BONUS, then
		/// TUTORIAL only while InfoWinFirst is false, then MAIN. Leaving runs SCENE_OUT_WAIT and
		/// CHANGE_SCENE; NOTICE is entered from ButtonClick and returns to MAIN.
		/// </summary>
		ePROG_NET_START,			// ネットワークの開始
		ePROG_JSON,					// ネットモードかどうかの見極めの前にやっておくこと
		
		ePROG_START,				// ホームのキャラクター生成
		ePROG_FADE_WAIT,			// フェードアウトまち
		ePROG_SCENE_ANIM_START,		// シーンアニメーション開始
		ePROG_SCENE_ANIM_WAIT,		// シーンアニメーション終了待ち
		
		ePROG_INFO,					// インフォ（初回起動時）
		
		ePROG_TUTORIAL,			// チュートリアル（成長しよう）へ
		ePROG_TUTORIAL_WAIT,
		ePROG_MAIN,					// ユーザー操作
		ePROG_SCENE_OUT_WAIT,		// シーンアニメーション終了待ち
		ePROG_CHANGE_SCENE,			// シーン切り替え
		ePROG_NOTICE,				// お知らせ
		
		ePROG_LOGIN_BONUS,		// ログインボーナス
		
		/// <summary>
		/// Set once the scene change is requested; Update has no case for it, so nothing more runs
		/// in Update afterwards.
		/// </summary>
		ePROG_MAX,
	}
	
	// アニメーションタイプ
	public enum eANIM_STATE
	{
		eANIM_STATE_OUT,
		eANIM_STATE_IN,
	}
	
	// イベントタイプ
	private enum eEVENT_TYPE
	{
		/// <summary>
		/// eRETURN sits at -2 and eNONE at -1, so neither can match an action-list ActionID;
		/// LateUpdate uses eRETURN to mean the character is blending back to its default pose.
		/// </summary>
		eRETURN = -1 - 1,	//帰る
		eNONE,	   			//無し
		eSTART,				//スタート（セリフ以外）
		eNO_USE,			//暇放置
		eHEAD_TAP,			//頭タッチ
		eBREAST_TAP,		//おっぱいタッチ
		eBODY_TAP,			//背中纏めてタッチ
	};
	
	// ロード対象
	private enum eLOAD_TARGET
	{
		/// <summary>
		/// Indexes into m_iLoadTarget, which holds the handles returned by the resource manager's
		/// Load and later passed to IsLoadEnd and GetTableData.
		/// </summary>
		eACTION_LIST_JSON,
		eTABLE_MST_CONFIG,
		eMAX
	};
	
	// フォントタイプ
	private enum eFONT_SIZE
	{
		/// <summary>
		/// Indexes into m_iFontSize; badge numbers use BIG below 10, MIDDLE from 10 to 99 and SMALL
		/// from 100 up, so longer numbers fit the same badge.
		/// </summary>
		eFONT_SIZE_SMALL,
		eFONT_SIZE_MIDDLE,
		eFONT_SIZE_BIG,
		eFONT_SIZE_MAX,
	};
	
	private const int kIDOL_ID_OFFSET = 1;
	
	/// <summary>
	/// Seconds without a touch in ePROG_MAIN before CharaEventListener fires an eNO_USE action.
	/// </summary>
	private const float kNO_USE_TIME = 15.0f;
	/// <summary>
	/// Blend time in seconds for motion changes and hand morphs; face morphs use a fixed 0.2
	/// instead.
	/// </summary>
	private const float kMOT_MOVE_TIME = 0.5f;
	
	public CInfoWindow m_InfoWindow;
	public GameObject CharaCamera;
	public GameObject m_HomeMainPanel;
	
	public CRenderTexture m_RenderTexture;

	/// <summary>
	/// Copy of the character driven by the same animator controller, so touch raycasts follow the
	/// pose; its colliders stay disabled except around the touch raycast.
	/// </summary>
	public GameObject m_CollisionModel;
	public CInformation m_Information;
	
	public UISprite PresentNewNum; 			// プレゼント用オブジェクト
	public UILabel NextGoalText; 			// 次の目標用オブジェクト
	public UISprite FriendNewNum; 			// 新着フレンド用オブジェクト
	public GameObject FriendPresentPanel;	// フレンドプレゼント用オブジェクト
	


	public UISprite m_NotiNewNum;			// お知らせ新着オブジェクト
	public UILabel m_NotiTextLabel;			// お知らせラベルオブジェクト
	public UILabel m_NotiNewNumLabel;		// お知らせ数ラベルオブジェクト

	private RaycastHit m_Hit;
	private Ray m_Ray;
	
	/// <summary>
	/// Stage counter for CharacterCreate, from 0 to 2, separate from m_iSubProgress.
	/// </summary>
	private int m_iCreateProgress;
	private int m_iMainProgress;
	/// <summary>
	/// Shared by NetworkSceneStart, LoadJson, LoginBonusProc and NoticeProc; each puts it back to 0
	/// when it hands over, because the next helper expects to start at case 0.
	/// </summary>
	private int m_iSubProgress;
	
	/// <summary>
	/// Seconds since the last touch in ePROG_MAIN; reset on a touch and when an eRETURN blend
	/// finishes.
	/// </summary>
	private float m_fScreenNoUseTime;
	/// <summary>
	/// Time spent in the current action while m_bEventFlag is set; compared first with the action's
	/// Time and then with 0.6 seconds during eRETURN.
	/// </summary>
	private float m_fEventTime;
	
	/// <summary>
	/// Pending destination scene; -1 means none, and any other value seen in ePROG_MAIN starts the
	/// exit.
	/// </summary>
	private int m_iSceneID;
	
	private Animator m_Animator;
	/// <summary>
	/// Last animation MoveAnim played, so a repeated request does not restart it.
	/// </summary>
	private eANIM_STATE m_AnimState;
	
	/// <summary>
	/// True while a render-texture fade runs; StartRenderTex ignores calls until UpdateRenderTex
	/// sees the fade end.
	/// </summary>
	private bool m_bRenderingStart;
	/// <summary>
	/// Actors passed to StartRenderTex, kept so UpdateRenderTex can restore their layers and hide
	/// them after a fade out.
	/// </summary>
	private CActorBase[] m_BackupRenTexObj;
	/// <summary>
	/// True from the start of a character action until its eRETURN blend completes; while set,
	/// CharaEventListener ignores touches and idleness.
	/// </summary>
	private bool m_bEventFlag;
	
	private int[] m_iFontSize;
	private int[] m_iLoadTarget;
	
	/// <summary>
	/// Actions for the selected idol and class, chosen in JsonSetup; CharacterCreate and every
	/// action method read it, so it must be set before ePROG_START.
	/// </summary>
	private CHomeActionList.CClassData m_ActionList;
	/// <summary>
	/// Index into m_ActionList.ActionData of the action now playing.
	/// </summary>
	private int m_iActionNum;
	private int m_iVoicePackID;
	private eEVENT_TYPE m_eEventType;
	
	public CLoginBonus m_LoginBonus;
	
	public GameObject m_CharacterNode;
	// 内部データ
	//-------------------------------------------------------------
	private static Dictionary<string, int> s_UpperKeyTable;
	
	private static Dictionary<string, int> s_LowerKeyTable;
	//-------------------------------------------------------------
	private void Awake ()
	{
	}
	
	/// <summary>
	/// 起動
	/// </summary>
	private void Start ()
	{
		// Loads the user save data, marks the first launch finished and saves it straight away,
		// before any home state runs.
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// 最初の起動を終わらせるフラグ
		UserParam.firstFlag = 1;
		// セーブしておく
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

		// ePROG_START casts m_CreateParam to CHomeCreateParam, so any other or missing parameter
		// is replaced with defaults here.
		if( !( CSceneBase.m_CreateParam is CHomeCreateParam ) )
		{
			// 何も入っていない時だけ新規に取得する。
			CSceneBase.m_CreateParam = new CHomeCreateParam();
		}
		//--------------------------------------------------
		// 内部データ初期化
		m_iCreateProgress = 0;
		m_iMainProgress = 0;
		m_fScreenNoUseTime = 0f;
		
		m_bEventFlag = false;
		m_fEventTime = 0f;
		
		m_iSceneID = -1;
		m_iActionNum = 0;
		m_iVoicePackID = 0;
		m_eEventType = eEVENT_TYPE.eNONE;
		//--------------------------------------------------
		
		// アニメーション初期化
		m_Animator = m_HomeMainPanel.GetComponent<Animator>();
		m_AnimState = eANIM_STATE.eANIM_STATE_OUT;
		
		// フォントサイズ初期化
		m_iFontSize = new int[(int)eFONT_SIZE.eFONT_SIZE_MAX];
		m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_SMALL] = 14;
		m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_MIDDLE] = 18;
		m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_BIG] = 26;
		
		// Filled by LoadJson. The control mask turned on below stays on until the enter animation
		// ends in ePROG_SCENE_ANIM_WAIT.
		m_iLoadTarget = new int[(int)eLOAD_TARGET.eMAX];
		
		// コントロールマスクを有効
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
	}
	
	/// <summary>
	/// With a non-empty notice string the badge shows the count but is hidden when it is 0; with an
	/// empty string the badge hides and a fixed no-notice text is shown.
	/// </summary>
	private void NotificationSetting()
	{
		int iInfoNum = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().information_count;
		string strInfo = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().information_string;
		
		int iFontSize = 0;
		string text_ = string.Empty;
		if( !string.IsNullOrEmpty( strInfo ) )
		{
			m_NotiNewNum.enabled = true;
			m_NotiNewNumLabel.enabled = true;
			m_NotiNewNumLabel.text = iInfoNum.ToString();
			
			// For example, 7 gives size 26, 42 gives 18 and 150 gives 14.
			if( iInfoNum < 10 )
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_BIG];
			}
			else if( iInfoNum >= 10 && iInfoNum < 100 )
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_MIDDLE];
			}
			else
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_SMALL];
			}
			
			if( iInfoNum == 0 )
			{
				m_NotiNewNumLabel.enabled = false;
				m_NotiNewNum.enabled = false;
			}
			else
			{
				m_NotiNewNumLabel.enabled = true;
				m_NotiNewNum.enabled = true;
			}
	
			
			m_NotiNewNumLabel.fontSize = iFontSize;
			
			// The pattern matches a backslash followed by n, so escaped line breaks sent as two
			// characters in the server text become real newlines.
			text_ = Regex.Replace( strInfo, @"\\n", "\n" );
		}
		else
		{
			m_NotiNewNumLabel.enabled = false;
			m_NotiNewNum.enabled = false;
			text_ = "通知なし";
		}

		m_NotiTextLabel.text = text_;
	}
	
	/// <summary>
	/// Shows the new-friend count on a label found by child name under FriendNewNum; a count of 0
	/// hides both sprite and label, and other counts use the same size steps as the notice badge.
	/// </summary>
	private void FriendSetting()
	{
		GameObject obj;
		UILabel friLabelObj;
		
		int iFontSize = 0;
		
		int iFriNum = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().friend_new_count;
		
		obj = FriendNewNum.gameObject.FindDeep("Fri_NewNum");
		friLabelObj = obj.GetComponent<UILabel>();
		
		if( iFriNum == 0 )
		{
			friLabelObj.enabled = false;
			FriendNewNum.enabled = false;
		}
		else
		{
			FriendNewNum.enabled = true;
			friLabelObj.enabled = true;
			friLabelObj.text = iFriNum.ToString();
			if( iFriNum < 10 )
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_BIG];
			}
			else if( iFriNum >= 10 && iFriNum < 100 )
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_MIDDLE];
			}
			else
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_SMALL];
			}
			
			friLabelObj.fontSize = iFontSize;
		}
	}
	
	/// <summary>
	/// Applies the same backslash-n replacement as the notice text to the next goal's name.
	/// </summary>
	private void NextGoalSetting()
	{
		string text_ = Regex.Replace( CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetTargetParam().name, @"\\n", "\n" );
		NextGoalText.text = text_;
	}
	
	/// <summary>
	/// Same steps as FriendSetting for presents; also re-run by LoginBonusProc after the bonus
	/// presentation ends.
	/// </summary>
	private void PresentSetting()
	{
		GameObject obj;
		UILabel preLabelObj;

		int iFontSize = 0;
		
		int iPreNum = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().present_count;
		
		obj = PresentNewNum.gameObject.FindDeep("Pre_NewNum");
		preLabelObj = obj.GetComponent<UILabel>();
		
		if( iPreNum == 0 )
		{
			preLabelObj.enabled = false;
			PresentNewNum.enabled = false;
		}
		else
		{
			PresentNewNum.enabled = true;
			preLabelObj.enabled = true;
			preLabelObj.text = iPreNum.ToString();
			
			if( iPreNum < 10 )
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_BIG];
			}
			else if( iPreNum >= 10 && iPreNum < 100 )
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_MIDDLE];
			}
			else
			{
				iFontSize = m_iFontSize[(int)eFONT_SIZE.eFONT_SIZE_SMALL];
			}
			
			preLabelObj.fontSize = iFontSize;
		}
	}
	
	/// <summary>
	/// 更新。
	/// </summary>
	private void Update()
	{
		// Runs at most one state per frame; waiting states only poll and stay where they are.
		switch( (ePROG_UPDATE)m_iMainProgress )
		{
		case ePROG_UPDATE.ePROG_NET_START:
			NetworkSceneStart();
			break;
		case ePROG_UPDATE.ePROG_JSON:
			LoadJson();
			break;
		case ePROG_UPDATE.ePROG_START:
			// キャラクターの生成。
			if( CharacterCreate() )
			{
				// Badges and status bars are filled only after CharacterCreate returns true, which
				// is after the render texture exists.
				m_Information.SetBannerData( CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetInformationMax() );
				FriendSetting();
				PresentSetting();
				NotificationSetting();
				NextGoalSetting();
				CMonoSingleton<CIdoleStatus>.Instance.SetNow();
				CMonoSingleton<CPlayerStatus>.Instance.SetNow();
				
				// Class ids start at 1, so subtracting 1 turns one into an index into
				// ClassBGMList; JsonSetup and CharacterCreate use the same offset.
				int iClassKind = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1;
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_BGM, 5, CDefine.ClassBGMList[iClassKind], false);
				
				// メニューのクリックコントロールを停止
				CMonoSingleton<CCommonMenu>.Instance.SetClickActive( false );
				
				// フェードが指定されていたら。
				if( ((CHomeCreateParam)CSceneBase.m_CreateParam).m_bFade )
				{
					// フェードを開始する。
					CMonoSingleton<CFadeManager>.Instance.FadeOut( 0.2f, (int)CFadeManager.eTYPE.eNORMAL );
Debug.Log("fadeout");
					
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_FADE_WAIT;
				}
				else
				{
					// フェードを行わない場合は飛ばす。
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_START;
				}
			}
			break;
		case ePROG_UPDATE.ePROG_FADE_WAIT:
			if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
			{
				// ここは常に遷移
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_START;
			}
			break;
		case ePROG_UPDATE.ePROG_SCENE_ANIM_START:
			
			// Sets the camera height to the main character's head height minus a small fixed
			// offset, keeping x and z; the character must already exist, which CharacterCreate
			// guarantees.
			Vector3 vCameraPos = CharaCamera.transform.position;
			vCameraPos.y = CMonoSingleton<CActorManager>.Instance.GetMainCharacter<CCharacter>().GetHeadPos().y
							- 0.00336995f;
			CharaCamera.transform.position = vCameraPos;
			
			// シーンアニメーションは必ず行う
			SceneAnim( true );
			
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_WAIT;
			break;
		case ePROG_UPDATE.ePROG_SCENE_ANIM_WAIT:
			
			// シーン遷移アニメ終了
			if( IsSceneEnterAnim() )
			{
				// コントロールマスクを無効
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
				// メニューのクリックコントロールを許可
				CMonoSingleton<CCommonMenu>.Instance.SetClickActive( true );
				
				// On first launch the info window opens before the login bonus; later launches go
				// straight to the bonus.
				if( !CMonoSingleton<CParamManager>.Instance.m_LocalParam.InfoWinFirst )
				{
					// 一度初回の設定が終わっていない場合
					m_InfoWindow.PlayViewAnimation( true );
					
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_INFO;
				}
				else
				{
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_LOGIN_BONUS;
				}
			}
			break;
		// Stays here while the window is visible; once hidden, the mask is turned on again every
		// frame until the close animation finishes.
		case ePROG_UPDATE.ePROG_INFO:
			
			// インフォが非表示になるまで待つ。
			if( m_InfoWindow.m_bVisible )
			{
				break;
			}
			
			// コントロールマスクを有効
			CMonoSingleton<CControlMask>.Instance.SetActive( true );
			// Infoのアニメが終了したら。
			if( !m_InfoWindow.IsPlayingAnimation() )
			{
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_LOGIN_BONUS;
			}
			
			
			break;
		// Reached only from LoginBonusProc while InfoWinFirst is false; starts tutorial process 1
		// once and then waits for it to end.
		case ePROG_UPDATE.ePROG_TUTORIAL:
			// メニューのクリックコントロールを許可
			CMonoSingleton<CCommonMenu>.Instance.SetClickActive( true );
			// チュートリアルプロセスを登録
			CMonoSingleton<CTutorialMain>.Instance.TutorialStart( 1 );
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL_WAIT;
			break;
		case ePROG_UPDATE.ePROG_TUTORIAL_WAIT:
			// 終了まち
			if( CMonoSingleton<CTutorialMain>.Instance.IsEnd() )
			{
				// コントロールマスクを無効
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;
			}
			break;
		case ePROG_UPDATE.ePROG_LOGIN_BONUS:
			LoginBonusProc();
			break;
		case ePROG_UPDATE.ePROG_MAIN:
			
			// Set on every main frame.
			CMonoSingleton<CNoticeWindowManager>.Instance.SetAwakeFlag( true );
			
			// タッチされていたら放置時間をリセット。
			if( CSingleton<CTouch>.Instance.GetTouch(0) )
			{
				m_fScreenNoUseTime = 0.0f;
			}
			else
			{
				m_fScreenNoUseTime += Time.deltaTime;
			}
			
			// CharaEventListener runs before InfoWinFirst is set below, so on the first main frame
			// of a first launch it still sees false and plays the eSTART action.
			CharaEventListener();
			
			// 一度初回の設定が終わったら。
			if( !CMonoSingleton<CParamManager>.Instance.m_LocalParam.InfoWinFirst )
			{
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.InfoWinFirst = true;
			}
			
			// Acts only if a handler has set m_iSceneID by this frame.
			SceneChange();
			
			break;
		// Waits for the exit animations started by SceneAnim(false), through the same check used
		// on entry.
		case ePROG_UPDATE.ePROG_SCENE_OUT_WAIT:
			
			// シーン遷移アニメ終了
			if( IsSceneEnterAnim() )
			{
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_CHANGE_SCENE;
			}
			
			break;
		case ePROG_UPDATE.ePROG_CHANGE_SCENE:
			
			// Only profile and idol-select destinations get a parameter naming home as the return
			// scene; every other destination is passed null.
			CSceneBase.CCreateSceneParameter cCreateParam = null;
			
			CActorManager cActorManager = CMonoSingleton<CActorManager>.Instance;
			
			// ホームで使っているキャラクターのリップを停止
			CCharacter cCharacter = cActorManager.GetMainCharacter<CCharacter>();
			// Lip sync is stopped before the character is detached below.
			if( cCharacter != null )
			{
				cCharacter.StopLip();
			}
			
			// シーンによる条件分岐
			switch( m_iSceneID )
			{
			case (int)CSceneList.eSCENE.ePROFILE:
				cCreateParam = new CProfile.CProfileCreateParam();
				(cCreateParam as CProfile.CProfileCreateParam).m_iBackSceneID = (int)CSceneList.eSCENE.eHOME;
				break;
			case (int)CSceneList.eSCENE.eIDOL_SELECT:
				cCreateParam = new CIdolSelect.CIdolSelectCreateParam();
				(cCreateParam as CIdolSelect.CIdolSelectCreateParam).m_iBackSceneID = (int)CSceneList.eSCENE.eHOME;
				break;
			}
		
			cActorManager.DetachMainCharacter();
			// Moving to ePROG_MAX leaves Update without a matching case, so ChangeScene is
			// requested only once.
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAX;
			
			// シーンチェンジ
			CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iSceneID, cCreateParam, false, 0.2f, 0, null);
			
			break;
		case ePROG_UPDATE.ePROG_NOTICE:
			NoticeProc();
			break;
		}
	}
	
	/// <summary>
	/// Case 0 lifts the control mask and starts the presentation. Case 1 polls IsPlay and, once it
	/// stops, refreshes the present badge and continues to the tutorial on first launch or to
	/// ePROG_MAIN otherwise.
	/// </summary>
	private void LoginBonusProc()
	{
		switch( m_iSubProgress )
		{
		case 0:
			// コントロールマスクを無効
			CMonoSingleton<CControlMask>.Instance.SetActive( false );
			// プレイ開始
			m_LoginBonus.Play();
			++m_iSubProgress;
			break;
		case 1:
			if( m_LoginBonus.IsPlay() )
			{
				// 演出再生中
				break;
			}
			else
			{
				m_iSubProgress = 0;
				
				PresentSetting();
				
				if( !CMonoSingleton<CParamManager>.Instance.m_LocalParam.InfoWinFirst )
				{
					// 一度初回の設定が終わっていない場合
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL;
				}
				else
				{
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;
				}
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Case 0 sends the Information request and case 1 waits for it. The state always returns to
	/// ePROG_MAIN, and only a reply with no status codes sets m_iSceneID to the notice's
	/// destination, which the next SceneChange call acts on.
	/// </summary>
	private void NoticeProc()
	{
		switch( m_iSubProgress )
		{
			// 表示データを取得。
		case 0:
			
			GetComponent<CHomeNetwork>().Request( (int)(CHomeNetwork.eNotice.Information) );
			++m_iSubProgress;
			break;
			
			// 完了まち。
		case 1:
			if( !GetComponent<CHomeNetwork>().isRequest() )
			{
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;
				// ステータスコードが無ければお知らせの遷移先へ。
				if( GetComponent<CHomeNetwork>().GetStatusCodes().Count <= 0 )
				{
					m_iSceneID = (int)CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().information_move_scene;
				}
				
				m_iSubProgress = 0;
			}
			break;
		}
	}
	
	/// <summary>
	/// ジェイソンをロードする。
	/// </summary>
	private void LoadJson()
	{
		// Case 0 starts both loads and keeps their handles; case 1 polls until both report done,
		// then parses them and moves to ePROG_START.
		switch( m_iSubProgress )
		{
		case 0:
			m_iLoadTarget[(int)eLOAD_TARGET.eACTION_LIST_JSON] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, 4 );
			m_iLoadTarget[(int)eLOAD_TARGET.eTABLE_MST_CONFIG] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_CONFIG );
			
			++m_iSubProgress;
			break;
		case 1:
			if(	CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadTarget[(int)eLOAD_TARGET.eACTION_LIST_JSON] ) && 
			   	CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadTarget[(int)eLOAD_TARGET.eTABLE_MST_CONFIG] ) )
			{
				JsonSetup();
				
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_START;
				m_iSubProgress = 0;
			}
			break;
		}
	}
	
	/// <summary>
	/// Jsonをセットアップする。
	/// </summary>
	private void JsonSetup()
	{
		// The first HomeActionList entry whose IdolID equals mst_character_id supplies ClassData
		// at the class id minus 1 and the voice pack ID. If none matches, m_ActionList and
		// m_iVoicePackID keep what they held before, which is null and 0 after Start. The stamina
		// heal interval from the config table is then copied into MaxGenkiTime.
		CHomeActionList cHomeActionList;
		
		CAsGetMyCharacter idolData = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		
		int iClassNum = idolData.mst_class_id - 1;
		
		string json = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadTarget[(int)eLOAD_TARGET.eACTION_LIST_JSON]);
		
		// 現在のアイドルの情報を取得
		cHomeActionList = JsonFx.Json.JsonReader.Deserialize<CHomeActionList>(json); //ファイルを読み込んで取得
		
		// データを見つける
		foreach( CHomeActionList.CActionList actionList in cHomeActionList.HomeActionList )
		{
			// アイドルのIDが合致していたら抜ける
			if( actionList.IdolID == idolData.mst_character_id )
			{
				m_ActionList = actionList.ClassData[iClassNum];
				m_iVoicePackID = actionList.VoicePackID;
				break;
			}
		}
		
		// スタミナ回復間隔の取得
		json = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadTarget[(int)eLOAD_TARGET.eTABLE_MST_CONFIG]);
		CMstConfig cMstConfig = JsonFx.Json.JsonReader.Deserialize<CMstConfig>(json);

		CMonoSingleton<CParamManager>.Instance.m_IdolParam.MaxGenkiTime = cMstConfig.mst_config.STAMINA_HEAL_INTERVAL.int_value;
	}
	
	// ネットワーク初期化待ち
	private void NetworkSceneStart()
	{
		// Case 0 waits for any request already in flight, case 1 sends the Master request, and
		// case 2 waits for it. It then sets HomeSceneFirstFlag, records the selected character and
		// class in the app-end save and moves to ePROG_JSON.
		switch( m_iSubProgress )
		{
		case 0:
			// ネットワークが終わったか。
			if( !GetComponent<CHomeNetwork>().isRequest() )
			{
				// ネットワーク実行
				++m_iSubProgress;
			}
			break;
		case 1:
			// アイディーを取得します。ネットワーク。
			GetComponent<CHomeNetwork>().Request( (int)(CHomeNetwork.eNotice.Master) );
			++m_iSubProgress;
			break;
		case 2:
			if( !GetComponent<CHomeNetwork>().isRequest() )
			{ 
				// 初めてホームのシーンに遷移したフラグをオン
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.HomeSceneFirstFlag = true;
				
				// 最後に遊んだキャラを記録
				// ※ゲーム起動時に前回遊んでいたキャラを表示するために必要になりました
				
				// 最後のデータを読み込み
				CMonoSingleton<CSaveDataManager>.Instance.Load<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
				CAppEndParameter appendData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
				if(appendData == null) appendData = new CAppEndParameter();
				
				// データを再セット
				appendData.selectCharaID = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetSelectIdolMstID();
				appendData.selectClassID = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetSelectIdolClassMstID();
				
				// 保存
				CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
				
				// ホームシーン開始状態
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_JSON;
				m_iSubProgress = 0;
			}
			break;
		}
	}
	
	/// <summary>
	/// 最後更新。
	/// </summary>
	private void LateUpdate()
	{
		// The render-texture fade is checked every frame, whatever the main state.
		UpdateRenderTex();
		
		if( m_bEventFlag )
		{
			m_fEventTime += Time.deltaTime;
			
			// Read every frame while an action runs, including during eRETURN, so m_iActionNum
			// must stay a valid index.
			float fTime = m_ActionList.ActionData[m_iActionNum].Time;
			
			if( m_eEventType == eEVENT_TYPE.eRETURN )
			{
				// After the default pose is set, 0.6 seconds pass before the action ends and
				// touches and idleness count again.
				if( m_fEventTime >= 0.6f )
				{
					m_fScreenNoUseTime = 0.0f;
					m_bEventFlag = false;
					m_fEventTime = 0.0f;
					m_eEventType = eEVENT_TYPE.eNONE;
				}
			}
			else if( m_fEventTime >= fTime )
			{
				// Example: an action with Time 3 plays for 3 seconds, then the pose returns during
				// eRETURN for 0.6 seconds, so the next touch counts after about 3.6 seconds.
				m_fEventTime = 0.0f;
				DefaultActionSetup( eEVENT_TYPE.eRETURN );
			}
		}
	}
	
	/// <summary>
	/// A value of 0 fades in and any other value fades out. Each actor's layer is backed up and
	/// pointed at m_RenderTexture; actors are switched on at once only when the fade manager
	/// reports a fade-in state.
	/// </summary>
	public void StartRenderTex( int a_iFadeInOutNum, float a_fFadeTime, CActorBase[] a_ActorData )
	{
		CRenderTexFadeManager cRenderTexFade = CMonoSingleton<CRenderTexFadeManager>.Instance;
		
		if( m_bRenderingStart == false )
		{
			if( a_iFadeInOutNum == 0 )
			{
				cRenderTexFade.FadeIn( a_fFadeTime );
			}
			else
			{
				cRenderTexFade.FadeOut( a_fFadeTime );
			}
			
			m_BackupRenTexObj = a_ActorData;
			
			m_RenderTexture.StartRendering();
			
			foreach( CActorBase TexObj in a_ActorData )
			{
				if( TexObj != null )
				{
					TexObj.BackupLayerNum();
					CCharacter chara = TexObj as CCharacter;
					chara.SetRenderTexObj(m_RenderTexture);
					
					if( cRenderTexFade.m_eRenderTexState == CRenderTexFadeManager.eRENDER_TEX_STATE.eRENDER_TEX_FADE_IN )
					{
						TexObj.SetActive( true );
					}
				}
			}
			
			cRenderTexFade.gameObject.SetActive( true );
			
			m_bRenderingStart = true;
		}
	}
	
	/// <summary>
	/// Once the fade manager stops fading, it ends rendering, hides the fade object, restores actor
	/// layers, hides actors after a fade out, and resets the fade state to none.
	/// </summary>
	private void UpdateRenderTex()
	{
		if( m_bRenderingStart == false )
		{
			return;
		}
		
		CRenderTexFadeManager cRenderTexFade = CMonoSingleton<CRenderTexFadeManager>.Instance;
		
		if( !cRenderTexFade.IsFade() )
		{
			m_RenderTexture.EndRendering();
			
			cRenderTexFade.gameObject.SetActive(false);
			
			m_bRenderingStart = false;

			foreach( CActorBase TexObj in m_BackupRenTexObj )
			{
				if( TexObj != null )
				{
					TexObj.RestoreLayerNum();
					
					if( cRenderTexFade.m_eRenderTexState == CRenderTexFadeManager.eRENDER_TEX_STATE.eRENDER_TEX_FADE_OUT )
					{
						TexObj.SetActive( false );
					}
				}
			}
			
			cRenderTexFade.m_eRenderTexState = CRenderTexFadeManager.eRENDER_TEX_STATE.eRENDER_TEX_FADE_NONE;
			
			m_BackupRenTexObj = null;
		}
	}
	
	private void MoveAnim( bool a_bIn )
	{
		if( a_bIn && m_AnimState != eANIM_STATE.eANIM_STATE_IN )
		{
			m_AnimState = eANIM_STATE.eANIM_STATE_IN;
			m_Animator.Play("HomeMainIn");
		}
		else if( !a_bIn && m_AnimState != eANIM_STATE.eANIM_STATE_OUT )
		{
			m_AnimState = eANIM_STATE.eANIM_STATE_OUT;
			m_Animator.Play("HomeMainOut");
		}
	}
	
	/// <summary>
	/// True once the current state on layer 0 has played through at least once, which is a
	/// normalizedTime of 1 or more.
	/// </summary>
	private bool IsAnimEnd()
	{
		bool bAnimEnd = false;

		if( m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f )
		{
			bAnimEnd = true;
		}
		
		return bAnimEnd;
	}
	
	/// <summary>
	/// Entering plays the UI-part enter animations, fades the character in through the render
	/// texture and plays HomeMainIn. Leaving skips the UI-part calls, fades the character out and
	/// plays HomeMainOut. Convert.ToInt32(!bIn) gives 0 when entering, which selects FadeIn.
	/// </summary>
	private void SceneAnim( bool bIn )
	{
		CActorManager cActorManager = CMonoSingleton<CActorManager>.Instance;
		CCharacter chara = cActorManager.GetMainCharacter<CCharacter>();
		
		if( bIn )
		{
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation( bIn );
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation( bIn );
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation( bIn );
			CMonoSingleton<CGenki>.Instance.PlayAnimation( bIn );
		}
		
		CActorBase[] pActorBase = new CActorBase[] { chara };
		
		StartRenderTex( Convert.ToInt32( !bIn ), 0.5f, pActorBase );
		
		MoveAnim( bIn );
	}
	
	/// <summary>
	/// Despite the name, this returns true only when all four UI parts report IsEndAnimation
	/// and the home panel animator has reached normalizedTime 1. It is used both after the enter
	/// animation and after the exit animation.
	/// </summary>
	private bool IsSceneEnterAnim()
	{
		// 終わってなかったら。
		if( !CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() ) { return false; }
		if( !CMonoSingleton<CGenki>.Instance.IsEndAnimation() ) { return false; }
		if( !CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() ) { return false; }
		if( !CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() ) { return false; }
		if( !IsAnimEnd() ) { return false; }
		
		return true;
	}
	
	/// <summary>
	/// Starts at most one action per frame and none while one runs: a finished touch raycasts
	/// through CharaCamera; otherwise 15 idle seconds trigger eNO_USE.
	/// </summary>
	private void CharaEventListener()
	{
		bool bHit = false;
		bool bNoUse = false;
		
		if( m_bEventFlag )
		{
			return;
		}
		
		// タッチされた時
		if( CSingleton<CTouch>.Instance.GetTouchEnded(0) )
		{
			// 当たり判定計算するためにコライダーを有効
			foreach (CapsuleCollider collider in m_CollisionModel.GetComponentsInChildren<CapsuleCollider>(true))
			{
			    collider.enabled = true;
			}
			foreach (BoxCollider collider in m_CollisionModel.GetComponentsInChildren<BoxCollider>(true))
			{
			    collider.enabled = true;
			}
			// レイを飛ばす
			Vector3 vPos = Input.mousePosition;
			
			m_Ray = CharaCamera.GetComponent<Camera>().ScreenPointToRay(vPos);

			// The collision model's colliders are enabled only around this raycast and disabled
			// right after it.
			bHit = Physics.Raycast(m_Ray, out m_Hit);
			// 計算終わったので
			
			// コライダーを無効に戻す
			foreach (CapsuleCollider collider in m_CollisionModel.GetComponentsInChildren<CapsuleCollider>(true))
			{
			    collider.enabled = false;
			}
			foreach (BoxCollider collider in m_CollisionModel.GetComponentsInChildren<BoxCollider>(true))
			{
			    collider.enabled = false;
			}
		}
		// タッチされていない時
		// 放置時間経過
		else if( m_fScreenNoUseTime >= kNO_USE_TIME )
		{
			bNoUse = true;
		}
		
		
		// チュートリアル中
		if( !CMonoSingleton<CParamManager>.Instance.m_LocalParam.InfoWinFirst )
		{
			// While InfoWinFirst is false an eSTART action starts whatever the input; a tap in the
			// same frame then replaces it.
			CommunicationSetup( eEVENT_TYPE.eSTART );
			m_bEventFlag = true;
		}
		
		// The hit collider's GameObject name picks the tap type: FACE and P_arm_bust have their
		// own types, and any other collider counts as a body tap.
		if( bHit )
		{
			switch( m_Hit.collider.gameObject.name )
			{
			// 頭タッチ
			case "FACE":
				CommunicationSetup( eEVENT_TYPE.eHEAD_TAP );
				break;
			// おっぱいタッチ
			case "P_arm_bust":
				CommunicationSetup( eEVENT_TYPE.eBREAST_TAP );
				break;
			// 背中纏めてタッチ
			default:
				CommunicationSetup( eEVENT_TYPE.eBODY_TAP );
				break;
			}

			Debug.Log( m_Hit.collider.gameObject.name );
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 43, false);
			m_bEventFlag = true;
		}
		else if( bNoUse )
		{
			CommunicationSetup( eEVENT_TYPE.eNO_USE );
			m_bEventFlag = true;
		}
	}
	
	// 動かす前に運動、表情、手のモーフを変更
	private void CommunicationSetup( eEVENT_TYPE a_eType )
	{
		// Picks a random action for a_eType and applies its motion, face, hand morphs and voice
		// lip sync to the main character; does nothing when there is no main character.
		CActorManager cActorManager = CMonoSingleton<CActorManager>.Instance;
		
		CCharacter cCharacter = cActorManager.GetMainCharacter<CCharacter>();
		
		if( cCharacter == null )
		{
			return;
		}
		
		m_eEventType = a_eType;
		
		// The event type is passed as the ActionID, so the action-list data numbers its actions
		// as eEVENT_TYPE does: eSTART is 0, eNO_USE is 1 and the tap types are 2 to 4.
		CommunicationActionNumSetup( (int)m_eEventType );
		
		int iMotion = m_ActionList.ActionData[m_iActionNum].MotionID;
		int iFace = m_ActionList.ActionData[m_iActionNum].FaceID;
		int iLeftHand = m_ActionList.ActionData[m_iActionNum].LeftHandID;
		int iRightHand = m_ActionList.ActionData[m_iActionNum].RightHandID;
		int iVoiceID = m_ActionList.ActionData[m_iActionNum].VoiceID;
		
		CommunicationMotionSetup( iMotion, kMOT_MOVE_TIME );
		cCharacter.m_MorphFace.Set( iFace, 0.2f );
		cCharacter.m_MorphHand.Set( iLeftHand, iRightHand, kMOT_MOVE_TIME );
		cCharacter.ChangeLip( iVoiceID );
		cCharacter.PlayLip();
	}
	
	// 動作をデフォルトに戻す
	private void DefaultActionSetup( eEVENT_TYPE a_eType )
	{
		// Returns the character to the action list's default motion, face and hands, then records
		// a_eType. LateUpdate passes eRETURN to start the 0.6-second return, and CharacterCreate
		// passes eNONE.
		CActorManager cActorManager = CMonoSingleton<CActorManager>.Instance;
		
		CCharacter cCharacter = cActorManager.GetMainCharacter<CCharacter>();
		
		if( cCharacter == null )
		{
			return;
		}
		
		int iMotion = m_ActionList.DefActionData.MotionID;
		int iFace = m_ActionList.DefActionData.FaceID;
		int iLeftHand = m_ActionList.DefActionData.LeftHandID;
		int iRightHand = m_ActionList.DefActionData.RightHandID;
	
		CommunicationMotionSetup( iMotion, kMOT_MOVE_TIME );
		cCharacter.m_MorphFace.Set( iFace, 0.2f );
		cCharacter.m_MorphHand.Set( iLeftHand, iRightHand, kMOT_MOVE_TIME );
		
		m_eEventType = a_eType;
	}
	
	// 動くコミュニケーションモーションにセットアップ
	private void CommunicationMotionSetup( int a_iMotionID, float a_fTime )
	{
		// Plays the same-named state on the collision model's Animator as on the character, so
		// touch hits match the visible pose.
		CActorManager cActorManager = CMonoSingleton<CActorManager>.Instance;
		
		CCharacter cCharacter = cActorManager.GetMainCharacter<CCharacter>();
		
		if( cCharacter == null )
		{
			return;
		}
		
		Debug.Log( "[CommunicationMotionSetup] MotionID::" + a_iMotionID.ToString() );
		
		CMotion cMotion = cCharacter.GetMotion();

		if( cMotion != null )
		{
			cMotion.ChangeMotion( a_iMotionID, a_fTime );
			m_CollisionModel.GetComponent<Animator>().Play( cMotion.GetParamName(a_iMotionID) );
		}
		else
		{
			Debug.LogError( "[CommunicationMotionSetup] Motion Null Error!!!" );
		}
	}
	
	// 動くコミュニケーションのアクション番号を設定
	private void CommunicationActionNumSetup( int a_iActionID )
	{
		// 数を数える
		int iHitNum = 0;
		// Two passes pick evenly among actions whose ActionID matches: count them, draw an index
		// below the count, then find that match. Example: ActionIDs {0,2,2,1,2} with id 2 give a
		// count of 3, and a draw of 1 selects index 2. With no matches, Random.Range(0,0) returns
		// 0, nothing is found, and m_iActionNum keeps its old value.
		for( int i = 0; i < m_ActionList.ActionData.Length; ++i )
		{
			if( m_ActionList.ActionData[i].ActionID == a_iActionID )
			{
				++iHitNum;
			}
		}
		
		// ランダム関数を使ってどのデータを使うか決めま～す
		int iRandomNum = UnityEngine.Random.Range( 0, iHitNum );

		iHitNum = 0;
		for( int i = 0; i < m_ActionList.ActionData.Length; ++i )
		{
			if( m_ActionList.ActionData[i].ActionID == a_iActionID )
			{
				if( iRandomNum == iHitNum )
				{
					m_iActionNum = i;
					break;
				}
				
				++iHitNum;
			}
		}
	}
	
	/// <summary>
	/// Any pending destination starts the exit: the mask blocks input, exit animations play and
	/// status clicks are disabled, then the state waits in ePROG_SCENE_OUT_WAIT.
	/// </summary>
	private void SceneChange()
	{
		if( m_iSceneID != -1 )
		{
			// コントロールマスクを有効
			CMonoSingleton<CControlMask>.Instance.SetActive( true );
			SceneAnim( false );
			
			// クリックを制限
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive( false );
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive( false );

			m_iMainProgress = (int)ePROG_UPDATE.ePROG_SCENE_OUT_WAIT;
		}
	}
	
	/// <summary>
	/// Buttons the click.
	/// </summary>
	/// <param name="a_Obj">押されたボタン.</param>
	public void ButtonClick( GameObject a_Obj )
	{		
		// メインでないときはリターン
		if( m_iMainProgress != (int)ePROG_UPDATE.ePROG_MAIN )
		{
			// Clicks are ignored outside ePROG_MAIN, including during the info, login bonus and
			// tutorial states.
			return;
		}
		
		CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 1, false);
		
		int iSceneID = -1;	// デフォルト値で仕様範囲外の値
		switch( a_Obj.name )
		{
			case "Friend_Button":			// フレンドへ
				iSceneID = (int)CSceneList.eSCENE.eFRIEND;
				break;
			case "Present_Button":			// プレゼントへ
				iSceneID = (int)CSceneList.eSCENE.ePRESENT;
				break;
			case "NextGoal":				// 次の目標へ
				iSceneID = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetTargetParam().move_scene;
				
				break;
			case "Notification":		// お知らせへ
				// The notice button changes state directly instead of setting a scene, and only
				// when there is notice text.
				string strInfo = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().information_string;
				if( ! string.IsNullOrEmpty( strInfo ) )
				{
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_NOTICE;
				}
				break;
		}
		
		// Only IDs from 0 to 33 are stored; the -1 left by unmatched buttons or the notice button
		// keeps any pending destination unchanged.
		if( iSceneID >= 0 && iSceneID < 34 )
		{
			m_iSceneID = iSceneID;
		}
	}
	
	// キャラクターの生成。
	private bool CharacterCreate()
	{
		// Returns true only after all three stages, one or more frames each. Stage 0 replaces the
		// main character using the selected idol's parts and m_ActionList's motion, morph and lip
		// IDs. Stage 1 waits for loading, then sets the default pose, collision model, node
		// rotation and eye tracking. Stage 2 retries CreateRenderTex until it succeeds.
		CCharacter cCharacter;
		
		CActorManager cActorManager = CMonoSingleton<CActorManager>.Instance;
		
		switch( m_iCreateProgress )
		{
		case 0:
			// キャラクターを作成して。
			// 登録する。
			
			CCharacter cHomeCharacter = cActorManager.CreateActorComponent<CCharacter>();
			CCharacter.CSetupParameter cCharaParam = new CCharacter.CSetupParameter();

			CAsGetMyCharacter cIdolData = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			
			int iClassNum = cIdolData.mst_class_id -1;
			
			// 現在のメインキャラを削除。
			cActorManager.DetachMainCharacter();
			
			cCharaParam.Create();
			// 各パーツのモデルIDを取得
			int[] pAttachedParts = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolResourceID();			
			for( int i = 0; i < pAttachedParts.Length; i++ )
			{
				// Requires m_iModelIDList, built by Create, to have at least as many entries as
				// the resource ID array.
				cCharaParam.m_iModelIDList[i] = pAttachedParts[ i ];
				Debug.Log("[CharacterCreate] ModelID::" + cCharaParam.m_iModelIDList[i].ToString());
			}
			cHomeCharacter.SetAccPartsID( CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolEquipAccessoryPartID() );
			
			cCharaParam.m_iCategory = 1;
			cCharaParam.m_iMotionID = m_ActionList.MotCtrlID;
			cCharaParam.m_iMorphID = m_ActionList.MorphPackID;
			cCharaParam.m_uiClassNum = (uint)iClassNum;
			cCharaParam.m_sAttachNodeName = "CharacterNode";
			cCharaParam.m_iVoiceID = m_iVoicePackID;
			cCharaParam.m_iLipID = m_ActionList.LipPackID;
			cCharaParam.m_iMstIdolID = cIdolData.mst_character_id;
			
			// 登録をしましょう。
			cActorManager.AttachMainCharacter( cHomeCharacter, cCharaParam );
			CMonoSingleton<CBackGroundObject>.Instance.Attach( true );

			++m_iCreateProgress;
			break;
		case 1:
			// 終わるまで取ろうぜ！
			cCharacter = cActorManager.GetMainCharacter<CCharacter>();
			if( cCharacter.m_bCreate &&
			    cCharacter.IsLoadMotionEnd() &&
				cCharacter.IsLoadMorphEnd() )
			{
				// The character is active only long enough to apply the default pose and start its
				// motion, then hidden again; StartRenderTex is what can switch it back on.
				cCharacter.SetActive(true);
				DefaultActionSetup( eEVENT_TYPE.eNONE );
				cCharacter.GetMotion().PlayMotion();
				
				CMonoSingleton<CRenderTexFadeManager>.Instance.m_RenderCamera = m_RenderTexture.m_RenderCamera;
			
				cCharacter.SetActive(false);
				
				m_CollisionModel.SetActive( true );
				// The collision model shares the character's animator controller and position, and
				// its core is scaled evenly by CollModelScale so its colliders line up with the
				// character.
				m_CollisionModel.GetComponent<Animator>().runtimeAnimatorController = cCharacter.GetAnimator().runtimeAnimatorController;
				m_CollisionModel.transform.localPosition = cCharacter.GetPosition();
				GameObject cCoreObject = m_CollisionModel.FindDeep("core");
				Vector3 vScale = cCoreObject.transform.localScale;
				vScale.x = m_ActionList.CollModelScale;
				vScale.y = m_ActionList.CollModelScale;
				vScale.z = m_ActionList.CollModelScale;
				cCoreObject.transform.localScale = vScale;
				
				// コライダーを無効
				foreach (CapsuleCollider collider in m_CollisionModel.GetComponentsInChildren<CapsuleCollider>(true))
				{
				    collider.enabled = false;
				}
				foreach (BoxCollider collider in m_CollisionModel.GetComponentsInChildren<BoxCollider>(true))
				{
				    collider.enabled = false;
				}

				// Turns the character node about y by YRotValue degrees from the action list.
				Vector3 vAngle = new Vector3( 0.0f, m_ActionList.YRotValue, 0.0f );
				Quaternion qAngle = Quaternion.Euler( vAngle );
				
				m_CharacterNode.transform.localRotation = qAngle;
				
				// The character's eyes follow the camera.
				cCharacter.m_EyeController.FollowObject( CharaCamera, 0.0f, 0, true );
				
				++m_iCreateProgress;
			}			
			break;
		case 2:
			// レンダーテクスを作成。
			if( CMonoSingleton<CRenderTexFadeManager>.Instance.CreateRenderTex( Screen.width, Screen.height ) )
			{
				return true;
			}
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// シーン遷移
	/// </summary>
	/// <param name='a_menu'>
	/// 遷移先シーンIDを持つメニュー
	/// </param>
	public void ChangeScene( CCommonMenu a_menu )
	{
		// 同じシーンだったら。
		if( CMonoSingleton<CSceneManager>.Instance.IsSameScene(a_menu.m_SceneID) )
		{
			// Ignores the current scene and -1; any other ID is stored even when it lies outside
			// the range ButtonClick accepts.
			return;
		}
		
		Debug.Log( "Change Scene:" + a_menu.m_SceneID );
		
		if( a_menu.m_SceneID != -1 )
		{
			m_iSceneID = a_menu.m_SceneID;
		}
	}
	
	/// <summary>
	/// プロフィールシーンへの遷移
	/// </summary>
	/// <param name='a_status'>
	/// ステータス
	/// </param>
	public void ChangeProfileScene( CPlayerStatus a_status )
	{
		// Like the setters below, this only records the destination; the exit starts on the next
		// ePROG_MAIN frame.
		m_iSceneID = (int)CSceneList.eSCENE.ePROFILE;
		Debug.Log( "Change ProfileScene" );
	}
	/// <summary>
	/// アイドルセレクトシーンへの遷移
	/// </summary>
	/// <param name='a_status'>
	/// ステータス
	/// </param>
	public void ChangeIdolSelectScene( CIdoleStatus a_status )
	{
		m_iSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
		Debug.Log( "Change IdolSelectScene" );
	}
	
	/// <summary>
	/// バナーで遷移先のシーンものを指定
	/// </summary>
	/// <param name='a_Info'>
	/// インフォメーション
	/// </param>
	public void ChangeBannerScene( CInformation a_Info )
	{
		// Stored without the range check ButtonClick applies.
		m_iSceneID = a_Info.m_iSceneID;
		Debug.Log( "Change Banner" );
	}
	
	/// <summary>
	/// インフォ画面からのシーン
	/// </summary>
	/// <param name='a_webview'>
	/// 次のシーンIDを持つウェブビュー
	/// </param>
	public void SceneChangeEvent( CWebView a_webview )
	{
		// インフォをとじます。
		m_InfoWindow.PlayViewAnimation( false );
		// Closing the window lets ePROG_INFO move on; the destination is acted on once progress
		// reaches ePROG_MAIN.
		m_iSceneID = a_webview.m_ToSceneNo;
		Debug.Log( "Scene Change " + a_webview.m_ToSceneNo );
	}
}

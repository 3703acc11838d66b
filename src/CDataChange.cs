/*
 * Runs the data-transfer menu scene as a per-frame state machine. Update steps m_Progress through
 * the entry animations to an idle state, and from there to a scene change, a popup, password
 * creation or the process page. Click and back-button callbacks only set fields (m_Progress,
 * m_iNextSceneID, m_bMain) and start window animations; Update acts on those fields in later
 * frames. Each of the four windows has a flag that is true while its show or hide animation runs,
 * and IsEndAnimation holds back user actions until all four are clear. Password creation goes
 * through the CDataChangeNetwork component on the same object, and Update does nothing while its
 * request is pending.
 */
using System;
using System.IO;
using UnityEngine;

/*
	説明　：　データ変更シーン
*/
public class CDataChange : CSceneBase
{
	/// <summary>
	/// Values index both kDIALOG_TEXT and kDIALOG_TYPE, so their order must match those arrays;
	/// eMAX is the value held before any dialog is opened.
	/// </summary>
	private enum eDIALOG_TYPE
	{
		eCREATE_PASS,
		eCREATE_PASS_FAILURE,

		// --------------------
		eMAX,
	}

	/// <summary>
	/// Top-level steps of Update. eINIT through eSTART_WAIT run once, in declaration order, through
	/// m_Progress++, so reordering them changes the entry sequence.
	/// </summary>
	private enum ePROG
	{
		eINIT,
		eSTART_NETWORK,
		eSTART,
		eSTART_WAIT,
		eUPDATE,
		eCHANGE_SCENE,
		ePOPUP,
		ePASS_CREATE,
		ePROCESS,

		// --------------------
		eMAX,
	}

	private bool m_bMain = true;					// メイン画面か（前に戻るボタンを押すとどのシーンに遷移するか用）
	private int m_iNextSceneID = -1;				// 次のシーンのID

	private eDIALOG_TYPE m_DialogType = eDIALOG_TYPE.eMAX;	// ダイアログの種類

	public	CWindowBaseExtension	m_Main;
	public	CWindowBaseExtension	m_Note;
	public	CWindowBaseExtension	m_Pass;
	public	CWindowBaseExtension	m_Move;

	/// <summary>
	/// Each flag is set when the matching window starts animating and cleared in that animation's
	/// completion callback; IsEndAnimation reads all four.
	/// </summary>
	private bool m_bMainAnimationFlag;
	private bool m_bNoteAnimationFlag;
	private bool m_bPassAnimationFlag;
	private bool m_bMoveAnimationFlag;

	[Multiline]
	public	string[]				kDIALOG_TEXT = new string[ 2 ];			// ダイアログの文章（Prefabから張り込む）

	public UILabel					m_UserID;
	public UILabel					m_UserPass;
	public GameObject 				m_CtrlStop;
	public CPopup					m_Popup;
	public UILabel					m_PasswardWarning;
	public CWebView					m_Webview;

	/// <summary>
	/// Popup style for each dialog type: the create-password prompt is yes/no and the failure
	/// notice is OK only.
	/// </summary>
	private CPopup.ePOPUP_TYPE[]	kDIALOG_TYPE = new CPopup.ePOPUP_TYPE[]
	{
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
	};

	/// <summary>
	/// {0} receives the expiry date that FuncPassCreate builds.
	/// </summary>
	private const string kPASSWARD_WARN = "・パスワードの有効期限は{0}\n　(パスワードの発行日時から二週間後)までです。\n　このパスワードでデータ移行をした場合、30日間、\n　新たなパスワードを使ったデータ移行は行えません。";

	private ePROG	m_Progress;
	/// <summary>
	/// Step counter within the current m_Progress state.
	/// </summary>
	private int 	m_iSubProgress;

	// ===============================================================
	// MonoBehaviour functions
	// ===============================================================

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private	void	Start ()
	{
		m_bMain = true;
		m_Progress = ePROG.eINIT;
		m_iSubProgress = 0;
		m_iNextSceneID = -1;
		m_DialogType = eDIALOG_TYPE.eMAX;
		// The input blocker stays on until the entry animations finish in eSTART_WAIT.
		SetCtrlStop(true);
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private	void	Update ()
	{
		// While a network request is in flight the whole state machine is frozen, sub-steps
		// included. FuncPassCreate relies on this so that it reads the response only after it has
		// arrived.
		if(GetComponent<CDataChangeNetwork>().isRequest())
		{
			return;
		}

		ePROG	OldProg = m_Progress;

		switch(m_Progress)
		{
		case ePROG.eINIT:
			m_Progress++;
			break;

		case ePROG.eSTART_NETWORK:
			if(FuncStartNetwork())
			{
				m_Progress++;
			}
			break;

		case ePROG.eSTART:
			PlaySceneAnim(true);

			PlayMainAnimation(true);
			
			m_Progress++;
			break;

		case ePROG.eSTART_WAIT:

			if(IsPlaySceneAnim())
			{
				SetCtrlStop(false);
				m_Progress++;
			}
			break;

		case ePROG.eUPDATE:
			// シーン遷移
			if(m_iNextSceneID != -1)
			{
				m_Webview.SetVisible(false);

				// シーンが切り替わるアニメーション開始
				PlaySceneAnim(false);

			PlayMainAnimation(false);
			PlayNoteAnimation(false, null);
			PlayPassAnimation(false);
			PlayMoveAnimation(false, null);

				m_Progress++;
			}
			break;

		case ePROG.eCHANGE_SCENE:
			// シーンが切り替わるアニメーション中
			if(IsPlaySceneAnim())
			{
				// シーン遷移
				CSceneBase.CCreateSceneParameter pParam = null;

				// Profile and idol select receive this scene as their back target; any other scene
				// ID is passed a null parameter.
				switch(m_iNextSceneID)
				{
				case (int)CSceneList.eSCENE.ePROFILE:
					pParam = new CProfile.CProfileCreateParam();
					((CProfile.CProfileCreateParam)pParam).m_iBackSceneID = (int)CSceneList.eSCENE.eDATA_CHANGE;
					break;

				case (int)CSceneList.eSCENE.eIDOL_SELECT:
					pParam = new CIdolSelect.CIdolSelectCreateParam();
					((CIdolSelect.CIdolSelectCreateParam)pParam).m_iBackSceneID = (int)CSceneList.eSCENE.eDATA_CHANGE;
					break;
				}
			
				CSceneManager.Instance.ChangeScene(m_iNextSceneID, pParam, false, 0.0f, 0);
				// Clearing the reservation keeps eUPDATE from starting another transition on the
				// next frame.
				m_iNextSceneID = -1;
				m_Progress = ePROG.eUPDATE;
			}
			break;


		case ePROG.ePOPUP:
			// The return value is unused because FuncPopup sets m_Progress itself when the popup
			// closes.
			if(FuncPopup())
			{
			}
			break;
		
		case ePROG.ePASS_CREATE:
			if(FuncPassCreate())
			{
				m_Progress = ePROG.eUPDATE;
			}
			break;

		case ePROG.ePROCESS:
			ProcessProc();
			break;
		}

		// Only transitions made by the switch above reset the sub-step, so each new state starts
		// at step 0.
		if(OldProg != m_Progress)
		{
			m_iSubProgress = 0;
		}
	}

	/// <summary>
	/// Runs while the process note window is open. Step 0 waits for the note's show animation to
	/// finish. Step 1 waits until the back button sets m_bMain to true, then releases the control
	/// mask and returns to eUPDATE.
	/// </summary>
	private void ProcessProc()
	{
		// 待機アニメーション
		CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
		CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();
		
		switch(m_iSubProgress)
		{
		case 0:
			if(m_bNoteAnimationFlag == false)
			{
				m_iSubProgress++;
			}
			break;

		case 1:
			if(m_bMain == true)
			{
				// 見えていたら戻るの処理を動くようにするため、アニメーションが終わるまで待つ
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_Progress = ePROG.eUPDATE;
			}
			break;
		}
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	#region Func

	private bool FuncStartNetwork()
	{
		// Always succeeds, so eSTART_NETWORK advances on its first frame.
		return true;
	}

	/// <summary>
	/// Moves an open popup through its show animation, waiting for a button, its hide animation,
	/// and acting on the result. Returns true only on the frame it finishes.
	/// </summary>
	private bool FuncPopup()
	{
		switch(m_iSubProgress)
		{
		case 0:
			m_iSubProgress++;
			break;

		case 1:
			if(m_Popup.IsEndAnimation() == true)
			{
				break;
			}

			SetCtrlStop(false);

			m_iSubProgress++;
			break;

		case 2:
			// Any result other than BUTTON_SEL_OK closes the popup, and the blocker goes back on
			// during the hide animation.
			if(m_Popup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_SEL_OK)
			{
				SetCtrlStop(true);
				// アニメーション開始
				m_Popup.PlayViewAnimation(false);
				m_iSubProgress++;
			}

			break;
		
		case 3:
			// Waits until the popup's close animation reports finished, using the same
			// IsEndAnimation check as step 1.
			if(m_Popup.IsEndAnimation() == false)
			{
				break;
			}

			SetCtrlStop(false);
			m_Progress = ePROG.eUPDATE;

			// Yes on the create prompt hides the main window and starts password creation, and OK
			// on the failure notice shows the main window again. Any other button leaves
			// m_Progress at eUPDATE.
			if(m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
			{
				switch(m_DialogType)
				{
				case eDIALOG_TYPE.eCREATE_PASS:
					SetCtrlStop(true);
					// 非表示アニメーション
					PlayMainAnimation(false);
					m_Progress = ePROG.ePASS_CREATE;
					break;

				case eDIALOG_TYPE.eCREATE_PASS_FAILURE:
					// メイン画面再表示
					PlayMainAnimation(true);
					break;
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Step 0 only uses up one frame. Step 1 sends the request, after which Update skips frames
	/// until it completes. Step 2 reads the result and returns true so that Update goes back to
	/// eUPDATE.
	/// </summary>
	private bool FuncPassCreate()
	{
		switch(m_iSubProgress)
		{
		case 0:
			m_iSubProgress++;
			break;

		case 1:
			GetComponent<CDataChangeNetwork>().Request((int)CDataChangeNetwork.eREQUEST_TYPE.eREQUEST_CREATE_PASS);

			m_iSubProgress++;
			break;

		case 2:
			SetCtrlStop(false);

			// ネットワーク情報を確認する
			if(GetComponent<CDataChangeNetwork>().GetStatusCodes().Count == 0)
			{
				m_UserID.text = CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID;
				m_UserPass.text = CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetTransitionPassword().transition_password;

				System.DateTime Expire = CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetTransitionPassword().transition_expire;
				// Parts are joined without zero padding, so month 4 and day 5 appear as 4 and 5
				// rather than 04 and 05.
				string DateString = Expire.Year+ "年" + Expire.Month + "月" + Expire.Day + "日";
				m_PasswardWarning.text = string.Format(kPASSWARD_WARN, DateString);
				PlayPassAnimation(true);
				// The password window now counts as a sub-page, so the back button returns to the
				// main window instead of leaving the scene.
				m_bMain = false;
			}
			else
			{
				// メイン画面再表示
				PlayMainAnimation(true);
			}

			return true;
		}

		return false;
	}

	// ===================================================================== 
	// public
	// シーンが切り替わるアニメーション
	// ===================================================================== 
	private void PlaySceneAnim(bool a_bIn)
	{
		{
			// シーンを開始するフラグ
			if(a_bIn == true)
			{

				// 画面上に見えるオブジェクトを表示、矢印。吹き出し
				// 現在の状態
				CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
				CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
			}
		}

		// 全てのシーンで実行する;
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);
	}

	// ===================================================================== 
	// public
	// シーン切り替えアニメーション中かを判別する
	// ===================================================================== 
	private bool IsPlaySceneAnim()
	{
		// True only once the four shared HUD elements and all four of this scene's windows have
		// finished animating; the back button view is not checked.
		if(CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false)
		{
			return false;
		}

		if(CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false)
		{
			return false;
		}

		if(CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false)
		{
			return false;
		}

		if(CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false)
		{
			return false;
		}

		// アニメーションが終わっているかどうか
		if(IsEndAnimation() == false)
		{
			return false;
		}

		return true;
	}
	#endregion

	#region CallbackFunc

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	public void OnClickMenu(GameObject a_Obj)
	{
		CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
		CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();

		// An object name that matches no case only plays the wait animations.
		switch(a_Obj.name)
		{
		case "Process" :
			m_Webview.SetVisible(false);
			// The web view is shown only after the note window's show animation completes; if the
			// note is already displayed, the callback does not run.
			PlayNoteAnimation(true, ()=>
			{
				m_Webview.SetVisible(true);
			});

			// 非表示アニメーション
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(false);
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(false);
			// Hands control to ProcessProc, which waits for the back button.
			m_Progress = ePROG.ePROCESS;
			PlayMainAnimation(false);
			m_bMain = false;
			break;

		case "Pass":
			StartDialog(eDIALOG_TYPE.eCREATE_PASS);
			break;

		case "Data":
			m_Webview.SetVisible(false);
			PlayMoveAnimation(true, ()=>
			{
				m_Webview.SetVisible(true);
			});

			// 非表示アニメーション
			PlayMainAnimation(false);
			m_bMain = false;
			break;
		}
	}

	public void OnClickPasswordCopy()
	{
		string Pass = "ID："+CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID + "  パスワード："+  CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetTransitionPassword().transition_password;
		
		
		// The clipboard component is added once and reused for later copies.
		if(m_ClipObject == null)
		{
			m_ClipObject = this.gameObject.AddComponent<ClipboardObject>();
		}
		
		m_ClipObject.SetText(Pass);
	}

	#endregion

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	#region UtilFunc

	/*
		ダイアログ
	*/
	private	ClipboardObject		m_ClipObject;
	/// <summary>
	/// Blocks input, records the dialog type for FuncPopup and GetDialogText, and moves Update into
	/// ePOPUP. m_DialogType must be set before the text and style lookups.
	/// </summary>
	private void	StartDialog(eDIALOG_TYPE a_Type)
	{
		SetCtrlStop(true);
		m_DialogType = a_Type;																	// ダイアログのタイプ取得
		m_Progress = ePROG.ePOPUP;
		m_Popup.Create(GetDialogText(), kDIALOG_TYPE[(int)m_DialogType] );	// ダイアログ作成
		m_Popup.PlayViewAnimation(true);													// アニメーション開始
	}

	private string GetDialogText()
	{
		string strSrc = kDIALOG_TEXT[(int)m_DialogType];
		
		switch(m_DialogType)
		{
		case eDIALOG_TYPE.eCREATE_PASS:
			break;

		case eDIALOG_TYPE.eCREATE_PASS_FAILURE:
			strSrc = string.Format(strSrc, "<日時>");
			break;
		}
		return strSrc;
	}

	/// <summary>
	/// Toggles the m_CtrlStop object. Callers turn it on before transitions and popup animations
	/// and off when input should resume.
	/// </summary>
	private void SetCtrlStop(bool a_bStop)
	{
		m_CtrlStop.SetActive(a_bStop);
	}
	#endregion

	#region CommonButton

	// 前のページに戻るボタン
	public void TouchBackButton(CBackButtonView a_Back)
	{
		// Ignored while any window animation runs, so a half-shown sub-page cannot be backed out
		// of.
		if(IsEndAnimation() == false)
		{
			return;
		}
		if(m_bMain)
		{
			SetCtrlStop(true);
			// Only reserves the scene; eUPDATE starts the exit animations on a later Update.
			m_iNextSceneID = (int)CSceneList.eSCENE.eHOME;
		}
		else
		{
			// On a sub-page this hides every sub-window and the web view and shows the main window
			// again; calls for windows that are already hidden return early.
			m_Webview.SetVisible(false);
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(true);
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(true);
			PlayMainAnimation(true);
			PlayNoteAnimation(false, null);
			PlayPassAnimation(false);
			PlayMoveAnimation(false, null);
			m_bMain = true;
		}
	}
	/// <summary>
	/// 各シーンに遷移する
	/// </summary>
	/// <param name="a_menu"></param>
	public void ChangeScene(CCommonMenu a_menu)
	{
		if(IsEndAnimation() == false)
		{
			return;
		}

		// Click state and m_bMain are reset before the scene is reserved, since any open sub-page
		// is left along with the scene.
		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(true);
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(true);
		SetCtrlStop(true);
		m_bMain = true;
		m_iNextSceneID = a_menu.m_SceneID;
		Debug.Log("Change Scene:" + a_menu.m_SceneID);
	}

	/// <summary>
	/// プロフィールシーンに遷移する
	/// </summary>
	/// <param name="a_status"></param>
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		if(IsEndAnimation() == false)
		{
			return;
		}
		SetCtrlStop(true);
		m_iNextSceneID = (int)CSceneList.eSCENE.ePROFILE;
		Debug.Log("Change ProfileScene");
	}

	/// <summary>
	/// アイドル変更シーンに遷移する
	/// </summary>
	/// <param name="a_status"></param>
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		if(IsEndAnimation() == false)
		{
			return;
		}
		SetCtrlStop(true);
		m_iNextSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
		Debug.Log("Change IdolSelectScene");
	}


	// ===============================================================
	// function
	// ===============================================================

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void PlayMainAnimation(bool a_bIn)
	{
		// Returns without touching the flag when the window is already in the requested state, so
		// the flag is never set without an animation to clear it.
		if(m_Main.IsDisp() == a_bIn){	return;	}
		m_bMainAnimationFlag = true;
		m_Main.PlayAnimation(a_bIn, ()=>
		{
			m_bMainAnimationFlag = false;
		});
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void PlayPassAnimation(bool a_bIn)
	{
		if(m_Pass.IsDisp() == a_bIn){	return;	}
		// ネットワーク呼んでからアニメーションさせる。
		m_bPassAnimationFlag = true;
		m_Pass.PlayAnimation(a_bIn, ()=>
		{
			m_bPassAnimationFlag = false;
		});
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void PlayNoteAnimation(bool a_bIn, playAnimationEndFunc a_func)
	{
		// If the window is already in the requested state, neither the flag nor a_func is touched.
		if(m_Note.IsDisp() == a_bIn){	return;	}
		m_bNoteAnimationFlag = true;
		m_Note.PlayAnimation(a_bIn, ()=>
		{
			if(a_func != null)
			{
				a_func();
			}
			m_bNoteAnimationFlag = false;
		});
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void PlayMoveAnimation(bool a_bIn, playAnimationEndFunc a_func)
	{
		if(m_Move.IsDisp() == a_bIn){	return;	}
		m_bMoveAnimationFlag = true;
		m_Move.PlayAnimation(a_bIn, ()=>
		{
			if(a_func != null)
			{
				a_func();
			}
			m_bMoveAnimationFlag = false;
		});
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	// アニメーションが終わっているかどうか
	private bool IsEndAnimation()
	{
		// True only if none of the four window animations is running; every call logs all four
		// flags.
		bool bCheck = false;
		Debug.LogWarning("m_bMainAnimationFlag:" + m_bMainAnimationFlag + 
			" m_bMoveAnimationFlag:" + m_bMoveAnimationFlag + 
			" m_bNoteAnimationFlag:" + m_bNoteAnimationFlag + 
			" m_bPassAnimationFlag:" + m_bPassAnimationFlag);
		if(m_bMainAnimationFlag == false &&
		   m_bMoveAnimationFlag == false &&
		   m_bNoteAnimationFlag == false &&
		   m_bPassAnimationFlag == false)
		{
			bCheck = true;
		}
		return bCheck;
	}

	private delegate void playAnimationEndFunc();
	#endregion
}

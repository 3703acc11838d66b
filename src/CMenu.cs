/*
 * Runs the menu scene as a per-frame state machine. Start raises the input mask. Update then plays
 * the shared header and status animations in, and waits in the main state until a click handler
 * stores a destination scene ID. It then plays the windows out and asks the scene manager to
 * switch. The agreement and credit panels open inside this same scene instead: clicking one swaps
 * the main window for that panel and its web view, and parks the state machine in a wait state
 * until the panel's animation settles. The m_bMain, m_bAgreement and m_bCredit flags record which
 * window is up, and they steer the click guards, the back button and the out animation.
 */
using UnityEngine;

/// <summary>
/// メニュー画面
/// </summary>
public class CMenu : CSceneBase
{
	/// <summary>
	/// Update compares m_iMainProg against these values cast to int, so any reordering changes
	/// every transition below. ePROG_MAX has no case, so once it is set Update does nothing more.
	/// </summary>
	private enum ePROG_UPDATE{
		ePROG_START,				// 開始時の処理
		ePROG_SCENE_ANIM_IN,		// シーンのアニメーション
		ePROG_SCENE_ANIM_IN_WAIT,	// アニメーション待ち
		ePROG_MAIN,					// メインとなるアップデート処理
		ePROG_SCENE_ANIM_OUT,		// 終了時の処理
		ePROG_CHANGE_SCENE,			// シーンを変化させるための処理
		ePROG_WAIT_AGREEMENT,
		ePROG_WAIT_CREDIT,
		ePROG_MAX,
	};

	/// <summary>
	/// プロパティ
	/// </summary>
	public CWindowBase	m_Main;
	public CWindowBase	m_Agreement;
	public CWindowBase	m_Credit;
	public CWebView		m_AgreementWebview;
	public CWebView		m_CreditWebview;

	/// <summary>
	/// 遷移先のシーンID
	/// </summary>
	private int m_iSceneID = -1;
	/// <summary>
	/// m_iMainProg holds an ePROG_UPDATE value as an int. m_iSubProgress steps the agreement and
	/// credit wait procedures and goes back to 0 when they finish. A value of -1 in m_iSceneID
	/// means no destination is chosen, and ePROG_MAIN leaves as soon as it changes.
	/// </summary>
	private int m_iMainProg;
	private int m_iSubProgress;
	
	/// <summary>
	/// The handlers below keep at most one of these set at a time. m_bMain starts true because the
	/// scene opens on the main window.
	/// </summary>
	private bool m_bMain = true;
	private bool m_bCredit;
	private bool m_bAgreement;
	
	private void Start()
	{
		Debug.Log("CMenu:Start");
		m_iMainProg = 0;
		m_iSceneID = -1;
		Debug.Log("CMenu:Start End");
		// Input stays masked from here until the in animation finishes in
		// ePROG_SCENE_ANIM_IN_WAIT.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}

	private void Update()
	{
		switch(m_iMainProg)
		{
			case (int) ePROG_UPDATE.ePROG_START:
				
				Debug.Log("CMenu:ePROG_UPDATE.ePROG_START");
				m_iMainProg = (int) ePROG_UPDATE.ePROG_SCENE_ANIM_IN;
				break;

			case (int) ePROG_UPDATE.ePROG_SCENE_ANIM_IN:
				
				Debug.Log("CMenu:ePROG_UPDATE.ePROG_SCENE_ANIM_IN");
				PlaySceneAnim(true);
				m_iMainProg = (int) ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT;
				break;

			case (int) ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT:

				// アニメーションが終わるのを待つ
				if(IsPlaySceneAnim() == true)
				{
					Debug.Log("CMenu:ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT");
					// This releases the mask raised in Start. IsPlaySceneAnim returns true only
					// once every animation it checks has ended.
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					m_iMainProg = (int) ePROG_UPDATE.ePROG_MAIN;
				}
				break;

			case (int) ePROG_UPDATE.ePROG_MAIN:
				// Any handler that writes a scene ID (OnItemClick, ChangeScene, ChangeProfileScene
				// or ChangeIdolSelectScene) ends this state on the next frame.
				if(m_iSceneID != -1)
				{
					Debug.Log("CMenu:ePROG_UPDATE.ePROG_MAIN");
					m_iMainProg = (int) ePROG_UPDATE.ePROG_SCENE_ANIM_OUT;
				}
				break;

			case (int) ePROG_UPDATE.ePROG_SCENE_ANIM_OUT:
				
				Debug.Log("CMenu:ePROG_UPDATE.ePROG_SCENE_ANIM_OUT");
				// シーンアニメーションの再生
				PlaySceneAnim(false);
				// The out call leaves the shared header and status singletons untouched and closes
				// only the window currently up, so the next state waits on that window plus
				// anything still animating.
				m_iMainProg = (int) ePROG_UPDATE.ePROG_CHANGE_SCENE;
				break;

			case (int) ePROG_UPDATE.ePROG_CHANGE_SCENE:
				
				// シーンアニメーションの終了待ち
				if(IsPlaySceneAnim() == true)
				{
					Debug.Log("CMenu:ePROG_UPDATE.ePROG_CHANGE_SCENE");
					// パラメーター作成
					CSceneBase.CCreateSceneParameter pPram = null;
					// Only scenes 15 and 8 get a parameter object, and each is given back scene ID
					// 2. Every other ID is passed with a null parameter.
					switch(m_iSceneID)
					{
					case 15:	// プロフィール
						pPram = new CProfile.CProfileCreateParam();
						((CProfile.CProfileCreateParam)pPram).m_iBackSceneID = 2;
						break;
					case 8:	// 育成アイドル選択
						pPram = new CIdolSelect.CIdolSelectCreateParam();
						((CIdolSelect.CIdolSelectCreateParam)pPram).m_iBackSceneID = 2;
						break;
					}
					
					// シーンの移動
					CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iSceneID, pPram, false, 0.2f, 0, null);
					// Moving to ePROG_MAX stops Update, so this scene cannot issue a second change
					// request.
					m_iMainProg = (int) ePROG_UPDATE.ePROG_MAX;
				}
				break;
			case (int) ePROG_UPDATE.ePROG_WAIT_AGREEMENT:
				WaitAgreementProc();
				break;
			case (int) ePROG_UPDATE.ePROG_WAIT_CREDIT:
				WaitCreditProc();
				break;
		}
	}
	
	/// <summary>
	/// Called each frame while the agreement panel opens. Steps 0 and 1 each need the panel to
	/// report its animation ended, so control returns to ePROG_MAIN no sooner than the second such
	/// frame. At that point the mask raised by OnItemClick is lowered and the sub-step is reset for
	/// the next use.
	/// </summary>
	private void WaitAgreementProc()
	{
		// アニメーション
		CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
		CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();
		switch(m_iSubProgress)
		{
		case 0:
			if(m_Agreement.IsEndAnimation() == true)
			{
				m_iSubProgress++;
			}
			break;
		case 1:
			if(m_Agreement.IsEndAnimation() == true)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_iMainProg = (int) ePROG_UPDATE.ePROG_MAIN;
				m_iSubProgress = 0;
			}
			break;
		}
		return;
	}
	
	/// <summary>
	/// Works the same two-step way as WaitAgreementProc, driven by the credit window.
	/// </summary>
	private void WaitCreditProc()
	{
		// アニメーション
		CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
		CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();
		switch(m_iSubProgress)
		{
		case 0:
			if(m_Credit.IsEndAnimation() == true)
			{
				m_iSubProgress++;
			}
			break;
		case 1:
			if(m_Credit.IsEndAnimation() == true)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_iMainProg = (int) ePROG_UPDATE.ePROG_MAIN;
				m_iSubProgress = 0;
			}
			break;
		}
		return;
	}
	
	/// <summary>
	/// Button handler that tells buttons apart by GameObject name, and does nothing while a panel
	/// is up. Scene buttons only store an ID and leave the out animation to Update. The two panel
	/// buttons stay in this scene: they swap windows, disable clicks on the status singletons, show
	/// the back button and move m_iMainProg straight to a wait state.
	/// </summary>
	public void OnItemClick(GameObject a_Obj)
	{
		if(m_bMain == false)
		{
			return;
		}

		// For the panel buttons this mask is lowered by the wait procedures. For scene buttons it
		// stays up through the scene change.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		switch(a_Obj.name)
		{
		case "Profile":		// プロフィール
			m_iSceneID = 15;
			break;
		case "Setting":		// 設定
			m_iSceneID = 11;
			break;
		case "Story":		// ストーリ
			m_iSceneID = 4;
			break;
		case "Challenge":	// チャレンジ
			m_iSceneID = 12;
			break;
		case "Costume":		// 着替え
			m_iSceneID = 16;
			break;
		case "Item":		// Item
			m_iSceneID = 17;
			break;
		case "Help":		// ヘルプ
			m_iSceneID = 13;
			break;
		case "Support":		// サポート
			m_iSceneID = 14;
			break;
		case "DataChange":	// データ引き継ぎ
			m_iSceneID = 18;
			break;
		case "Agreement":	// 利用約款・プライバシーポリシー
			m_Main.PlayAnimation(false);
			// The web view becomes visible only in the callback, after the panel has finished
			// animating in.
			m_Agreement.PlayAnimation(true, () => {m_AgreementWebview.SetVisible(true);});
			CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
			CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(false);
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(false);
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);
			m_bMain			= false;
			m_bAgreement	= true;
			m_iMainProg = (int) ePROG_UPDATE.ePROG_WAIT_AGREEMENT;
			break;
		case "Credit":		// クレジット
			m_Main.PlayAnimation(false);
			m_Credit.PlayAnimation(true, () => {m_CreditWebview.SetVisible(true);});
			CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
			CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(false);
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(false);
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);
			m_bMain			= false;
			m_bCredit		= true;
			m_iMainProg = (int) ePROG_UPDATE.ePROG_WAIT_CREDIT;
			break;
		}
	}

	/// <summary>
	/// シーンのアニメーションを再生する
	/// </summary>
	private void PlaySceneAnim(bool a_bIn)
	{
		// The four shared singletons are animated only in the in direction; the out direction
		// leaves them alone.
		if(a_bIn)
		{
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
		}
		// Only one window is animated, chosen by flag with the main window checked first. On the
		// way in, a panel's web view is shown from the animation callback; on the way out it is
		// hidden at once, alongside the close animation.
		if(m_bMain == true)
		{
			m_Main.PlayAnimation(a_bIn);
		}
		else if(m_bCredit == true)
		{
			if(a_bIn == true)
			{
				m_Credit.PlayAnimation(a_bIn, () => {m_CreditWebview.SetVisible(a_bIn);});
			}
			else
			{
				m_Credit.PlayAnimation(a_bIn);
				m_CreditWebview.SetVisible(a_bIn);
			}
		}
		else if(m_bAgreement == true)
		{
			if(a_bIn == true)
			{
				m_Agreement.PlayAnimation(a_bIn, () => {m_AgreementWebview.SetVisible(a_bIn);});
			}
			else
			{
				m_Agreement.PlayAnimation(a_bIn);
				m_AgreementWebview.SetVisible(a_bIn);
			}
		}
	}

	/// <summary>
	/// シーンのアニメーションが終了しているかを返す
	/// </summary>
	private bool IsPlaySceneAnim()
	{
		// Stops at the first component still animating. The back button view is checked even
		// though PlaySceneAnim here does not play it, because the panel handlers and
		// TouchBackButton do.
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
		if(CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false)
		{
			return false;
		}
		if(m_Main.IsEndAnimation() == false)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Ignored while any of the three windows is still animating. Hides the web view before closing
	/// its panel, brings back the main window, and restores the flags and status clicks that the
	/// panel buttons turned off. m_iMainProg keeps whatever the wait procedure set.
	/// </summary>
	public void TouchBackButton(CBackButtonView a_Back)
	{
		if(IsEndAnimation() == false)
		{
			return;
		}
		
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(false);
		m_Main.PlayAnimation(true);
		if(m_bCredit)
		{
			m_CreditWebview.SetVisible(false);
			m_Credit.PlayAnimation(false);
		}
		else if(m_bAgreement)
		{
			m_AgreementWebview.SetVisible(false);
			m_Agreement.PlayAnimation(false);
		}
		m_bMain = true;
		m_bAgreement = false;
		m_bCredit = false;
		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(true);
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(true);
	}
	
	/// <summary>
	/// The same-scene check applies only while the main window is up, so choosing the current scene
	/// from a panel still goes through the out animation and the scene manager. Status clicks are
	/// re-enabled here because a panel may have turned them off.
	/// </summary>
	public void ChangeScene(CCommonMenu a_menu)
	{
		// 同じScene中であれば何もしない
		if(CMonoSingleton<CSceneManager>.Instance.IsSameScene(a_menu.m_SceneID) == true && m_bMain == true)
		{
			return;
		}
		
		if(IsEndAnimation() == false)
		{
			return;
		}
		
		// A -1 from the menu carries no target, so nothing is masked or stored.
		if(a_menu.m_SceneID != -1)
		{
			Debug.Log("Change Scene:" + a_menu.m_SceneID);
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(true);
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(true);
			m_iSceneID = a_menu.m_SceneID;
		}
	}
	
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		// Both direct shortcuts are refused while a panel is up or a window is animating;
		// otherwise they act like a scene button with a fixed ID.
		if(m_bMain == false)
		{
			return;
		}
		
		if(IsEndAnimation() == false)
		{
			return;
		}
		
		Debug.Log("Change ProfileScene");
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_iSceneID = 15;
	}
	
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		if(m_bMain == false)
		{
			return;
		}
		
		if(IsEndAnimation() == false)
		{
			return;
		}
		
		Debug.Log("Change IdolSelectScene");
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_iSceneID = 8;
	}
	
	/// <summary>
	/// True only when the main, agreement and credit windows all report their animation ended.
	/// Unlike IsPlaySceneAnim, this ignores the shared singletons.
	/// </summary>
	private bool IsEndAnimation()
	{
		bool bFlag = false;
		if(m_Main.IsEndAnimation() == true)
		{
			if(m_Agreement.IsEndAnimation() == true)
			{
				if(m_Credit.IsEndAnimation() == true)
				{
					bFlag = true;
				}
			}
		}
		return bFlag;
	}
}

/*
 * Runs the help scene. Update steps m_iMainProg through the entry animations, an idle state, and
 * the exit animations that end in a scene change. The scene has a main menu window and a help
 * window holding a web view, and m_bMain tracks which one is in front. Menu clicks load a local
 * help page into the web view and swap the windows, while the back and scene-change callbacks only
 * reserve m_iSceneID, which the idle state turns into the exit sequence. Two animation flags,
 * cleared by window completion callbacks, hold back all user actions through IsEndAnimation.
 */
using System;
using System.IO;
using UnityEngine;

/*
	説明　：　ヘルプシーン
*/
public class CHelp : CSceneBase
{
	/// <summary>
	/// Values are compared against the int m_iMainProg. ePROG_MAX matches no case, so Update does
	/// nothing once the scene change has been requested.
	/// </summary>
	private enum ePROG_UPDATE
	{
		ePROG_START,
		ePROG_SCENE_ANIM_IN,
		ePROG_SCENE_ANIM_IN_WAIT,
		ePROG_MAIN,
		ePROG_SCENE_ANIM_OUT,
		ePROG_CHANGE_SCENE,

		// --------------------
		ePROG_MAX,
	}

	public enum ePageType
	{
		eHOWTOPLAY,
		eQUESTION,
		eSSD,
		eTUTORIAL,

		// --------------------
		eMAX,
	}

	/// <summary>
	/// Lets the scene that opens help start directly on a given page.
	/// </summary>
	public class CHelpCreateParam : CCreateSceneParameter
	{
		public ePageType m_defaultPage;
	}
	
	private bool m_bMain = true;					// メイン画面か（前に戻るボタンを押すとどのシーンに遷移するか用）
	/// <summary>
	/// Reserved next scene. -1 means none, and any other value moves ePROG_MAIN into the exit
	/// animation.
	/// </summary>
	private int m_iSceneID = -1;				// 次のシーンのID
	
	private int m_iMainProg;						// メインで使用しているプログレス
	
	public	CWindowBase				m_Main;
	public	CWindowBase				m_Help;
	public	CWebView				m_WebView;
	
	private bool m_bMainAnimationFlag;
	private bool m_bHelpAnimationFlag;
	// ===============================================================
	// MonoBehaviour functions
	// ===============================================================

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private	void	Start ()
	{
		m_iMainProg = 0;
		m_iSceneID = -1;
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private	void	Update ()
	{
		switch(m_iMainProg)
		{
		// 初期化
		case (int)ePROG_UPDATE.ePROG_START:
			// With a parameter, the shared HUD is animated in here and the requested page opens
			// directly without the main window's hide animation, skipping ePROG_SCENE_ANIM_IN.
			// Without one, the normal entry shows the main window.
			CHelpCreateParam pHelpParam = CSceneBase.m_CreateParam as CHelpCreateParam;
			
			if( pHelpParam != null )
			{
				CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);
				CMonoSingleton<CGenki>.Instance.PlayAnimation( true );
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);

				ChangeCategory(pHelpParam.m_defaultPage,false);

				// パラメータの取得チェックが終わったらアニメーションへ
				m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT;
			}
			else
			{
				// パラメータの取得チェックが終わったらアニメーションへ
				m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN;
			}

			break;
			
		// シーン入室アニメーション
		case (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN:
			PlaySceneAnim(true);
			// メインに遷移する
			m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT;
			break;
			
		// シーン入室アニメーション待ち
		case (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT:
			if( IsPlaySceneAnim() )
			{
				// メインに遷移する
				m_iMainProg = (int)ePROG_UPDATE.ePROG_MAIN;
			}
			break;
			
		// メイン更新
		case (int)ePROG_UPDATE.ePROG_MAIN:
			// Wait animations run only while a help page is in front.
			if(m_bMain == false)
			{
				// 待機アニメ
				CMonoSingleton<CPlayerStatus>.Instance.PlayWaitAnim();
	            CMonoSingleton<CIdoleStatus>.Instance.PlayWaitAnim();
			}
			if( m_iSceneID != -1)
			{
				// シーン切り替わりアニメーション開始
				m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_OUT;
			}
			break;

		// シーン退室アニメーション
		case (int)ePROG_UPDATE.ePROG_SCENE_ANIM_OUT:
			PlaySceneAnim(false);

			// シーン責め替えアニメーション中へ遷移
			m_iMainProg = (int)ePROG_UPDATE.ePROG_CHANGE_SCENE;
			break;

		// シーン切り替え待ち
		case (int)ePROG_UPDATE.ePROG_CHANGE_SCENE:
			if( IsPlaySceneAnim() )
			{
				// シーン遷移
				CSceneBase.CCreateSceneParameter pParam = null;

				// Profile and idol select receive this scene as their back target; any other scene
				// is passed a null parameter.
				switch(m_iSceneID)
				{
				case (int)CSceneList.eSCENE.ePROFILE:
					pParam = new CProfile.CProfileCreateParam();
					((CProfile.CProfileCreateParam)pParam).m_iBackSceneID = (int)CSceneList.eSCENE.eHELP;
					break;
			
				case (int)CSceneList.eSCENE.eIDOL_SELECT:
					pParam = new CIdolSelect.CIdolSelectCreateParam();
					((CIdolSelect.CIdolSelectCreateParam)pParam).m_iBackSceneID = (int)CSceneList.eSCENE.eHELP;
					break;
				}

				CSceneManager.Instance.ChangeScene(m_iSceneID, pParam, false, 0.2f,0);
				m_iMainProg = (int)ePROG_UPDATE.ePROG_MAX;
			}
			break;
		}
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
				CMonoSingleton<CGenki>.Instance.PlayAnimation( a_bIn );
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
			}
		}

		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);

		
		// Only the window currently in front is animated; on exit this also hides the web view.
		if(m_bMain == true)
		{
			PlayMainAnimation(a_bIn);
		}
		else
		{
			PlayHelpAnimation(a_bIn, null);
			m_WebView.SetVisible(a_bIn);
		}
		// After an exit call m_bMain is false, which also blocks OnClickMenu during the scene
		// change.
		m_bMain = a_bIn;
	}

	// ===================================================================== 
	// public
	// シーン切り替えアニメーション中かを判別する
	// ===================================================================== 
	private bool IsPlaySceneAnim()
	{
		// Checks only the shared HUD elements and the back button view, not this scene's own
		// window flags.
		if(CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false )
		{
			return false;
		}

		if(CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false )
		{
			return false;
		}

		if(CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false )
		{
			return false;
		}

		if(CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false )
		{
			return false;
		}

		if(CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false )
		{
			return false;
		}
		return true;
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	#region CallbackFunc
	/* ---------------------------------------------------------------- */
	//	Desc	：	ボタン用のコールバック
	/* ---------------------------------------------------------------- */
	public void OnClickMenu(GameObject a_Obj)
	{
		// シーン変更中は処理を無視する or メインに戻っていない時は処理を無視する
		if(m_iSceneID != -1 || m_bMain == false || IsEndAnimation() == false)
		{
			return;
		}

		// An object name that matches no case opens the how-to-play page.
		ePageType Type = ePageType.eHOWTOPLAY;
		switch(a_Obj.name)
		{
		case "HowToPlay":
			Type = ePageType.eHOWTOPLAY;
			break;
		
		case "Question":
			Type = ePageType.eQUESTION;
			break;

		case "SSD":
			Type = ePageType.eSSD;
			break;

		case "Tutorial":
			Type = ePageType.eTUTORIAL;
			break;
		}

		ChangeCategory(Type);
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void ChangeCategory(ePageType a_type, bool a_bMainOut = true)
	{
		// Each page is a local HTML path. The URL is loaded before the help window animates in,
		// and the web view is made visible only when that animation completes.
		string	Path = string.Empty;
		switch(a_type)
		{
		case ePageType.eHOWTOPLAY :
			Path = "help/help1/help.html";
			break;

		case ePageType.eQUESTION :
			Path = "help/help2/help.html";
			break;
		
		case ePageType.eSSD :
			Path = "help/help3/help.html";
			break;

		case ePageType.eTUTORIAL :
			Path = "help/help4/help.html";
			break;
		}
		
		// 非表示アニメーション開始
		if(a_bMainOut == true)
		{
			PlayMainAnimation(false);
		}
		m_WebView.LoadUrl(Path);
		PlayHelpAnimation(true, ()=>
		{
			m_WebView.SetVisible(true);
		});
		// Marks the help page as in front and disables clicks on the status displays until back is
		// pressed.
		m_bMain = false;
		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(false);
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(false);
	}
	#endregion

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	#region CommonButton
	// 前のページに戻るボタン
	public void TouchBackButton(CBackButtonView a_Back)
	{
		// 動作中はリターンする
		if(IsEndAnimation() == false)
		{
			return;
		}

		// From the menu, back reserves the home scene. From a help page it returns to the menu,
		// hiding the web view at once rather than after the animation.
		if(m_bMain == true)
		{
			m_iSceneID = (int)CSceneList.eSCENE.eHOME;
		}
		else
		{
			// 非表示アニメーション開始
			PlayMainAnimation(true);
			PlayHelpAnimation(false ,null);
			m_WebView.SetVisible(false);
			m_bMain = true;
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(true);
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(true);
		}
	}

	/// <summary>
	/// 各シーンに遷移する
	/// </summary>
	/// <param name="a_menu"></param>
	public void ChangeScene(CCommonMenu a_menu)
	{
		// 動作中はリターンする
		if(IsEndAnimation() == false)
		{
			return;
		}
		
		m_iSceneID = a_menu.m_SceneID;																// 次のシーンを予約する
		Debug.Log("Change Scene:" + a_menu.m_SceneID);
	}

	/// <summary>
	/// プロフィールシーンに遷移する
	/// </summary>
	/// <param name="a_status"></param>
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		// 動作中はリターンする
		if(IsEndAnimation() == false)
		{
			return;
		}
		m_iSceneID = (int)CSceneList.eSCENE.ePROFILE;																// 次のシーンを予約する
		Debug.Log("Change ProfileScene");
	}

	/// <summary>
	/// アイドル変更シーンに遷移する
	/// </summary>
	/// <param name="a_status"></param>
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		// 動作中はリターンする
		if(IsEndAnimation() == false)
		{
			return;
		}
		m_iSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;																// 次のシーンを予約する
		Debug.Log("Change IdolSelectScene");
	}


	// ===============================================================
	// function
	// ===============================================================

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void PlayMainAnimation(bool a_bIn)
	{
		// There is no check against the current display state, so the flag is set on every call
		// and relies on the completion callback to clear it.
		m_bMainAnimationFlag = true;
		m_Main.PlayAnimation(a_bIn, ()=>
		{
			m_bMainAnimationFlag = false;
		});
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private void PlayHelpAnimation(bool a_bIn, playHelpAnimationEndFunc a_func)
	{
		m_bHelpAnimationFlag = true;
		m_Help.PlayAnimation(a_bIn, ()=>
		{
			// a_func runs before the flag clears, so the web view is already visible by the time
			// IsEndAnimation reports true.
			if(a_func != null)
			{
				a_func();
			}
			m_bHelpAnimationFlag = false;
		});
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	// アニメーションが終わっているかどうか
	private bool IsEndAnimation()
	{
		// True only when neither window animation is running.
		bool bCheck = false;
		if(m_bMainAnimationFlag == false &&
		   m_bHelpAnimationFlag == false)
		{
			bCheck = true;
		}
		return bCheck;
	}

	private delegate void playHelpAnimationEndFunc();
	#endregion
}

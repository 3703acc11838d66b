/*
 * Runs a slide-in menu for the adventure screen using two flags: m_bVisible marks the menu as
 * shown, and m_bHideRequest marks a hide animation in progress. ClickMenuButton plays the in
 * animation and sets the menu visible. ClickItemIcon dispatches on the clicked object's name to
 * skip, text toggle, backlog or auto mode. After skip it only plays a sound; after any other icon
 * it starts the out animation. LateUpdate clears the visible flag only once the out animation
 * reports finished, so clicks are ignored while either transition is under way.
 */
using UnityEngine;

/// <summary>
/// アドベンチャーメニューウィンドウ
/// </summary>
public class CAdvMenuWindow : CWindowBase 
{
	public CAdventure	m_Adventure;
	public CBackLog		m_BackLog;
	
	// 表示フラグ
	private bool		m_bVisible;

	// 退避要求
	private bool		m_bHideRequest;
	
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void LateUpdate () 
	{
		// Visible stays true until the out animation ends, so GetVisible reports true for the
		// whole hide transition.
		if( m_bHideRequest == true )
		{
			if( IsEndAnimation() == true )
			{
				m_bHideRequest = false;
				m_bVisible = false;
			}
		}
	}

	/// <summary>
	/// アイコンボタンが押されたので処理を分岐
	/// </summary>
	/// <param name="a_Obj">オブジェクト情報</param>
	public void ClickItemIcon(GameObject a_Obj)
	{
		// 表示リクエストしていないか、
		// すでにウィンドウがで戻されていなければクリックしても反応しないようにする
		if(m_bHideRequest == true || m_bVisible != true){ return;}

		// Only the skip branch sets this; it picks the sound-only path below and leaves the menu
		// open.
		bool bNoSoundRequest = false;
		// 各アイコンタグ
		switch (a_Obj.name )
		{
		// スキップ
		case "SkipIcon":
			m_Adventure.RunSkip();
			bNoSoundRequest = true;
			break;

		// フォントON/OFF
		case "OnOffIcon":
			// The new state is the inverse of the text window's current visibility. The select
			// window, if shown, gets the same value so both end up matching.
			bool bVisible = ! m_Adventure.GetTextWindow().IsVisible();
			// 選択肢が出しっぱなしは美しくない
			if(m_Adventure.GetSelectWindow().GetVisible() == true)
			{
				m_Adventure.GetSelectWindow().SetVisible(bVisible, true);
			}
			m_Adventure.GetTextWindow().Fade(bVisible, true);
			break;
			
		// ログを表示
		case "LogIcon":
			// Idols are paused before the backlog opens.
			m_Adventure.AllIdolPause( true );
			m_BackLog.Visible = true;
			break;

		// オート再生始動
		case "AutoIcon":
			m_Adventure.SetAutoFlag( !m_Adventure.GetAutoFlag() );
			break;			
		}
		
		// 引っ込みます

		// スキップは停止までしちゃってるので、ウィンドウをさげるとかしない
		if(bNoSoundRequest == true)
		{
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, 6, false, 0, false);
		}
		else
		{
			// A name the switch doesn't match still reaches this branch, so an unknown icon also
			// closes the menu.
			PlayAnimation( false );
			m_bHideRequest = true;
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, 1, false, 0, false);
		}
	}

	public bool GetVisible()
	{
		return m_bVisible;
	}

	/// <summary>
	/// メニュー開くボタンが押されたのでウィンドウを表示
	/// </summary>
	public void ClickMenuButton()
	{
		// Ignored while hiding or already shown, so the in animation can't restart partway
		// through.
		if(m_bHideRequest == true || m_bVisible == true ){ return;}

		PlayAnimation( true);
		m_bVisible = true;
		
		CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, 12, false, 0, false);
	}
	
	/// <summary>
	/// drag/clicked
	/// </summary>
	private void OnClick()
	{
		// 表示リクエストしていないか、
		// すでにウィンドウがで戻されていなければクリックしても反応しないようにする
		if(m_bHideRequest == true || m_bVisible != true){ return;}
		// Clicking the window itself closes it the same way an icon does, but plays no sound.
		PlayAnimation( false );
		m_bHideRequest = true;
	}
}

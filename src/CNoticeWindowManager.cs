/*
 * Queues notifications and shows the oldest one only on a frame where the caller set the awake
 * flag. Closing it removes that entry, so the next one shows on a later allowed frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// サーバの返答に付いてきたお知らせ(CAsNotification)を溜め、表示してよい時(SetAwakeFlag をそのフレームに
/// 立てた時、ホームのメイン中)に1件ずつウィンドウで出す。閉じるボタンで次へ。
/// </summary>
public class CNoticeWindowManager : CMonoSingleton<CNoticeWindowManager>
{
	public GameObject	m_Window;			// お知らせウィンドウ
	public UILabel		m_TitleLabel;		// タイトル
	public UILabel		m_SummaryLabel;		// 本文

	private List<CAsNotification>	m_Param = new List<CAsNotification>();	// 表示待ち
	private bool					m_bAwake = false;	// このフレームに表示してよいか
	private bool					m_bOpen = false;	// 表示中

	void Start()
	{
		m_Window.SetActive( m_bOpen );
	}

	/// <summary>
	/// お知らせを登録(無い物・空の物は無視).
	/// </summary>
	public void AddParam( CAsNotification a_Param )
	{
		if( a_Param == null || ( string.IsNullOrEmpty( a_Param.title ) && string.IsNullOrEmpty( a_Param.summary ) ) )
		{
			return;
		}
		m_Param.Add( a_Param );
	}

	/// <summary>
	/// 表示してよいか。そのフレームだけ有効(毎フレーム立て直す).
	/// </summary>
	public void SetAwakeFlag( bool a_bAwake )
	{
		m_bAwake = a_bAwake;
	}

	void LateUpdate()
	{
		if( m_bAwake && !m_bOpen && m_Param.Count > 0 )
		{
			m_TitleLabel.text = m_Param[0].title;
			m_SummaryLabel.text = m_Param[0].summary;
			m_Window.SetActive( true );
			m_bOpen = true;
		}
		// The flag is cleared after each LateUpdate, so the caller must set it again on every
		// frame it allows a window; a window already open stays until closed.
		m_bAwake = false;
	}

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	public void OnClickClose()
	{
		if( !m_bOpen )
		{
			return;
		}
		// Index 0 is the one on screen, since LateUpdate always shows m_Param[0].
		m_Param.RemoveAt( 0 );
		m_Window.SetActive( false );
		m_bOpen = false;
	}
}

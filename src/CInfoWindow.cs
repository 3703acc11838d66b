using UnityEngine;

/// <summary>
/// WebView を載せた情報ウィンドウ(ホームのお知らせ、タイトルの利用規約)。
/// PlayViewAnimation で開閉し、閉じるボタン(OnClickClose)で閉じる。
/// </summary>
public class CInfoWindow : MonoBehaviour
{
	[SerializeField]
	private Animator	m_Animator = null;	// アニメーター
	public CWebView		m_WebView;			// 表示するページ

	private bool		m_bInit = false;	// 一度でも再生したか

	/// <summary>
	/// 表示中か(再生を始めた時点で変わる).
	/// </summary>
	public bool m_bVisible
	{
		get;
		private set;
	}

	public void PlayViewAnimation( bool a_bIn )
	{
		m_Animator.Play( a_bIn ? "In" : "Out", 0, 0f );
		m_bVisible = a_bIn;
		m_bInit = true;
		m_WebView.SetVisible( a_bIn );
	}

	/// <summary>
	/// 開閉アニメーションの再生中か(まだ再生していなければ false).
	/// </summary>
	public bool IsPlayingAnimation()
	{
		if( !m_bInit )
		{
			return false;
		}
		return m_Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f;
	}

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	public void OnClickClose()
	{
		if( m_bVisible )
		{
			PlayViewAnimation( false );
		}
	}
}

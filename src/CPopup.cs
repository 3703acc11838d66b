/*
 * A popup whose buttons record which one was pressed instead of calling back. Create sets the
 * text, shows the OK or Yes/No buttons for the type and places the window. Taps store a result
 * through Push, and the caller polls GetPushButton and closes the popup. Button captions and
 * centring are read only in Create, so SetNetworkErrorButton and SetCenter must be called before
 * it.
 */
using UnityEngine;

/// <summary>
/// 汎用ポップアップ。Create で本文とボタン種類を決め、PlayViewAnimation で開閉する。
/// 押されたボタンは GetPushButton で読む(呼び出し側がポーリングして閉じる)。
/// ボタンのタップは OnClickOK / OnClickYes / OnClickNo。
/// </summary>
public class CPopup : CWindowBaseExtension
{
	/// <summary>
	/// ボタンの種類.
	/// </summary>
	public enum ePOPUP_TYPE
	{
		ePOPUP_TYPE_NONE = -1,	// ボタンなし
		ePOPUP_TYPE_OK,			// OKのみ
		ePOPUP_TYPE_YESNO,		// はい・いいえ
	}

	/// <summary>
	/// 押されたボタン。値はボタンのインデックス(CNetworkDebug.kYes / kNo と同じ)。
	/// </summary>
	public enum ePOPUP_BUTTON_RET
	{
		BUTTON_RET_NONE = -1,	// 未入力
		BUTTON_RET_OK,			// OK・はい
		BUTTON_RET_NO,			// いいえ

		// 未入力の別名(呼び出し側ごとの書き方)
		NON = BUTTON_RET_NONE,
		BUTTON_RET_UNKNOWN = BUTTON_RET_NONE,
		BUTTON_SEL_OK = BUTTON_RET_NONE,	// CDataChange が「まだ選ばれていない」の値として待つ
	}

	/// <summary>
	/// ePOPUP_BUTTON_RET の別名(CPresent の書き方).
	/// </summary>
	public static class ePUSH_BUTTON
	{
		public const ePOPUP_BUTTON_RET eNone = ePOPUP_BUTTON_RET.BUTTON_RET_NONE;
	}

	// ボタンの文字(通常 / 通信エラー)
	private static readonly string[] kOK_TEXT	= { "OK", "タイトルへ" };
	/// <summary>
	/// Each caption array holds the normal text at index 0 and the network-error text at index 1;
	/// Create picks one by m_bNetworkError.
	/// </summary>
	private static readonly string[] kYES_TEXT	= { "はい", "リトライ" };
	private static readonly string[] kNO_TEXT	= { "いいえ", "タイトルへ" };

	public UILabel		m_Message;				// 本文
	public GameObject	m_OkButton;				// OKボタン
	public GameObject	m_YesButton;			// はいボタン
	public GameObject	m_NoButton;				// いいえボタン
	public UILabel		m_OkLabel;				// OKボタンの文字
	public UILabel		m_YesLabel;				// はいボタンの文字
	public UILabel		m_NoLabel;				// いいえボタンの文字
	public UISprite		m_ScrollArea;			// スクロール範囲(コライダー付き)
	public int			m_iLineHeight = 30;		// 本文1行の高さ

	private ePOPUP_TYPE			m_Type			= ePOPUP_TYPE.ePOPUP_TYPE_NONE;
	private ePOPUP_BUTTON_RET	m_PushButton	= ePOPUP_BUTTON_RET.BUTTON_RET_NONE;
	private bool				m_bNetworkError	= false;	// 通信エラー用のボタン文字
	private bool				m_bCenter		= false;	// 画面中央に出す
	private Vector3				m_vDefaultPos;				// 配置位置

	void Awake()
	{
		// Kept from the scene layout so that Create can return the popup here after it was
		// centred.
		m_vDefaultPos = transform.localPosition;
	}

	/// <summary>
	/// 本文とボタン種類を設定する。押下状態は未入力に戻る.
	/// </summary>
	public void Create( string a_sMessage, ePOPUP_TYPE a_Type )
	{
		m_Type = a_Type;
		m_PushButton = ePOPUP_BUTTON_RET.BUTTON_RET_NONE;
		m_Message.text = a_sMessage;

		int iText = m_bNetworkError ? 1 : 0;
		m_OkLabel.text = kOK_TEXT[ iText ];
		m_YesLabel.text = kYES_TEXT[ iText ];
		m_NoLabel.text = kNO_TEXT[ iText ];
		// With ePOPUP_TYPE_NONE none of the three buttons is active, so Push accepts no tap and
		// the result stays BUTTON_RET_NONE.
		m_OkButton.SetActive( a_Type == ePOPUP_TYPE.ePOPUP_TYPE_OK );
		m_YesButton.SetActive( a_Type == ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
		m_NoButton.SetActive( a_Type == ePOPUP_TYPE.ePOPUP_TYPE_YESNO );

		transform.localPosition = m_bCenter ? Vector3.zero : m_vDefaultPos;
	}

	/// <summary>
	/// 開閉。開く時は押下状態を未入力に戻す.
	/// </summary>
	public void PlayViewAnimation( bool a_bIn )
	{
		if( a_bIn )
		{
			// Opening clears any result left from the last showing, so a poll cannot read a stale
			// press.
			m_PushButton = ePOPUP_BUTTON_RET.BUTTON_RET_NONE;
		}
		PlayAnimation( a_bIn );
	}

	public ePOPUP_BUTTON_RET GetPushButton()
	{
		return m_PushButton;
	}

	/// <summary>
	/// 押下状態を未入力に戻す(開いたまま次の入力を待つ).
	/// </summary>
	public void RestPushButton()
	{
		m_PushButton = ePOPUP_BUTTON_RET.BUTTON_RET_NONE;
	}

	/// <summary>
	/// 通信エラー用のボタン文字にするか(次の Create から).
	/// </summary>
	public void SetNetworkErrorButton( bool a_bNetworkError )
	{
		m_bNetworkError = a_bNetworkError;
	}

	/// <summary>
	/// 画面中央に出すか(次の Create から).
	/// </summary>
	public void SetCenter( bool a_bCenter )
	{
		m_bCenter = a_bCenter;
	}

	/// <summary>
	/// スクロール範囲の高さを本文の行数に合わせる.
	/// </summary>
	public void ColliderFit()
	{
		// Counts newline-separated lines, with at least one: a three-line message with
		// m_iLineHeight 30 gives a height of 90.
		int iLine = string.IsNullOrEmpty( m_Message.text ) ? 1 : m_Message.text.Split( '\n' ).Length;
		m_ScrollArea.height = iLine * m_iLineHeight;
	}

	//------------------------------------------------------------
	// ボタン

	public void OnClickOK()
	{
		Push( ePOPUP_TYPE.ePOPUP_TYPE_OK, ePOPUP_BUTTON_RET.BUTTON_RET_OK );
	}

	public void OnClickYes()
	{
		// Yes reports the same value as OK, BUTTON_RET_OK, so callers can tell them apart only by
		// the popup type.
		Push( ePOPUP_TYPE.ePOPUP_TYPE_YESNO, ePOPUP_BUTTON_RET.BUTTON_RET_OK );
	}

	public void OnClickNo()
	{
		Push( ePOPUP_TYPE.ePOPUP_TYPE_YESNO, ePOPUP_BUTTON_RET.BUTTON_RET_NO );
	}

	// 表示中で、そのボタンがある種類の時だけ受け付ける
	private void Push( ePOPUP_TYPE a_Type, ePOPUP_BUTTON_RET a_Ret )
	{
		// When IsDisp is false, or the tapped button does not belong to the current type, the last
		// result is left as it is.
		if( !IsDisp() || m_Type != a_Type )
		{
			return;
		}
		m_PushButton = a_Ret;
	}
}

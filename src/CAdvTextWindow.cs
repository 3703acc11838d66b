using UnityEngine;

/// <summary>
/// アドベンチャーのテキストウィンドウ。
/// Shows the speaker's name and types the message into its line labels through CText, one
/// character every m_fCharTime seconds (at once when forced). KeyWaitFlag is set when a message is
/// shown and cleared by a tap (or the auto mode) after the typing has ended; the script's message
/// command waits for it. The player-name tag in a message is replaced by the player's name.
/// </summary>
public class CAdvTextWindow : CScriptWindow
{
	public const float kCHAR_TIME = 0.05f;		// 1文字の表示間隔(秒)
	public const float kFADE_TIME = 0.2f;		// ウィンドウの表示切り替え時間(秒)
	public const string kPLAYER_NAME_TAG = "#PLAYER#";	// プレイヤー名に置き換える文字列
	const int kDEF_FONT_SIZE = 24;

	GameObject	m_WindowObj;		// ウィンドウ
	UIWidget	m_WindowWidget;		// ウィンドウの透明度
	UILabel		m_NameLabel;		// 発話者名
	GameObject	m_KeyWaitIcon;		// キー待ちアイコン
	CText		m_Text = new CText();

	string		m_sName = string.Empty;
	string		m_sMessage = string.Empty;
	string		m_sPlayerName = string.Empty;
	float		m_fCharTime = kCHAR_TIME;
	bool		m_bKeyWait = false;
	CScriptEngine.eTabUseType	m_eTabUse = CScriptEngine.eTabUseType.eTAB_USE_LEFT;
	bool		m_bVisible = false;
	bool		m_bUserHide = false;
	float		m_fAlpha = 0.0f;

	/// <summary>
	/// 生成。a_TextLabel は1行に1つ。
	/// </summary>
	public void Create( GameObject a_WindowObj, UILabel a_NameLabel, UILabel[] a_TextLabel, GameObject a_KeyWaitIcon )
	{
		m_WindowObj = a_WindowObj;
		m_WindowWidget = a_WindowObj.GetComponent<UIWidget>();
		m_NameLabel = a_NameLabel;
		m_KeyWaitIcon = a_KeyWaitIcon;

		m_Text.Create( a_TextLabel.Length, 0, kDEF_FONT_SIZE );
		for( int i = 0; i < a_TextLabel.Length; i++ )
		{
			m_Text.SetGuiTextObj( a_TextLabel[ i ], i );
		}
		m_Text.SetChangePlayerName( kPLAYER_NAME_TAG );
		m_Text.SetPlayerName( m_sPlayerName );
		m_Text.Reset();

		m_NameLabel.text = string.Empty;
		m_bVisible = false;
		m_bUserHide = false;
		m_bKeyWait = false;
		SetAlpha( 0.0f );
	}

	/// <summary>
	/// 行数を設定する。名前タブの位置に合わせて本文の行を使う。
	/// </summary>
	public void SetMsgCnt( CScriptEngine.eTabUseType a_Type )
	{
		m_eTabUse = a_Type;
	}

	/// <summary>
	/// メッセージの表示開始。名前が空ならナレーション。
	/// </summary>
	public void SetMessage( string a_sName, string a_sMessage )
	{
		m_sName = a_sName ?? string.Empty;
		// 末尾の改行は打たない
		m_sMessage = ( a_sMessage ?? string.Empty ).Replace( "\r", string.Empty ).TrimEnd( '\n' );

		m_NameLabel.text = m_sName;
		m_Text.Reset();
		m_Text.SetForcedAnimEndFlag( false );
		if( m_sMessage.Length > 0 )
		{
			m_Text.SetTextData( null, m_sMessage, m_fCharTime );
		}
		m_bKeyWait = true;

		if( !m_bVisible )
		{
			Fade( true, false );
		}
	}

	/// <summary>
	/// 表示中の名前
	/// </summary>
	public string GetName()
	{
		return m_sName;
	}

	/// <summary>
	/// 表示中のメッセージ (プレイヤー名は置き換え済み)
	/// </summary>
	public string GetMessage()
	{
		return m_sMessage.Replace( kPLAYER_NAME_TAG, m_sPlayerName );
	}

	/// <summary>
	/// プレイヤー名
	/// </summary>
	public void SetPlayerName( string a_sName )
	{
		m_sPlayerName = a_sName ?? string.Empty;
		m_Text.SetPlayerName( m_sPlayerName );
	}

	/// <summary>
	/// 1文字の表示間隔
	/// </summary>
	public void SetCharTime( float a_fTime )
	{
		m_fCharTime = a_fTime;
	}

	/// <summary>
	/// 文字送りが終わったか (メッセージが無ければ終わっている)
	/// </summary>
	public bool GetAnimEnd()
	{
		return m_sMessage.Length == 0 || m_Text.GetAnimEnd();
	}

	/// <summary>
	/// 文字送りを最後まで一気に進める
	/// </summary>
	public void SetForcedAnimEndFlag( bool a_bFlag )
	{
		m_Text.SetForcedAnimEndFlag( a_bFlag );
	}

	/// <summary>
	/// キー(タップ)待ち
	/// </summary>
	public bool KeyWaitFlag
	{
		get { return m_bKeyWait; }
		set { m_bKeyWait = value; }
	}

	/// <summary>
	/// 表示しているか (消している途中は表示していない)
	/// </summary>
	public bool IsVisible()
	{
		return m_bVisible;
	}

	/// <summary>
	/// ユーザー操作で消しているか
	/// </summary>
	public bool IsUserHide()
	{
		return m_bUserHide;
	}

	/// <summary>
	/// 表示の切り替え。a_bUser はメニュー等のユーザー操作 (タップで再表示する)。
	/// </summary>
	public void Fade( bool a_bVisible, bool a_bUser )
	{
		m_bVisible = a_bVisible;
		m_bUserHide = ( !a_bVisible && a_bUser );
		if( a_bVisible )
		{
			m_WindowObj.SetActive( true );
		}
	}

	/// <summary>
	/// 閉じてメッセージを消す
	/// </summary>
	public void Close()
	{
		Fade( false, false );
		m_sName = string.Empty;
		m_sMessage = string.Empty;
		m_NameLabel.text = string.Empty;
		m_Text.Reset();
		m_bKeyWait = false;
	}

	/// <summary>
	/// 処理を更新する
	/// </summary>
	public new void Update( float a_fDeltaTime )
	{
		if( m_sMessage.Length > 0 )
		{
			m_Text.Update( a_fDeltaTime );
		}

		// 表示切り替え
		float fTarget = m_bVisible ? 1.0f : 0.0f;
		if( m_fAlpha != fTarget )
		{
			SetAlpha( Mathf.MoveTowards( m_fAlpha, fTarget, a_fDeltaTime / kFADE_TIME ) );
		}

		m_KeyWaitIcon.SetActive( m_bVisible && m_bKeyWait && GetAnimEnd() );
	}

	void SetAlpha( float a_fAlpha )
	{
		m_fAlpha = a_fAlpha;
		if( m_WindowWidget != null )
		{
			m_WindowWidget.alpha = a_fAlpha;
		}
		m_WindowObj.SetActive( a_fAlpha > 0.0f );
	}
}

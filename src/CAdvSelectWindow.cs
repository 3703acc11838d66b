using UnityEngine;

/// <summary>
/// アドベンチャーの選択肢ウィンドウ。
/// Open shows up to one choice per label (the labels of unused choices are hidden); a tap on a
/// choice (Select) records its index and closes the window. The script's select command waits for
/// GetSelectIndex to leave -1.
/// </summary>
public class CAdvSelectWindow : CScriptWindow
{
	GameObject	m_WindowObj;		// ウィンドウ
	UILabel[]	m_ItemLabel;		// 選択肢 (ボタンのラベル)
	int			m_iItemNum = 0;		// 表示中の選択肢の数
	int			m_iSelect = -1;		// 選ばれた選択肢
	bool		m_bOpen = false;	// 選択待ち
	bool		m_bVisible = false;	// 表示
	bool		m_bUserHide = false;	// ユーザー操作で消している

	public int GetItemMax()
	{
		return m_ItemLabel.Length;
	}

	/// <summary>
	/// 生成
	/// </summary>
	public void Create( GameObject a_WindowObj, UILabel[] a_ItemLabel )
	{
		m_WindowObj = a_WindowObj;
		m_ItemLabel = a_ItemLabel;
		m_bOpen = false;
		m_iSelect = -1;
		SetVisible( false, false );
	}

	/// <summary>
	/// 選択肢を出す (ラベルの数まで)
	/// </summary>
	public void Open( string[] a_sItem )
	{
		m_iItemNum = Mathf.Min( a_sItem.Length, m_ItemLabel.Length );
		for( int i = 0; i < m_ItemLabel.Length; i++ )
		{
			bool bUse = ( i < m_iItemNum );
			m_ItemLabel[ i ].text = bUse ? a_sItem[ i ] : string.Empty;
			m_ItemLabel[ i ].gameObject.SetActive( bUse );
		}
		m_iSelect = -1;
		m_bOpen = true;
		SetVisible( true, false );
	}

	/// <summary>
	/// 選択肢を選ぶ。選択待ちでないとき・範囲外は無視。
	/// </summary>
	public void Select( int a_iIndex )
	{
		if( !m_bOpen || !m_bVisible || a_iIndex < 0 || a_iIndex >= m_iItemNum )
		{
			return;
		}
		m_iSelect = a_iIndex;
		m_bOpen = false;
		SetVisible( false, false );
	}

	/// <summary>
	/// 選ばれた選択肢 (未選択は -1)
	/// </summary>
	public int GetSelectIndex()
	{
		return m_iSelect;
	}

	/// <summary>
	/// 選ばれた選択肢の文字列
	/// </summary>
	public string GetSelectText()
	{
		return ( m_iSelect < 0 ) ? string.Empty : m_ItemLabel[ m_iSelect ].text;
	}

	public bool IsOpen()
	{
		return m_bOpen;
	}

	public bool GetVisible()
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
	/// 表示の切り替え。選択待ちのまま消すこともできる (メニューの表示OFF)。
	/// </summary>
	public void SetVisible( bool a_bVisible, bool a_bUser )
	{
		m_bVisible = a_bVisible;
		m_bUserHide = ( !a_bVisible && a_bUser );
		m_WindowObj.SetActive( a_bVisible );
	}
}

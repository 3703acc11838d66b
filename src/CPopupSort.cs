/*
 * Keeps two selections per category: m_iSelect, edited while the popup is shown, and m_iIndex, the
 * confirmed one that the getters read. Entry builds both arrays. In fills m_iSelect from the
 * defaults or from the confirmed choice, and OnClickSelect changes it. OnClickOK copies it into
 * m_iIndex through Apply, runs the registered delegates and closes, while OnClickCancel closes
 * without copying, so the next In overwrites the unconfirmed choice.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 並び替えポップアップ。Entry で項目(カテゴリごとの選択肢)を登録し、Apply で選択を確定する。
/// 開いている間の選択は OnClickSelect、OK で確定して登録関数を呼び閉じる。
/// </summary>
public class CPopupSort : CWindowBaseExtension
{
	/// <summary>
	/// カテゴリ1つ分の初期化パラメータ.
	/// </summary>
	public class PopupInitParam
	{
		public string	m_Name;				// カテゴリ名
		public string[]	m_List;				// 選択肢
		public int		m_DefaultIndex;		// 初期選択肢インデックス
		public bool		m_bSave;			// セーブフラグ
		public bool		m_Active = true;	// 選べるか

		public PopupInitParam( string a_sName, string[] a_List, int a_iDefaultIndex, bool a_bSave )
		{
			m_Name = a_sName;
			m_List = a_List;
			m_DefaultIndex = a_iDefaultIndex;
			m_bSave = a_bSave;
		}
	}

	private PopupInitParam[]	m_Param		= new PopupInitParam[ 0 ];
	private List<EventDelegate>	m_Event		= new List<EventDelegate>();	// OK時に呼ぶ関数
	private int[]				m_iIndex	= new int[ 0 ];		// 確定した選択
	private int[]				m_iSelect	= new int[ 0 ];		// ポップアップで選んでいる選択

	/// <summary>
	/// 項目の登録。選択は各カテゴリの初期選択肢になる(確定は Apply).
	/// </summary>
	public void Entry( PopupInitParam[] a_Param, List<EventDelegate> a_Event )
	{
		m_Param = a_Param;
		m_Event = a_Event;
		// The confirmed indices start at 0, not at the defaults, so until Apply runs
		// GetPopupSortListIndex returns 0 for every category.
		m_iIndex = new int[ a_Param.Length ];
		m_iSelect = new int[ a_Param.Length ];
		for( int i = 0; i < a_Param.Length; i++ )
		{
			m_iSelect[ i ] = ClampIndex( i, a_Param[ i ].m_DefaultIndex );
		}
	}

	/// <summary>
	/// 選んでいる選択を確定する.
	/// </summary>
	public void Apply()
	{
		for( int i = 0; i < m_iSelect.Length; i++ )
		{
			m_iIndex[ i ] = m_iSelect[ i ];
		}
	}

	/// <summary>
	/// 開く。a_bDefault が true なら初期選択肢から、false なら確定中の選択から選び直す.
	/// </summary>
	public void In( bool a_bDefault )
	{
		for( int i = 0; i < m_iSelect.Length; i++ )
		{
			// The confirmed choice needs no clamp, because it was copied by Apply from a selection
			// that was already clamped or range-checked.
			m_iSelect[ i ] = a_bDefault ? ClampIndex( i, m_Param[ i ].m_DefaultIndex ) : m_iIndex[ i ];
		}
		PlayAnimation( true );
	}

	public void Out()
	{
		PlayAnimation( false );
	}

	/// <summary>
	/// 確定した選択肢のインデックス。登録の無いカテゴリは -1.
	/// </summary>
	public int GetPopupSortListIndex( int a_iCategory )
	{
		if( a_iCategory < 0 || a_iCategory >= m_iIndex.Length )
		{
			return -1;
		}
		return m_iIndex[ a_iCategory ];
	}

	/// <summary>
	/// 確定した選択肢の名前.
	/// </summary>
	public string GetPopupSortListName( int a_iCategory )
	{
		return m_Param[ a_iCategory ].m_List[ m_iIndex[ a_iCategory ] ];
	}

	//------------------------------------------------------------
	// ボタン

	/// <summary>
	/// カテゴリの選択肢を選ぶ(選べないカテゴリ・範囲外は無視).
	/// </summary>
	public void OnClickSelect( int a_iCategory, int a_iIndex )
	{
		if( !IsDisp() || a_iCategory < 0 || a_iCategory >= m_Param.Length || !m_Param[ a_iCategory ].m_Active )
		{
			return;
		}
		if( a_iIndex < 0 || a_iIndex >= m_Param[ a_iCategory ].m_List.Length )
		{
			return;
		}
		m_iSelect[ a_iCategory ] = a_iIndex;
	}

	/// <summary>
	/// OK: 確定して登録関数を呼び、閉じる.
	/// </summary>
	public void OnClickOK()
	{
		if( !IsDisp() )
		{
			return;
		}
		Apply();
		// Apply runs first so the delegates can read the new choice through the getters.
		EventDelegate.Execute( m_Event );
		Out();
	}

	/// <summary>
	/// キャンセル: 選んだ物は捨てて閉じる.
	/// </summary>
	public void OnClickCancel()
	{
		Out();
	}

	private int ClampIndex( int a_iCategory, int a_iIndex )
	{
		// For an empty list iMax is -1 and the Max keeps the range at 0..0, so the result is 0; a
		// default of 5 with three choices becomes 2.
		int iMax = m_Param[ a_iCategory ].m_List.Length - 1;
		return Mathf.Clamp( a_iIndex, 0, Mathf.Max( iMax, 0 ) );
	}
}

using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// バックログ。
/// Keeps the lines read in the adventure (speaker and text, the newest last, at most kLOG_MAX) and
/// shows them in its label while Visible. The close button hides it; the adventure resumes when it
/// sees the log hidden.
/// </summary>
public class CBackLog : MonoBehaviour
{
	public const int kLOG_MAX = 100;	// 残す行数

	/// <summary>
	/// ログ1行
	/// </summary>
	public struct stLog
	{
		public string m_sName;		// 発話者 (ナレーションは空)
		public string m_sText;		// テキスト
	}

	[SerializeField]
	private GameObject m_LogWindow = null;		// ログウィンドウ
	[SerializeField]
	private UILabel m_LogLabel = null;			// ログの表示
	[SerializeField]
	private UIScrollView m_ScrollView = null;	// スクロール

	private List<stLog> m_Log = new List<stLog>();
	private bool m_bVisible = false;

	void Start()
	{
		m_LogWindow.SetActive( m_bVisible );
	}

	/// <summary>
	/// 表示
	/// </summary>
	public bool Visible
	{
		get
		{
			return m_bVisible;
		}
		set
		{
			m_bVisible = value;
			if( m_bVisible )
			{
				Refresh();
				m_ScrollView.ResetPosition();
			}
			m_LogWindow.SetActive( m_bVisible );
		}
	}

	/// <summary>
	/// 1行追加 (古い行から消える)
	/// </summary>
	public void AddLog( string a_sName, string a_sText )
	{
		stLog Log;
		Log.m_sName = a_sName ?? string.Empty;
		Log.m_sText = a_sText ?? string.Empty;
		m_Log.Add( Log );
		if( m_Log.Count > kLOG_MAX )
		{
			m_Log.RemoveAt( 0 );
		}
		if( m_bVisible )
		{
			Refresh();
		}
	}

	public int GetLogNum()
	{
		return m_Log.Count;
	}

	public stLog GetLog( int a_iIndex )
	{
		return m_Log[ a_iIndex ];
	}

	public void Clear()
	{
		m_Log.Clear();
		if( m_bVisible )
		{
			Refresh();
		}
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickClose()
	{
		Visible = false;
	}

	// ログの文字列を作り直す
	void Refresh()
	{
		StringBuilder Text = new StringBuilder();
		foreach( stLog Log in m_Log )
		{
			if( Text.Length > 0 )
			{
				Text.Append( "\n\n" );
			}
			if( Log.m_sName.Length > 0 )
			{
				Text.Append( "【" ).Append( Log.m_sName ).Append( "】\n" );
			}
			Text.Append( Log.m_sText );
		}
		m_LogLabel.text = Text.ToString();
	}
}

/*
 * Singleton component that keeps network debug settings: the IsDebugLog flag, a debug font
 * accessor and pending-dialog state. The two ShowDialog overloads store a label, either a popup
 * type or a choice list, a callback and its argument in shared fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 通信デバッグクラス.
/// </summary>
public class CNetworkDebug : CMonoSingleton<CNetworkDebug>
{
	/// <summary>
	/// ログテキスト
	/// </summary>
	private string	_log_text	= string.Empty;

	public delegate void DialogCallback(int index, object arg);
	public const int kYes = 0;
	public const int kNo = 1;

    /// <summary>
    /// CNetworkManager.Start overwrites this with its own serialized m_LogVisible, so any value set
    /// on this component is replaced at startup.
    /// </summary>
    public		bool	IsDebugLog	= true;	// デバッグログを吐くか

	/// <summary>
	/// スタート
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
	}

    private Font	m_debug_font;
    private int	m_FontHandle	= -1;
    public Font GetFont()
    {
        return m_debug_font;
    }

    /// <summary>
    /// ログ出力.
    /// </summary>
    /// <param name="text">ログテキスト</param>
    public void Log( string text )
    {
        return;
    }

	/// <summary>
	/// ダイアログ設定.
	/// </summary>
	public void ShowDialog(string label, CPopup.ePOPUP_TYPE type, DialogCallback callback, System.Object arg = null)
	{
		// Each call replaces every pending dialog field, so only the latest dialog is kept. This
		// overload also clears any choice list left by the other overload.
		_dialogLabel = label;
		_dialogType = type;
		_dialogSelectList = null;
		_dialogCallback = callback;
		_dialogArg = arg;
	}
	
	/// <summary>
	/// ダイアログ設定.
	/// </summary>
	public void ShowDialog(string label, List<string> selectList, DialogCallback callback, System.Object arg)
	{
		_dialogLabel = label;
		// A choice-list dialog resets the type to NONE, and the other overload nulls the list, so
		// at most one of the two is set.
		_dialogType = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_NONE;
		_dialogSelectList = selectList;
		_dialogCallback = callback;
		_dialogArg = arg;
	}
	
	protected DialogCallback		_dialogCallback = null;
	protected CPopup.ePOPUP_TYPE	_dialogType = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_NONE;
	protected List<string>		_dialogSelectList = null;
	protected System.Object		_dialogArg = null;
	protected string				_dialogLabel = null;
	protected Vector2				_scrollPosition = Vector2.zero;

	/// <summary>
	/// 描画.
	/// </summary>
	void OnGUI()
	{
	}
}

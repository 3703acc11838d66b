/*
 * Writes trace lines to the Unity log as "BugTrace[user](level) text". Nothing is written until
 * Init is called, and SetUser may change the user at any time.
 */
using UnityEngine;

/// <summary>
/// 不具合追跡。送信先のサービスは無いので、利用者と記録をログに出す。
/// </summary>
public class CBugTrace
{
	private static bool m_bInit;

	private static string m_sUser = string.Empty;

	public static void Init()
	{
		m_bInit = true;
	}

	public static void SetUser(string a_User)
	{
		m_sUser = a_User;
	}

	public static void Log(string a_Text, int a_Level)
	{
		if (m_bInit)
		{
			Debug.Log("BugTrace[" + m_sUser + "](" + a_Level + ") " + a_Text);
		}
	}
}

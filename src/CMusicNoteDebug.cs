using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ノーツ判定のデバッグ記録 (MUSIC_NOTE_DEBUG)。ライブ一回分の判定ログ行、判定ごとの回数、
/// スコアと最大コンボを保持する。Clear で次のライブ用に空にする。
/// </summary>
public class CMusicNoteDebug : CMonoSingleton<CMusicNoteDebug>
{
	/// <summary>
	/// CNoteButton が書く CSV 行 (ノーツ名,フレーム,オフセット後フレーム,X,Y,判定,スコア,コンボ)
	/// </summary>
	public List<string> m_LogList = new List<string>();

	/// <summary>
	/// 判定ごとの回数。添字は CJudge.eJUDGE
	/// </summary>
	public int[] m_iJudgeCount = new int[4];

	/// <summary>
	/// 現在のスコア
	/// </summary>
	public float m_fScore;

	/// <summary>
	/// 最大コンボ
	/// </summary>
	public int m_iMaxCombo;

	/// <summary>
	/// 記録を空にする (ライブ開始時)
	/// </summary>
	public void Clear()
	{
		m_LogList.Clear();
		for (int i = 0; i < m_iJudgeCount.Length; i++)
		{
			m_iJudgeCount[i] = 0;
		}
		m_fScore = 0.0f;
		m_iMaxCombo = 0;
	}

	/// <summary>
	/// 判定一件を記録する。範囲外の判定は行だけ残す
	/// </summary>
	public void Log(string a_sLog, int a_iJudge)
	{
		m_LogList.Add(a_sLog);
		if (a_iJudge >= 0 && a_iJudge < m_iJudgeCount.Length)
		{
			m_iJudgeCount[a_iJudge]++;
		}
	}

	//スコア記録
	public void SetScore(float a_fScore)
	{
		m_fScore = a_fScore;
	}

	//最大コンボ記録
	public void SetCombo(int a_iCombo)
	{
		m_iMaxCombo = a_iCombo;
	}
}

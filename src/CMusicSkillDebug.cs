using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ライブ中スキルのデバッグ記録。CMusicSkill がスキルの発動・効果適用・終了ごとに
/// スキルIDと種類を渡し、その時刻と共に順に残す。
/// </summary>
public class CMusicSkillDebug : CMonoSingleton<CMusicSkillDebug>
{
	public enum SKILL_LOG_TYPE
	{
		SKILL_LOG_START = 0,	// 発動
		SKILL_LOG_EFFECT,		// 効果適用
		SKILL_LOG_END,			// 終了

		SKILL_LOG_MAX,
	}

	public struct stSkillLog
	{
		public int m_iSkillID;	// mst_skill_id
		public int m_iType;		// SKILL_LOG_TYPE
		public float m_fTime;	// 記録した時刻(秒)
	}

	/// <summary>
	/// 記録順のログ
	/// </summary>
	public List<stSkillLog> m_LogList = new List<stSkillLog>();

	/// <summary>
	/// スキルの出来事を一件記録する
	/// </summary>
	public void LogSkill(int a_iSkillID, int a_iType)
	{
		stSkillLog l_Log = new stSkillLog();
		l_Log.m_iSkillID = a_iSkillID;
		l_Log.m_iType = a_iType;
		l_Log.m_fTime = Time.time;
		m_LogList.Add(l_Log);
	}
}

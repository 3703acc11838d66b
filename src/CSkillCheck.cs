/*
 * Decides when skills start, apply their effect and finish by testing master condition rows
 * against the saved music state. SetupSkill adds one entry per skill to each of three parallel
 * lists (start, effect, finish), so index i in all three refers to the same skill; it must run
 * before any Check call. CheckStartSkill, CheckEffectSkill and CheckEndSkill move an entry through
 * active, applied and idle using m_bMovement and m_EffectApplied. All three go through CheckSkill,
 * which ORs groups of ANDed conditions. Random conditions draw from a seeded PhpMtRand whose index
 * is saved, so SetSeed can resume the sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSkillCheck
{
	/// <summary>
	/// Indexes m_ConditonList; eMAX equals its length of 3.
	/// </summary>
	enum eLIST
	{
		eSTART,		//開始条件リスト
		eEFFECT,	//効果開始条件リスト
		eFINISH,	//終了条件リスト
		eMAX,
	};

	/// <summary>
	/// One OR group: every condition in it must hold for the group to pass.
	/// </summary>
	class CConditionData
	{
		public List<CMstSkillCondition.CMstSkillConditionData> m_Condtion = new List<CMstSkillCondition.CMstSkillConditionData>();
	};

	/// <summary>
	/// Per-skill, per-phase state. m_AddPercent is added to probability params and the two times
	/// drive TIME_PAST. MARKER, INPUT and JUDGE conditions write the m_Check fields, and the count
	/// conditions that follow them read those fields.
	/// </summary>
	class CDetailList
	{
		public CMstSkillDetail.CMstSkillDetailData					m_Detail;
		public int													m_AddPercent;
		public float 												m_MovementTime;
		public bool													m_bMovement;
		public float 												m_ElapsedTime;
		public bool													m_EffectApplied;
		public int													m_CheckMarkerType;
		public int													m_CheckInputType;
		public int													m_CheckJudge;
		public int													m_CheckJudgeArea;
		public List<CSkillCheck.CConditionData>						m_ConditionList = new List<CSkillCheck.CConditionData>();
	};

	class CSkillList
	{
		public List<CSkillCheck.CDetailList> m_List = new List<CSkillCheck.CDetailList>();
	};

	/// <summary>
	/// Shared by every probability condition, so each draw depends on the order in which skills and
	/// rows are checked.
	/// </summary>
	PhpMtRand mt_rand = new PhpMtRand();
	/// <summary>
	/// GetSkillConditionList creates these lazily, but the Check methods index them directly, so
	/// SetupSkill must run first.
	/// </summary>
	CSkillList[] m_ConditonList = new CSkillList[3];

	//スキル内容ID一覧
	private const int SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_CONTINUOUS_GET_COUNT			= 1;
	private const int SKILL_CONDITION_TYPE_TWINKLE_GAUGE_RANGE								= 2;
	private const int SKILL_CONDITION_TYPE_COMBO_COUNT_RANGE								= 3;
	private const int SKILL_CONDITION_TYPE_FULL_COMBO_COMPLETE								= 4;
	private const int SKILL_CONDITION_TYPE_STYLE											= 5;
	private const int SKILL_CONDITION_TYPE_GENRE											= 6;
	private const int SKILL_CONDITION_TYPE_JUDGE											= 7;
	private const int SKILL_CONDITION_TYPE_MARKER											= 8;
	private const int SKILL_CONDITION_TYPE_INPUT											= 9;
	private const int SKILL_CONDITION_TYPE_START_PROBABILITY								= 13;
	private const int SKILL_CONDITION_TYPE_MUSIC_GAME_PART_START_TIMING						= 15;
	private const int SKILL_CONDITION_TYPE_TWINKLE_GAUGE_MAX								= 16;
	private const int SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_TIMING						= 17;
	private const int SKILL_CONDITION_TYPE_JUDGE_GET_COUNT_REACH_JUDGE_GET					= 18;
	private const int SKILL_CONDITION_TYPE_COMBO_COUNT_NUMBER_DIVIDE_START_PROBABILITY_ADD	= 19;
	private const int SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_GET_NUMBER_DIVIDE_START_PROBABILITY_ADD = 20;
	private const int SKILL_CONDITION_TYPE_TIME_PAST										= 21;
	private const int SKILL_CONDITION_TYPE_LAST_LIVE_MARKER_JUDGE_END_TIMING				= 22;
	private const int SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_COUNT							= 23;
	private const int SKILL_CONDITION_TYPE_TWINKLE_GAUGE_CURRENT_IS_NOT_MAX					= 25;
	private const int SKILL_CONDITION_TYPE_TWINKLE_GAUGE_CURRENT_MAX_RANGE					= 26;


	private const int SKILL_EFFECT_TYPE_JUDGE_FRAME_EXPAND				= 1;
	private const int SKILL_EFFECT_TYPE_JUDGE_FRAME_SHRINK				= 2;
	private const int SKILL_EFFECT_TYPE_CALC_SCORE_UP					= 3;
	private const int SKILL_EFFECT_TYPE_CALC_SCORE_DOWN					= 4;
	private const int SKILL_EFFECT_TYPE_TOTAL_SCORE_ADD					= 5;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_ADD		= 6;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_SUB		= 7;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_SET		= 8;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_ADD		= 9;
	private const int SKILL_EFFECT_TYPE_LIVE_MARKER_MOVE_SPPED_UP		= 10;
	private const int SKILL_EFFECT_TYPE_LIVE_MARKER_MOVE_SPPED_DOWN		= 11;
	private const int SKILL_EFFECT_TYPE_SCORE_PLACE_LEVEL_UP			= 12;
	private const int SKILL_EFFECT_TYPE_SCORE_PLACE_LEVEL_DOWN			= 13;
	private const int SKILL_EFFECT_TYPE_SCORE_PLACE_PATTERN_FIX			= 14;
	private const int SKILL_EFFECT_TYPE_GENRE_MISMATCH_MINUS_PREVENT	= 15;
	private const int SKILL_EFFECT_TYPE_DANCE_ADJUST_RATE				= 16;
	private const int SKILL_EFFECT_TYPE_SONG_ADJUST_RATE				= 17;
	private const int SKILL_EFFECT_TYPE_RHYTHM_ADJUST_RATE				= 18;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_UPRATE_UP			= 19;
	private const int SKILL_EFFECT_TYPE_TOTAL_SCORE_PERCENT_ADD			= 20;

	//効果の比較内容
	private const int SKILL_CONDITION_NUM_NONE							= 0;
	private const int SKILL_CONDITION_NUM_GEQUAL						= 1;
	private const int SKILL_CONDITION_NUM_LEQUAL						= 2;



	public CSkillCheck() { }

	/// <summary>
	/// Reseeds, then discards m_RandIndex draws; for example, an index of 5 throws away five
	/// values. The sequence then resumes after the last draw recorded by IsMovementCheck.
	/// </summary>
	public void SetSeed(int a_Seed)
	{
		mt_rand.SetSeed(a_Seed);

		CMusicParameter l_Data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		for (int i = 0; i < l_Data.m_RandIndex; ++i)
		{
			mt_rand.uint32();
		}

		CMonoSingleton<CMusicNoteDebug>.Instance.Clear();
	}

	public void SetupSkill(CMstSkillDetail.CMstSkillDetailData a_SkillDetailData)
	{
		//設定した条件を取得
		for (int i = 0; i < (int)eLIST.eMAX; ++i)
		{
			// Each call appends one entry per phase, which keeps the three lists the same length
			// and aligned by index.
			GetSkillConditionList(a_SkillDetailData, i);
		}
	}

	private void GetSkillConditionList(CMstSkillDetail.CMstSkillDetailData a_SkillDetailData, int a_listIndex)
	{
		CSkillList l_SkillList = m_ConditonList[a_listIndex];
		if (l_SkillList == null)
		{
			m_ConditonList[a_listIndex] = new CSkillList();
			l_SkillList = m_ConditonList[a_listIndex];
		}

		int l_Condition = -1;
		//開始
		if (a_listIndex == 0)
		{
			l_Condition = a_SkillDetailData.start_skill_condition_id;
		}
		//効果開始
		if (a_listIndex == 1)
		{
			l_Condition = a_SkillDetailData.effect_skill_condition_id;
		}
		//終了
		if (a_listIndex == 2)
		{
			l_Condition = a_SkillDetailData.finish_skill_condition_id;
		}

		CDetailList l_Detail = new CDetailList();
		CConditionData l_Data = null;
		//マスターから条件群を取得
		CMstSkillCondition l_MstSkillCondition = CMonoSingleton<CTableManager>.Instance.m_MstSkillCondition;
		for (int i = 0; i < l_MstSkillCondition.mst_skill_condition.Length; ++i)
		{
			CMstSkillCondition.CMstSkillConditionData l_MstData = l_MstSkillCondition.mst_skill_condition[i];
			if (l_MstData.skill_condition_id == l_Condition)
			{
				//条件タイプ毎に
				if (l_Detail.m_ConditionList.Count < l_MstData.or_group_num)
				{
					l_Data = new CConditionData();
					l_Detail.m_ConditionList.Add(l_Data);
				}
				else
				{
					l_Data = l_Detail.m_ConditionList[l_MstData.or_group_num - 1];
				}

				//AND条件
				if (l_MstData.condition_type == SKILL_CONDITION_TYPE_MARKER ||
					l_MstData.condition_type == SKILL_CONDITION_TYPE_INPUT ||
					l_MstData.condition_type == SKILL_CONDITION_TYPE_JUDGE)
				{//情報を取得してから判定する要素の場合は先頭に入れる
					l_Data.m_Condtion.Insert(0, l_MstData);
				}
				else
				{
					l_Data.m_Condtion.Add(l_MstData);
				}
			}
		}

		l_Detail.m_Detail = a_SkillDetailData;
		l_Detail.m_AddPercent = 0;
		l_Detail.m_MovementTime = 0.0f;
		l_Detail.m_ElapsedTime = 0.0f;
		l_Detail.m_EffectApplied = false;
		l_Detail.m_bMovement = false;

		// With no matching rows the entry has no groups, and CheckSkill then passes it.
		l_SkillList.m_List.Add(l_Detail);
	}

	/// <summary>
	/// Only the first idle entry whose id matches is checked, and the loop stops there even when
	/// the check fails. On success all three phases become active, stamped with Time.time, and
	/// their applied flags are cleared.
	/// </summary>
	public bool CheckStartSkill(CMstSkillDetail.CMstSkillDetailData a_SkillDetailData, bool a_bFirst)
	{
		bool l_bResult = false;

		CDetailList l_DetailListStartTemp = null;
		CDetailList l_DetailListEffectTemp = null;
		CDetailList l_DetailListFinishTemp = null;

		for (int i = 0; i < m_ConditonList[(int)eLIST.eSTART].m_List.Count; ++i)
		{
			l_DetailListStartTemp = m_ConditonList[(int)eLIST.eSTART].m_List[i];
			l_DetailListEffectTemp = m_ConditonList[(int)eLIST.eEFFECT].m_List[i];
			l_DetailListFinishTemp = m_ConditonList[(int)eLIST.eFINISH].m_List[i];

			if (!l_DetailListStartTemp.m_bMovement)
			{
				if (l_DetailListStartTemp.m_Detail.id == a_SkillDetailData.id)
				{
					l_bResult = CheckSkill(l_DetailListStartTemp, a_bFirst);
					break;
				}
			}
		}

		if (l_bResult)
		{
			// Movement and elapsed times start equal, so TIME_PAST measures from zero.
			l_DetailListStartTemp.m_MovementTime = Time.time;
			l_DetailListStartTemp.m_ElapsedTime = Time.time;
			l_DetailListStartTemp.m_bMovement = true;
			l_DetailListStartTemp.m_EffectApplied = false;

			l_DetailListEffectTemp.m_MovementTime = Time.time;
			l_DetailListEffectTemp.m_ElapsedTime = Time.time;
			l_DetailListEffectTemp.m_bMovement = true;
			l_DetailListEffectTemp.m_EffectApplied = false;

			l_DetailListFinishTemp.m_MovementTime = Time.time;
			l_DetailListFinishTemp.m_ElapsedTime = Time.time;
			l_DetailListFinishTemp.m_bMovement = true;
			l_DetailListFinishTemp.m_EffectApplied = false;
		}

		return l_bResult;
	}

	/// <summary>
	/// Only active entries not yet applied are checked. Success marks all three phases applied, so
	/// the effect passes once per activation.
	/// </summary>
	public bool CheckEffectSkill(CMstSkillDetail.CMstSkillDetailData a_SkillDetailData, bool a_bFirst)
	{
		bool l_bResult = false;

		CDetailList l_DetailListStartTemp = null;
		CDetailList l_DetailListEffectTemp = null;
		CDetailList l_DetailListFinishTemp = null;

		for (int i = 0; i < m_ConditonList[(int)eLIST.eEFFECT].m_List.Count; ++i)
		{
			l_DetailListStartTemp = m_ConditonList[(int)eLIST.eSTART].m_List[i];
			l_DetailListEffectTemp = m_ConditonList[(int)eLIST.eEFFECT].m_List[i];
			l_DetailListFinishTemp = m_ConditonList[(int)eLIST.eFINISH].m_List[i];

			if (l_DetailListEffectTemp.m_bMovement)
			{
				if (!l_DetailListEffectTemp.m_EffectApplied)
				{
					if (l_DetailListEffectTemp.m_Detail.id == a_SkillDetailData.id)
					{
						l_bResult = CheckSkill(l_DetailListEffectTemp, a_bFirst);
						break;
					}
				}
			}
		}

		if (l_bResult)
		{
			l_DetailListStartTemp.m_EffectApplied = true;
			l_DetailListEffectTemp.m_EffectApplied = true;
			l_DetailListFinishTemp.m_EffectApplied = true;
		}

		return l_bResult;
	}

	/// <summary>
	/// Success returns all three phases to idle and clears the probability bonus and times, ready
	/// for CheckStartSkill again.
	/// </summary>
	public bool CheckEndSkill(CMstSkillDetail.CMstSkillDetailData a_SkillDetailData, bool a_bFirst)
	{
		bool l_bResult = false;

		CDetailList l_DetailListStartTemp = null;
		CDetailList l_DetailListEffectTemp = null;
		CDetailList l_DetailListFinishTemp = null;

		for (int i = 0; i < m_ConditonList[(int)eLIST.eFINISH].m_List.Count; ++i)
		{
			l_DetailListStartTemp = m_ConditonList[(int)eLIST.eSTART].m_List[i];
			l_DetailListEffectTemp = m_ConditonList[(int)eLIST.eEFFECT].m_List[i];
			l_DetailListFinishTemp = m_ConditonList[(int)eLIST.eFINISH].m_List[i];

			if (l_DetailListFinishTemp.m_bMovement)
			{
				if (l_DetailListFinishTemp.m_Detail.id == a_SkillDetailData.id)
				{
					l_bResult = CheckSkill(l_DetailListFinishTemp, a_bFirst);
					break;
				}
			}
		}

		if (l_bResult)
		{
			l_DetailListStartTemp.m_bMovement = false;
			l_DetailListStartTemp.m_AddPercent = 0;
			l_DetailListStartTemp.m_MovementTime = 0.0f;
			l_DetailListStartTemp.m_ElapsedTime = 0.0f;
			l_DetailListStartTemp.m_EffectApplied = false;

			l_DetailListEffectTemp.m_bMovement = false;
			l_DetailListEffectTemp.m_AddPercent = 0;
			l_DetailListEffectTemp.m_MovementTime = 0.0f;
			l_DetailListEffectTemp.m_ElapsedTime = 0.0f;
			l_DetailListEffectTemp.m_EffectApplied = false;

			l_DetailListFinishTemp.m_bMovement = false;
			l_DetailListFinishTemp.m_AddPercent = 0;
			l_DetailListFinishTemp.m_MovementTime = 0.0f;
			l_DetailListFinishTemp.m_ElapsedTime = 0.0f;
			l_DetailListFinishTemp.m_EffectApplied = false;
		}

		return l_bResult;
	}

	/// <summary>
	/// Each group stops at its first failing condition, so later rows in it, including random draws
	/// and the TIME_PAST clock, are not evaluated on that call. Groups are ORed: [true, false]
	/// fails and [true] passes, so the skill passes. A group with no rows passes as well.
	/// </summary>
	private bool CheckSkill(CDetailList a_DetailList, bool a_bFirst)
	{

		bool l_bResult = false;
		bool l_Result1 = false;
		CMusicParameter l_Data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);


		//内部判定
		bool[] l_Result = new bool[a_DetailList.m_ConditionList.Count];
		for (int i = 0; i < a_DetailList.m_ConditionList.Count; ++i)
		{
			//ここにはAND条件しか入ってきていない
			bool l_bResultTemp = true;
			for (int j = 0; j < a_DetailList.m_ConditionList[i].m_Condtion.Count; ++j)
			{
				l_bResultTemp = IsMovementCheck(a_DetailList.m_ConditionList[i].m_Condtion[j], a_DetailList, a_bFirst);
				if (!l_bResultTemp)
				{
					break;
				}
			}

			//結果を格納
			l_Result[i] = l_bResultTemp;
		}

		//OR条件
		for (int i = 0; i < l_Result.Length; ++i)
		{
			//OR条件
			if (l_Result[i])
			{
				l_Result1 = true;
			}
		}

		//条件が無いなら一致として閉じる
		if (l_Result.Length == 0)
		{
			l_Result1 = true;
		}

		//見た目の判定
		if (l_Result1)
		{
			l_bResult = true;
		}

		return l_bResult;
	}

	/// <summary>
	/// Evaluates one row. param is the target and num is usually the comparison mode for
	/// CheckParam. Each call re-reads the saved music state, and unknown types pass.
	/// </summary>
	private bool IsMovementCheck(CMstSkillCondition.CMstSkillConditionData a_ConditionData, CDetailList a_DetailList, bool a_bFirst)
	{
		bool l_bResult = false;
		int l_Start = 0;
		int l_Random = 0;
		int l_TempJudge = 0;

		//内部処理用
		CMusicParameter l_Data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

		int l_total_notes = CMonoSingleton<CTableManager>.Instance.m_MstMusicNote.GetNoteData(l_Data.mst_music_id, l_Data.mst_style_id, l_Data.mst_rhythm_difficulty_id).total_notes;

		switch (a_ConditionData.condition_type)
		{
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_CONTINUOUS_GET_COUNT:
				// Uses the judge and range recorded by an earlier JUDGE row in the same entry.
				l_TempJudge = GetJudgeAreaCount(a_DetailList);
				if (CheckParam(a_ConditionData.param, l_TempJudge, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_TWINKLE_GAUGE_RANGE:
				if (CheckParam(a_ConditionData.param, l_Data.twinkle_gauge, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_COMBO_COUNT_RANGE:
				if (CheckParam(a_ConditionData.param, l_Data.combo, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_FULL_COMBO_COMPLETE:
				// Passes once the combo reaches the chart's total notes.
				if (l_Data.combo >= l_total_notes)
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_STYLE:
				if (CheckParam(a_ConditionData.param, l_Data.mst_style_id, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_GENRE:
				{
					CMstMusic.CMstMusicData l_Music = CMonoSingleton<CTableManager>.Instance.m_MstMusic.GetMusicData(l_Data.mst_music_id);
					if (CheckParam(a_ConditionData.param, l_Music.mst_genre_id, a_ConditionData.num))
					{
						l_bResult = true;
					}
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_JUDGE:
				{
					// Passes if any recorded slot that is not -1 satisfies the comparison. param
					// is remapped through the table (param 1 becomes 3) and compared against the
					// recorded judge. param and num are also stored, and num there acts as the
					// range mode for GetJudgeAreaCount.
					for (int i = 0; i < l_Data.m_PrevNum; ++i)
					{
						if (l_Data.m_PrevJudge[i] != -1)
						{
							//全体は3
							int[] l_JudgeAre = new int[] { 0, 3, 2, 1, 0 };
							int l_Judge = l_JudgeAre[a_ConditionData.param];
							if (CheckParam(l_Judge, l_Data.m_PrevJudge[i], a_ConditionData.num))
							{
								l_bResult = true;
							}

							a_DetailList.m_CheckJudge = a_ConditionData.param;
							a_DetailList.m_CheckJudgeArea = a_ConditionData.num;
						}
					}
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_MARKER:
				{
					for (int i = 0; i < l_Data.m_PrevNum; ++i)
					{
						if (l_Data.m_PrevMarkerType[i] != -1)
						{
							//DBの並びが違うので
							int[] l_Types = new int[] { 2, 0, 1 };
							// The recorded type is remapped before comparing with param: 0 becomes
							// 2, 1 becomes 0 and 2 becomes 1.
							int l_Type = l_Types[l_Data.m_PrevMarkerType[i]];
							if (CheckParam(a_ConditionData.param, l_Type, a_ConditionData.num))
							{
								l_bResult = true;
							}
							a_DetailList.m_CheckMarkerType = a_ConditionData.param;
						}
					}
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_INPUT:
				{
					for (int i = 0; i < l_Data.m_PrevNum; ++i)
					{
						if (l_Data.m_PrevInputType[i] != -1)
						{
							if (CheckParam(a_ConditionData.param, l_Data.m_PrevInputType[i], a_ConditionData.num))
							{
								l_bResult = true;
							}
							// Stored for every slot that is not -1, whether or not it passed.
							a_DetailList.m_CheckInputType = a_ConditionData.param;
						}
					}
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_START_PROBABILITY:
				// The threshold is param plus the bonus from a divide condition. With param 2500
				// and bonus 5, a draw of 2505 or lower passes. The generator index is saved after
				// every draw so SetSeed can resume.
				l_Start = a_ConditionData.param + a_DetailList.m_AddPercent;
				l_Random = mt_rand.Range(0, 10000);
				l_Data.m_RandIndex = mt_rand.GetIndex();
				if (l_Random <= l_Start)
				{
					l_bResult = true;
				}
				break;

			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_MUSIC_GAME_PART_START_TIMING:
				// True only on the call flagged as the start of the music part.
				if (a_bFirst)
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_TWINKLE_GAUGE_MAX:
				int l_TwinkleGaugeMax = 0;
				// The gauge maximum comes from the start-live data, or from the last-live data
				// when that is null.
				CAsStartLive l_AsStartLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive;
				if (l_AsStartLive == null)
				{
					CAsLastLive l_AsLastrLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive;
					l_TwinkleGaugeMax = l_AsLastrLive.twinkle_gauge_max;
				}
				else
				{
					l_TwinkleGaugeMax = l_AsStartLive.twinkle_gauge_max;
				}

				if (l_TwinkleGaugeMax <= l_Data.twinkle_gauge)
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_TIMING:
				// Same draw and threshold as START_PROBABILITY.
				l_Start = a_ConditionData.param + a_DetailList.m_AddPercent;
				l_Random = mt_rand.Range(0, 10000);
				l_Data.m_RandIndex = mt_rand.GetIndex();
				if (l_Random <= l_Start)
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_JUDGE_GET_COUNT_REACH_JUDGE_GET:
				// Counts all markers and inputs for the single judge recorded by JUDGE; a recorded
				// 0 counts every judge.
				l_TempJudge = GetJudgeCount(0, 0, a_DetailList.m_CheckJudge);
				if (CheckParam(a_ConditionData.param, l_TempJudge, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_COMBO_COUNT_NUMBER_DIVIDE_START_PROBABILITY_ADD:
				// Integer division sets the bonus: combo 57 with param 10 gives 5, which is kept
				// until CheckEndSkill resets it.
				a_DetailList.m_AddPercent = l_Data.combo / a_ConditionData.param;
				l_bResult = true;
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_GET_NUMBER_DIVIDE_START_PROBABILITY_ADD:
				l_TempJudge = GetJudgeAreaCount(a_DetailList);
				// Replaces the bonus, as the combo count does: the judge count is already a running
				// total. A param of 0 throws.
				a_DetailList.m_AddPercent = l_TempJudge / a_ConditionData.param;
				l_bResult = true;
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_TIME_PAST:
				// m_ElapsedTime grows by the frame's deltaTime only when this row is evaluated.
				// CDefine.ChangeFrame turns its gap from m_MovementTime into frames.
				a_DetailList.m_ElapsedTime += Time.deltaTime;
				int l_Frame = CDefine.ChangeFrame(a_DetailList.m_ElapsedTime - a_DetailList.m_MovementTime);
				if (CheckParam(a_ConditionData.param, l_Frame, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_LAST_LIVE_MARKER_JUDGE_END_TIMING:
				// Passes when judged notes of every type reach the total and no recorded slot
				// still holds -1.
				l_TempJudge = GetJudgeCount(0, 0, 0);
				if (l_TempJudge >= l_total_notes)
				{
					l_bResult = true;
				}

				for (int i = 0; i < l_Data.m_PrevNum; ++i)
				{
					if (l_Data.m_PrevJudge[i] == -1)
					{
						l_bResult = false;
					}
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_MARKER_INPUT_JUDGE_COUNT:
				// Counts every judge for the marker and input types recorded earlier; 0 in either
				// counts all of that kind.
				l_TempJudge = GetJudgeCount(a_DetailList.m_CheckMarkerType, a_DetailList.m_CheckInputType, 0);
				if (CheckParam(a_ConditionData.param, l_TempJudge, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_TWINKLE_GAUGE_CURRENT_IS_NOT_MAX:
				int l_GaugeMax = 0;
				CAsStartLive l_AsStartLive1 = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive;
				if (l_AsStartLive1 == null)
				{
					CAsLastLive l_AsLastrLive1 = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive;
					l_GaugeMax = l_AsLastrLive1.twinkle_gauge_max;
				}
				else
				{
					l_GaugeMax = l_AsStartLive1.twinkle_gauge_max;
				}

				// Uses a strict comparison, so a full gauge fails here, the reverse of
				// TWINKLE_GAUGE_MAX.
				if (l_GaugeMax > l_Data.twinkle_gauge)
				{
					l_bResult = true;
				}
				break;
			//*master-skill-condition-data-type*
			case SKILL_CONDITION_TYPE_TWINKLE_GAUGE_CURRENT_MAX_RANGE:
				// Same test as TWINKLE_GAUGE_RANGE.
				if (CheckParam(a_ConditionData.param, l_Data.twinkle_gauge, a_ConditionData.num))
				{
					l_bResult = true;
				}
				break;
			default:
				l_bResult = true;
				break;
		}

		return l_bResult;
	}

	/// <summary>
	/// Chooses which judge values to sum from the recorded range mode. Mode 0 sums only
	/// m_CheckJudge, mode 1 runs from m_CheckJudge to the table length, mode 2 runs from 0 to below
	/// m_CheckJudge, and any other mode sums all. Each i goes to GetJudgeCount, which reads 0 as
	/// every judge. For example, mode 0 with m_CheckJudge 2 counts only judge_count index 1.
	/// </summary>
	private int GetJudgeAreaCount(CDetailList a_DetailList)
	{
		int l_TempJudge = 0;
		int l_Start = 0;
		int l_End = CMonoSingleton<CTableManager>.Instance.m_MstJudge.mst_judge.Length;
		if (a_DetailList.m_CheckJudgeArea == 0)
		{
			l_Start = a_DetailList.m_CheckJudge;
			l_End = a_DetailList.m_CheckJudge + 1;
		}
		if (a_DetailList.m_CheckJudgeArea == 1)
		{
			l_Start = a_DetailList.m_CheckJudge;
			l_End = CMonoSingleton<CTableManager>.Instance.m_MstJudge.mst_judge.Length;
		}
		if (a_DetailList.m_CheckJudgeArea == 2)
		{
			l_Start = 0;
			l_End = a_DetailList.m_CheckJudge;
		}

		for (int i = l_Start; i < l_End; ++ i)
		{
			l_TempJudge += GetJudgeCount(a_DetailList.m_CheckMarkerType, a_DetailList.m_CheckInputType, i);
		}

		return l_TempJudge;
	}



	/// <summary>
	/// Sums judge_count over marker, input and judge indices. Each argument is 1-based and selects
	/// one index, while 0 or less spans its whole master table. For example, marker 2, input 0,
	/// judge 1 sums judge_count[1][j][0] over every input j.
	/// </summary>
	private int GetJudgeCount(int a_MarkerType, int a_InputType, int a_JudgeType)
	{
		int l_GetCount = 0;

		//内部処理用
		CMusicParameter l_Data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

		int l_MarkerStart = 0;
		int l_MarkerEnd = CMonoSingleton<CTableManager>.Instance.m_MstRhythmMarkerType.mst_rhythm_marker_type.Length;
		int l_InputStart = 0;
		int l_InputEnd = CMonoSingleton<CTableManager>.Instance.m_MstInputKind.mst_input_kind.Length;
		int l_JudgeStart = 0;
		int l_JudgeEnd = CMonoSingleton<CTableManager>.Instance.m_MstJudge.mst_judge.Length;
		if (a_MarkerType > 0)
		{
			l_MarkerStart = a_MarkerType - 1;
			l_MarkerEnd = a_MarkerType;
		}
		if (a_InputType > 0)
		{
			l_InputStart = a_InputType - 1;
			l_InputEnd = a_InputType;
		}
		if (a_JudgeType > 0)
		{
			l_JudgeStart = a_JudgeType - 1;
			l_JudgeEnd = a_JudgeType;
		}

		for (int i = l_MarkerStart; i < l_MarkerEnd; ++i)
		{
			for (int j = l_InputStart; j < l_InputEnd; ++j)
			{
				for (int k = l_JudgeStart; k < l_JudgeEnd; ++k)
				{
					l_GetCount += l_Data.judge_count[i][j][k];
				}
			}
		}

		return l_GetCount;
	}



	/// <summary>
	/// Mode 0 needs equality, mode 1 passes when a_Now is at least a_Target, and mode 2 when it is
	/// at most a_Target; any other mode fails.
	/// </summary>
	private bool CheckParam(float a_Target, float a_Now, int a_Type)
	{
		bool l_Result = false;

		switch (a_Type)
		{
			case SKILL_CONDITION_NUM_NONE:
				if (a_Target == a_Now)
				{
					l_Result = true;
				}

				break;
			case SKILL_CONDITION_NUM_GEQUAL:
				if (a_Target <= a_Now)
				{
					l_Result = true;
				}

				break;
			case SKILL_CONDITION_NUM_LEQUAL:
				if (a_Target >= a_Now)
				{
					l_Result = true;
				}

				break;

		}

		return l_Result;
	}
}

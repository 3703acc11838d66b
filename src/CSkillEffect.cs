/*
 * Applies skill effects from master rows to a shared CJudge and undoes them when the skill ends.
 * Setup must supply the CJudge before either list method runs. EffectApplied applies every effect
 * and appends a true flag per effect. EffectEnd walks the same effects and reverses those whose
 * flag is set, so both calls need the same effect list and a flag list that started empty. Rate
 * effects add param/100 on start and subtract it on end, while one-shot score and gauge effects
 * are left in place.
 */
using UnityEngine;
using System.Collections.Generic;



public class CSkillEffect
{
	//スキル内容ID一覧
	private const int SKILL_EFFECT_TYPE_JUDGE_FRAME_EXPAND				= 1;
	private const int SKILL_EFFECT_TYPE_JUDGE_FRAME_SHRINK				= 2;
	private const int SKILL_EFFECT_TYPE_CALC_SCORE_UP					= 3;
	private const int SKILL_EFFECT_TYPE_CALC_SCORE_DOWN					= 4;
	private const int SKILL_EFFECT_TYPE_TOTAL_SCORE_ADD					= 5;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_ADD		= 6;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_SUB		= 7;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_SET		= 8;
	private const int SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_ADD		= 9;
	private const int SKILL_EFFECT_TYPE_GENRE_MISMATCH_MINUS_PREVENT	= 15;
	private const int SKILL_EFFECT_TYPE_DANCE_ADJUST_RATE				= 16;
	private const int SKILL_EFFECT_TYPE_SONG_ADJUST_RATE				= 17;
	private const int SKILL_EFFECT_TYPE_RHYTHM_ADJUST_RATE				= 18;
	private const int SKILL_EFFECT_TYPE_TOTAL_SCORE_PERCENT_ADD			= 20;

	//効果の比較内容
	private const int SKILL_CONDITION_NUM_NONE							= 0;
	private const int SKILL_CONDITION_NUM_GEQUAL						= 1;
	private const int SKILL_CONDITION_NUM_LEQUAL						= 2;


	//判定クラス
	CJudge m_Judge;

	public CSkillEffect() { }

	public void Setup(CJudge a_Judge)
	{
		m_Judge = a_Judge;
	}

	public void EffectApplied(List<CMstSkillEffect.CMstSkillEffectData> a_EffectList, List<bool> a_bAppliedList)
	{
		for (int i = 0; i < a_EffectList.Count; ++i)
		{
			EffectApplyStart(a_EffectList[i]);

			// Flags line up with effects by index only if the list was empty beforehand.
			a_bAppliedList.Add(true);
		}
	}

	public void EffectEnd(List<CMstSkillEffect.CMstSkillEffectData> a_EffectList, List<bool> a_bAppliedList)
	{
		for (int i = 0; i < a_EffectList.Count; ++i)
		{
			// An empty flag list skips all reversal, for example when EffectApplied never ran.
			if (a_bAppliedList.Count > 0)
			{
				if(a_bAppliedList[i])
				{
					EffectApplyEnd(a_EffectList[i]);
				}
			}
		}
	}

	/// <summary>
	/// Rate params are percents: param 15 adds 0.15 to m_ScoreConf. Judge frame params are added as
	/// raw frames. GENRE_MISMATCH_MINUS_PREVENT and unknown types change nothing.
	/// </summary>
	private void EffectApplyStart(CMstSkillEffect.CMstSkillEffectData a_Effect)
	{
		switch (a_Effect.effect_type)
		{
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_JUDGE_FRAME_EXPAND:
				m_Judge.m_OffsetJudgeFrame += a_Effect.param;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_JUDGE_FRAME_SHRINK:
				m_Judge.m_OffsetJudgeFrame -= a_Effect.param;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_CALC_SCORE_UP:
				m_Judge.m_ScoreConf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_CALC_SCORE_DOWN:
				m_Judge.m_ScoreConf -= (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TOTAL_SCORE_ADD:
				m_Judge.ScoreAdd(a_Effect.param);
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_ADD:
				m_Judge.m_GageConf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_SUB:
				m_Judge.m_GageConf -= (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_SET:
				// Sets the gauge to param outright rather than adjusting it.
				m_Judge.GaugeSet(a_Effect.param);
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_ADD:
				m_Judge.GaugeAdd(a_Effect.param);
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_DANCE_ADJUST_RATE:
				m_Judge.m_DanceConf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_SONG_ADJUST_RATE:
				m_Judge.m_SongConf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_RHYTHM_ADJUST_RATE:
				m_Judge.m_RhythmComf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TOTAL_SCORE_PERCENT_ADD:
				// param 20 passes 0.2 to ScoreMultiply.
				m_Judge.ScoreMultiply((float)a_Effect.param / 100.0f);
				break;
		}
	}

	/// <summary>
	/// Mirrors EffectApplyStart with the opposite sign. An expand of 3 frames followed by its end
	/// returns m_OffsetJudgeFrame to its earlier value.
	/// </summary>
	private void EffectApplyEnd(CMstSkillEffect.CMstSkillEffectData a_Effect)
	{
		switch (a_Effect.effect_type)
		{
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_JUDGE_FRAME_EXPAND:
				m_Judge.m_OffsetJudgeFrame -= a_Effect.param;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_JUDGE_FRAME_SHRINK:
				m_Judge.m_OffsetJudgeFrame += a_Effect.param;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_CALC_SCORE_UP:
				m_Judge.m_ScoreConf -= (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_CALC_SCORE_DOWN:
				m_Judge.m_ScoreConf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TOTAL_SCORE_ADD:
				// Score added to the total is kept after the skill ends, and the gauge set and add
				// cases below likewise leave the gauge as it is. TOTAL_SCORE_PERCENT_ADD has no
				// case here, so its multiply also stays.
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_ADD:
				m_Judge.m_GageConf -= (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_VARIABLE_SUB:
				m_Judge.m_GageConf += (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_SET:
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_TWINKLE_GAUGE_CURRENT_ADD:
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_DANCE_ADJUST_RATE:
				m_Judge.m_DanceConf -= (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_SONG_ADJUST_RATE:
				m_Judge.m_SongConf -= (float)a_Effect.param / 100.0f;
				break;
			//*master-skill-effect-effect-type*
			case SKILL_EFFECT_TYPE_RHYTHM_ADJUST_RATE:
				m_Judge.m_RhythmComf -= (float)a_Effect.param / 100.0f;
				break;
		}
	}
}

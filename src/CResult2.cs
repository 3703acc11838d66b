/*
 * Drives the second result window: the twinkle gauge, fan counts, and an experience bar that
 * counts up over frames through level-ups. Setup reads the end-live data and the selected idol,
 * computes the start state and fires the level-reach tracking events. StartExpAnim sets
 * m_IsExpAnim, and Update then moves m_CalcExp toward m_GetExp each frame. StopExpAnim jumps
 * straight to the final values. Alongside, Update loads the idol's voice table in steps so a
 * level-up can play a voice line.
 */
using System;
using UnityEngine;

public class CResult2 : CWindowBase
{
	[SerializeField]
	private CResultUpWindow m_ResultUpWindow;

	[SerializeField]
	private UILabel m_TwincleValueLabel;

	[SerializeField]
	private UIProgressBar m_TwincleBar;

	[SerializeField]
	private UISprite m_TwincleGageUI;

	[SerializeField]
	private UISprite m_TwincleGageIconUI;

	[SerializeField]
	private UILabel m_LiveSpotBonus;

	[SerializeField]
	private UILabel m_PrevFunNum;

	[SerializeField]
	private UILabel m_NextFunNum;

	[SerializeField]
	private UILabel m_NextExpValue;

	[SerializeField]
	private UIProgressBar m_ExpBar;

	[SerializeField]
	private UILabel m_LevelValue;

	[SerializeField]
	private Animator m_LevelUpAnimator;

	[HideInInspector]
	public CMstCharacterExperience m_ChrExp;

	/// <summary>
	/// True while Update is counting the experience bar up.
	/// </summary>
	private bool m_IsExpAnim;

	/// <summary>
	/// Level currently shown; it rises by one each time the bar fills during the count-up.
	/// </summary>
	private int m_Level;

	/// <summary>
	/// Counts bar fills still expected, including the last level's partial bar; a level is added
	/// only while it stays above zero after decrementing.
	/// </summary>
	private int m_LevelUpNum;

	/// <summary>
	/// Experience still missing to fill the shown level's bar.
	/// </summary>
	private int m_NextExp;

	private int m_GetExp;

	/// <summary>
	/// Experience added per frame: about a thirtieth of the gain, at least 1.
	/// </summary>
	private int m_OneFrmExp;

	/// <summary>
	/// Experience already counted out of m_GetExp.
	/// </summary>
	private int m_CalcExp;

	private float m_AddExp;

	private int m_VoiceResHandle;

	private CVoiceResource.CDataList m_VoiceData;

	private bool m_VoiceLoadEnd;

	private int m_VoiceLoadStep;

	public CCharacter m_ActorChara;

	private int m_SeHandle = -1;

	private bool m_VoiceLevelUp = true;

	public void Setup(CMstCharacterExperience a_Table)
	{
		CMusicParam musicParam = CMonoSingleton<CParamManager>.Instance.m_MusicParam;
		CAsGetMyCharacter selectIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		this.m_ResultUpWindow.Setup();
		this.m_TwincleValueLabel.text = musicParam.m_EndLive.twinkle_gauge.ToString();
		// Ratio of gauge to gauge max; it is capped at 1, where the full-gauge sprite is used.
		float gaugeRatio = (float)musicParam.m_EndLive.twinkle_gauge / (float)musicParam.m_EndLive.twinkle_gauge_max;
		if (gaugeRatio >= 1f)
		{
			gaugeRatio = 1f;
			this.m_TwincleGageUI.spriteName = "tex_11gr_twingage_03";
		}
		else
		{
			this.m_TwincleGageUI.spriteName = "tex_07acti_expgage_01";
			this.m_TwincleGageUI.type = UIBasicSprite.Type.Advanced;
		}
		// Below zero, the icon is greyed in proportion to the ratio's size over the gauge minimum.
		if (gaugeRatio < 0f)
		{
			float grayValue = 255f - 153f / Mathf.Abs((float)musicParam.m_EndLive.twinkle_gauge_min) * Mathf.Abs(gaugeRatio);
			this.m_TwincleGageIconUI.color = new Color(grayValue / 255f, grayValue / 255f, grayValue / 255f);
		}
		this.m_TwincleBar.value = gaugeRatio;
		this.m_TwincleBar.ForceUpdate();
		this.m_LiveSpotBonus.text = musicParam.m_LiveSpotBonus.ToString();
		this.m_PrevFunNum.text = musicParam.m_EndLive.before_fan_num.ToString();
		this.m_NextFunNum.text = musicParam.m_EndLive.after_fan_num.ToString();
		this.m_ChrExp = a_Table;
		CAsGetMyCharacter selectIdolParam2 = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		CAsEndLive endLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_EndLive;
		this.m_Level = selectIdolParam2.level;
		// Below max level, the bar starts from before_experience inside the current level's span.
		if (this.m_Level < this.m_ChrExp.GetMaxLevel())
		{
			this.m_NextExp = this.m_ChrExp.GetNextExpValue(this.m_Level) - endLive.before_experience;
			this.m_LevelValue.text = this.m_Level.ToString();
			this.m_NextExpValue.text = this.m_NextExp.ToString();
			// One more than the levels gained. E.g. level 3 before and 4 after gives 2.
			this.m_LevelUpNum = endLive.level - this.m_Level + 1;
			this.m_GetExp = endLive.after_experience - endLive.before_experience;
			// Bar = experience into the level / level span. E.g. thresholds 200 (previous) and 300
			// (this level), before 250: span 100, into 50, bar 0.5, m_NextExp 50.
			int levelExpSpan = this.m_ChrExp.GetNextExpValue(this.m_Level) - this.m_ChrExp.GetNextExpValue(this.m_Level - 1);
			int expIntoLevel = endLive.before_experience - this.m_ChrExp.GetNextExpValue(this.m_Level - 1);
			this.m_ExpBar.value = 1f / (float)levelExpSpan * (float)expIntoLevel;
			// Integer division spreads the gain over about 30 frames. E.g. gain 90 gives 3 per
			// frame; a gain under 60 gives 1.
			this.m_OneFrmExp = (int)((float)this.m_GetExp / 30f);
			if (this.m_OneFrmExp <= 1)
			{
				this.m_OneFrmExp = 1;
			}
			Debug.Log(string.Concat(new object[]
			{
				"before_exp:",
				endLive.before_experience,
				" after_exp:",
				endLive.after_experience,
				" GetExp:",
				this.m_GetExp
			}));
			Debug.Log("NextExpValue:" + this.m_ChrExp.GetNextExpValue(this.m_Level));
			Debug.Log(string.Concat(new object[]
			{
				"lv:",
				this.m_Level,
				" NextExp:",
				this.m_NextExp,
				" ExpBar:",
				this.m_ExpBar.value
			}));
		}
		else
		{
			// At max level the bar is full and nothing is counted up.
			this.m_NextExp = 0;
			this.m_LevelValue.text = this.m_Level.ToString();
			this.m_NextExpValue.text = "0";
			this.m_LevelUpNum = 0;
			this.m_GetExp = 0;
			this.m_ExpBar.value = 1f;
		}
		try
		{
			int[] reachLevels = new int[]
			{
				5,
				10,
				15,
				20,
				25,
				30,
				35,
				40,
				45,
				50
			};
			CPartyTrack.PARTYTRACK_TYPE[] reachTrackTypes = new CPartyTrack.PARTYTRACK_TYPE[]
			{
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV5,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV10,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV15,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV20,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV25,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV30,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV35,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV40,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV45,
				CPartyTrack.PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV50
			};
			// Sends an event for every threshold the new level has reached, not only the newly
			// crossed ones. Any exception is dropped so the level-up animator below is still
			// hidden.
			for (int i = 0; i < reachLevels.Length; i++)
			{
				if (endLive.level >= reachLevels[i])
				{
					CPartyTrack.SendPartyTrack(reachTrackTypes[i]);
				}
			}
		}
		catch (Exception)
		{
		}
		this.m_LevelUpAnimator.gameObject.SetActive(false);
	}

	public void StartExpAnim()
	{
		this.m_IsExpAnim = true;
		// The counting sound plays only if there is experience to add.
		if (this.m_GetExp > 0)
		{
			this.m_SeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 16, true, 0, false, 0);
		}
	}

	public void StopExpAnim()
	{
		// Jumps the display to the final level and experience from the end-live data, skipping the
		// count-up.
		CAsEndLive endLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_EndLive;
		int level = endLive.level;
		if (level < this.m_ChrExp.GetMaxLevel())
		{
			this.m_LevelValue.text = level.ToString();
			int remainingExp = this.m_ChrExp.GetNextExpValue(level) - endLive.after_experience;
			this.m_NextExpValue.text = remainingExp.ToString();
			int levelExpSpan = this.m_ChrExp.GetNextExpValue(level) - this.m_ChrExp.GetNextExpValue(level - 1);
			int expIntoLevel = endLive.after_experience - this.m_ChrExp.GetNextExpValue(level - 1);
			this.m_ExpBar.value = 1f / (float)levelExpSpan * (float)expIntoLevel;
		}
		else
		{
			this.m_NextExp = 0;
			this.m_LevelValue.text = level.ToString();
			this.m_NextExpValue.text = "0";
			this.m_LevelUpNum = 0;
			this.m_GetExp = 0;
			this.m_ExpBar.value = 1f;
		}
		if (this.m_SeHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, this.m_SeHandle);
		}
		this.m_IsExpAnim = false;
	}

	private void Update()
	{
		if (!this.m_VoiceLoadEnd)
		{
			// Voice table loading runs one step per frame: request, wait, then parse. Step 2
			// retries every frame until an idol is selected.
			switch (this.m_VoiceLoadStep)
			{
			case 0:
				this.m_VoiceResHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON, 51);
				this.m_VoiceLoadStep++;
				break;
			case 1:
				if (CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_VoiceResHandle))
				{
					this.m_VoiceLoadStep++;
				}
				break;
			case 2:
			{
				CAsGetMyCharacter selectIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
				if (selectIdolParam != null)
				{
					string tableData = CMonoSingleton<CResourceManager>.Instance.GetTableData(this.m_VoiceResHandle);
					CVoiceResource[] voiceResources = JsonFx.Json.JsonReader.Deserialize<CVoiceResource[]>(tableData);
					// The first resource returning data for the idol's character and class is
					// used; m_VoiceData stays null if none match.
					for (int i = 0; i < voiceResources.Length; i++)
					{
						this.m_VoiceData = voiceResources[i].GetDataList(selectIdolParam.mst_character_id, selectIdolParam.mst_class_id);
						if (this.m_VoiceData != null)
						{
							break;
						}
					}
					this.m_VoiceLoadEnd = true;
				}
				break;
			}
			}
		}
		if (!this.m_IsExpAnim)
		{
			return;
		}
		bool isLevelFilled = false;
		if (this.m_Level < this.m_ChrExp.GetMaxLevel())
		{
			int stepExp = this.m_OneFrmExp;
			// The step is clamped to the gain left and to the experience left in this level, so
			// the bar stops exactly at a level boundary.
			if (stepExp >= this.m_GetExp - this.m_CalcExp)
			{
				stepExp = this.m_GetExp - this.m_CalcExp;
			}
			if (stepExp >= this.m_NextExp)
			{
				stepExp = this.m_NextExp;
			}
			this.m_CalcExp += stepExp;
			this.m_NextExp -= stepExp;
			if (this.m_NextExp <= 0)
			{
				this.m_NextExp = 0;
				isLevelFilled = true;
			}
			this.m_NextExpValue.text = this.m_NextExp.ToString();
			// Bar = 1 - remaining / span. E.g. span 100, 30 remaining gives 0.7.
			this.m_ExpBar.value = 1f - 1f / (float)(this.m_ChrExp.GetNextExpValue(this.m_Level) - this.m_ChrExp.GetNextExpValue(this.m_Level - 1)) * (float)this.m_NextExp;
			Debug.Log(string.Concat(new object[]
			{
				"nextVal:",
				this.m_ChrExp.GetNextExpValue(this.m_Level),
				" Nextexp:",
				this.m_NextExp,
				" BarValue:",
				this.m_ExpBar.value
			}));
			// The count-up ends once the whole gain is counted, but a filled bar in this same
			// frame is still handled below.
			if (this.m_CalcExp >= this.m_GetExp)
			{
				this.m_IsExpAnim = false;
				if (this.m_SeHandle != -1)
				{
					CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, this.m_SeHandle);
				}
			}
			if (isLevelFilled)
			{
				this.m_LevelUpAnimator.gameObject.SetActive(true);
				this.m_LevelUpAnimator.enabled = true;
				// A level is added only while fills remain. E.g. m_LevelUpNum 2: the first fill
				// leaves 1 and raises the level; the next level then counts the rest.
				this.m_LevelUpNum--;
				if (this.m_LevelUpNum > 0)
				{
					this.m_Level++;
					// Only the first level-up plays a voice line, with the cue picked at random.
					if (this.m_VoiceLevelUp && this.m_VoiceData != null)
					{
						int cueIndex = UnityEngine.Random.Range(0, this.m_VoiceData.VoicePackID.Length);
						this.m_ActorChara.ChangeLip(this.m_VoiceData.VoiceCueID[cueIndex]);
						this.m_VoiceLevelUp = false;
					}
					if (this.m_Level >= this.m_ChrExp.GetMaxLevel())
					{
						this.m_NextExp = 0;
						this.m_LevelValue.text = this.m_Level.ToString();
						this.m_NextExpValue.text = "0";
						this.m_LevelUpNum = 0;
						this.m_GetExp = 0;
						this.m_ExpBar.value = 1f;
					}
					else
					{
						// The new level starts empty with its full span still to fill.
						this.m_NextExp = this.m_ChrExp.GetNextExpValue(this.m_Level) - this.m_ChrExp.GetNextExpValue(this.m_Level - 1);
						this.m_ExpBar.value = 0f;
						this.m_LevelValue.text = this.m_Level.ToString();
					}
				}
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 18, false, 0, false, 0);
			}
		}
		else
		{
			this.m_IsExpAnim = false;
			if (this.m_SeHandle != -1)
			{
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, this.m_SeHandle);
			}
		}
	}
}

/*
 * Status window for the currently selected idol. SetNow reads the selection from CParamManager and
 * fills in the level, experience bar, name sprite, the four stats, the equipped skill text and the
 * fan count, then turns on per-frame refresh. After that, Update recomputes the stamina value, its
 * bar and the recovery countdown each frame from CGenkiCount, because these change over time.
 * PlayAnimation wraps the base window animation and can drive CAthorMenu along with it.
 */
using System;
using UnityEngine;

public class CCostumeIdolStatus : CWindowBase
{
	/// <summary>
	/// Indexes into m_ParameterLabel, so the inspector array must hold the labels in this order,
	/// eMAX of them.
	/// </summary>
	enum ePARAM_STATUS
	{
		eDANCE = 0,
		eSONG,
		eRHYTHM,
		eINFLUENCE,
		
		eMAX
	}
	
	enum ePARAM_SKILL
	{
		eSKILL1 = 0,
		eSKILL2,
		eSKILL3,
		eSKILL4,
		
		eMAX,
	}
	
	[SerializeField] private UISprite m_CharaName;
	[SerializeField] private UILabel m_LvLabel;
	[SerializeField] private UILabel m_NextExpLabel;
	[SerializeField] private UIProgressBar m_ExpProgress;
	
	private float m_OneMaxTime;
	private float m_OneNowTime;
	
	[SerializeField] private UILabel m_GenkiValueLabel;
	[SerializeField] private UIProgressBar m_GenkiProgress;
	[SerializeField] private UILabel m_GenkiTimeLabel;
	
	public UILabel[] m_ParameterLabel;
	
	public UILabel m_SkillLabel;
	public UILabel m_SkillInfoLabel;
	
	public GameObject m_SkillButton;
	
	[SerializeField] private UILabel m_FanLabel = new UILabel();
	
	/// <summary>
	/// Stays false until SetNow has run, so Update does not query stamina before an idol is shown.
	/// </summary>
	bool m_bUpdate;
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (!m_bUpdate)
		{
			return;
		}
		
		SetTime();
		SetStamina();
	}
	
	public void SetNow()
	{
		CAsGetMyCharacter Param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		
		m_LvLabel.text = Param.level.ToString();
		
		int Exp = Param.experience;
		int NextExp = Param.next_level_experience;
		// The bar covers experience earned within the level plus what remains: 30 earned and 70 to
		// go gives MaxExp 100 and a rate of 30/100 = 0.3.
		int MaxExp = Exp+NextExp;
		
		m_NextExpLabel.text = NextExp.ToString();
		
		float rate = 1.0f/(float)MaxExp*(float)Exp;
		
		m_ExpProgress.value = rate; 
		
		SetTime();
		SetStamina();
		
		int CharaNum = Param.mst_character_id-1;
		
		string sNumber = String.Format("{0:D2}",CharaNum);
		
		m_CharaName.spriteName = "tex_07common_"+sNumber+"_01";
		m_CharaName.MakePixelPerfect();
		Vector3 Scale = m_CharaName.transform.localScale;
		Scale.x = 0.85f;
		Scale.y = 0.85f;
		m_CharaName.transform.localScale = Scale;
		
		m_ParameterLabel[(int)ePARAM_STATUS.eDANCE].text = Param.dance.ToString();
		m_ParameterLabel[(int)ePARAM_STATUS.eSONG].text = Param.vocal.ToString();
		m_ParameterLabel[(int)ePARAM_STATUS.eRHYTHM].text = Param.rhythm.ToString();
		m_ParameterLabel[(int)ePARAM_STATUS.eINFLUENCE].text = Param.influence.ToString();
		
		CIdolParam.stSkillData SkillData = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNowEquipIdolSkill(Param);
		m_SkillLabel.text = CMonoSingleton<CParamManager>.Instance.m_IdolParam.SkillNameDispConv(SkillData.sName, SkillData.iLv);
		// Master text stores line breaks as a literal backslash-n, which is turned into a real
		// newline for display.
		m_SkillInfoLabel.text = SkillData.sDetail.Replace("\\n", "\n");
		
		m_FanLabel.text = Param.fan_num.ToString();
		
		// The change-skill button is shown only when GetIdolSkillMax reports more than one for
		// this idol.
		bool bSkillMax = (CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolSkillMax(Param) > 1);
		m_SkillButton.SetActive(bSkillMax);
		
		m_bUpdate = true;
	}
	
	void SetTime()
	{
		CAsGetMyCharacter Param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		CGenkiCount Genki = CGenkiCount.Instance;
		
		// Seconds until the next recovery, split into zero-padded minutes and seconds: 125 gives
		// 02:05.
		float ResTime = Genki.GetNextHealSecond(Param.mst_character_id);
		
		string sMin = String.Format("{0:D2}",(int)ResTime/60);
		string sSec = String.Format("{0:D2}",(int)ResTime%60);
		
		// At full stamina the timer shows --:-- instead of a countdown.
		if (Genki.GetNowStamina(Param.mst_character_id) == Genki.GetMaxStamina(Param.mst_character_id))
		{
			sMin = String.Format("--");
			sSec = String.Format("--");
		}
		
		m_GenkiTimeLabel.text = sMin+":"+sSec;
		
	}
	
	void SetStamina()
	{
		CAsGetMyCharacter Param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		int NowVal = CMonoSingleton<CGenkiCount>.Instance.GetNowStamina(Param.mst_character_id);
		int MaxVal = CMonoSingleton<CGenkiCount>.Instance.GetMaxStamina(Param.mst_character_id);
		
		m_GenkiValueLabel.text = NowVal.ToString() + "/" + MaxVal.ToString();
		
		// Same fill rule as experience: 3 of 5 stamina gives 0.6.
		float rate = 1.0f/(float)MaxVal*(float)NowVal;
		
		m_GenkiProgress.value = rate;
	}
	
	/// <summary>
	/// The base one-argument PlayAnimation always runs. a_bAthor decides whether CAthorMenu
	/// animates in or out in step with this window.
	/// </summary>
	public void PlayAnimation(bool a_bInAnim, bool a_bAthor)
	{
		PlayAnimation(a_bInAnim);
		if (a_bInAnim)
		{
			if (a_bAthor)
			{
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation(true, false, false);
			}
		}
		else
		{
			if (a_bAthor)
			{
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation(false, false, false);
			}
		}
	}
}

/*
 * Fills and animates a costume-strengthening dialog that has a confirmation mode and a result
 * mode. SetWindowType toggles which widgets show. SetupSynthParam stores the predicted level and
 * grade, which SetupIconData then colors against their caps; SetupIconData also records the
 * experience ratio before strengthening. SetResultData reads the synthesis result, computes the
 * ratio after strengthening and the levels gained, and arms the gauge. Update then fills the gauge
 * frame by frame, and ProgressBarValueChange wraps it once per gained level. The CheckMax helpers
 * decide which values show in the max color, and onClickEnd stops the gauge and its sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class CStrengtheningWindow : CWindowBase
{
	/// <summary>
	/// eNORMAL is the confirmation layout with Yes and No buttons; eRESULT is the result layout
	/// with a single OK button.
	/// </summary>
	public enum eWIN_TYPE
	{
		eNORMAL,
		eRESULT,
	}

	//--------------------------------------------------------
	// UI
	public UISprite 		m_YesButton 		= null;
	public UISprite 		m_NoButton			= null;
	public UISprite 		m_OKButton			= null;
	public UISprite			m_LvUpStr			= null;
	public UILabel			m_StrCheckLabel		= null;
	public UILabel			m_StrCheckMaxLabel	= null;

	public UISprite			m_Thumb				= null;
	public UISprite			m_RareThumb			= null;
	public UISprite			m_Color				= null;
	public UILabel			m_CostumeName		= null;
	public UILabel			m_PrevGrade			= null;
	public UILabel			m_NextGrade			= null;
	public UIProgressBar	m_ExpBar			= null;
	public UILabel			m_PrevCosLvTitle	= null;
	public UILabel			m_NextCosLvTitle	= null;
	public UILabel			m_PrevCosLv			= null;
	public UILabel			m_NextCosLv			= null;
	public GameObject		m_MaxCosLvRoot		= null;
	public UILabel			m_PrevMaxCosLv		= null;
	public UILabel			m_NextMaxCosLv		= null;
	public GameObject		m_NowSkillRoot		= null;
	public UILabel			m_NowSkillName		= null;
	public UILabel			m_NowSkillLv		= null;
	public GameObject		m_SkillLvRoot		= null;
	public UILabel			m_SkillName			= null;
	public UILabel			m_BefSkillLv		= null;
	public UILabel			m_AftSkillLv		= null;
	public UISprite			m_MoneyPlayerIcon	= null;
	public GameObject		m_StrMoneyRoot		= null;
	public GameObject		m_MoneyRoot			= null;
	public UILabel			m_Money				= null;
	public UILabel			m_PlayerMoney		= null;

	public List<Vector3>	m_MoneyPos			= new List<Vector3>();
	public UISprite			m_SuccessName		= null;
	public List<Vector3>	m_CosLvPos			= new List<Vector3>();
	//--------------------------------------------------------

	public eWIN_TYPE m_eType = eWIN_TYPE.eNORMAL;

	/// <summary>
	/// True while the experience gauge is animating; it is set by SetResultData and cleared when
	/// the bar reaches the final ratio or when onClickEnd runs.
	/// </summary>
	private bool m_bAnimation = false;

	/// <summary>
	/// Experience within the current level and the span of that level, before (Bef) and after (Aft)
	/// strengthening; each pair's ratio is the gauge value at the start or at the end.
	/// </summary>
	private int m_iBefExp		= 0;
	private int m_iBefExpMax	= 0;
	private int m_iAftExp		= 0;
	private int m_iAftExpMax	= 0;
	/// <summary>
	/// Levels the gauge still has to cross; each wrap from full back to empty in
	/// ProgressBarValueChange uses up one.
	/// </summary>
	private int m_iOffsetLv		= 0;

	/// <summary>
	/// Handle of the gauge sound, -1 when none is playing; m_bGaugeSeWait delays the start of the
	/// sound by one frame once the gauge moves.
	/// </summary>
	private int m_iGaugeSe		= -1;
	private bool m_bGaugeSeWait = false;

	//--------------------------------------------------------
	private int m_iSynthNextLevel = 0;
	/// <summary>
	/// Together with m_iSynthNextLevel, this is the predicted grade set by SetupSynthParam;
	/// SetupIconData compares both with the caps, so they are still 0 if SetupSynthParam was not
	/// called first.
	/// </summary>
	private int m_iSynthNextGrade = 0;

	//カラー
	private Color kLEVEL_COLOR	= new Color( 1.0f, (float)116.0f / 255.0f, (float)182.0f / 255.0f );
	/// <summary>
	/// Grade and skill use the same blue; kMAX_COLOR (pure red) replaces any of these colors once a
	/// value equals its cap.
	/// </summary>
	private Color kGRADE_COLOR	= new Color( (float)82.0f / 255.0f, (float)143.0f / 255.0f, 1.0f );
	private Color kSKILL_COLOR	= new Color( (float)82.0f / 255.0f, (float)143.0f / 255.0f, 1.0f );
	private Color kMAX_COLOR	= new Color( 1.0f, 0.0f, 0.0f );
	//--------------------------------------------------------

	//==============================================
	public void SetWindowType( eWIN_TYPE a_Type )
	{
		// Each mode shows or hides its widgets and moves the max-level block to m_CosLvPos[0]
		// (normal) or m_CosLvPos[1] (result), so that list needs at least two entries.
		m_eType = a_Type;

		switch( m_eType )
		{
			// 通常
		case eWIN_TYPE.eNORMAL:
			m_MoneyRoot.SetActive( true );
			m_SkillLvRoot.SetActive( false );
			m_StrMoneyRoot.SetActive( true );
			m_LvUpStr.gameObject.SetActive( false );
			m_NowSkillRoot.SetActive( true );
			//--------------------------------------------------------
			m_MaxCosLvRoot.transform.localPosition = m_CosLvPos[ 0 ];
			m_MoneyPlayerIcon.enabled		= false;
			m_SuccessName.enabled			= false;
			m_StrCheckLabel.enabled			= true;
			m_StrCheckMaxLabel.enabled		= false;
			m_YesButton.enabled 			= true;
			m_NoButton.enabled 				= true;
			m_OKButton.enabled 				= false;
			break;
			// 結果
		case eWIN_TYPE.eRESULT:
			m_MoneyRoot.SetActive( false );
			m_SkillLvRoot.SetActive( true );
			m_StrMoneyRoot.SetActive( false );
			// The result layout leaves the level-up text as it is; ProgressBarValueChange turns it
			// on when a level is crossed.
			m_NowSkillRoot.SetActive( false );
			//--------------------------------------------------------
			m_MaxCosLvRoot.transform.localPosition = m_CosLvPos[ 1 ];
			m_MoneyPlayerIcon.enabled		= true;
			m_SuccessName.enabled			= true;
			m_StrCheckLabel.enabled			= false;
			m_StrCheckMaxLabel.enabled		= false;
			// MakePixelPerfect resizes the sprite to its current image; SuccessSpriteChange does
			// this again after swapping the image.
			m_SuccessName.MakePixelPerfect();
			m_YesButton.enabled 			= false;
			m_NoButton.enabled 				= false;
			m_OKButton.enabled 				= true;
			break;
		}
	}

	//==============================================
	/*
	 * 			最大を通知するテキスト切り出し
	 */
	public void SetupMaxCosDisp( bool a_bVisible )
	{
		// A visible max block puts the money block at m_MoneyPos[0] and a hidden one puts it at
		// m_MoneyPos[1], so that list also needs two entries.
		m_MaxCosLvRoot.gameObject.SetActive( a_bVisible );

		if( true == a_bVisible )
		{
			m_MoneyRoot.transform.localPosition = m_MoneyPos[ 0 ];
		}
		else
		{
			m_MoneyRoot.transform.localPosition = m_MoneyPos[ 1 ];
		}
	}

	//==============================================
	/*
	 * 			左上UIセット
	 */
	public void SetupIconData( CCostumeIcon a_Icon )
	{
		// A null icon is logged and nothing is updated.
		if( null == a_Icon )
		{
			Debug.LogError( "[SetupThumbnail] a_Icon null Error!!!" );
			return;
		}
		// Rarity ids are zero-padded to two digits, so rarity 3 selects the sprite name ending in
		// _03.
		string rarepath = "tex_21thum_thumbBG_"+string.Format("{0:D2}",a_Icon.m_Wear.mst_wear_rarity_id);
		m_Thumb.atlas			= a_Icon.GetAtlas();
		m_Thumb.spriteName		= a_Icon.m_IconSpriteName;
		m_Thumb.MakePixelPerfect();
		m_RareThumb.spriteName	= rarepath;
		m_Color.color			= CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor( a_Icon.m_Wear.mst_wear_color_id );

		//--------------------------------------------------------
		// 衣装レベル
		if( true == CheckMaxLv( a_Icon.m_Wear, a_Icon.m_Wear.wear_status.level ) )
		{
			// The current level shows in the max color once it equals the level cap.
			m_PrevCosLv.effectColor		= kMAX_COLOR;
			m_PrevCosLvTitle.effectColor = kMAX_COLOR;
		}
		else
		{
			m_PrevCosLv.effectColor		= kLEVEL_COLOR;
			m_PrevCosLvTitle.effectColor = kLEVEL_COLOR;
		}
		//
		if( true == CheckMaxLv( a_Icon.m_Wear, m_iSynthNextLevel ) )
		{
			// The predicted level is checked against the cap for the wear's current base_up, and
			// it reads m_iSynthNextLevel, so SetupSynthParam must run before this.
			m_NextCosLv.effectColor		= kMAX_COLOR;
			m_NextCosLvTitle.effectColor = kMAX_COLOR;
		}
		else
		{
			m_NextCosLv.effectColor		= kLEVEL_COLOR;
			m_NextCosLvTitle.effectColor = kLEVEL_COLOR;
		}

		// グレード
		if( true == CheckMaxGrade( a_Icon.m_Wear, a_Icon.m_Wear.wear_status.base_up ) )
		{
			m_PrevGrade.effectColor		= kMAX_COLOR;
		}
		else
		{
			m_PrevGrade.effectColor		= kGRADE_COLOR;
		}
		//
		if( true == CheckMaxGrade( a_Icon.m_Wear, m_iSynthNextGrade ) )
		{
			m_NextGrade.effectColor		= kMAX_COLOR;
		}
		else
		{
			m_NextGrade.effectColor		= kGRADE_COLOR;
		}
		//--------------------------------------------------------
		// ゲージ
		int iMaxLvAdd = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue( a_Icon.m_Wear.mst_wear_id );
		iMaxLvAdd += a_Icon.m_Wear.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF;
		// At level 1 the ratio is the raw experience over the table threshold for level 2. At the
		// cap the pair 1/1 fills the bar. Otherwise max_experience is subtracted from both values:
		// experience 150, max_experience 100 and a next-level threshold of 250 give 50/150 ≈ 0.33.
		if( 1 == a_Icon.m_Wear.wear_status.level )
		{
			m_iBefExp 		= a_Icon.m_Wear.experience;
			m_iBefExpMax	= CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData( a_Icon.m_Wear.wear_status.level + 1 ).experience;
		}
		else if( a_Icon.m_Wear.wear_status.level == iMaxLvAdd )
		{
			m_iBefExp		= 1;
			m_iBefExpMax	= 1;
		}
		else
		{
			m_iBefExp  		= a_Icon.m_Wear.experience - a_Icon.m_Wear.max_experience;
			m_iBefExpMax	= CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData( a_Icon.m_Wear.wear_status.level + 1 ).experience - a_Icon.m_Wear.max_experience;
		}

		// If level, grade or skill level is at its cap, the check label moves up to y 373 and the
		// max notice shows; otherwise the label sits at y 357 and the notice is hidden.
		if( true == CheckMaxParam( a_Icon.m_Wear ) )
		{
			Vector3 kPos = m_StrCheckLabel.transform.localPosition;
			kPos.y = 373.0f;
			m_StrCheckLabel.transform.localPosition = kPos;
			m_StrCheckMaxLabel.enabled = true;
		}
		else
		{
			Vector3 kPos = m_StrCheckLabel.transform.localPosition;
			kPos.y = 357.0f;
			m_StrCheckLabel.transform.localPosition = kPos;
			m_StrCheckMaxLabel.enabled = false;
		}


		// A missing skill or the kSKILL_NONE marker leaves both texts empty; otherwise the level
		// text is " Lv" followed by skill_level, e.g. " Lv3".
		string kSkillName = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillName( a_Icon.m_Wear.usr_wear_id );
		string kSkillLv = string.Empty;
		if( string.IsNullOrEmpty(kSkillName) || kSkillName == CDefine.kSKILL_NONE )
		{
			kSkillName = string.Empty;
		}
		else if( kSkillName != CDefine.kSKILL_NONE )
		{
			kSkillLv = kSkillLv + " Lv" + a_Icon.m_Wear.skill_level;
		}

		m_NowSkillName.text = kSkillName;
		m_NowSkillLv.text = kSkillLv;

		// Lv最大かどうか判定
		if( true == CheckMaxSkill( a_Icon.m_Wear, a_Icon.m_Wear.skill_level ) )
		{
			m_NowSkillLv.effectColor		= kMAX_COLOR;
		}
		else
		{
			m_NowSkillLv.effectColor		= kSKILL_COLOR;
		}
		//--------------------------------------------------------
	}
	//==============================================
	/*
	 * 			強化してできる数値をセット
	 */
	public void SetupSynthParam( int a_NextLevel , int a_NextGrade )
	{
		// Only stores the values; call this before SetupIconData, which colors them.
		m_iSynthNextLevel = a_NextLevel;
		m_iSynthNextGrade = a_NextGrade;
	}

	//==============================================
	void Update()
	{
		// Nothing animates until SetResultData arms the gauge.
		if( !m_bAnimation )
		{
			return;
		}

		// The gauge moves only once IsEndAnimation returns true.
		if( IsEndAnimation() )
		{
			// ゲージ進んでる時にSEを鳴らす
			if( m_bGaugeSeWait && ( m_iGaugeSe == -1) )
			{
				// The sound starts on the second frame that gets here, because the first frame
				// only sets m_bGaugeSeWait; the check on -1 keeps the sound from being started
				// twice.
				m_iGaugeSe = CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 16, false );
			}

			if( !m_bGaugeSeWait )
			{
				m_bGaugeSeWait = true;
			}

			// While levels remain, the bar rises by 0.05 plus the frame time each frame, and only
			// ProgressBarValueChange brings it back to 0.
			if( m_iOffsetLv > 0 )
			{
				m_ExpBar.value += 0.05f + Time.deltaTime;
			}
			else
			{
				// Final ratio: 30 of 120 gives 0.25. The bar climbs by 0.01 plus the frame time
				// each frame and is clamped to this ratio on the frame it passes it.
				float fAwf = (float)m_iAftExp / (float)m_iAftExpMax;

				//						基礎加算値	->	時間加算
				m_ExpBar.value += 0.01f + Time.deltaTime;

				// Reaching the target ends the animation, stops the gauge sound and resets the
				// handle so the next run can start the sound again.
				if( m_ExpBar.value >= fAwf )
				{
					m_ExpBar.value = fAwf;
					m_bAnimation = false;

					// 終わったらSEを止める
					if(m_iGaugeSe != -1)
					{
						CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_SE, m_iGaugeSe );
						m_iGaugeSe = -1;
						m_bGaugeSeWait = false;
					}
				}
			}
		}
	}

	//==========================================
	/*
	 * 		スピード調整版
	 */
	public void ProgressBarValueChange( UIProgressBar a_Bar)
	{
		// When the bar is full and levels remain, it restarts from 0, one level is used up, a
		// sound plays and the level-up text animates in. Going from level 3 to 5 sets m_iOffsetLv
		// to 2, so the bar wraps twice before Update fills it to the final ratio.
		if( ( 1.0f <= a_Bar.value ) && ( 0 < m_iOffsetLv ) )
		{
			a_Bar.value = 0.0f;
			m_iOffsetLv--;

			CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 18, false );
			m_LvUpStr.gameObject.SetActive( true );
			m_LvUpStr.GetComponent<Animator>().Play( "In" );

		}
	}

	//==========================================
	/*
	 * 		リザルト用のデータをセット
	 */
	public void SetResultData()
	{
		// A null after_synth_state leaves the window unchanged; a missing costume skips the gauge
		// and the labels but still switches the success sprite.
		CCostumeParam.stSynthWearResult kResult = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSynthWearResult();
		if( null != kResult.after_synth_state )
		{
			string kCmpId = kResult.after_synth_state.usr_wear_id;
			CAsWear kCostume = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter( kCmpId );
			// Cap for the resulting grade, used below to detect the max-level case.
			int iMaxLvAdd = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue( kResult.after_synth_state.mst_wear_id );
			iMaxLvAdd += kResult.after_synth_state.after_wear_status.base_up * CDefine.kMAX_LV_CALC_DEF;
			if( null != kCostume )
			{
				// Same three-way split as in SetupIconData, but the upper bound comes from
				// next_experience in the result: level 1 uses raw experience, the cap gives 1/1,
				// and other levels subtract max_experience.
				if( 1 == kResult.after_synth_state.after_wear_status.level )
				{
					m_iAftExp 		= kCostume.experience;
					m_iAftExpMax	= kResult.next_experience;
				}
				else if( kResult.after_synth_state.after_wear_status.level == iMaxLvAdd )
				{
					m_iAftExp		= 1;
					m_iAftExpMax	= 1;
				}
				else
				{
					m_iAftExp		= kCostume.experience - kCostume.max_experience;
					m_iAftExpMax	= kResult.next_experience - kCostume.max_experience;
				}

				m_NextGrade.text = "+ " + kResult.after_synth_state.after_wear_status.base_up.ToString();

				// The bar starts at the ratio from before strengthening, which SetupIconData
				// stores, so that call must come first.
				m_ExpBar.value		= (float)m_iBefExp / (float)m_iBefExpMax;

				m_NextCosLv.text	= kCostume.wear_status.level.ToString();
				m_NextMaxCosLv.text = m_NextMaxCosLv.text;

				//--------------------------------------------------------
				// 衣装レベル
				if( true == CheckMaxLv( kCostume, kResult.after_synth_state.before_wear_status.level ) )
				{
					// Before and after values of level, grade and skill level are all compared
					// with caps taken from the resulting costume.
					m_PrevCosLv.effectColor		= kMAX_COLOR;
					m_PrevCosLvTitle.effectColor = kMAX_COLOR;
				}
				else
				{
					m_PrevCosLv.effectColor		= kLEVEL_COLOR;
					m_PrevCosLvTitle.effectColor = kLEVEL_COLOR;
				}
				//
				if( true == CheckMaxLv( kCostume, kResult.after_synth_state.after_wear_status.level ) )
				{
					m_NextCosLv.effectColor		= kMAX_COLOR;
					m_NextCosLvTitle.effectColor = kMAX_COLOR;
				}
				else
				{
					m_NextCosLv.effectColor		= kLEVEL_COLOR;
					m_NextCosLvTitle.effectColor = kLEVEL_COLOR;
				}

				// グレード
				if( true == CheckMaxGrade( kCostume, kResult.after_synth_state.before_wear_status.base_up ) )
				{
					m_PrevGrade.effectColor		= kMAX_COLOR;
				}
				else
				{
					m_PrevGrade.effectColor		= kGRADE_COLOR;
				}
				//
				if( true == CheckMaxGrade( kCostume, kResult.after_synth_state.after_wear_status.base_up ) )
				{
					m_NextGrade.effectColor		= kMAX_COLOR;
				}
				else
				{
					m_NextGrade.effectColor		= kGRADE_COLOR;
				}
				//--------------------------------------------------------
				// コスチュームスキルレベル
				if( true == CheckMaxSkill( kCostume, kResult.after_synth_state.before_wear_status.skill_level ) )
				{
					m_BefSkillLv.effectColor		= kMAX_COLOR;
				}
				else
				{
					m_BefSkillLv.effectColor		= kSKILL_COLOR;
				}
				//
				if( true == CheckMaxSkill( kCostume, kResult.after_synth_state.after_wear_status.skill_level ) )
				{
					m_AftSkillLv.effectColor		= kMAX_COLOR;
				}
				else
				{
					m_AftSkillLv.effectColor		= kSKILL_COLOR;
				}
				//--------------------------------------------------------

				string kSkillName = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillName( kCostume.usr_wear_id );
				if( string.IsNullOrEmpty( kSkillName ) )
				{
					m_SkillName.text = "スキル：" + CDefine.kSKILL_NONE;
				}
				else
				{
					m_SkillName.text = "スキル：" + kSkillName;
				}

				int iBefSkillLv = kResult.after_synth_state.before_wear_status.skill_level;
				int iAftSkillLv = kResult.after_synth_state.after_wear_status.skill_level;
				// If either skill level is 0 or below, both labels show "--".
				if( 0 >= iBefSkillLv || 0 >= iAftSkillLv )
				{
					m_BefSkillLv.text = "--";
					m_AftSkillLv.text = "--";
				}
				else
				{
					m_BefSkillLv.text = "Lv " + iBefSkillLv.ToString();
					m_AftSkillLv.text = "Lv " + iAftSkillLv.ToString();
				}

				// Levels gained: before 3 and after 5 give 2 gauge wraps, and 0 means the bar only
				// moves within the current level.
				m_iOffsetLv	= kResult.after_synth_state.after_wear_status.level - kResult.after_synth_state.before_wear_status.level;

				// Resets the sound state and hands the gauge to Update.
				m_iGaugeSe     = -1;
				m_bGaugeSeWait = false;
				m_bAnimation   = true;
			}
			//合成成功失敗UIの画像を切り替える
			SuccessSpriteChange( kResult.synth_flg );
		}
	}

	//==============================================
	/*
	 * 			合成成功失敗UIの画像を切り替える
	 */
	public void SuccessSpriteChange( int a_synth_flg )
	{
		// Flags 0 and 1 each pick one sprite; any other value keeps the previous sprite but still
		// resizes it.
		if( a_synth_flg == 0 )
			m_SuccessName.spriteName = "tex_03mana_kyoukatxt_01";
		else if( a_synth_flg == 1 )
			m_SuccessName.spriteName = "tex_03mana_kyoukatxt_02";

		m_SuccessName.MakePixelPerfect();
	}
	//==============================================
	/*
	 * 			最大値判定群
	 */
	//==============================================
	private bool CheckMaxParam( CAsWear a_Wear )
	{
		// True when at least one of level, grade or skill level has reached its cap.
		bool bRet = false;
		if( true == CheckMaxLv( a_Wear, a_Wear.wear_status.level ) )
		{
			bRet = true;
		}
		if( true == CheckMaxGrade( a_Wear, a_Wear.wear_status.base_up ) )
		{
			bRet = true;
		}
		if( true == CheckMaxSkill( a_Wear, a_Wear.skill_level ) )
		{
			bRet = true;
		}

		return bRet;
	}
	//==============================================
	/*
	 * 			最大レベル判定
	 */
	private bool CheckMaxLv( CAsWear a_Wear, int a_Param )
	{
		// An initial value of 20 with base_up 2 gives a cap of 20 + 2 × kMAX_LV_CALC_DEF. Only
		// exact equality counts, so a value above the cap returns false.
		int iMaxLvAdd = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue( a_Wear.mst_wear_id );
		iMaxLvAdd += a_Wear.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF;
		if( a_Param == iMaxLvAdd )
		{
			return true;
		}
		return false;
	}
	//==============================================
	/*
	 * 			最大グレード
	 */
	private bool CheckMaxGrade( CAsWear a_Wear, int a_Param )
	{
		// Only an exact match with max_base_up counts as max.
		if( a_Param == a_Wear.max_base_up )
		{
			return true;
		}
		return false;
	}
	//==============================================
	/*
	 * 			最大スキルLv
	 */
	private bool CheckMaxSkill( CAsWear a_Wear, int a_Param )
	{
		// Wears whose master record has skill id 0 never report a max skill; otherwise the value
		// must equal the skill's max level from the table.
		CMstWear.CMstWearData skillData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear( a_Wear.mst_wear_id );
		if( skillData.mst_skill_id == 0 ) return false;
		int iMaxLv = CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.GetMstSkillMaxLevel( skillData.mst_skill_id );
		if( a_Param == iMaxLv )
		{
			return true;
		}
		return false;
	}

	//=============================================
	// UI操作
	public void onClickEnd()
	{
		// Ends the gauge at once, stops its sound if it is playing, then calls
		// PlayAnimation(false).
		m_bAnimation = false;

		// 終わったらSEを止める
		if(m_iGaugeSe != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_SE, m_iGaugeSe );
			m_iGaugeSe = -1;
			m_bGaugeSeWait = false;
		}

		PlayAnimation( false );
	}
}

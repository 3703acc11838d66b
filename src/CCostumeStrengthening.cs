/*
 * Drives a costume-enhancement window. SetNow prepares the material thumbnail list and shows the
 * target costume's current grade, level, max level and experience bar. Every frame, Update then
 * recomputes a preview from the selected materials. A pair of integers, m_iSceneType and
 * m_iSubProgress, forms a state machine shared by the per-frame handlers and the button callbacks.
 * The path runs from the confirm dialog, through an optional coin-shortage popup or a rarity
 * warning, to the synthesis request, its animation and the result dialog, and finally back to the
 * main screen. Exit writes the material sort order back to the save data that SetNow loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCostumeStrengthening : CWindowBase
{
	[SerializeField]
	private CCostumeStrengtheningMain m_CostumeStrengMain;
	[SerializeField]
	private CCostumeThumbList m_CostumeThumbList;
	[SerializeField]
	private CPopup m_PopupWin;
	[SerializeField]
	private CPopup m_ScrollPopup;
	public CStrengtheningWindow m_CostumeStrDialog;
	[SerializeField]
	private UILabel m_CostumeName;
	[SerializeField]
	private UILabel m_PrevGrade;
	[SerializeField]
	private UILabel m_NextGrade;
	[SerializeField]
	private UIProgressBar m_ExpBar;
	[SerializeField]
	private UILabel m_PrevCosLv;
	[SerializeField]
	private UILabel m_NextCosLv;
	[SerializeField]
	private UILabel m_Money;
	[SerializeField]
	private GameObject m_MaxCosLvRoot;
	[SerializeField]
	private UILabel m_PrevMaxCosLv;
	[SerializeField]
	private UILabel m_NextMaxCosLv;
	[SerializeField]
	private UISprite m_GenreIcon;
	[SerializeField]
	private List<GameObject> m_ShelfInfo;
	/// <summary>
	/// Rebuilt at the start of each network request from the selected icons' usr_wear_id values; it
	/// is the material list sent with the request.
	/// </summary>
	private List<string> m_SelectCostumeID = new List<string>();
	/// <summary>
	/// Cycles through 0, 1 and 2, and is cast to CCostumeIcon.eVIEW_TYPE for the thumbnails; SetNow
	/// resets it to 2.
	/// </summary>
	private int m_iViewTypeCnt;
	/// <summary>
	/// Selects which per-frame handler does work; the values follow eSCENE_TYPE order: 0 normal
	/// preview, 1 network, 2 event, 3 money error, 4 rare check.
	/// </summary>
	private int m_iSceneType;
	/// <summary>
	/// Step within the current scene; every scene change resets it to 0, and the event scene's
	/// waiting steps are advanced by ClickEventEnd and CostumeStrResultDialogOut.
	/// </summary>
	private int m_iSubProgress;
	/// <summary>
	/// Preview results kept by NormalUpdate and passed to the confirm dialog through
	/// SetupSynthParam.
	/// </summary>
	private int m_iNextLevel;
	private int m_iNextGrade;
	/// <summary>
	/// Needs m_CostumeStrengMain.m_sSelectCostume to be set, since its wear is dereferenced without
	/// a null check; with no materials selected, every "next" label equals its "prev" label.
	/// </summary>
	public void SetNow()
	{
		this.m_iViewTypeCnt = 2;
		this.m_CostumeThumbList.SetIconViewType((CCostumeIcon.eVIEW_TYPE)this.m_iViewTypeCnt);
		this.m_CostumeThumbList.ClearExceptionID();
		// Keeps the target costume out of the material candidates so it cannot be consumed by its
		// own synthesis.
		this.m_CostumeThumbList.AddExceptionID(this.m_CostumeStrengMain.m_sSelectCostume.m_Wear.usr_wear_id);
		this.m_CostumeThumbList.SetLimitSelectNum(10);
		this.m_CostumeThumbList.SetLockAndSetError(true);
		this.m_CostumeThumbList.ClearDefaultIdx();
		// Loads the user data before cosMatSelectSort is read, so the saved sort indices become
		// the list's defaults.
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		for (int i = 0; i < data.cosMatSelectSort.Length; i++)
		{
			this.m_CostumeThumbList.AddDefaultIdx(data.cosMatSelectSort[i]);
		}
		// Both branches set the same sort type, and the else branch runs only when the id is "0",
		// so each branch passes the wear's own character id.
		if (this.m_CostumeStrengMain.m_sSelectCostume.m_Wear.usr_character_id != "0")
		{
			this.m_CostumeThumbList.SetSortType(CCostumeThumbList.eSORT_TYPE.eSELECT_CHARA);
			this.m_CostumeThumbList.SetSelectUsrCharaId(this.m_CostumeStrengMain.m_sSelectCostume.m_Wear.usr_character_id);
		}
		else
		{
			this.m_CostumeThumbList.SetSortType(CCostumeThumbList.eSORT_TYPE.eSELECT_CHARA);
			this.m_CostumeThumbList.SetSelectUsrCharaId("0");
		}
		this.m_CostumeThumbList.SetUseWearSetAllParam(true);
		this.m_CostumeThumbList.Setup();
		CAsWear costumeParameter = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(this.m_CostumeStrengMain.m_sSelectCostume.m_Wear.usr_wear_id);
		CMstWear.CMstWearData mstWear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(costumeParameter.mst_wear_id);
		// The level cap grows with grade: for an initial cap of 20 and base_up 2, maxLv is 20 + 2
		// × kMAX_LV_CALC_DEF.
		int maxLv = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue(costumeParameter.mst_wear_id);
		maxLv += costumeParameter.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF;
		this.m_CostumeName.text = mstWear.name;
		this.m_PrevGrade.text = "+ " + costumeParameter.wear_status.base_up;
		this.m_NextGrade.text = "+ " + costumeParameter.wear_status.base_up;
		int expNeeded;
		int expGained;
		// At level 1 the bar is raw experience over the level-2 threshold. At the cap it is forced
		// full at 1/1. Otherwise both values are offset by max_experience: with a threshold of
		// 300, max_experience 200 and experience 250, the bar is (250 − 200) / (300 − 200) = 0.5.
		if (costumeParameter.wear_status.level == 1)
		{
			expNeeded = CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData(costumeParameter.wear_status.level + 1).experience;
			expGained = costumeParameter.experience;
		}
		else if (costumeParameter.wear_status.level == maxLv)
		{
			expNeeded = 1;
			expGained = 1;
		}
		else
		{
			expNeeded = CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData(costumeParameter.wear_status.level + 1).experience;
			expNeeded -= costumeParameter.max_experience;
			expGained = costumeParameter.experience - costumeParameter.max_experience;
		}
		// Float division keeps the fraction; integer division would truncate every partial bar to
		// 0.
		this.m_ExpBar.value = (float)expGained / (float)expNeeded;
		this.m_PrevCosLv.text = costumeParameter.wear_status.level.ToString();
		this.m_NextCosLv.text = costumeParameter.wear_status.level.ToString();
		// The same cap as maxLv above, shown as the current maximum level.
		int maxLvInitValue = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue(costumeParameter.mst_wear_id);
		this.m_PrevMaxCosLv.text = (maxLvInitValue + costumeParameter.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF).ToString();
		// The max-level row stays hidden until NormalUpdate sees a selected material with the same
		// mst_wear_id.
		this.m_MaxCosLvRoot.SetActive(false);
		this.m_Money.text = "0枚";
		this.m_GenreIcon.spriteName = "tex_03mana_att0" + mstWear.mst_genre_id.ToString();
		// The next level and grade start at the current values, so the dialog has data even before
		// any preview is computed.
		this.m_iNextLevel = costumeParameter.wear_status.level;
		this.m_iNextGrade = costumeParameter.wear_status.base_up;
		this.UpdateShelfNum();
	}
	/// <summary>
	/// Fills the closet counters from the thumbnail list's shelf state, and needs m_ShelfInfo
	/// entries 0 and 1. Shelf modes 1 and 2 show two panels, the common closet ("0") and the shelf
	/// user's idol closet. Any other mode shows one panel for shelfUser and hides the second.
	/// </summary>
	public void UpdateShelfNum()
	{
		string shelfUser = this.m_CostumeThumbList.GetShelfUser();
		int shelfMode = this.m_CostumeThumbList.GetShelfMode();
		if (shelfMode != 1 && shelfMode != 2)
		{
			GameObject shelfInfo = this.m_ShelfInfo[0];
			shelfInfo.SetActive(true);
			string shelfCount = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount(shelfUser).ToString();
			string shelfMax;
			// A shelf user of "0" takes its limit from the player's max_common_closet; any other
			// id takes it from that idol's max_closet.
			if (shelfUser == "0")
			{
				shelfMax = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_common_closet.ToString();
				shelfInfo.FindDeep("ShelfIcon", true).GetComponent<UISprite>().spriteName = "tex_03mana_boxctn_001";
				shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().effectColor = new Color(0.32156864f, 0.56078434f, 1f);
				shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().text = shelfCount + "/" + shelfMax;
			}
			else
			{
				shelfMax = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(shelfUser).max_closet.ToString();
				shelfInfo.FindDeep("ShelfIcon", true).GetComponent<UISprite>().spriteName = "tex_03mana_boxctn_002";
				shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().effectColor = new Color(1f, 0.45490196f, 0.7137255f);
				shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().text = shelfCount + "/" + shelfMax;
			}
			shelfInfo = this.m_ShelfInfo[1];
			shelfInfo.SetActive(false);
		}
		else
		{
			GameObject shelfInfo = this.m_ShelfInfo[0];
			shelfInfo.SetActive(true);
			string shelfCount = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount("0").ToString();
			string shelfMax = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_common_closet.ToString();
			shelfInfo.FindDeep("ShelfIcon", true).GetComponent<UISprite>().spriteName = "tex_03mana_boxctn_001";
			shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().effectColor = new Color(0.32156864f, 0.56078434f, 1f);
			shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().text = shelfCount + "/" + shelfMax;
			shelfInfo = this.m_ShelfInfo[1];
			shelfInfo.SetActive(true);
			shelfCount = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount(shelfUser).ToString();
			shelfMax = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(shelfUser).max_closet.ToString();
			shelfInfo.FindDeep("ShelfIcon", true).GetComponent<UISprite>().spriteName = "tex_03mana_boxctn_002";
			shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().effectColor = new Color(1f, 0.45490196f, 0.7137255f);
			shelfInfo.FindDeep("ShelfNum", true).GetComponent<UILabel>().text = shelfCount + "/" + shelfMax;
		}
	}
	/// <summary>
	/// The five handlers run in this order each frame, and each returns early unless m_iSceneType
	/// matches it. A transition can therefore take effect in the same frame: when NetworkUpdate
	/// sets scene 2, EventUpdate starts step 0 immediately. When the rare check sets scene 1, the
	/// request waits for the next frame, because NetworkUpdate has already run.
	/// </summary>
	private void Update()
	{
		this.NormalUpdate();
		this.NetworkUpdate();
		this.EventUpdate();
		this.MoneyErrorPopupUpdate();
		this.RareCheckPopupUpUpdate();
	}
	/// <summary>
	/// Scene 4 lists every selected material whose rarity id is 2 or more and asks for
	/// confirmation. Yes continues to the network scene; No returns to the normal preview and
	/// releases the back-button block.
	/// </summary>
	private void RareCheckPopupUpUpdate()
	{
		if (this.m_iSceneType != 4)
		{
			return;
		}
		switch (this.m_iSubProgress)
		{
		case 0:
		{
			string message = "強化素材に★★以上の素材が\n";
			message += "含まれています。\n";
			message += "合成してよろしいですか？\n";
			message += "※強化に使用された素材はなくなります。\n\n";
			message += "★★以上の素材リスト\n";
			List<CCostumeIcon> costumeIconList = this.m_CostumeThumbList.GetCostumeIconList();
			using (List<CCostumeIcon>.Enumerator enumerator = costumeIconList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CCostumeIcon current = enumerator.Current;
					if (current.SelectState && current.m_Wear.mst_wear_rarity_id >= 2)
					{
						string name = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(current.m_Wear.mst_wear_id).name;
						message = message + name + "\n";
					}
				}
			}
			// The input mask is lowered while the popup waits for a button and raised again while
			// it animates closed.
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
			this.m_ScrollPopup.Create(message, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
			this.m_ScrollPopup.PlayViewAnimation(true);
			this.m_iSubProgress++;
			break;
		}
		case 1:
			// Refits the popup collider on every frame of the opening animation, until
			// IsEndAnimation reports completion.
			this.m_ScrollPopup.ColliderFit();
			if (this.m_ScrollPopup.IsEndAnimation())
			{
				this.m_iSubProgress++;
			}
			break;
		case 2:
			// Polled each frame; with no OK or NO result, the state stays at step 2.
			if (this.m_ScrollPopup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(true);
				this.m_ScrollPopup.PlayViewAnimation(false);
				this.m_iSubProgress = 3;
			}
			else if (this.m_ScrollPopup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(true);
				this.m_ScrollPopup.PlayViewAnimation(false);
				this.m_iSubProgress = 4;
			}
			break;
		case 3:
			if (this.m_ScrollPopup.IsEndAnimation())
			{
				this.m_iSubProgress = 0;
				this.m_iSceneType = 1;
			}
			break;
		case 4:
			if (this.m_ScrollPopup.IsEndAnimation())
			{
				// Clears the block set by CostumeStrDialogStart, since the synthesis was
				// abandoned.
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				this.m_iSubProgress = 0;
				this.m_iSceneType = 0;
			}
			break;
		}
	}
	/// <summary>
	/// Scene 3 shows the required and owned coin counts in a single-button popup, then returns to
	/// the normal preview.
	/// </summary>
	private void MoneyErrorPopupUpdate()
	{
		if (this.m_iSceneType != 3)
		{
			return;
		}
		switch (this.m_iSubProgress)
		{
		case 0:
		{
			string message = "強化に必要なコインが不足しています。\n\n";
			// Recomputed here rather than stored, so the popup shows the same cost that
			// CostumeStrDialogIn compared against.
			int sumMoney = this.GetSumMoney();
			int coin_num = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().coin_num;
			message = message + "必用なコイン：" + sumMoney;
			message += "\n";
			message = message + "　所持コイン：" + coin_num;
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
			this.m_PopupWin.Create(message, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
			this.m_PopupWin.PlayViewAnimation(true);
			this.m_iSubProgress++;
			break;
		}
		case 1:
			if (this.m_PopupWin.IsEndAnimation())
			{
				this.m_iSubProgress++;
			}
			break;
		case 2:
			if (this.m_PopupWin.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(true);
				this.m_PopupWin.PlayViewAnimation(false);
				this.m_iSubProgress++;
			}
			break;
		case 3:
			if (this.m_PopupWin.IsEndAnimation())
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				this.m_iSubProgress = 0;
				this.m_iSceneType = 0;
			}
			break;
		}
	}
	/// <summary>
	/// Step 0 collects the selected material ids and issues request 1 through the network component
	/// on the main object. Step 1 waits until isRequest is false. Any status codes send the state
	/// back to the normal scene with no result shown; otherwise the event scene begins.
	/// </summary>
	private void NetworkUpdate()
	{
		if (this.m_iSceneType != 1)
		{
			return;
		}
		switch (this.m_iSubProgress)
		{
		case 0:
		{
			this.m_SelectCostumeID.Clear();
			List<CCostumeIcon> costumeIconList = this.m_CostumeThumbList.GetCostumeIconList();
			using (List<CCostumeIcon>.Enumerator enumerator = costumeIconList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CCostumeIcon current = enumerator.Current;
					if (current.SelectState)
					{
						this.m_SelectCostumeID.Add(current.m_Wear.usr_wear_id);
					}
				}
			}
			string usr_wear_id = this.m_CostumeStrengMain.m_sSelectCostume.m_Wear.usr_wear_id;
			// The arguments are set before Request, so the request uses this selection.
			this.m_CostumeStrengMain.GetComponent<CCostumeStrengtheningNetwork>().SetSynthWearArg(usr_wear_id, this.m_SelectCostumeID.ToArray());
			this.m_CostumeStrengMain.GetComponent<CCostumeStrengtheningNetwork>().Request(1);
			this.m_iSubProgress++;
			break;
		}
		case 1:
			if (!this.m_CostumeStrengMain.GetComponent<CCostumeStrengtheningNetwork>().isRequest())
			{
				if (this.m_CostumeStrengMain.GetComponent<CCostumeStrengtheningNetwork>().GetStatusCodes().Count > 0)
				{
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					this.m_iSceneType = 0;
					this.m_iSubProgress = 0;
				}
				else
				{
					this.m_iSceneType = 2;
					this.m_iSubProgress = 0;
				}
			}
			break;
		}
	}
	/// <summary>
	/// Step 0 prepares and starts the synthesis animation and enables ClickObj. Step 1 waits for
	/// ClickEventEnd, and step 2 waits for the end animation. Step 3 opens the result dialog, step
	/// 4 waits for CostumeStrResultDialogOut, and step 5 waits for the dialog to close before
	/// leaving through TouchBackButton.
	/// </summary>
	private void EventUpdate()
	{
		if (this.m_iSceneType != 2)
		{
			return;
		}
		CCostumeStrengtheningEvent component = this.m_CostumeStrengMain.GetComponent<CCostumeStrengtheningEvent>();
		switch (this.m_iSubProgress)
		{
		case 0:
		{
			CCostumeIcon sSelectCostume = this.m_CostumeStrengMain.m_sSelectCostume;
			// Read only after the request finished with no status codes, so the synthesis result
			// is the one just returned.
			int synth_flg = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSynthWearResult().synth_flg;
			component.TexSetup(sSelectCostume, synth_flg);
			// The material count passed here is the thumbnail list's current selection count.
			component.PlayAnimation(true, this.m_CostumeThumbList.GetSelectCnt());
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
			base.gameObject.FindDeep("ClickObj", true).SetActive(true);
			this.m_iSubProgress++;
			break;
		}
		case 1:
			break;
		case 2:
			if (component.IsPlayingEndAnimation())
			{
				this.m_iSubProgress++;
			}
			break;
		case 3:
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
			this.CostumeStrResultDialogIn();
			this.m_iSubProgress++;
			break;
		case 4:
			break;
		case 5:
			if (this.m_CostumeStrDialog.IsEndAnimation())
			{
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				this.m_iSceneType = 0;
				this.m_iSubProgress = 0;
				this.m_CostumeStrengMain.TouchBackButton();
			}
			break;
		}
	}
	/// <summary>
	/// Ignores the click until the event reports that skipping is possible. Then it hides ClickObj,
	/// so one tap advances step 1 to 2 only once, and starts the closing animation.
	/// </summary>
	public void ClickEventEnd()
	{
		CCostumeStrengtheningEvent component = this.m_CostumeStrengMain.GetComponent<CCostumeStrengtheningEvent>();
		if (component.GetSkipPossible())
		{
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			base.gameObject.FindDeep("ClickObj", true).SetActive(false);
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8, 1, false, 0, false, 0);
			component.PlayAnimation(false, 0);
			this.m_iSubProgress++;
		}
	}
	/// <summary>
	/// Recomputes the whole preview every frame in scene 0, and does nothing while no target
	/// costume is selected. Each selected material gives its master experience × (1 + 0.1 × (level
	/// − 1)), × 1.2 when its genre matches the target's. The value is truncated to int per
	/// material: experience 100 at level 3 in the same genre gives 100 × 1.2 × 1.2 = 144.
	/// </summary>
	private void NormalUpdate()
	{
		if (this.m_iSceneType != 0)
		{
			return;
		}
		CAsWear cAsWear = null;
		if (this.m_CostumeStrengMain.m_sSelectCostume != null)
		{
			cAsWear = this.m_CostumeStrengMain.m_sSelectCostume.m_Wear;
		}
		if (cAsWear == null)
		{
			return;
		}
		int sameWearCount = 0;
		int materialExpSum = 0;
		float materialExp = 0f;
		List<CCostumeIcon> costumeIconList = this.m_CostumeThumbList.GetCostumeIconList();
		using (List<CCostumeIcon>.Enumerator enumerator = costumeIconList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CCostumeIcon current = enumerator.Current;
				if (current.SelectState)
				{
					CMstWear.CMstWearData mstWear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(current.m_Wear.mst_wear_id);
					materialExp = (float)mstWear.experience;
					materialExp *= 1f + (float)(current.m_Wear.wear_status.level - 1) * 0.1f;
					if (CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(cAsWear.mst_wear_id).mst_genre_id == mstWear.mst_genre_id)
					{
						materialExp *= 1.2f;
					}
					materialExpSum += (int)materialExp;
					// Each copy of the same master costume counts toward the grade increase.
					if (current.m_Wear.mst_wear_id == cAsWear.mst_wear_id)
					{
						sameWearCount++;
					}
				}
			}
		}
		// The grade is capped at max_base_up: base_up 1 plus two copies, with a max of 2, gives 2
		// rather than 3.
		int nextGrade = cAsWear.wear_status.base_up + sameWearCount;
		if (nextGrade >= cAsWear.max_base_up)
		{
			nextGrade = cAsWear.max_base_up;
		}
		int maxLvInitValue = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue(cAsWear.mst_wear_id);
		// Built from the current base_up, not nextGrade, so the level clamp below does not include
		// any cap raised by this synthesis.
		int maxLv = maxLvInitValue + cAsWear.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF;
		int addMaxLv = sameWearCount * CDefine.kMAX_LV_CALC_DEF;
		this.m_Money.text = this.GetSumMoney().ToString() + "枚";
		// The extra max-level row appears only when a copy is selected and the grade is not yet
		// capped. Its value is capped at the initial cap + max_base_up × kMAX_LV_CALC_DEF.
		if (sameWearCount > 0 && cAsWear.wear_status.base_up < cAsWear.max_base_up)
		{
			int nextMaxLv = addMaxLv + maxLv;
			int maxLvLimit = maxLvInitValue + cAsWear.max_base_up * CDefine.kMAX_LV_CALC_DEF;
			if (nextMaxLv >= maxLvLimit)
			{
				nextMaxLv = maxLvLimit;
			}
			this.m_NextMaxCosLv.text = nextMaxLv.ToString();
			this.m_MaxCosLvRoot.SetActive(true);
		}
		else
		{
			this.m_MaxCosLvRoot.SetActive(false);
		}
		this.m_NextGrade.text = "+ " + nextGrade;
		// The gained experience is added to the target's current experience to find the resulting
		// level, which is then capped at maxLv.
		int nextLevel = this.m_CostumeStrengMain.GetNextLevel(cAsWear.experience, materialExpSum);
		if (nextLevel >= maxLv)
		{
			nextLevel = maxLv;
		}
		this.m_NextCosLv.text = nextLevel.ToString();
		int expNeeded;
		int expGained;
		// Same bar rule as SetNow, but the material experience is included. The ratio is still
		// measured against the next level's threshold, so enough material pushes it above 1 before
		// any clamping by the bar.
		if (cAsWear.wear_status.level == 1)
		{
			expNeeded = CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData(cAsWear.wear_status.level + 1).experience;
			expGained = cAsWear.experience + materialExpSum;
		}
		else if (cAsWear.wear_status.level == maxLv)
		{
			expNeeded = 1;
			expGained = 1;
		}
		else
		{
			expNeeded = CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData(cAsWear.wear_status.level + 1).experience;
			expNeeded -= cAsWear.max_experience;
			expGained = cAsWear.experience + materialExpSum - cAsWear.max_experience;
		}
		this.m_ExpBar.value = (float)expGained / (float)expNeeded;
		this.m_iNextLevel = nextLevel;
		this.m_iNextGrade = nextGrade;
	}
	/// <summary>
	/// The cost is the target's level × 100 × the number of selected materials: level 5 with 3
	/// materials costs 1500. With no target costume the cost is 0.
	/// </summary>
	private int GetSumMoney()
	{
		CAsWear cAsWear = null;
		if (this.m_CostumeStrengMain.m_sSelectCostume != null)
		{
			cAsWear = this.m_CostumeStrengMain.m_sSelectCostume.m_Wear;
			return cAsWear.wear_status.level * 100 * this.m_CostumeThumbList.GetSelectCnt();
		}
		return 0;
	}
	/// <summary>
	/// Always animates the base window; only when a_bAthor is true do the player status, idol
	/// status and genki displays animate in the same direction.
	/// </summary>
	public void PlayAnimation(bool a_bInAnim, bool a_bAthor)
	{
		base.PlayAnimation(a_bInAnim);
		if (a_bInAnim)
		{
			if (a_bAthor)
			{
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CGenki>.Instance.PlayAnimation(true);
			}
		}
		else if (a_bAthor)
		{
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(false);
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(false);
			CMonoSingleton<CGenki>.Instance.PlayAnimation(false);
		}
	}
	/// <summary>
	/// Steps the view type 2 → 0 → 1 → 2 and applies it to the thumbnails.
	/// </summary>
	public void OnChangeClick()
	{
		this.m_iViewTypeCnt++;
		if (this.m_iViewTypeCnt >= 3)
		{
			this.m_iViewTypeCnt = 0;
		}
		this.m_CostumeThumbList.SetIconViewType((CCostumeIcon.eVIEW_TYPE)this.m_iViewTypeCnt);
	}
	/// <summary>
	/// Does nothing when no material is selected. A strict shortfall of coins switches to scene 3
	/// with input masked; an exact balance is allowed. Otherwise it copies the current preview
	/// labels and values into the confirm dialog and opens it.
	/// </summary>
	public void CostumeStrDialogIn()
	{
		if (this.m_CostumeThumbList.GetSelectCnt() <= 0)
		{
			return;
		}
		int sumMoney = this.GetSumMoney();
		int coin_num = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().coin_num;
		if (coin_num < sumMoney)
		{
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			this.m_iSubProgress = 0;
			this.m_iSceneType = 3;
		}
		else
		{
			this.m_CostumeStrDialog.SetWindowType(CStrengtheningWindow.eWIN_TYPE.eNORMAL);
			this.m_CostumeStrDialog.m_CostumeName.text = this.m_CostumeName.text;
			this.m_CostumeStrDialog.m_PrevGrade.text = this.m_PrevGrade.text;
			this.m_CostumeStrDialog.m_NextGrade.text = this.m_NextGrade.text;
			this.m_CostumeStrDialog.m_ExpBar.value = this.m_ExpBar.value;
			this.m_CostumeStrDialog.m_PrevCosLv.text = this.m_PrevCosLv.text;
			this.m_CostumeStrDialog.m_NextCosLv.text = this.m_NextCosLv.text;
			this.m_CostumeStrDialog.m_Money.text = this.m_Money.text;
			this.m_CostumeStrDialog.m_PrevMaxCosLv.text = this.m_PrevMaxCosLv.text;
			this.m_CostumeStrDialog.m_NextMaxCosLv.text = this.m_NextMaxCosLv.text;
			this.m_CostumeStrDialog.m_PlayerMoney.text = coin_num + "枚";
			// The dialog shows its max-level row only if that row is visible on this window.
			this.m_CostumeStrDialog.SetupMaxCosDisp(this.m_MaxCosLvRoot.gameObject.activeSelf);
			this.m_CostumeStrDialog.SetupSynthParam(this.m_iNextLevel, this.m_iNextGrade);
			CCostumeIcon sSelectCostume = this.m_CostumeStrengMain.m_sSelectCostume;
			this.m_CostumeStrDialog.SetupIconData(sSelectCostume);
			base.StartCoroutine(this.CostumeStrDialogStart());
		}
	}
	/// <summary>
	/// Masks input while the dialog opens and blocks the back button. The block is lifted only by a
	/// cancel, a No in the rare check, or the end of the event scene.
	/// </summary>
	private IEnumerator CostumeStrDialogStart()
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = true;
		this.m_CostumeStrDialog.PlayAnimation(true);
		while (!this.m_CostumeStrDialog.IsEndAnimation())
		{
			yield return null;
		}
		CMonoSingleton<CControlMask>.Instance.SetActive(false);
		yield break;
	}
	public void SortClick()
	{
		base.StartCoroutine(this.PopupSortStart());
	}
	/// <summary>
	/// Masks input until the thumbnail list reports that its sort popup animation is playing, then
	/// unmasks.
	/// </summary>
	private IEnumerator PopupSortStart()
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		this.m_CostumeThumbList.OnSortClick();
		while (!this.m_CostumeThumbList.IsPlayAnimationPopupSort())
		{
			yield return null;
		}
		CMonoSingleton<CControlMask>.Instance.SetActive(false);
		yield break;
	}
	/// <summary>
	/// Only a button object named "Yes" proceeds: it goes to the rare check if any selected
	/// material has rarity id 2 or more, and straight to the network scene otherwise. Any other
	/// button cancels and releases the back-button block. The dialog closes in both cases.
	/// </summary>
	public void CostumeStrDialogOut(GameObject a_YesNo)
	{
		if (a_YesNo.name == "Yes")
		{
			bool hasRareMaterial = false;
			List<CCostumeIcon> costumeIconList = this.m_CostumeThumbList.GetCostumeIconList();
			using (List<CCostumeIcon>.Enumerator enumerator = costumeIconList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CCostumeIcon current = enumerator.Current;
					if (current.SelectState && current.m_Wear.mst_wear_rarity_id >= 2)
					{
						hasRareMaterial = true;
						break;
					}
				}
			}
			if (hasRareMaterial)
			{
				this.m_iSceneType = 4;
			}
			else
			{
				this.m_iSceneType = 1;
			}
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
		}
		else
		{
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
		}
		this.m_CostumeStrDialog.PlayAnimation(false);
	}
	/// <summary>
	/// Called from EventUpdate step 3; it reuses the same dialog object in its result layout.
	/// </summary>
	public void CostumeStrResultDialogIn()
	{
		this.m_CostumeStrDialog.SetWindowType(CStrengtheningWindow.eWIN_TYPE.eRESULT);
		this.m_CostumeStrDialog.SetResultData();
		this.m_CostumeStrDialog.PlayAnimation(true);
	}
	/// <summary>
	/// Moves the event scene from step 4 to step 5, where it waits for the dialog's closing
	/// animation.
	/// </summary>
	public void CostumeStrResultDialogOut()
	{
		this.m_CostumeStrDialog.onClickEnd();
		this.m_iSubProgress++;
	}
	/// <summary>
	/// Copies one popup sort index into each slot of cosMatSelectSort and saves, so the next SetNow
	/// restores this order.
	/// </summary>
	public void Exit()
	{
		CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		for (int i = 0; i < data.cosMatSelectSort.Length; i++)
		{
			data.cosMatSelectSort[i] = this.m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex(i);
		}
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
	}
	/// <summary>
	/// The ordinals 0 to 4 match the integer values that m_iSceneType takes.
	/// </summary>
	private enum eSCENE_TYPE
	{
		eNORMAL,
		eNETWORK,
		eEVENT,
		eERROR_MONEY,
		eRARE_CHECK
	}
}

/*
 * Manages the costume-set window. SetNow rebuilds one CCostumeIcon per costume set under a grid,
 * marks the character's current set as selected and fills the side panel with that set's costumes,
 * summed parameters and skills. Clicking an icon moves the selection and refreshes the panel and
 * the idol previews. The decide, rename and favorite buttons raise a control mask and set a mode
 * flag. Update then steps the flagged mode through m_iSubProg: it sends a request through
 * CCostumeNetwork, waits until none is pending, and then refreshes the icons or leaves the screen.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
//! @brief 	衣装画面のウィンドウ部分を管理するクラス
//--------------------------------------------------------------------
public class CCostumeSet : CWindowBase
{
	/// <summary>
	/// Indexes into m_bModeFlag; eMAX sizes the array.
	/// </summary>
	enum eMODE_TYPE
	{
		eFAVORITE,
		eNAME_CHANGE,
		eSET_DECIDE,
		eMAX
	};

	[SerializeField] CCostume m_Costume;
	[SerializeField] CCostumeIcon m_Icon;
	[SerializeField] GameObject m_IconRoot;
	[SerializeField] UILabel m_SetNameLabel;
	[SerializeField] UILabel[] m_CosValueLabel;
	[SerializeField] UILabel[] m_ParamValueLabel;
	[SerializeField] UILabel[] m_SkillLabel;
	[SerializeField] UISprite[] m_CosGenreIcon;

	/// <summary>
	/// All three modes share this step counter, so each mode's steps assume that no other mode is
	/// flagged at the same time.
	/// </summary>
	int m_iSubProg = 0;
	bool[] m_bModeFlag = new bool[(int)eMODE_TYPE.eMAX] { false, false, false };

	//--------------------------------------------------------------------
	//! 描画前処理
	//--------------------------------------------------------------------
	void Start () 
	{
		m_iSubProg = 0;
	}

	//--------------------------------------------------------------------
	//! @brief	衣装セット品一覧の表示を作成する関数
	//--------------------------------------------------------------------
	public void SetNow()
	{
		// 一度全てのアイコンを削除する
		if(m_IconRoot.transform.childCount > 0){
			foreach(Transform child in m_IconRoot.transform){
				Destroy(child.gameObject);
			}
			// Destroy is deferred to the end of the frame, so DetachChildren is what removes the
			// old icons from the root right away and keeps them out of the grid and later child
			// searches.
			m_IconRoot.transform.DetachChildren();
		}

		// 選択中アイドル取得
		CAsGetMyCharacter CharacterParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		// 衣装セット数文アイコン生成
		for(int i=0;i<CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetMax();i++)
		{
			// アイコン生成
			GameObject iconObj = Instantiate(m_Icon.gameObject) as GameObject;

			// コンポーネント取得
			CCostumeIcon CostumeIcon = iconObj.GetComponent<CCostumeIcon>();

			// オブジェクトの位置調整
			m_IconRoot.GetComponent<UIGrid>().AddChild(CostumeIcon.transform);
			// The transform is reset after the grid adopts the icon so the copy carries no offset,
			// rotation or scale; Reposition after the loop lays the icons out.
			CostumeIcon.transform.localPosition = Vector3.zero;
			CostumeIcon.transform.localRotation = Quaternion.identity;
			CostumeIcon.transform.localScale = Vector3.one;
			CostumeIcon.gameObject.SetActive(true);

			// 衣装情報取得
			CAsWearSet WearSetData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParameter(i);
			// Each icon represents its set by the wear at index 1 of the set's ID list;
			// ChangeParameter reads the same list starting from index 1.
			string wear_id = WearSetData.usr_wear_id_list[1];
			CAsWear WearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(wear_id);

			CMstWear.CMstWearData MstWearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(WearData.mst_wear_id);
			CMstWearThumbnail.CMstWearThumbnailData MstWearThumbnailData = CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.GetMstWearThumbnailData(MstWearData.id, CharacterParam.mst_class_id);

			// データのオーバーライト

			CostumeIcon.m_Index = i;
			CostumeIcon.m_Wear = WearData;
			CostumeIcon.m_WearSet = WearSetData;
			// Resource ID and sprite name are assigned only when a thumbnail exists for this
			// costume and the character's class; otherwise the prefab's values stay.
			if( !CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.IsNullOrEmpty(MstWearThumbnailData) )
			{
				CostumeIcon.m_iIconResourceID = MstWearThumbnailData.resource_id;
				CostumeIcon.m_IconSpriteName = MstWearThumbnailData.sprite_name;
			}
			// Must be set before SetNow, because its ViewChange reads the view type to show the
			// favorite mark.
			CostumeIcon.m_ViewType = CCostumeIcon.eVIEW_TYPE.eFAVORITE;

			// 表示内容の調整
			CostumeIcon.SetNow();

			// 付け替え中の衣装セットを表示
			if(WearSetData.num == CharacterParam.wear_set_num)
			{
				// 選択中の衣装に変更
				CostumeIcon.SelectState = true;

				// パラメータの変更を反映
				ChangeParameter(CostumeIcon);
			}
		}

		// Runs once after all icons exist, so the grid lays out the complete set.
		m_IconRoot.GetComponent<UIGrid>().Reposition();

	}

	/// <summary>
	/// Reads each icon's set and main wear again by m_Index and reapplies only the view, after the
	/// rename and favorite requests; the icon image is not reloaded.
	/// </summary>
	void SetNowIconData(){
		CCostumeIcon [] CostumeIconObjs = m_IconRoot.GetComponentsInChildren<CCostumeIcon>();
		foreach(CCostumeIcon iconObj in CostumeIconObjs){
			iconObj.m_WearSet = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParameter(iconObj.m_Index);
			iconObj.m_Wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(iconObj.m_WearSet.usr_wear_id_list[1]);
			iconObj.ViewChange();
		}
	}

	//--------------------------------------------------------------------
	//! @brief	更新関数
	//--------------------------------------------------------------------
	void Update () 
	{
		// All three run every frame; each returns at once unless its own flag is set.
		FavoriteSetMode();
		NameChangeMode();
		DecideMode();
	}

	void DecideMode(){
		
		if(!m_bModeFlag[(int)eMODE_TYPE.eSET_DECIDE]){
			return;
		}

		// Step 0 sends the main-set request for the selected icon's set, step 1 waits until
		// CCostumeNetwork has no pending request, and step 2 leaves the screen through
		// TouchBackButton and clears the mode.
		switch(m_iSubProg){
		case 0:
			CAsGetMyCharacter CharacterParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			CCostumeIcon [] CostumeIconObjs = m_IconRoot.GetComponentsInChildren<CCostumeIcon>();
			// -1 marks that no selected icon was found.
			int iSetNumber = -1;
			foreach(CCostumeIcon iconObj in CostumeIconObjs){
				if(iconObj.SelectState)
				{
					iSetNumber = iconObj.m_WearSet.num;
					break;
				}
			}
			// With no icon selected, the mode is dropped and the control mask raised by
			// OnDecideClick is lowered.
			if(iSetNumber == -1){
				CMonoSingleton<CControlMask>.Instance.SetActive(false);// マスク
				Debug.LogError("WearSet Num Error");
				m_bModeFlag[(int)eMODE_TYPE.eSET_DECIDE] = false;
				m_iSubProg = 0; 
				break;
			}
			m_Costume.GetComponent<CCostumeNetwork>().SetMainWearSet(CharacterParam.usr_character_id, iSetNumber);		
			m_Costume.GetComponent<CCostumeNetwork>().Request ((int)CCostumeNetwork.eREQUEST_TYPE.eREQUEST_SET_MAIN_WEAR_NUM);
			m_iSubProg++;
			break;
		case 1:
			if(!m_Costume.GetComponent<CCostumeNetwork>().isRequest())
			{
				m_iSubProg++;
			}
			break;
		case 2:
			m_Costume.TouchBackButton();
			m_bModeFlag[(int)eMODE_TYPE.eSET_DECIDE] = false;
			m_iSubProg = 0;
			break;
		default:
			break;
		}
	}

	//--------------------------------------------------------------------
	//! @brief	名前変更関数
	//--------------------------------------------------------------------
	void NameChangeMode()
	{
		if(!m_bModeFlag[(int)eMODE_TYPE.eNAME_CHANGE]){
			return;
		}

		// Steps: 0 opens the keyboard with the current set name, 1 waits for input and sends the
		// rename, 2 waits for the reply, and 3 refreshes the icons and the panel.
		switch(m_iSubProg)
		{
		case 0:
			// The mask is lowered so the keyboard can take input; step 1 raises it again before
			// sending.
			CMonoSingleton<CControlMask>.Instance.SetActive(false); // マスク
			string str = m_SetNameLabel.text;
			GetComponent<CMobileKeyboard>().Create(18, str);
			m_iSubProg++;
			break;
		case 1:
			// 名前入力完了
			if(GetComponent<CMobileKeyboard>().isEnd()){

				CCostumeIcon [] CostumeIconObjs = m_IconRoot.GetComponentsInChildren<CCostumeIcon>();
				int iSetNumber = -1;
				foreach(CCostumeIcon iconObj in CostumeIconObjs){
					if(iconObj.SelectState)
					{
						iSetNumber = iconObj.m_WearSet.num;
						break;
					}
				}
				// Without a selected icon the rename is dropped; the mask is already down from
				// step 0.
				if(iSetNumber == -1){
					Debug.LogError("WearSet Num Error");
					m_bModeFlag[(int)eMODE_TYPE.eNAME_CHANGE] = false;
					m_iSubProg = 0; 
					break;
				}

				// 通信処理の開始

				CAsGetMyCharacter CharacterParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
				string setName = GetComponent<CMobileKeyboard>().m_InputStr;

				CMonoSingleton<CControlMask>.Instance.SetActive(true);// マスク
				m_Costume.GetComponent<CCostumeNetwork>().SetChangeWearSetNameArg(CharacterParam.usr_character_id, iSetNumber, setName);		
				m_Costume.GetComponent<CCostumeNetwork>().Request ((int)CCostumeNetwork.eREQUEST_TYPE.eREQUEST_CHANGE_SET_NAME);
				m_iSubProg++;
			}
			break;
		case 2:
			// 衣装お気に入りセット通信終了
			if(!m_Costume.GetComponent<CCostumeNetwork>().isRequest())
			{
				m_iSubProg++;
			}
			break;
		case 3:
			// Icons are refreshed first so that ChangeParameter reads the renamed set from the
			// updated m_WearSet.
			SetNowIconData();
			// 選択しているアイコンから情報を取得し再格納
			CCostumeIcon [] CostumeIconObjs2 = m_IconRoot.GetComponentsInChildren<CCostumeIcon>();
			foreach(CCostumeIcon iconObj in CostumeIconObjs2){
				if(iconObj.SelectState)
				{
					// パラメータの変更を反映
					ChangeParameter(iconObj);
					break;
				}
			}

			CMonoSingleton<CControlMask>.Instance.SetActive(false);// マスク
			m_bModeFlag[(int)eMODE_TYPE.eNAME_CHANGE] = false;
			m_iSubProg = 0; 
			break;
		default:
			break;
		}
	}

	//--------------------------------------------------------------------
	//! @brief	お気に入り変更関数
	//--------------------------------------------------------------------
	void FavoriteSetMode()
	{
		if(!m_bModeFlag[(int)eMODE_TYPE.eFAVORITE]){
			return;
		}

		// Step 0 sends favorite state 1 for the first selected icon's set; with no selection
		// nothing is sent, but the step still advances.
		switch(m_iSubProg)
		{
		case 0:
			// 選択中アイドル取得
			CAsGetMyCharacter CharacterParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			CCostumeIcon [] CostumeIconObjs = m_IconRoot.GetComponentsInChildren<CCostumeIcon>();
			foreach(CCostumeIcon iconObj in CostumeIconObjs){
				if(iconObj.SelectState)
				{
					int iFavoriteState = 1;
					m_Costume.GetComponent<CCostumeNetwork>().SetFavoriteArg(CharacterParam.usr_character_id, iconObj.m_WearSet.num, iFavoriteState);
					m_Costume.GetComponent<CCostumeNetwork>().Request ((int)CCostumeNetwork.eREQUEST_TYPE.eREQUEST_FAVORITE);
					break;
				}
			}
			m_iSubProg++;
			break;
		case 1:
			// 衣装お気に入りセット通信終了
			if(!m_Costume.GetComponent<CCostumeNetwork>().isRequest())
			{
				m_iSubProg++;
			}
			break;
		case 2:
			// Icons are refreshed so that the favorite marks follow the new favorite_state.
			SetNowIconData();

			CMonoSingleton<CControlMask>.Instance.SetActive(false);// マスク
			m_bModeFlag[(int)eMODE_TYPE.eFAVORITE] = false;
			m_iSubProg = 0; 
			break;
		default:
			break;
		}
	}

	//--------------------------------------------------------------------
	//! @brief	パラメータ変更関数
	//! @param	変更後の選択アイコン情報を入れる
	//--------------------------------------------------------------------
	void ChangeParameter(CCostumeIcon a_SelectIcon)
	{
		if(a_SelectIcon == null){
			Debug.LogError("Select Set Error");
			return;
		}

		// Offset 1 skips entry 0 of the ID list: with three costume labels, label 0 reads entry 1
		// and label 2 reads entry 3.
		int mainWearArray = 1;
		m_SetNameLabel.text = a_SelectIcon.m_WearSet.name;
		for(int i=0;i<m_CosValueLabel.Length;i++){
			CAsWear Wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(a_SelectIcon.m_WearSet.usr_wear_id_list[(i+mainWearArray)]);
			m_CosValueLabel[i].text = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeName(Wear);
			// The genre icon is cleared first and filled only when both the wear and its master
			// exist; genre 2, for example, gives tex_03mana_att02.
			m_CosGenreIcon[i].spriteName = string.Empty;
			if(Wear != null){
				CMstWear.CMstWearData MstWear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(Wear.mst_wear_id);
				if(MstWear != null){
					m_CosGenreIcon[i].spriteName = "tex_03mana_att0" + MstWear.mst_genre_id.ToString();
				}
			}
		}
		// The four labels show the set's summed dance, vocal, rhythm and influence values, in that
		// order.
		m_ParamValueLabel[0].text = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(a_SelectIcon.m_WearSet,CIdolParam.eSTATUS_PARAM.eDANCE).ToString();
		m_ParamValueLabel[1].text = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(a_SelectIcon.m_WearSet,CIdolParam.eSTATUS_PARAM.eVOCAL).ToString();
		m_ParamValueLabel[2].text = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(a_SelectIcon.m_WearSet,CIdolParam.eSTATUS_PARAM.eRHYTHUM).ToString();
		m_ParamValueLabel[3].text = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(a_SelectIcon.m_WearSet,CIdolParam.eSTATUS_PARAM.eINFLUENCE).ToString();

		// Skill名の取得
		List<string> skillList = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillNameSet(a_SelectIcon.m_WearSet.num);
		// Every skill label is cleared first, so labels beyond the returned list's count stay
		// empty.
		for(int i=0;i<m_SkillLabel.Length;i++){
			m_SkillLabel[i].text = string.Empty;
		}
		for(int i=0;i<skillList.Count;i++){
			m_SkillLabel[i].text = skillList[i];
		}
	}

	//--------------------------------------------------------------------
	//! @brief	アイコンクリック関数
	//! @brief	アイコンのオブジェクト
	//--------------------------------------------------------------------
	public void OnIconClick(CCostumeIcon a_Obj){
		// Selection is exclusive: every icon is deselected before the clicked one is selected.
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, 1, false, 0, false );
		CCostumeIcon [] CostumeIconObjs = m_IconRoot.GetComponentsInChildren<CCostumeIcon>();
		foreach(CCostumeIcon iconObj in CostumeIconObjs){
			iconObj.SelectState = false;
		}
		a_Obj.SelectState = true;
		ChangeParameter(a_Obj);

		// プレビュー取得
		m_Costume.m_IdolPreview.Setup(a_Obj.m_WearSet);
		// Both previews receive the selected set, but only m_IdolPreview is asked to load here.
		m_Costume.m_IdolPreview.LoadRequest(false);
		m_Costume.m_IdolPreviewAll.Setup(a_Obj.m_WearSet);
	}

	//--------------------------------------------------------------------
	//! @brief	決定ボタンが押された時のイベント
	//--------------------------------------------------------------------
	public void OnDecideClick(){
		// The mask blocks further input while DecideMode runs its steps.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);// マスク
		m_bModeFlag[(int)eMODE_TYPE.eSET_DECIDE] = true;
	}

	//--------------------------------------------------------------------
	//! @brief	改名ボタンが押された時のイベント
	//--------------------------------------------------------------------
	public void OnNamaChangeClick(){
		CMonoSingleton<CControlMask>.Instance.SetActive(true);// マスク
		m_bModeFlag[(int)eMODE_TYPE.eNAME_CHANGE] = true;
	}

	//--------------------------------------------------------------------
	//! @brief	お気に入りボタンが押された時のイベント
	//--------------------------------------------------------------------
	public void OnFavoriteClick(){
		CMonoSingleton<CControlMask>.Instance.SetActive(true);// マスク
		m_bModeFlag[(int)eMODE_TYPE.eFAVORITE] = true;
	}

	//--------------------------------------------------------------------
	//! @brief	アニメーション開始後処理
	//--------------------------------------------------------------------	
	public void PlayAnimation(bool a_bInAnim,bool a_bAthor){
		// Plays the window's own animation, then, when a_bAthor is true, plays CAthorMenu in the
		// same direction.
		PlayAnimation(a_bInAnim);
		if(a_bInAnim){
			// 衣装画面に移動時
			if(a_bAthor){
				// 右画面追跡
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation(true,false,false);
			}
		}else{
			// 衣装画面から移動時
			if(a_bAthor){
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation(false,false,false);
			}
		}
	}

}

/*
 * Skill change window for the selected idol. SetNow rebuilds one CSkillIcon for each entry in the
 * idol's skill list, labelling each from the master skill tables, and shows the equipped skill.
 * Clicking an icon opens a yes/no popup. Update then runs PopupUpdate, a step machine that sends
 * the skill change request on yes, waits for the popup to close and the request to finish, shows a
 * confirmation, and on its close refreshes the status window and swaps back to it. PlayAnimation
 * wraps the base window animation and can animate CAthorMenu too.
 */
using UnityEngine;

public class CSkillChange : CWindowBase
{

	[SerializeField] private CCostumeIdolStatusMain m_CosIolStatusMain;
	
	[SerializeField] private UILabel m_NowSkillNameLabel;
	[SerializeField] private UILabel m_NowSkillInfoLabel;
	
	[SerializeField] private CSkillIcon m_Icon;
	[SerializeField] private GameObject m_IconRoot;
	
	[SerializeField] private CPopup m_Popup;
	/// <summary>
	/// Set by OnSkillClick; while true, Update advances PopupUpdate each frame.
	/// </summary>
	private bool m_PopupCheck;
	
	/// <summary>
	/// PopupUpdate step: 0 waits for yes or no, 1 waits for the request, 2 waits for OK on the
	/// confirmation, 3 waits for it to close.
	/// </summary>
	private int m_iSubProg;
	
	/// <summary>
	/// usr_character_skill_id of the clicked icon, sent with the change request on yes.
	/// </summary>
	private string m_sSelectIdolSkillID;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void SetNow()
	{
		
		CAsGetMyCharacter Param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		
		CMstSkill.CMstSkillData[] SkillData = CMonoSingleton<CTableManager>.Instance.m_MstSkill.mst_skill;
		CMstSkillDetail.CMstSkillDetailData[] DetailData = CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.mst_skill_detail;
		CIdolParam.stSkillData NowSkill;
		
		NowSkill = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNowEquipIdolSkill(Param);
		
		// Old icons are destroyed and detached first so repeated SetNow calls do not stack them.
		// Destroy takes effect at the end of the frame, while DetachChildren removes them from the
		// root at once.
		if (m_IconRoot.transform.childCount > 0)
		{
			foreach (Transform child in m_IconRoot.transform)
			{
				Destroy(child.gameObject);
			}
			m_IconRoot.transform.DetachChildren();
		}
		
		
		m_NowSkillInfoLabel.text = NowSkill.sDetail.Replace("\\n", "\n");
		m_NowSkillNameLabel.text = CMonoSingleton<CParamManager>.Instance.m_IdolParam.SkillNameDispConv(NowSkill.sName,NowSkill.iLv);
		
			
		
		for (int i = 0 ;i < Param.skill_list.Length;i++)
		{
			// m_Icon is a template. Each clone is parented under m_IconRoot, its transform is
			// reset, and it is activated before being positioned.
			GameObject Obj = GameObject.Instantiate(m_Icon.gameObject);
			CSkillIcon Icon = Obj.GetComponent<CSkillIcon>();
		
			Icon.transform.parent = m_IconRoot.transform;
			Icon.transform.localPosition = Vector3.zero;
			Icon.transform.localRotation = Quaternion.identity;
			Icon.transform.localScale = Vector3.one;
			Icon.gameObject.SetActive(true);
			
			Vector3 Pos;
			Pos.x = -10f;
			// Icons stack downward 120 units apart from y 95: index 0 at 95, 1 at -25, 2 at -145.
			Pos.y = 95 + (-120*i);
			Pos.z = 0f;
			Icon.transform.localPosition = Pos;
			
			CMstSkillDetail.CMstSkillDetailData DetailInfo = null;
			
			// Linear lookups by mst_skill_id take the first matching detail and name entries; a
			// skill absent from the name table keeps an empty name.
			foreach (CMstSkillDetail.CMstSkillDetailData detail in DetailData)
			{
				if (detail.mst_skill_id == Param.skill_list[i].mst_skill_id)
				{
					DetailInfo = detail;
					break;
				}
			}
			
			string sSkillName = string.Empty;
			
			foreach (CMstSkill.CMstSkillData skill in SkillData)
			{
				if (skill.id == Param.skill_list[i].mst_skill_id)
				{
					sSkillName = skill.name;
					break;
				}
			}

			
			Icon.m_IdolSkillID = Param.skill_list[i].usr_character_skill_id;
			Icon.m_SkillInfo = DetailInfo.detail;
			Icon.m_SkillName = CMonoSingleton<CParamManager>.Instance.m_IdolParam.SkillNameDispConv(sSkillName,Param.skill_list[i].level);
			Icon.SetNow();
		}
	}
	
	public void OnSkillClick(GameObject a_Obj)
	{
		CAsGetMyCharacter Param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		CIdolParam.stSkillData NowSkill;
		NowSkill = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNowEquipIdolSkill(Param);
		
		string sName = CMonoSingleton<CParamManager>.Instance.m_IdolParam.SkillNameDispConv(NowSkill.sName,NowSkill.iLv);
		
		CSkillIcon Icon = a_Obj.GetComponent<CSkillIcon>();
		m_sSelectIdolSkillID = Icon.m_IdolSkillID;
		
		// The popup text shows the equipped skill's name, an arrow, and the clicked skill's name.
		m_Popup.Create("スキルを変更しますか？\n\n<"+ sName +">\n\n↓\n\n<" + Icon.m_SkillName +">", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
		m_Popup.PlayViewAnimation(true);
		
		m_PopupCheck = true;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_PopupCheck)
		{
			PopupUpdate();
		}
	}
	
	void PopupUpdate()
	{
		switch (m_iSubProg)
		{
		
		case 0:
			CPopup.ePOPUP_BUTTON_RET result = m_Popup.GetPushButton();
	
			// On yes the request is sent and the step advances; on no, checking stops and the step
			// stays 0 for the next click. The popup is told to close in both cases.
			if (result != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
			{
				if (result == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					// スキルセットリクエスト。
					CAsGetMyCharacter Param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
					m_CosIolStatusMain.GetComponent<CCostumeIdolStatusNetwork>().SetSkillChangeArg(Param.usr_character_id, m_sSelectIdolSkillID);
					m_CosIolStatusMain.GetComponent<CCostumeIdolStatusNetwork>().Request((int)CCostumeIdolStatusNetwork.eREQUEST_TYPE.eREQUEST_SKILL_CHANGE);
				
					m_iSubProg++;
				}
				else if (result == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
				{
					m_PopupCheck = false;
				}
				
				m_Popup.PlayViewAnimation(false);
			}
			break;
		
		//ネットワークリクエスト終了待ち
		case 1:
			// The confirmation is shown only once the popup has closed and the request is no
			// longer pending.
			if (m_Popup.IsEndAnimation() && !m_CosIolStatusMain.GetComponent<CCostumeIdolStatusNetwork>().isRequest())
			{
				m_Popup.Create("スキルを変更しました！", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
				m_Popup.PlayViewAnimation(true);
				m_iSubProg++;
			}
			break;
		
		case 2:
			if (m_Popup.IsEndAnimation())
			{
				CPopup.ePOPUP_BUTTON_RET result2 = m_Popup.GetPushButton();
		
				if (result2 == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					m_iSubProg++;
					m_Popup.PlayViewAnimation(false);
				}
			}
			break;
		
		case 3:
			if (m_Popup.IsEndAnimation())
			{
				m_iSubProg = 0;
				m_PopupCheck = false;
				
				m_CosIolStatusMain.SetupIdolStatus();
				
				// With the skill change window active, TouchBackButton swaps back to the status
				// window instead of leaving the scene.
				m_CosIolStatusMain.TouchBackButton();
			}
			break;
		}
	}
	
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

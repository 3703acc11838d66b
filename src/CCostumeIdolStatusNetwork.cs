/*
 * Network component for the idol status scene. Request sends either the wear list fetch or the
 * skill change through CNetworkManager, records it in m_Request, and sets m_bRequest so further
 * calls are ignored while one is pending.
 */
using UnityEngine;

public class CCostumeIdolStatusNetwork : CSceneNetworkBase {

	public enum eREQUEST_TYPE
	{
		eREQUEST_SCENESTART = 0,
		eREQUEST_SKILL_CHANGE,
	}
	
	private CAsGetWearListRequest m_ReqGetWearList = new CAsGetWearListRequest();
	private CSetSkillRequest m_ReqSetSkill = new CSetSkillRequest();	// スキル付け替え
	
	// Use this for initialization
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		base.Update();
	}
	
	// m_RequestにRequestをqueueさしてどうのこうのやります。
	public override void Request(int a_iType)
	{
		if (m_bRequest)
		{
			return;
		}
		
		switch ((eREQUEST_TYPE)a_iType)
		{
		
		case eREQUEST_TYPE.eREQUEST_SCENESTART:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearList,2);
			m_Request.Add(m_ReqGetWearList);
			break;
			
		case eREQUEST_TYPE.eREQUEST_SKILL_CHANGE:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqSetSkill,2);
			m_Request.Add(m_ReqSetSkill);
			break;
		}

		m_bRequest = true;
	}
	
	/// <summary>
	/// Call this before Request with eREQUEST_SKILL_CHANGE, since that call sends m_ReqSetSkill
	/// with whatever arguments it currently holds.
	/// </summary>
	public void SetSkillChangeArg(string a_sIdolID, string a_sSkillID)
	{
		m_ReqSetSkill.SetArg(a_sIdolID, a_sSkillID);
	}
}

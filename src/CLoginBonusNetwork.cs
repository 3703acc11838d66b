/*
 * Sends the login bonus and new information requests together at high priority and tracks both in
 * m_Request.
 */
using UnityEngine;

using JsonFx.Json;

public class CLoginBonusNetwork : CSceneNetworkBase
{
	//	リクエストタイプ

	public enum eREQUEST_TYPE
	{
		eREQUEST_START = 0,
	}

	private CAsLoginBonusDataRequest m_ReqLoginBonus = new CAsLoginBonusDataRequest();
	private CAsGetNewInformationRequest m_ReqNewInfo = new CAsGetNewInformationRequest();
	
	void Start()
	{
	}
	void Update()
	{
		base.Update();
	}
						
	//	通信リクエスト

	public override void Request(int a_Type)
	{
		//	コントローラからの押下次第で複数回押せるので対策
		if (m_bRequest == true) { return; }

		eREQUEST_TYPE eType = (eREQUEST_TYPE)a_Type;
		if (eType == eREQUEST_TYPE.eREQUEST_START) {
			
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqLoginBonus, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
			m_Request.Add( m_ReqLoginBonus );
			
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqNewInfo, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
			m_Request.Add( m_ReqNewInfo );
			
			
		}

		// Set for any type value, so later Request calls are ignored while m_bRequest stays true.
		m_bRequest = true;
	}
}

/*
 * Network component for the event top scene. Request sends the top data request for the selected
 * event at high priority and marks itself busy.
 */
using UnityEngine;

public class CEventNetwork : CSceneNetworkBase
{	
	public enum eREQUEST_TYPE
	{
		eREQUEST_EVENT_DATA = 0,
	}


	private CGetTopDataRequest m_GetTopDataRequest = new CGetTopDataRequest();


	// 初期化
	private void Start()
    {
	
	}
	
	
    // 更新
	private void Update()
    {
        // 親クラス更新
        base.Update();
	}



    public override void Request( int a_iType )
    {
        // While m_bRequest is set, further calls are ignored.
        if( m_bRequest == true )
        {
            return;
        }

        eREQUEST_TYPE _Type = (eREQUEST_TYPE)a_iType;

        switch( _Type )
        {
            case eREQUEST_TYPE.eREQUEST_EVENT_DATA:
                // Copies the id stored by CActivityMain.LiveFesToEvent into the request before
                // sending. The request object is reused, so this field is rewritten on each call.
                m_GetTopDataRequest.mst_event_id = CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID;
                CMonoSingleton<CNetworkManager>.Instance.Request( m_GetTopDataRequest, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
                m_Request.Add( m_GetTopDataRequest );

                break;
        }

        m_bRequest = true;
    }
}

/*
 * Network component for the activity hub. Request sends the event list request to CNetworkManager
 * at high priority and marks itself busy.
 */
using UnityEngine;

public class CActivityNetwork : CSceneNetworkBase
{	
	public enum eREQUEST_TYPE
	{
		eREQUEST_EVENT_LIST = 0,
	}


	/// <summary>
	/// One request object, reused by every call.
	/// </summary>
	private CGetEventListRequest m_GetEventListRequest = new CGetEventListRequest();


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
        // Ignores the call while m_bRequest is set, so at most one request is in flight; callers
        // poll isRequest() first.
        if( m_bRequest == true )
        {
            return;
        }

        eREQUEST_TYPE _Type = (eREQUEST_TYPE)a_iType;

        switch( _Type )
        {
            case eREQUEST_TYPE.eREQUEST_EVENT_LIST:
                CMonoSingleton<CNetworkManager>.Instance.Request( m_GetEventListRequest, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
                // Also added to the base class's m_Request list.
                m_Request.Add( m_GetEventListRequest );

                break;
        }

        m_bRequest = true;
    }
}

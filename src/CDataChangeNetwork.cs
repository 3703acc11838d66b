/// <summary>
/// Sends the password-creation request for the data-transfer scene and tracks it through the
/// base-class fields m_bRequest and m_Request.
/// </summary>
public class CDataChangeNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_CREATE_PASS,
	}
	
	private CCreateTransitionPasswordRequest	m_ReqCreatePassword = new CCreateTransitionPasswordRequest();
	
	// ===============================================================
	// MonoBehaviour functions
	// ===============================================================

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private	void	Start ()
	{
	}

	// +:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+:-:+

	private	void	Update ()
	{
		base.Update();
	}

	public override void Request(int a_Type)
	{
		// A second call while a request is pending is ignored.
		if(m_bRequest == true)
		{
			return;
		}
		
		eREQUEST_TYPE Request = (eREQUEST_TYPE)a_Type;
		
		switch(Request)
		{
		case eREQUEST_TYPE.eREQUEST_CREATE_PASS:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqCreatePassword, (int)CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);	// 通信制限を無視する
			m_Request.Add(m_ReqCreatePassword);
			break;
		}
		// Set even when a_Type matches no case.
		m_bRequest = true;
	}
}

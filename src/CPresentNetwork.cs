/// <summary>
/// Sends the present-box requests: eREQUEST_GET_DATA fetches the box contents, and eREQUEST_RECEIVE
/// sends the ids last passed to SetCheckPresentBoxArg, so that setter must run first. Request is
/// ignored while m_bRequest is set and sets it afterwards.
/// </summary>
public class CPresentNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_GET_DATA,
		eREQUEST_RECEIVE,
	}

	private CAsGetPresentBoxRequest m_ReqPresentBox = new CAsGetPresentBoxRequest();	//プレゼントを受け取る（表示する際に必要）
	private CAsCheckPresentBoxRequest m_ReqCheckPresentBox = new CAsCheckPresentBoxRequest();	//プレゼントを受け取る（ボタンが押されたときに必要）

	private void Start()
	{
	}

	private void Update()
	{
		base.Update();
	}

	public override void Request(int a_iType)
	{
		if (m_bRequest)
		{
			return;
		}

		switch ((eREQUEST_TYPE)a_iType)
		{
		case eREQUEST_TYPE.eREQUEST_GET_DATA:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqPresentBox);
			m_Request.Add(m_ReqPresentBox);
			break;
		case eREQUEST_TYPE.eREQUEST_RECEIVE:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqCheckPresentBox);
			m_Request.Add(m_ReqCheckPresentBox);
			break;
		}

		m_bRequest = true;
	}

	public void SetCheckPresentBoxArg(string[] a_sArg)
	{
		//複数あった場合すべて受け取る
		m_ReqCheckPresentBox.SetArg(a_sArg);
	}
}

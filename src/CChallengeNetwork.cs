/// <summary>
/// Sends the challenge screen's server requests: the initial challenge list, the claim for a chosen
/// challenge, and a follow-up that refetches the list together with the present box. A call made
/// while an earlier request is pending is ignored. Each sent request is added to m_Request.
/// </summary>
public class CChallengeNetwork : CSceneNetworkBase {

	public enum eREQUEST_TYPE {
		eREQUEST_START,            // 開始通信.
		eREQUEST_RECEIVE,          // 報酬受取通信.
		eREQUEST_RECEIVE_AFTER,    // 報酬受取通信後.
	}

	// リクエスト
	// アサーションエラー防止に new だけしておく
	private CAsGetChallengeListRequest m_ReqChallengeList = new CAsGetChallengeListRequest();
	private CGetChallengeRewardRequest m_ReqChallengeReward = new CGetChallengeRewardRequest();
	private CAsGetPresentBoxRequest m_ReqGetPresentBox = new CAsGetPresentBoxRequest();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}

	/// リクエスト
	public override void Request(int a_Type) {
		// Calls made while m_bRequest is set are dropped, so each caller must wait before issuing
		// the next request.
		if( m_bRequest == true ) {
			return;
		}
		switch( a_Type ) {
		case (int)eREQUEST_TYPE.eREQUEST_START:
			// 開始処理.
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqChallengeList , (int)CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
			m_Request.Add( m_ReqChallengeList );
			break;
		case (int)eREQUEST_TYPE.eREQUEST_RECEIVE:
			// 報酬受取開始処理.
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqChallengeReward, (int)CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
			m_Request.Add( m_ReqChallengeReward );
			break;
		case (int)eREQUEST_TYPE.eREQUEST_RECEIVE_AFTER:
			// 報酬受取り後処理.
			m_ReqGetPresentBox.SetArg(0);
			// The list and the present box are both sent and both added to m_Request, so the
			// pending state covers both responses.
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqChallengeList, (int)CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqGetPresentBox, (int)CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
			m_Request.Add( m_ReqChallengeList );
			m_Request.Add( m_ReqGetPresentBox );
			break;
		}
		m_bRequest = true;
	}

	/// <summary>
	/// Must be called before eREQUEST_RECEIVE, because the claim request carries this id.
	/// </summary>
	public void SetUsrChallengeID( string a_UsrChallengeID ) {
		m_ReqChallengeReward.SetUsrChallengeID( a_UsrChallengeID );
	}
}

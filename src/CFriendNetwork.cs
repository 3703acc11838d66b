/*
 * Sends the friend-screen server requests. Request maps a request type onto one of eight request
 * objects held in fields, hands that object to the network manager and records it in m_Request.
 * SetFriendID writes the target id into the six requests that act on another player. The objects
 * are created once and reused, so SetFriendID must run before a send, cancel, accept, reject, cut
 * or search request if that request is to carry the intended id. Update defers to the base class
 * each frame.
 */
using UnityEngine;

public class CFriendNetwork : CSceneNetworkBase
{
	// リクエスト種別
	public enum eREQUEST_TYPE
	{
		eREQUEST_START = 0,				// 起動
		eREQUEST_STATUS,				// ステータス
		eREQUEST_SEARCH,				// 検索
		eREQUEST_SEND,					// フレンドリクエスト
		eREQUEST_CANCEL,				// フレンドリクエスト取消
		eREQUEST_ACCEPT,				// フレンドリクエスト承認(フレンド成立)
		eREQUEST_REJECT,				// フレンドリクエスト拒否
		eREQUEST_CUT,					// フレンド削除
		eMAX
	};

	/// <summary>
	/// SetFriendID does not touch these two, so START and STATUS send them as built.
	/// </summary>
	private CAsGetMyFriendRequest			m_ReqMyFriend = new CAsGetMyFriendRequest();					// フレンド一覧の取得
	private CAsGetFriendStatusRequest		m_ReqFriendStatus = new CAsGetFriendStatusRequest();			// フレンドステータスの確認

	// 操作系
	private CSendFriendRequest				m_ReqFriendRequestSend = new CSendFriendRequest();				// フレンドリクエスト
	private CCancelFriendRequest			m_ReqFriendRequestCancel = new CCancelFriendRequest();			// フレンドリクエスト取消
	private CAcceptFriendRequest			m_ReqFriendAccept = new CAcceptFriendRequest();					// フレンドリクエスト承認(フレンド成立)
	private CRejectFriendRequest			m_ReqFriendReject = new CRejectFriendRequest();					// フレンドリクエスト拒否
	private CCutFriendshipRequest			m_ReqFriendCut = new CCutFriendshipRequest();					// フレンド削除
	private CFindFriendRequest				m_ReqFriendFind = new CFindFriendRequest();						// フレンド検索

	/* ---------- プロセスメソッド ---------- */
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Calls the base Update so the base class's per-frame work keeps running for this
		// component.
		base.Update();
	}

	/* ---------- 独自関数 ---------- */

	public override void Request( int a_Type)
	{
		// A call is ignored while m_bRequest is set, so this component has only one outstanding
		// request at a time. This method sets the flag but never clears it.
		if (m_bRequest)
		{
			return;
		}

		// The integer is cast to eREQUEST_TYPE, so callers pass values such as
		// (int)eREQUEST_TYPE.eREQUEST_SEARCH. A value with no matching case sends nothing.
		switch ((eREQUEST_TYPE)a_Type)
		{
			case eREQUEST_TYPE.eREQUEST_START:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqMyFriend, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqMyFriend);
			break;
			case eREQUEST_TYPE.eREQUEST_STATUS:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendStatus, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendStatus);
			break;
			case eREQUEST_TYPE.eREQUEST_SEARCH:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendFind, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendFind);
			break;
			case eREQUEST_TYPE.eREQUEST_SEND:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendRequestSend, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendRequestSend);
			break;
			case eREQUEST_TYPE.eREQUEST_CANCEL:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendRequestCancel, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendRequestCancel);
			break;
			case eREQUEST_TYPE.eREQUEST_ACCEPT:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendAccept, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendAccept);
			break;
			case eREQUEST_TYPE.eREQUEST_REJECT:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendReject, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendReject);
			break;
			case eREQUEST_TYPE.eREQUEST_CUT:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFriendCut, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_ReqFriendCut);
			break;
		}

		// The busy flag is raised only after the switch has issued and recorded the chosen
		// request.
		m_bRequest = true;
	}

	/*
	 * @brief フレンドIDの保存
	 * @param a_FriendID フレンドID
	 */
	public void SetFriendID( string a_FriendID)
	{
		// フレンドリクエスト送信準備
		m_ReqFriendRequestSend.SetPlayerID( a_FriendID);
		// フレンドリクエスト取消準備
		m_ReqFriendRequestCancel.SetFriendID( a_FriendID);
		// フレンドリクエスト承認準備
		m_ReqFriendAccept.SetFriendID( a_FriendID);
		// フレンドリクエスト拒否準備
		m_ReqFriendReject.SetFriendID( a_FriendID);
		// フレンド削除準備
		m_ReqFriendCut.SetFriendID( a_FriendID);
		// フレンド検索
		m_ReqFriendFind.SetFriendID( a_FriendID);
	}
}

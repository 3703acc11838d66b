/*
 * Issues gacha server requests. Request picks one of three reusable request objects by type,
 * passes it to the network manager and records it in m_Request, and it ignores calls while a
 * request is marked as running. CGachaMain uses the scene-start type to fetch the gacha list.
 */
using UnityEngine;

public class CGachaNetwork : CSceneNetworkBase
{
	// リクエスト種別
	public enum eREQUEST_TYPE
	{
		eREQUEST_COSTUME = 0,			// コスチューム取得
		eREQUEST_SCENE_START,			// シーン起動
		eREQUEST_GACHARU_FIRST,			// ガチャる
		eREQUEST_GACHARU_SECOND,		// ガチャる(衣装を持っているかチェック)
	};

	private CGetGachaListRequest		m_GachaListRequest = new CGetGachaListRequest();
	private CGacharuRequest				m_GacharuRequest = new CGacharuRequest();
	private CAsGetWearListRequest		m_WearListRequest = new CAsGetWearListRequest();

	/* ---------- プロセスメソッド ---------- */
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}

	/* ---------- 独自関数 ---------- */

	public override void Request( int a_iType)
	{
		// Drops calls made while m_bRequest is set. CGachaMain checks isRequest before it calls.
		if (m_bRequest)
		{
			return;
		}

		switch ((eREQUEST_TYPE)a_iType)
		{
			case eREQUEST_TYPE.eREQUEST_COSTUME:
				break;
			case eREQUEST_TYPE.eREQUEST_SCENE_START:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_GachaListRequest, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_GachaListRequest);
			break;

			case eREQUEST_TYPE.eREQUEST_GACHARU_FIRST:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_GacharuRequest, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_GacharuRequest);
				break;

			// For the second draw step, this requests the wear list rather than a draw.
			case eREQUEST_TYPE.eREQUEST_GACHARU_SECOND:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_WearListRequest, 2);
				// リクエスト管理配列に追加
				m_Request.Add( m_WearListRequest);
				break;
		}
		m_bRequest = true;
	}
}

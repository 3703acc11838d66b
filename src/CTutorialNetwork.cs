using UnityEngine;

/// <summary>
/// チュートリアル用ネットワーク
/// </summary>
public class CTutorialNetwork : CSceneNetworkBase
{
	/// <summary>
	/// 通信タイプ
	/// </summary>
	public enum eREQUEST_TYPE
	{
		eREQUEST_GET,
		eREQUEST_SET
	};
	
	// 取得、登録リクエスト
	private CGetTutorialRequest m_ReqGetTutorial = new CGetTutorialRequest();
	private CSetTutorialRequest m_ReqSetTutorial = new CSetTutorialRequest();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 基底のチェック処理
		base.Update();
	}
	
	//Request
	public override void Request( int a_iType )
	{
		// Only one request at a time is allowed; a call made while one is pending is dropped
		// without queueing.
		if( m_bRequest == true ){ return; }
		
		switch( (eREQUEST_TYPE)a_iType )
		{
			// 取得
			case eREQUEST_TYPE.eREQUEST_GET:
			{
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqGetTutorial, 2 );
				m_Request.Add( m_ReqGetTutorial );
			}
			break;
			
			// 登録
			case eREQUEST_TYPE.eREQUEST_SET:
			{
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqSetTutorial, 2 );
				m_Request.Add( m_ReqSetTutorial );
			}
			break;
		}
		
		// Set even for an unknown type, in which case nothing was added to the list.
		m_bRequest = true;
	}
	
	/// <summary>
	/// 取得のチュートリアルＩＤを登録
	/// </summary>
	public void SetTutorialID(int a_id)
	{
		// The same ID goes to both requests, so the later set records the tutorial that was
		// checked.
		m_ReqGetTutorial.tutorial_id = a_id;
		m_ReqSetTutorial.tutorial_id = a_id;
	}
	
	/// <summary>
	/// 取得したフラグを返す
	/// </summary>
	public int GetTutorialFlag()
	{
		// Holds the value filled by the get request; read it only after isRequest reports false.
		return m_ReqGetTutorial.tutorial_flag;
	}
	
	/// <summary>
	/// 登録するフラグをセット
	/// </summary>
	public void SetTutorialFlag(int a_flag)
	{
		m_ReqSetTutorial.tutorial_flag = a_flag;
	}
}

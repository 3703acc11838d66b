/*
 * Sends this scene's server requests through CNetworkManager at high priority and records them
 * with the base class. Only one request can be pending at a time.
 */
using UnityEngine;

public class CIdolSelectNetwork : CSceneNetworkBase 
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_LOGIN,
		eREQUEST_SCENESTART,

		eREQUEST_SET_IDOL,
	}


	CAsGetMyCharacterRequest	m_ReqMyCharacter = new CAsGetMyCharacterRequest();
	CAsSetMainCharacterRequest m_ReqSetMainCharacter = new CAsSetMainCharacterRequest();

	void Start () 
	{

	}
	
	void Update () 
	{
		base.Update();

	}

	//リクエスト送信
	public override void Request(int a_iType)
	{
		// Calls are ignored while m_bRequest is set, and any type, even one without a case, sets
		// it afterwards.
		if (m_bRequest == true)
		{
			return;
		}
		switch (a_iType)
		{
		case (int)eREQUEST_TYPE.eREQUEST_SCENESTART:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMyCharacter, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
			m_Request.Add(m_ReqMyCharacter);
			break;

		//メインアイドル設定リクエスト（アイドルとクラス）
		case (int)eREQUEST_TYPE.eREQUEST_SET_IDOL:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqSetMainCharacter, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
			m_Request.Add(m_ReqSetMainCharacter);
			break;
		}
		m_bRequest = true;
	}

	//アイドル設定のためのアイドルID(usr)とクラスを基本的に1加算した形で入れてね
	public void SetMainIdolArg(string a_sIdolID,int a_iClassID)
	{
		// Must be called before Request with eREQUEST_SET_IDOL, because that request object
		// carries these arguments.
		m_ReqSetMainCharacter.SetArg(a_sIdolID,a_iClassID);
	}
}

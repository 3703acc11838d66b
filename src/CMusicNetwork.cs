/*
 * Drives the music scene's server requests. Request maps a request type to one or more reusable
 * request objects and hands each to the network manager singleton. It adds each object to the base
 * class's m_Request list and then sets m_bRequest, so later calls return at once while that flag
 * stays set. IsStartLive reads the m_bSuccess flags of those same objects afterwards.
 */
using UnityEngine;
using JsonFx.Json;

//----------------------------------------
// 通信用クラス(ミュージック用)
//----------------------------------------
public class CMusicNetwork : CSceneNetworkBase 
{
	//----------------------------------------
	// 定数、構造体
	//----------------------------------------
	public enum eREQUEST_TYPE
	{
		eREQUEST_STARTLIVE = 0,
		eREQUEST_COMEBACK,
		eREQUEST_ENDLIVE,
		eREQUEST_EXITLIVE
	}

	//----------------------------------------
	// 変数
	//----------------------------------------
	CAsGetMyCharacterRequest		m_ReqMyCharacter		= new CAsGetMyCharacterRequest();
	CGetNowPlayerStatusAllRequest 	m_ReqNowPlayerStatusAll	= new CGetNowPlayerStatusAllRequest();
	CAsGetWearListRequest 			m_ReqGetWearList		= new CAsGetWearListRequest();
	CStartLiveRquest				m_ReqStartLive			= new CStartLiveRquest();
	CEndLiveRequest					m_ReqEndLive			= new CEndLiveRequest();
	CGetOpenMusicListRequest		m_ReqOpenMusicList		= new CGetOpenMusicListRequest();
	CGetLastLiveRequest				m_ReqGetLastLive		= new CGetLastLiveRequest();
	CSetLastLiveRequest				m_ReqSetLastLive		= new CSetLastLiveRequest();

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// 基底クラスのアプデ
		base.Update( );
	}

	/// <summary>
	/// With a_bRecovery true, the result comes from the last-live fetch sent by the comeback
	/// request instead of the start-live request, so callers must pass the mode that matches what
	/// they requested.
	/// </summary>
	public bool IsStartLive(bool a_bRecovery){
		bool l_ret = m_ReqStartLive.m_bSuccess;
		if(a_bRecovery == true){
			l_ret = m_ReqGetLastLive.m_bSuccess;
		}
		return l_ret;
	}

	//----------------------------------------
	//! @brief リクエスト(リクエスト開始地点)
	//----------------------------------------
	public override void Request( int a_iType ) 
	{
		// すでにリクエストしてたら処理しない	
		if( m_bRequest == true ){ return; }
		switch( a_iType )
		{
		case ((int)eREQUEST_TYPE.eREQUEST_STARTLIVE ):
				// Starting and ending a live set the network manager's infinite-retry flag before
				// sending; the comeback and exit requests leave it as it is.
				CMonoSingleton<CNetworkManager>.Instance.m_InfiniteRetry = true;
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqStartLive );
  				m_Request.Add( m_ReqStartLive );
			break;

		// Five fetches are sent together; they are added to m_Request in a different order than
		// they are sent.
		case ((int)eREQUEST_TYPE.eREQUEST_COMEBACK ):
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqNowPlayerStatusAll );
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqGetWearList );
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqMyCharacter );
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqOpenMusicList );
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqGetLastLive );
				m_Request.Add( m_ReqGetWearList );
				m_Request.Add( m_ReqNowPlayerStatusAll );
				m_Request.Add( m_ReqMyCharacter );
				m_Request.Add( m_ReqOpenMusicList );
				m_Request.Add( m_ReqGetLastLive );
			break;

		case ((int)eREQUEST_TYPE.eREQUEST_ENDLIVE ):
				CMonoSingleton<CNetworkManager>.Instance.m_InfiniteRetry = true;
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqEndLive );
  				m_Request.Add( m_ReqEndLive );
			break;

		case ((int)eREQUEST_TYPE.eREQUEST_EXITLIVE ):
				// The live id sent is whatever log_live_id holds in the saved music data at the
				// moment of this call.
				m_ReqSetLastLive.SetArg( CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA).log_live_id);
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqSetLastLive );
  				m_Request.Add( m_ReqSetLastLive );
			break;
		}

		// Set even when a_iType matches no case, in which case nothing was queued.
		m_bRequest = true;
	}
}

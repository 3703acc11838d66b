using UnityEngine;

/// <summary>
/// Home scene network. Master fetches what the home screen shows (player, idols and their wear,
/// notices, information list, next target); Information tells the server the newest notice was read.
/// </summary>
public class CHomeNetwork : CSceneNetworkBase
{
	/// <summary>
	/// リクエストタイプ
	/// </summary>
	public enum eNotice
	{
		Master = 0,		// ホーム表示用の情報取得
		Information,	// お知らせ既読通知
	}

	// ホーム表示用
	private CGetNowPlayerStatusAllRequest	m_ReqPlayerStatusAll	= new CGetNowPlayerStatusAllRequest();
	private CAsGetMyCharacterRequest		m_ReqMyCharacter		= new CAsGetMyCharacterRequest();
	private CAsGetWearListRequest			m_ReqWearList			= new CAsGetWearListRequest();
	private CAsGetInformationListRequest	m_ReqInformationList	= new CAsGetInformationListRequest();
	private CAsGetTargetRequest				m_ReqTarget				= new CAsGetTargetRequest();
	private CAsGetNewInformationRequest		m_ReqNewInformation		= new CAsGetNewInformationRequest();

	// お知らせ
	private CCheckAnnouncementRequest		m_ReqCheckAnnouncement	= new CCheckAnnouncementRequest();

	private void Start()
	{
	}

	private void Update()
	{
		// 親クラス更新
		base.Update();
	}

	/// <summary>
	/// Calls made while a batch is pending are dropped.
	/// </summary>
	public override void Request( int a_iType )
	{
		if( m_bRequest == true )
		{
			return;
		}

		switch( (eNotice)a_iType )
		{
		case eNotice.Master:
			// キャラクター生成に選択中アイドル（プレイヤー＋マイキャラ）と衣装、表示にお知らせ・目標が要る
			Send( m_ReqPlayerStatusAll );
			Send( m_ReqMyCharacter );
			Send( m_ReqWearList );
			Send( m_ReqInformationList );
			Send( m_ReqTarget );
			Send( m_ReqNewInformation );
			break;
		case eNotice.Information:
			// 最新のお知らせIDを既読にする。遷移先は取得済みの新着情報のまま
			Send( m_ReqCheckAnnouncement );
			break;
		default:
			return;
		}

		m_bRequest = true;
	}

	private void Send( CRequestBase a_Request )
	{
		CMonoSingleton<CNetworkManager>.Instance.Request( a_Request, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH );
		m_Request.Add( a_Request );
	}
}

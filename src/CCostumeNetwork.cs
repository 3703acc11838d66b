/*
 * Sends the costume screen's server requests: scene start (wear list), favorite, wear set change,
 * main wear set and set rename. The request objects live in fields. Each Set… method writes
 * arguments into its object, and Request queues that same object with CNetworkManager and adds it
 * to the base batch. Completion, errors and retries are handled by the base Update, which callers
 * observe through isRequest and GetStatusCodes.
 */
using UnityEngine;

/*----------------------------------------------------------------------------

	装備変更にリクエストしているネットワーク群
	なるべくnetwork以外のコードではインスタンスを生成しない＆生成時にリクエストしない
	その為データ設定はRequestを呼ぶ前に行ってください

	リクエスト：シーン開始		マスターと所持装備
	リクエスト：装備変更			装備IDを変更する

-----------------------------------------------------------------------------*/
public class CCostumeNetwork : CSceneNetworkBase {
	/// <summary>
	/// Each request object is created once per component and reused for every send of its type.
	/// </summary>
	private CAsGetWearListRequest				m_ReqGetWearList		= new CAsGetWearListRequest();
	private CSetWearSetFavoriteRequest			m_ReqFavorite			= new CSetWearSetFavoriteRequest();
	private CSetWearSetRequest					m_ReqSetWearSet			= new CSetWearSetRequest();
	private CSetMainWearSetRequest				m_ReqMainWearSet		= new CSetMainWearSetRequest();
	private CChangeWearSetNameRequest			m_ReqChangeWearSetName	= new CChangeWearSetNameRequest();

	/*----------------------------------------------------------------------------

		リクエスト

	-----------------------------------------------------------------------------*/
	//リクエストタイプ
	public enum eREQUEST_TYPE {
		eREQUEST_SCENESTART = 0,
		eREQUEST_FAVORITE,
		eREQUEST_SET_WEAR_SET,
		eREQUEST_SET_MAIN_WEAR_NUM,
		eREQUEST_CHANGE_SET_NAME,
	};

	//*****************************************
	// Public  : Unity関数
	// Private : None
	// Param   : None
	//*****************************************
	private void Start() {
	}

	//*****************************************
	// Public  : Unity関数
	// Private : None
	// Param   : None
	//*****************************************
	private void Update() {
		// Unity calls this Update, which forwards to the base polling logic.
		base.Update();
	}

	//*****************************************
	// Public  : リクエスト
	// Private : None
	// Param   : a_iType : リクエストタイプ
	//*****************************************
	public override void Request( int a_iType ) {
		//通信中ならスルー
		if( m_bRequest ) {
			// While a batch is running, calls are dropped, not queued; callers must wait for
			// isRequest to return false before sending again.
			return;
		}

		//リクエスト
		switch( ( eREQUEST_TYPE )a_iType ) {
		// A type outside the enum matches no case but still sets m_bRequest; the base Update then
		// finds m_Request empty and clears the flag on the next frame.
		case eREQUEST_TYPE.eREQUEST_SCENESTART :
			//リクエストキューイング
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqGetWearList, 2 );
			m_Request.Add( m_ReqGetWearList );
			break;

		case eREQUEST_TYPE.eREQUEST_FAVORITE :
			//リクエストキューイング
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqFavorite, 2 );
			m_Request.Add( m_ReqFavorite );
			break;

		case eREQUEST_TYPE.eREQUEST_SET_WEAR_SET :
			//リクエストキューイング
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqSetWearSet, 2 );
			m_Request.Add( m_ReqSetWearSet );
			break;

		case eREQUEST_TYPE.eREQUEST_SET_MAIN_WEAR_NUM :
			//リクエストキューイング
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqMainWearSet, 2 );
			m_Request.Add( m_ReqMainWearSet );
			break;

		case eREQUEST_TYPE.eREQUEST_CHANGE_SET_NAME :
			//リクエストキューイング
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqChangeWearSetName, 2 );
			m_Request.Add( m_ReqChangeWearSetName );
			break;
		}

		//予約orリトライ中
		m_bRequest	= true;
	}

	/*----------------------------------------------------------------------------

		セット

	-----------------------------------------------------------------------------*/
	//お気に入り設定
	public void SetFavoriteArg( string a_usr_character_id, int a_wear_set_num, int a_favorite_state ) {
		m_ReqFavorite.SetArg( a_usr_character_id, a_wear_set_num, a_favorite_state );
	}

	//装備変更
	public void SetWearSetArg( int a_wear_set_num, string a_usr_wear_id, int a_wear_set_detail_num ) {
		m_ReqSetWearSet.SetArg( a_wear_set_num, a_usr_wear_id, a_wear_set_detail_num );
	}

	//装備セット変更
	public void SetMainWearSet( string a_usr_character_id, int a_wear_set_num ) {
		m_ReqMainWearSet.SetArg( a_usr_character_id, a_wear_set_num );
	}

	//セット名前変更
	public void SetChangeWearSetNameArg( string a_usr_character_id, int a_wear_set_num, string a_name ) {
		m_ReqChangeWearSetName.SetArg( a_usr_character_id, a_wear_set_num, a_name );
	}
}

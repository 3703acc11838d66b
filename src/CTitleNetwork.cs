using UnityEngine;

/// <summary>
/// Network of the Title and AfterTitle scenes. REQUEST_TYPE is the title's own steps (server status,
/// login, new player, recovery, data take-over); eCOMMAND is what the after-title sends before the
/// next scene. Both share the int space of the base Request.
/// </summary>
public class CTitleNetwork : CSceneNetworkBase
{
	/// <summary>
	/// タイトルのリクエストタイプ
	/// </summary>
	public enum REQUEST_TYPE
	{
		SERVER_STATUS_CHECK = 0,	// サーバーステータス確認
		LOGIN,						// ログイン
		CHECK_NAME,					// 名前を決めて新規プレイヤー作成
		RECOVERY_RESOURCE,			// リカバリーフラグ解除
		TAKE_OVER,					// データ引継ぎ
		PASS_REMOVE,				// 引継ぎパスワード削除
		MAX,
	}

	/// <summary>
	/// タイトル後のコマンド（REQUEST_TYPEの続きの番号）
	/// </summary>
	public enum eCOMMAND
	{
		eTUTORIAL_FIRST = (int)REQUEST_TYPE.MAX,	// 初回通信（キャラクター所持確認）
		eLIVE_END,							// 中断ライブの完了
		eRESIDENT_PARAM,					// 常駐パラメータ取得
		eHOME_PARAM_GET_ONLY,				// ホームへ行く前の情報取得のみ（プロローグ）
		eMAX,
	}

	// タイトル
	private CServerStatusRequest				m_ReqServerStatus		= new CServerStatusRequest();
	private CExistingUserLoginRequest			m_ReqLogin				= new CExistingUserLoginRequest();
	private CCreateNewPlayerIDRequest			m_ReqNewPlayerID		= new CCreateNewPlayerIDRequest();
	private CResetRecoveryFlagRequest			m_ReqResetRecovery		= new CResetRecoveryFlagRequest();
	private CAsTransitionPasswordRequest		m_ReqTakeOver			= new CAsTransitionPasswordRequest();
	private CRemoveTransitionPasswordRequest	m_ReqPassRemove			= new CRemoveTransitionPasswordRequest();

	// タイトル後
	private CGetCharacterExistenceFlagRequest	m_ReqCharaExistence		= new CGetCharacterExistenceFlagRequest();
	private CSetLastLiveRequest					m_ReqSetLastLive		= new CSetLastLiveRequest();
	private CGetNowPlayerStatusAllRequest		m_ReqPlayerStatusAll	= new CGetNowPlayerStatusAllRequest();
	private CAsGetMyCharacterRequest			m_ReqMyCharacter		= new CAsGetMyCharacterRequest();
	private CAsGetWearListRequest				m_ReqWearList			= new CAsGetWearListRequest();
	private CGetPrologueRequest					m_ReqPrologue			= new CGetPrologueRequest();

	// 引継ぎ
	private string	m_sTakeOverID		= string.Empty;		// 引継ぎ元のID
	private string	m_sBackupPlayerID	= string.Empty;		// 引継ぎ前のID（失敗時に戻す）
	private bool	m_bTakeOver			= false;			// 引継ぎ通信中

	private void Start()
	{
	}

	private void Update()
	{
		// 親クラス更新
		base.Update();

		// 引継ぎが終わって失敗していたら元のIDに戻す（保存データは成功時しか書かれない）
		if( m_bTakeOver && !m_bRequest )
		{
			m_bTakeOver = false;
			if( m_ReqTakeOver.GetStatusCode() != CHTTPRequest.HTTPRESPONSE_STATUS_CODES.SUCCEED )
			{
				CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID = m_sBackupPlayerID;
			}
		}
	}

	public void Request( REQUEST_TYPE a_Type )
	{
		Request( (int)a_Type );
	}

	public void Request( eCOMMAND a_Command )
	{
		Request( (int)a_Command );
	}

	/// <summary>
	/// Calls made while a batch is pending are dropped. Codes the title handles itself are put on
	/// the exclusion list so the error manager leaves them alone.
	/// </summary>
	public override void Request( int a_iType )
	{
		if( m_bRequest == true )
		{
			return;
		}

		ClearExclusionList();

		switch( a_iType )
		{
		case (int)REQUEST_TYPE.SERVER_STATUS_CHECK:
			// メンテナンスとアプリ更新はタイトルが表示する
			AddExclusionList( CHTTPRequest.HTTPRESPONSE_STATUS_CODES.MAINTENANCE_START );
			AddExclusionList( CHTTPRequest.HTTPRESPONSE_STATUS_CODES.APP_UPDATE );
			Send( m_ReqServerStatus );
			break;
		case (int)REQUEST_TYPE.LOGIN:
			// リソースが古い時はタイトルがResVersion 0で再ログインする
			AddExclusionList( StatusCodes.kStatusResourceDLNeed );
			Send( m_ReqLogin );
			break;
		case (int)REQUEST_TYPE.CHECK_NAME:
			Send( m_ReqNewPlayerID );
			break;
		case (int)REQUEST_TYPE.RECOVERY_RESOURCE:
			Send( m_ReqResetRecovery );
			break;
		case (int)REQUEST_TYPE.TAKE_OVER:
			// サーバーはセッションのプレイヤーIDで引継ぎ元を探す
			CLoginParam LoginParam = CMonoSingleton<CParamManager>.Instance.m_LoginParam;
			m_sBackupPlayerID = LoginParam.PlayerID;
			LoginParam.PlayerID = m_sTakeOverID;
			m_bTakeOver = true;
			Send( m_ReqTakeOver );
			break;
		case (int)REQUEST_TYPE.PASS_REMOVE:
			Send( m_ReqPassRemove );
			break;

		case (int)eCOMMAND.eTUTORIAL_FIRST:
			// キャラクターを持っていれば初回扱いを終える（ManageMentFlag）
			Send( m_ReqCharaExistence );
			break;
		case (int)eCOMMAND.eLIVE_END:
			Send( m_ReqSetLastLive );
			break;
		case (int)eCOMMAND.eRESIDENT_PARAM:
			// どのシーンでも出るステータス表示が読むプレイヤーとアイドル（衣装込み）
			Send( m_ReqPlayerStatusAll );
			Send( m_ReqMyCharacter );
			Send( m_ReqWearList );
			break;
		case (int)eCOMMAND.eHOME_PARAM_GET_ONLY:
			// ホームの前に流すプロローグ
			Send( m_ReqPrologue );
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

	/// <summary>
	/// 新規プレイヤーの名前
	/// </summary>
	public void SetNewPlayerIDArg( string a_sName )
	{
		m_ReqNewPlayerID.SetArg( a_sName );
	}

	/// <summary>
	/// 引継ぎIDとパスワード
	/// </summary>
	public void SetTakeOverArg( string a_sID, string a_sPass )
	{
		m_sTakeOverID = a_sID;
		m_ReqTakeOver.SetArg( a_sPass );
	}

	/// <summary>
	/// 完了させる中断ライブのID
	/// </summary>
	public void SetSetLastLiveArg( string a_sLogLiveID )
	{
		m_ReqSetLastLive.SetArg( a_sLogLiveID );
	}

	/// <summary>
	/// The code of the last server status check, excluded codes included (0 before any answer).
	/// </summary>
	public int GetServerStatusCodes()
	{
		return m_ReqServerStatus.StatusCode;
	}
}

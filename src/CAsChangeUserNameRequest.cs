/*
 * Sends the name given to SetUserName to the account service and, on an accepted reply, writes
 * that name into the cached player status. The reply is checked only for type and code, so the
 * local name comes from m_UserName and not from the response. Failures show an OK dialog whose
 * callback may queue this object again.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// 名前を変える
/// </summary>
public class CAsChangeUserNameRequest : CRequestBase
{
	private string		m_UserName;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsChangeUserNameRequest()
	{
	}

	/// <summary>
	/// リクエスト情報取得
	/// </summary>
	/// <returns>リクエスト情報</returns>
	public override AMFRequest GetRequest()
	{
		object[] parameter = new object[]
		{
			//	セッションID
			GetSession(),
			m_UserName
		};

		return new AMFRequest(
			"AccountService.changeUserName",
			parameter,
			string.Empty
		);
	}


	public void SetUserName( string a_UserName )
	{
		m_UserName = a_UserName;
	}

	/// <param name="a_result">戻り値</param>
	/// <param name="a_sTransactionId">トランザクションID</param>
	/// <summary>
	/// 通信成功時
	/// </summary>
	public override void Success(
		CAsResult	a_result,
		string		a_sTransactionId
	)
	{
		CAsChangeUserName kAsData = a_result.value as CAsChangeUserName;

		// A reply of any other type returns here before the code check, so the cached name stays
		// as it was.
		if (kAsData == null)
		{	//	データがないよ？
			return;
		}


		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		// The status is fetched, its name is replaced with the value that was sent, and the result
		// is stored back through SetPlayerParam.
		CAsGetNowPlayerStatusAll setData = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		setData.name = m_UserName;

		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam( setData );
	}

	/// <param name="a_iID">イベントID / エラーコード</param>
	/// <param name="a_sTransaction">MAID defined at starting</param>
	/// <summary>
	/// すべての処理が終了時
	/// </summary>
	public override void EndCallBack(
		int		a_iID,
		string	a_sTransaction
	)
	{
		// 成功?
		if( a_iID == (int)WebAPI.Result.SUCCESS )
		{
			CMonoSingleton<CNetworkDebug>.Instance.Log( "成功" );
		}
		// 失敗
		else
		{
			// エラーメッセージを表示
			CMonoSingleton<CNetworkDebug>.Instance.ShowDialog( 
				GetErrorMessage(),
				CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
				( int index, object arg ) =>
				{
					// エラージャンプ
					CNetworkError.ErrorJump kJump = CNetworkError.getMenuKindByStatusCode( a_iID );
					switch (kJump)
					{
					case CNetworkError.ErrorJump.kTitle:	// タイトルへ
						break;
					case CNetworkError.ErrorJump.kAppStore:	// アプリストアへ
						break;
					default:	// リトライ
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

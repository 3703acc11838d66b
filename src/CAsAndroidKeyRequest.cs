using UnityEngine;
using Ucss;

/// <summary>
/// キー取得通信
/// </summary>
public class CAsAndroidKeyRequest : CRequestBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsAndroidKeyRequest()
	{
	}

	/// <summary>
	/// リクエスト情報取得
	/// </summary>
	/// <returns>リクエスト情報</returns>
	public override AMFRequest GetRequest()
	{
		// The session ID is the only argument, so the server identifies the player from the
		// session alone.
		object[] parameter = new object[]
		{
			//	セッションID
			GetSession()
		};

		return new AMFRequest(
			"ShopService.getAndroidKey",
			parameter,
			string.Empty
		);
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
		// A value of any other type becomes null here and the handler returns without storing
		// anything.
		CAsAndroidKey kAsData = a_result.value as CAsAndroidKey;

		if (kAsData == null)
		{	//	データがないよ？
			return;
		}


		// 10000 is compared directly instead of using WebAPI.Result.SUCCESS; any other code leaves
		// the stored key untouched.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//取得したデータを保持する
		CMonoSingleton<CParamManager>.Instance.m_ShopParam.SetPublicKey(kAsData.rsa_key);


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
					// The title and app store cases close the dialog and do nothing more here;
					// only other jump kinds resend this same request.
					case CNetworkError.ErrorJump.kTitle:	// タイトルへ
						break;
					case CNetworkError.ErrorJump.kAppStore:	// アプリストアへ
						break;
					default:	// リトライ
						// The retry reuses this instance, so the request is rebuilt from the same
						// fields and session.
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

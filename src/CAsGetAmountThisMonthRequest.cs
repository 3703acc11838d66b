using UnityEngine;
using Ucss;

/// <summary>
/// 今月の課金額取得
/// </summary>
public class CAsGetAmountThisMonthRequest : CRequestBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsGetAmountThisMonthRequest()
	{
	}

	/// <summary>
	/// リクエスト情報取得
	/// </summary>
	/// <returns>リクエスト情報</returns>
	public override AMFRequest GetRequest()
	{
		// The session ID is the only argument, so the amount is for the current player only.
		object[] parameter = new object[]
		{
			//	セッションID
			GetSession()
		};

		return new AMFRequest(
			"ShopService.getAmountThisMonth",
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
		// A reply of any other type yields null, and nothing is stored.
		CAsGetAmountThisMonth kAsData = a_result.value as CAsGetAmountThisMonth;

		if (kAsData == null)
		{	//	データがないよ？
			return;
		}


		// If the code is not 10000, the amount stored earlier stays as it was.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//	データ保持
		CMonoSingleton<CParamManager>.Instance.m_ShopParam.SetAmoutThisMonthData( kAsData );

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
						// A retry repeats the query unchanged.
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

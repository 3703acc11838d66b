using UnityEngine;
using Ucss;

/// <summary>
/// アイテム購入通信
/// </summary>
public class CAsBuyItemRequest : CRequestBase
{
	private string			m_MstItemStoreID;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsBuyItemRequest()
	{
	}

	/// <summary>
	/// リクエスト情報取得
	/// </summary>
	/// <returns>リクエスト情報</returns>
	public override AMFRequest GetRequest()
	{
		// The argument order is session first, then the store ID; the server reads them by
		// position.
		object[] parameter = new object[]
		{
			//	セッションID
			GetSession(),
			m_MstItemStoreID
		};

		return new AMFRequest(
			"ShopService.buyItem",
			parameter,
			string.Empty
		);
	}

	/// <summary>
	/// Call this before the request is sent; if it is never called, a null ID goes to the server.
	/// </summary>
	public void SetMstItemStoreID( string a_MstID )
	{
		m_MstItemStoreID = a_MstID;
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
		CAsBuyItem kAsData = a_result.value as CAsBuyItem;

		if (kAsData == null)
		{	//	データがないよ？
			return;
		}


		// The null check runs before the code check, so a failed call with no data also stores
		// nothing.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//	データ保持
		CMonoSingleton<CParamManager>.Instance.m_ShopParam.SetBuyItemData(kAsData);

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
					// A retry resends the same store ID, so the purchase request reaches the
					// server again.
					default:	// リトライ
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

/*
 * Sends a receipt and signature to the Android stone purchase call and, when the reply holds data
 * under code 10000, stores it in the shared shop parameters. Set both strings before the request
 * is built, because GetRequest reads the fields at that moment. EndCallBack logs on success;
 * otherwise it shows an OK dialog whose callback may queue this object again as a retry.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// ストーンを買う通信
/// </summary>
public class CAsBuyStoneRequest : CRequestBase
{
	/// <summary>
	/// Both fields stay null until their setters run, and GetRequest puts whatever they hold into
	/// the parameter array, null included.
	/// </summary>
	private string			m_BuyStoneReceipt;
	private string			m_BuyStoneSignature;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsBuyStoneRequest()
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
			m_BuyStoneReceipt,
			m_BuyStoneSignature
		};

		return new AMFRequest(
			"ShopService.buyStoneAndroid",
			parameter,
			string.Empty
		);
	}

	public void SetBuyStoneReceipt( string a_Receipt )
	{
		m_BuyStoneReceipt = a_Receipt;
	}

	public void SetBuyStoneSignature( string a_Signature )
	{
		m_BuyStoneSignature = a_Signature;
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
		CAsBuyStone kAsData = a_result.value as CAsBuyStone;

		if (kAsData == null)
		{	//	データがないよ？
			return;
		}


		// The reply is dropped unless its code is exactly 10000, even when data is present.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//	データ保持
		CMonoSingleton<CParamManager>.Instance.m_ShopParam.SetBuyStoneData(kAsData);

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
					// Only the default branch acts: a title or app-store jump queues nothing,
					// while any other status sends this same request again with the retry id.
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

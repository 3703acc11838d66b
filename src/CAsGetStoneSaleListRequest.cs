/*
 * Fetches the stone sale list and replaces the shop's stored list with it, logging each entry's
 * store id, product, resource and sprite name. The code is checked before the value, so a reply
 * under any other code keeps the old list. A null value under code 10000 leaves the list empty.
 * Failures open an OK dialog that may queue this object again.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// ストーン販売リスト取得
/// </summary>
public class CAsGetStoneSaleListRequest : CRequestBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsGetStoneSaleListRequest()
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
			GetSession()
		};

		return new AMFRequest(
			"ShopService.getStoneSaleList",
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
		object[] kAsData = a_result.value as object[];

		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//	データ初期化
		CMonoSingleton<CParamManager>.Instance.m_ShopParam.ResetStoneSaleListData();
		// A missing array means an empty sale list, because the reset above has already run.
		if( kAsData != null)
		{
			foreach (CAsGetStoneSaleList kStoneSaleListData in kAsData)
			{	//	データ分回す

				//	データ保持
				CMonoSingleton<CParamManager>.Instance.m_ShopParam.AddStoneSaleListData( kStoneSaleListData );

				// The log line is written after the entry is stored, so each line shows an entry
				// already in the shop list.
				Debug.Log( "ID:" + kStoneSaleListData.mst_stone_store_id + 
						" Product:" + kStoneSaleListData.product_id + 
						" Res:" + kStoneSaleListData.resource_id + 
						" Icon:" + kStoneSaleListData.sprite_name);
			}
		}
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
					// Only the default case sends again, using the retry id; title and app-store
					// results end the callback with no further action.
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

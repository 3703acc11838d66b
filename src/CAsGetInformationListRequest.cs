using UnityEngine;
using Ucss;

/// <summary>
/// お知らせ一覧取得通信
/// </summary>
public class CAsGetInformationListRequest : CRequestBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsGetInformationListRequest()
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
			"InformationService.getInformationList",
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
		// A null or non-array reply returns and keeps the old notices.
		object[] kAsData = a_result.value as object[];

		if (kAsData == null)
		{	//	AsデータがNULLだよ？
			return;
		}

		// On failure the old notices are kept, because the clear comes after this check.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//	データ初期化
		CMonoSingleton<CParamManager>.Instance.m_NoticeParam.InformationParamClear();

		// Every element must be a CAsGetInformationList, or the cast throws.
		foreach (CAsGetInformationList kInformationList in kAsData)
		{	//	データ分回す

			//	データ保持
			CMonoSingleton<CParamManager>.Instance.m_NoticeParam.AddInformationParam( kInformationList );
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
					switch (kJump)
					{
					case CNetworkError.ErrorJump.kTitle:	// タイトルへ
						break;
					case CNetworkError.ErrorJump.kAppStore:	// アプリストアへ
						break;
					default:	// リトライ
						// A retry fetches the notices again.
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

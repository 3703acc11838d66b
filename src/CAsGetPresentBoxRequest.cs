using UnityEngine;
using Ucss;

/// <summary>
/// プレゼントボックスの中身を見に行く通信
/// </summary>
public class CAsGetPresentBoxRequest : CRequestBase
{
	/// <summary>
	/// This flag is sent unchanged; it defaults to 0 until SetArg is called.
	/// </summary>
	private int		m_iAllFlag;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsGetPresentBoxRequest()
	{
	}

	/// <summary>
	/// リクエスト情報取得
	/// </summary>
	/// <returns>リクエスト情報</returns>
	public override AMFRequest GetRequest()
	{
		// The server reads the session first and the flag second.
		object[] parameter = new object[]
		{
			//	セッションID
			GetSession(),
            //  全データフラグ
            m_iAllFlag
		};
        // This logs the array object, not the values inside it.
        Debug.Log(parameter);
		return new AMFRequest(
			"PresentboxService.getPresentBox",
			parameter,
			string.Empty
		);
	}

	/// <summary>
	/// 引数設定
	/// </summary>
	public void SetArg( int a_iAllFlag )
	{
		m_iAllFlag = a_iAllFlag;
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



		// Unlike the check request, only 10000 is accepted here.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		// Presents are cleared before the null check, so a success with no array empties the box.
		CMonoSingleton<CParamManager>.Instance.m_PresentParam.PresentDataAllClear();

		if( kAsData != null )
		{
			// Every element must be a CAsGetPresentBox, or the cast throws.
			foreach (CAsGetPresentBox kPresentData in kAsData)
			{	//	データ分回す
				//	プレゼントデータ保持
				CMonoSingleton<CParamManager>.Instance.m_PresentParam.AddPresentData(kPresentData);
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
					switch (kJump)
					{
					case CNetworkError.ErrorJump.kTitle:	// タイトルへ
						break;
					case CNetworkError.ErrorJump.kAppStore:	// アプリストアへ
						break;
					default:	// リトライ
						// A retry sends the same flag again.
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

/*
 * Sends a list of present ids to the present box check call and rebuilds the local present list
 * from the reply. It also adds any wear data to the costume parameters and updates the player
 * data. Besides success, several present-box result codes are accepted, so local state refreshes
 * under any of the listed codes. SetArg must supply the ids before the request is built.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// プレゼントボックスの中身を見る通信
/// </summary>
public class CAsCheckPresentBoxRequest : CRequestBase
{
	private string[]		m_sCheckIDs;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsCheckPresentBoxRequest()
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
			m_sCheckIDs
		};

		return new AMFRequest(
			"PresentboxService.checkPresentBox",
			parameter,
			string.Empty
		);
	}

	/// <summary>
	/// 引数設定
	/// </summary>
	public void SetArg( string[] a_sCheckIDs )
	{
		m_sCheckIDs = a_sCheckIDs;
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
		CAsCheckPresentBox kAsData = a_result.value as CAsCheckPresentBox;


		if (kAsData == null)
		{	//	データがないよ？
			return;
		}

		// Five codes get through, success and four present-box codes; any other code leaves all
		// local state as it was.
		if( a_result.code != (int)WebAPI.Result.SUCCESS && 
			a_result.code != (int)WebAPI.Result.PRESENTBOX_CLOSED &&
			a_result.code != (int)WebAPI.Result.PRESENTBOX_EXCESS_PRESENT &&
			a_result.code != (int)WebAPI.Result.PRESENTBOX_CANNOT_ACCEPT_LONGTERM &&
			a_result.code != (int)WebAPI.Result.PRESENTBOX_POSSESSION_EXCESS )
		{	// 処理が失敗していたらここで処理を終了
			return;
		}

		// The clear runs before the null check on presentbox, so a reply with no present list
		// leaves the local list empty rather than stale.
		CMonoSingleton<CParamManager>.Instance.m_PresentParam.PresentDataAllClear();

		if( kAsData.presentbox != null )
		{
			foreach (CAsGetPresentBox a_oGetPresentBox in kAsData.presentbox)
			{
				CMonoSingleton<CParamManager>.Instance.m_PresentParam.AddPresentData( a_oGetPresentBox );
			}
		}

		if( kAsData.wear_data != null )
		{
			foreach (CAsWear a_oWear in kAsData.wear_data)
			{   // キャストの衣装情報をローカルで持つ
				// No clear comes before this loop, unlike the present list, so what happens to
				// entries already held is left to AddCostumeParam.
				CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCostumeParam( a_oWear );
			}
		}

		// Runs on every accepted reply, including ones whose lists were null.
		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPresentBoxPlayer( kAsData.player_data );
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

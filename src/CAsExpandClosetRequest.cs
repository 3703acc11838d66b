/*
 * Asks the character service to expand the closet of the character set through SetCharacterID. On
 * a code 10000 reply it records the result in the idol parameters under that same id. The id is
 * sent with the request and read again in Success, so changing it before the reply arrives files
 * the data under the new id. Errors show an OK dialog that can queue this object again.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// キャストウォーロッブを拡張する
/// </summary>
public class CAsExpandClosetRequest : CRequestBase
{
	private string		m_CharacterID;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsExpandClosetRequest()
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
			m_CharacterID
		};

		return new AMFRequest(
			"CharacterService.expandCloset",
			parameter,
			string.Empty
		);
	}

	public void SetCharacterID( string a_CharaID )
	{
		m_CharacterID = a_CharaID;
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
		CAsExpandCloset kAsData = a_result.value as CAsExpandCloset;

		if (kAsData == null)
		{	//	データがないよ？
			return;
		}


		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		// The key is m_CharacterID, not a field of the reply, so the stored data is tied to the id
		// this object holds.
		CMonoSingleton<CParamManager>.Instance.m_IdolParam.SetExpandClosetData( m_CharacterID , kAsData );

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
					// A title or app-store jump does nothing more here; any other status sends
					// again with the retry id.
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

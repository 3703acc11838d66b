/*
 * Fetches the player's characters and replaces the local idol list with them. It then resets each
 * character's stamina tracker from the reply's maximum, current value and seconds until the next
 * heal. Unlike the similar list requests, a null or non-array value is logged as an error before
 * returning. Failures show an OK dialog whose callback may queue this object again.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// マイキャラのステータス取得通信
/// </summary>
public class CAsGetMyCharacterRequest : CRequestBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CAsGetMyCharacterRequest()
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
			"CharacterService.getMyCharacter",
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

		if (kAsData == null)
		{	//	AsデータがNULLだよ？
			Debug.LogError( "CAsGetMyCharacterRequest:value is null!" );
			return;
		}

		// This check comes after the null test, so a reply with an array but a code other than
		// 10000 leaves the idol list and stamina data untouched.
		if(a_result.code != 10000)
		{  // 処理が失敗していたらここで処理を終了
			return;
		}

		//	データ初期化
		CMonoSingleton<CParamManager>.Instance.m_IdolParam.IdolParamClear();

		// foreach casts each element to CAsGetMyCharacter, so an element of another type throws
		// partway, after the clear and any earlier additions.
		foreach (CAsGetMyCharacter kMyCharacterData in kAsData)
		{	//	データ分回す

			//	データ保持(マイキャラがなければ続行不可)
			CMonoSingleton<CParamManager>.Instance.m_IdolParam.AddIdolParam( kMyCharacterData );

			//	スタミナ情報を入れ直す
			CMonoSingleton<CGenkiCount>.Instance.DeleteStaminaData( kMyCharacterData.mst_character_id );				//何故かデータが入る場合がある
			// The delete just above makes this a replace: stamina data already held for the id is
			// removed before the reply's values are set.
			CMonoSingleton<CGenkiCount>.Instance.SetStaminaData( 
				kMyCharacterData.mst_character_id , 
				kMyCharacterData.max_stamina ,
				kMyCharacterData.stamina ,
				kMyCharacterData.next_heal_seconds );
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
						CMonoSingleton<CNetworkManager>.Instance.Request( this, (int)WebAPI.Id.ASYNC_RETRY );
						break;
					}
				},
				null );
		}
	}

}

/*
 * Asks WearService.getWearSetFavoriteAll for the favourite wear sets, sending just the session. On
 * a 10000 result it stores the whole response object through SetWearSetFavoriteAll on the costume
 * parameters. Failures use the same dialog path as the other requests: once the OK dialog closes,
 * this object is passed back to CNetworkManager.Request unless the status maps to kTitle or
 * kAppStore.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

/// <summary>
/// Wearセットお気に入り一覧取得リクエスト
/// </summary>
public class CAsGetWearSetFavoriteAllRequest : CRequestBase
{
	public CAsGetWearSetFavoriteAllRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession() };
		return new AMFRequest("WearService.getWearSetFavoriteAll", sendValues);
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		// The cast is checked before the result code, so a value of another type is dropped even
		// when the code is 10000.
		CAsGetWearSetFavoriteAll getWearSetFavorite = a_result.value as CAsGetWearSetFavoriteAll;
		if (getWearSetFavorite == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		//格納
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.SetWearSetFavoriteAll(getWearSetFavorite);
	}

	/// <summary>
	/// リクエスト終了時の処理
	/// エラー処理などに
	/// </summary>
	/// <param name="a_iID"></param>
	/// <param name="a_sTransaction"></param>
	override public void EndCallBack(int a_iID, string a_sTransaction)
	{
		if (a_iID == 10000)
		{
			CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
		}
		else
		{
			CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
				(index, arg) =>
				{
					// kTitle and kAppStore take no action here; any other jump kind passes this
					// object back to CNetworkManager.Request.
					CNetworkError.ErrorJump errorJump = CNetworkError.getMenuKindByStatusCode(a_iID);
					switch (errorJump) {
					case CNetworkError.ErrorJump.kTitle:
						break;
					case CNetworkError.ErrorJump.kAppStore:
						break;
					default:
						CMonoSingleton<CNetworkManager>.Instance.Request(this);
						break;
					}
				});
		}
	}
}

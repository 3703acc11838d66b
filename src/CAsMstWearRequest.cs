/*
 * Fetches the wear catalog from WearService.getWearCatalog and rebuilds the catalog held in the
 * costume parameters from the returned entries. The clear happens only after the value is
 * confirmed to be an array and the code is 10000. A failed or malformed reply therefore leaves the
 * previous catalog in place, unlike the login bonus request, which resets first.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsMstWearRequest : CRequestBase
{
	public CAsMstWearRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession() };
		return new AMFRequest("WearService.getWearCatalog", sendValues);
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		object[] wearCatalog = a_result.value as object[];
		if (wearCatalog == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }
  
		// Clearing before the loop drops earlier entries, so the catalog is rebuilt from this
		// response alone.
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.CotumeCatalogParamClear();

		//格納
		foreach (CAsMstWear mstWear in wearCatalog)
		{
			CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCotumeCatalogParam(mstWear);
		}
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

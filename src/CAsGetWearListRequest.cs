/*
 * Fetches the player's wears through WearService.getWearList, sending only the session, and on a
 * 10000 result passes the returned wear list and wear set list to SetCostumeParam on the costume
 * parameters. EndCallBack logs the 10000 case. Otherwise it shows an OK dialog whose handler
 * passes this same object back to CNetworkManager.Request, unless the status maps to kTitle or
 * kAppStore.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsGetWearListRequest : CRequestBase
{
	public CAsGetWearListRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession() };
		return new AMFRequest("WearService.getWearList", sendValues);
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsGetWearList getWearList = a_result.value as CAsGetWearList;
		// A value of any other type, or null, returns here before the code check, so nothing is
		// stored.
		if (getWearList == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }
  
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.SetCostumeParam(getWearList.wear_list, getWearList.wear_set_list);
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
					// The jump kind is looked up only when the player closes the dialog. kTitle
					// and kAppStore do nothing in this handler, and every other kind sends this
					// same request object back to CNetworkManager.Request.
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

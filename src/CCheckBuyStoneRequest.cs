/*
 * Sends ShopService.checkBuyStone with the session and the stone store master ID given to
 * SetMstStoneStoreID. Success is empty, so the reply changes no local state; only EndCallBack
 * reacts, logging a 10000 status or showing an OK dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CCheckBuyStoneRequest : CRequestBase
{
	string		m_MstStoneStoreID;

	public CCheckBuyStoneRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession(), m_MstStoneStoreID };
		return new AMFRequest("ShopService.checkBuyStone", sendValues);
	}

	public void SetMstStoneStoreID(string a_MstID)
	{
		m_MstStoneStoreID = a_MstID;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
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
					// After the dialog closes, kTitle and kAppStore take no action here. Any other
					// jump kind passes this same object back to CNetworkManager.Request, with
					// m_MstStoneStoreID unchanged.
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

/*
 * Sells the wears whose user IDs were passed to SetArg through WearService.sellWear, then applies
 * the reply locally. The player's coin count is overwritten with the server's value, and every
 * wear and wear set in the reply is added to the costume parameters. SetArg stores the array
 * reference without copying it, so whatever the array holds when GetRequest runs is what gets
 * sent.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsSellWearRequest : CRequestBase
{
	private string[] usr_wear_id;

	public CAsSellWearRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession(), usr_wear_id};
		return new AMFRequest("WearService.sellWear", sendValues);
	}

	public void SetArg(string[] a_usr_wear_id)
	{
		usr_wear_id = a_usr_wear_id;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsSellWear sellAmf = a_result.value as CAsSellWear;
		if (sellAmf == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		//所持石数を更新
		CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		// The server's coin_num replaces the local value outright rather than being added to it,
		// and SetPlayerParam then stores the updated object.
		playerParam.coin_num = sellAmf.coin_num;
		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam(playerParam);

		//着せかえWear更新
		foreach(CAsWear p in sellAmf.wear_list)
		{
			CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCostumeParam(p);
		}

		//着せかえWearセット更新
		if (sellAmf.wear_set_list != null)
		{
			foreach(CAsWearSet p in sellAmf.wear_set_list)
			{
				CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCostumeSetParam(p);
			}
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

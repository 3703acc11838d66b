/*
 * Calls AccountService.checkLoginBonus with the session and rebuilds the login bonus list in the
 * login parameters from the returned array. The stored list is reset at the start of every Success
 * call, before any check. So a null value or a non-10000 code leaves it empty rather than holding
 * earlier entries.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsLoginBonusDataRequest : CRequestBase
{
	public CAsLoginBonusDataRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession()};
		return new AMFRequest("AccountService.checkLoginBonus", sendValues);
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		// An array is expected; if the value is not an object[], the cast gives null and the
		// method returns after the reset.
		object[] login_bonus_data = a_result.value as object[];

		//リセット
		CMonoSingleton<CParamManager>.Instance.m_LoginParam.ResetLoginBonusData();

		if (login_bonus_data == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		if (login_bonus_data!= null)
		{
			// 格納
			foreach (CAsLoginBonusData info in login_bonus_data)
			{
				CMonoSingleton<CParamManager>.Instance.m_LoginParam.AddLoginBonusData(info);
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

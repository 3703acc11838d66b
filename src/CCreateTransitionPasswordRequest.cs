/*
 * Asks AccountService.createTransitionPassword to issue a transition password for the current
 * session. On a 10000 reply it hands the whole response to SetTransitionPassword in the login
 * parameters. Nothing is written to save data here, unlike CAsTransitionPasswordRequest.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

/// <summary>
/// パスワード登録リクエスト
/// </summary>
public class CCreateTransitionPasswordRequest : CRequestBase
{
	public CCreateTransitionPasswordRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession() };
		return new AMFRequest("AccountService.createTransitionPassword", sendValues);
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsCreateTransitionPassword create_Password = a_result.value as CAsCreateTransitionPassword;
		// A reply of another type, or a null value, returns before the code check and leaves the
		// stored password unchanged.
		if (create_Password == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }
		//シリアルコード格納
		CMonoSingleton<CParamManager>.Instance.m_LoginParam.SetTransitionPassword(create_Password);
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
					// kTitle and kAppStore do nothing once the dialog closes. Other kinds pass
					// this object back to CNetworkManager.Request, so the password is asked for
					// again.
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

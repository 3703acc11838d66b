/*
 * Sends AccountService.transitionPassword with the session, the password given to SetArg and a
 * fixed 0. On a 10000 result it rewrites the saved user data with the current login player ID and
 * the password the server returns. It also updates the password in the login parameters and passes
 * the player ID to CBugTrace and CPartyTrack. The user data is loaded and saved once before it is
 * read, then saved again after the changes.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

/// <summary>
/// パスワード登録リクエスト
/// </summary>
public class CAsTransitionPasswordRequest : CRequestBase
{
	private string m_transition_password = null;

	public CAsTransitionPasswordRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		// The trailing 0 is a fixed third argument; SetArg cannot change it.
		object[] sendValues = new object[] { GetSession(),m_transition_password,0 };
		
		return new AMFRequest("AccountService.transitionPassword", sendValues);
	}


	public void SetArg(string a_transition_password)
	{
		m_transition_password = a_transition_password;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		// This cast is not checked for null. A 10000 reply whose value is not a
		// CAsTransitionPassword fails further down, when its password is read, after the first
		// save has already run.
		CAsTransitionPassword transition_Password = a_result.value as CAsTransitionPassword;
	
		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		//データ読み込み
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		//データ保存
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		
		// Without stored user data the method logs and returns before changing anything. The login
		// parameters then keep the old password as well.
		if ( data != null)
		{
			CMonoSingleton<CNetworkDebug>.Instance.Log("ID  :" + data.playerID + "->" + CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);
			// Only masked placeholders are logged here, never the password itself.
			CMonoSingleton<CNetworkDebug>.Instance.Log("PASS:****->****");
		}
		else
		{
			CMonoSingleton<CNetworkDebug>.Instance.Log("ERROR!!!");
			return;
		}
	
		//新情報を代入
		data.playerID = CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID;
		data.password = transition_Password.password;
		data.firstFlag = 1;
		//送信に必要な情報を更新
		CMonoSingleton<CParamManager>.Instance.m_LoginParam.Password = transition_Password.password;
		CBugTrace.SetUser(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);
		CPartyTrack.SetPartyTrack(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);

		//データ更新
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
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

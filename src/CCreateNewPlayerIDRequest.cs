/*
 * Registers a new player through AccountService.createNewPlayerID. It sends the session, the user
 * name from SetArg, a fixed 2, the device's operating system and model from SystemInfo, and an
 * empty string. On a 10000 reply the returned player ID and password go into the saved user data
 * and the login parameters, the player ID is passed to CBugTrace and CPartyTrack, and the user
 * data is saved. GetRequest also logs every argument, printing session fields one by one with the
 * session ID masked.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CCreateNewPlayerIDRequest : CRequestBase
{
	private string user_name;
	public CCreateNewPlayerIDRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		// The literal 2 and the empty string are fixed arguments that no setter changes.
		object[] sendValues = new object[] { 
												GetSession(), 
												user_name,
												2,
												SystemInfo.operatingSystem,
												SystemInfo.deviceModel,
												string.Empty
											};

		foreach (var item in sendValues)
		{
			// Only an element that is a CAsSession gets the field-by-field lines. Every element,
			// the session included, is then logged as a whole.
			CAsSession session	 = item as CAsSession;
			if (session != null)
			{
				Debug.Log("AccountService.createNewPlayerID:" + "app_version:" + session.app_version);
				Debug.Log("AccountService.createNewPlayerID:" + "res_version:" + session.res_version);
				Debug.Log("AccountService.createNewPlayerID:" + "session_id:" + "****");
				Debug.Log("AccountService.createNewPlayerID:" + "usr_player_id:" + session.usr_player_id);
				Debug.Log("AccountService.createNewPlayerID:" + "sequence:" + session.sequence);
			}
			Debug.Log("AccountService.createNewPlayerID:" + "SendValues:" + item);
		}

		return new AMFRequest("AccountService.createNewPlayerID", sendValues);
	}

	public void SetArg(string a_user_name)
	{
		user_name = a_user_name;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsCreateNewPlayerID createNewPlayerId = a_result.value as CAsCreateNewPlayerID;
		if (createNewPlayerId == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		//クロスIDを保存
		CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		data.playerID = createNewPlayerId.playerid;
		data.password = createNewPlayerId.password;

		CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID= createNewPlayerId.playerid;
		CMonoSingleton<CParamManager>.Instance.m_LoginParam.Password = createNewPlayerId.password;

		Debug.Log("NewPlayerID:" + createNewPlayerId.playerid);
		// The password is masked in the log; only the player ID is printed.
		Debug.Log("NewPassword:" + "****");

		CBugTrace.SetUser(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);
		CPartyTrack.SetPartyTrack(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);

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

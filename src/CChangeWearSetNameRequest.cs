/*
 * Renames one wear set through WearService.changeWearSetName, sending a user character ID, a set
 * number and a name set through SetArg. The reply is read as a CAsGetWearList, the same type the
 * getWearList request uses. On a 10000 code its wear and wear set lists are passed to
 * SetCostumeParam, so the local data follows the server's reply rather than being edited here.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CChangeWearSetNameRequest : CRequestBase
{
	private string usr_character_id;
	private int wear_set_num;
	private string name;

	public CChangeWearSetNameRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		// Argument order is session, character ID, set number, name. wear_set_num is sent as 0 and
		// the strings as null if SetArg was never called.
		object[] sendValues = new object[] { GetSession(), usr_character_id, wear_set_num, name };
		return new AMFRequest("WearService.changeWearSetName", sendValues);
	}

	public void SetArg(string a_usr_character_id, int a_wear_set_num, string a_name)
	{
		usr_character_id = a_usr_character_id;
		wear_set_num = a_wear_set_num;
		name = a_name;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsGetWearList getWearList = a_result.value as CAsGetWearList;
		// A reply of another type returns before the code check and leaves the costume parameters
		// untouched.
		if (getWearList == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		//格納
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

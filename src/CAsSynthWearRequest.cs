/*
 * Runs WearService.synthWear, sending one source wear ID and an array of material wear IDs set
 * through SetArg, then applies the reply. The coin count is written onto the player parameter
 * object. The synthesis flag, next experience and resulting state are stored in the costume
 * parameters, and the reply's wear and wear set lists are passed to SetCostumeParam. The material
 * array is stored by reference, not copied.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsSynthWearRequest : CRequestBase
{
	private string source_usr_wear_id;
	private string[] material_usr_wear_id;

	public CAsSynthWearRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession(), source_usr_wear_id, material_usr_wear_id};
		return new AMFRequest("WearService.synthWear", sendValues);
	}

	public void SetArg(string a_source_usr_wear_id,string[] a_material_usr_wear_id)
	{
		source_usr_wear_id = a_source_usr_wear_id;
		material_usr_wear_id = a_material_usr_wear_id;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsSynthWear synthAmf	 = a_result.value as CAsSynthWear;
		if (synthAmf == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		//所持石数更新
		CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		// The coin count is written onto the object GetPlayerParam returned. Unlike the sell
		// request, it is not passed back through SetPlayerParam afterwards.
		playerParam.coin_num = synthAmf.coin_num;

		// synth_flg, next_experience and after_synth_state are passed through unchanged.
		// SetCostumeParam then receives the reply's full lists, as in the getWearList request.
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.SetSynthWearResult(synthAmf.synth_flg, synthAmf.next_experience,synthAmf.after_synth_state);
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.SetCostumeParam(synthAmf.wear_list,synthAmf.wear_set_list);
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

/*
 * Sends CharacterService.healStamina with the session, a character ID and a stone count. Both must
 * be set through SetCharacterID and SetUseStone beforehand, because GetRequest reads the fields as
 * they stand. A 10000 result is stored against the same character ID in the idol parameters.
 * Failures show a dialog that re-submits this object unless the status maps to kTitle or
 * kAppStore.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsHealStaminaRequest : CRequestBase
{
	private string m_CharacterID;	/// キャラ
	/// <summary>
	/// Stays 0 if SetUseStone is never called, and that 0 is what gets sent.
	/// </summary>
	private int m_UseStone;			/// 使用する石の数

	public CAsHealStaminaRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		// The order of this array is the argument order of the remote call: session, character ID,
		// stone count.
		object[] sendValues = new object[] { GetSession(),m_CharacterID,m_UseStone };
		return new AMFRequest("CharacterService.healStamina", sendValues);
	}

	public void SetCharacterID(string a_CharaID)
	{
		m_CharacterID = a_CharaID;
	}

	public void SetUseStone(int a_iStoneUse)
	{
		m_UseStone = a_iStoneUse;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsHealStamina healStamina = a_result.value as CAsHealStamina;
		if (healStamina == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		// The key is this object's m_CharacterID, not a value from the response, so the field must
		// still hold the sent ID when the reply arrives.
		CMonoSingleton<CParamManager>.Instance.m_IdolParam.SetHealStaminaData(m_CharacterID,healStamina);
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

/*
 * Sets the player's main character through CharacterService.setMainCharacter, sending the idol ID
 * and class ID given to SetArg. On a 10000 result it sends a party-track event and records the
 * returned user character ID as the main character. It then copies the returned class ID onto the
 * selected idol and writes the selected character and class into the append save data. Load is
 * called before GetData, so the values are set on the loaded data, and Save follows.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CAsSetMainCharacterRequest : CRequestBase
{
	string		m_sIdolID;
	int			m_iClassID;

	public CAsSetMainCharacterRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession(), m_sIdolID, m_iClassID };
		return new AMFRequest("CharacterService.setMainCharacter", sendValues);
	}

	public void SetArg(string	a_sIdolID,int a_iClassID)
	{
		m_sIdolID = a_sIdolID;
		m_iClassID = a_iClassID;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		CAsSetMainCharacter setMainCharacter = a_result.value as CAsSetMainCharacter;
		if (setMainCharacter == null) { return; }

		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }

		// パーティトラック送信
		try
		{
			CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.IDOL_CLASS_OPEN);
		}
		catch (System.Exception)
		{
		}
		
		// 選ばれたアイドル情報更新
		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetMainCharacter(setMainCharacter.usr_character_id);

		// 選んだアイドル、クラス更新
		CAsGetMyCharacter selectIdol = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		selectIdol.mst_class_id = setMainCharacter.mst_class_id;
		CMonoSingleton<CParamManager>.Instance.m_IdolParam.SetSelectIdolParam(selectIdol);
		

		CMonoSingleton<CSaveDataManager>.Instance.Load<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
		CAppEndParameter appEndData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
		if (appEndData == null)
		{
			appEndData = new CAppEndParameter();
		}
		// The character ID is read from the player parameters after SetMainCharacter above. The
		// class ID comes from the selected idol just updated, so both reflect this response.
		appEndData.selectCharaID = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetSelectIdolMstID();
		appEndData.selectClassID = selectIdol.mst_class_id;
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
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

/*
 * Reports the newest announcement ID to PlayerService.checkAnnouncement and stores nothing from
 * the reply. Success only writes a log line and does not look at the result code, while
 * EndCallBack handles failures with the shared dialog and retry path.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

public class CCheckAnnouncementRequest : CRequestBase
{
	public CCheckAnnouncementRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		// The ID is read each time GetRequest runs, not when the object is built.
		// GetNewNoticeParam's result is used directly, so a notice must already exist in the
		// notice parameters before this request is sent.
		int newid = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetNewNoticeParam().usr_announcement_id;

		object[] sendValues = new object[] { GetSession(),newid };
		return new AMFRequest("PlayerService.checkAnnouncement", sendValues);
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		Debug.Log("[CCheckAnnouncementRequest] Success");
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

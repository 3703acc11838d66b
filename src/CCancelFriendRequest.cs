/*
 * Sends FriendService.cancelFriendRequest with the session and the friend ID set through
 * SetFriendID, and keeps no local state from the reply. Success only checks the code and returns
 * either way. EndCallBack logs a 10000 status or shows an OK dialog that re-submits this object
 * unless the status maps to kTitle or kAppStore.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;
using JsonFx.Json;
using Ucss;

/// <summary>
/// フレンド申請取消
/// </summary>
public class CCancelFriendRequest : CRequestBase
{
	/// <summary>
	/// Defaults to null; if SetFriendID is not called before sending, null is what goes into the
	/// argument array.
	/// </summary>
	private string m_FriendID = null;

	public CCancelFriendRequest()
	{
	}

	/// <summary>
	/// リクエストを生成して返す
	/// </summary>
	/// <returns></returns>
	override public AMFRequest GetRequest()
	{
		object[] sendValues = new object[] { GetSession(),m_FriendID};
		return new AMFRequest("FriendService.cancelFriendRequest", sendValues);
	}

	public void SetFriendID(string a_FriendID)
	{
		m_FriendID = a_FriendID;
	}

	/// <summary>
	/// リクエスト成功処理用
	/// </summary>
	/// <param name="a_result"></param>
	override public void Success(CAsResult a_result, string a_sTransactionId)
	{
		//エラーコードが１万以外、処理を抜ける
		if (a_result.code != 10000) { return; }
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
					// The jump kind is resolved only after the dialog closes. kTitle and kAppStore
					// do nothing here, and other kinds pass this same object back to
					// CNetworkManager.Request with the same friend ID.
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

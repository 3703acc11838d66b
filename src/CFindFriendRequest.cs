/*
 * Searches for a friend by ID through FriendService.findFriend, using the ID given to SetFriendID
 * before sending. Success first clears the stored search result. It then stores the returned
 * CAsGetMyFriend only when the reply casts and the code is 10000. On any other code an error
 * dialog opens, and its OK handler resends this same instance, and so the same ID, unless the
 * status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CFindFriendRequest : CRequestBase
{
    /// <summary>
    /// Held on the instance, so a retry of this object searches for the same ID.
    /// </summary>
    string m_FriendID;

    public CFindFriendRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession(),
			m_FriendID
		};
        return new Ucss.AMFRequest("FriendService.findFriend", Args);
    }

    public void SetFriendID(string a_FriendID)
    {
        m_FriendID = a_FriendID;
    }
 
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsGetMyFriend data = a_result.value as CAsGetMyFriend;
        // Cleared before either check, so a null reply or a failing code leaves no result from an
        // earlier search.
        CMonoSingleton<CParamManager>.Instance.m_FriendParam.SetSearchFriendData(null);
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        CMonoSingleton<CParamManager>.Instance.m_FriendParam.SetSearchFriendData(data);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, (int index, object arg) =>
            {
                CNetworkError.ErrorJump kind = CNetworkError.getMenuKindByStatusCode(a_iID);
                switch (kind)
                {
                    case CNetworkError.ErrorJump.kTitle:
                        break;
                    case CNetworkError.ErrorJump.kAppStore:
                        break;
                    default:
                        //リトライする
                        CMonoSingleton<CNetworkManager>.Instance.Request(this, 2);
                        break;
                }
            }
            );

        }
    }
}

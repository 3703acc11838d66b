/// <summary>
/// Sends a friend request to one player through FriendService.sendFriendRequest. SetPlayerID must
/// be called first, since GetRequest sends the stored id after the session. Success keeps nothing
/// locally, and EndCallBack reports the result.
/// </summary>
public class CSendFriendRequest : CRequestBase
{
    private string m_PlayerID;

    public CSendFriendRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.m_PlayerID
        };
        return new Ucss.AMFRequest("FriendService.sendFriendRequest", args, string.Empty);
    }

    /// <summary>
    /// Stores the target id. Resending this instance after an error targets the same player.
    /// </summary>
    public void SetPlayerID(string a_PlayerID)
    {
        this.m_PlayerID = a_PlayerID;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000) {
            return;
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // On failure the popup's callback resends the same friend request unless the status maps
        // to kTitle or kAppStore.
        CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, delegate(int index, object arg) {
            CNetworkError.ErrorJump errorJump = CNetworkError.getMenuKindByStatusCode(a_iID);
            if (errorJump != CNetworkError.ErrorJump.kTitle) {
                if (errorJump != CNetworkError.ErrorJump.kAppStore) {
                    CMonoSingleton<CNetworkManager>.Instance.Request(this, 2);
                }
            }
    
        }, null);
    }
}

/// <summary>
/// Rejects one incoming friend request through FriendService.rejectFriendRequest. The caller
/// supplies the friend id with SetFriendID before submitting, and GetRequest sends it after the
/// session. No local data changes on reply; the outcome surfaces only through EndCallBack.
/// </summary>
public class CRejectFriendRequest : CRequestBase
{
    private string m_FriendID;

    public CRejectFriendRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.m_FriendID
        };
        return new Ucss.AMFRequest("FriendService.rejectFriendRequest", args, string.Empty);
    }

    /// <summary>
    /// Must be called before the request is built. A resend reuses the stored id.
    /// </summary>
    public void SetFriendID(string a_FriendID)
    {
        this.m_FriendID = a_FriendID;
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
        // On failure the popup's callback resends the same rejection, except when the status maps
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

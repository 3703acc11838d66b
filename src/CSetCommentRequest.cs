/// <summary>
/// Changes the player's profile comment through PlayerService.setComment and mirrors the change in
/// the cached player status. The caller sets the text with SetComment, GetRequest sends it after
/// the session, and Success writes that same text into the cache on code 10000.
/// </summary>
public class CSetCommentRequest : CRequestBase
{
    private string m_Comment;

    public CSetCommentRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.m_Comment
        };
        return new Ucss.AMFRequest("PlayerService.setComment", args, string.Empty);
    }

    /// <summary>
    /// The stored text is used both as the request argument and for the cache update in Success.
    /// </summary>
    public void SetComment(string a_Comment)
    {
        this.m_Comment = a_Comment;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000) {
            return;
        }
        // Read-modify-write: the cached status is fetched, its comment is replaced with the sent
        // text, and it is handed back through SetPlayerParam. No re-fetch from the server is
        // needed.
        CAsGetNowPlayerStatusAll nowPlayerStatus = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
        nowPlayerStatus.comment = this.m_Comment;
        CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam(nowPlayerStatus);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // For other codes, dismissing the popup resends this comment unless the jump is kTitle or
        // kAppStore.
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

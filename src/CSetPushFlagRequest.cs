/// <summary>
/// Sends the push notification setting to PlayerService.setPushFlag. SetArg stores the value, and
/// GetRequest sends it after the session. Success ignores the reply, so the setting is kept only on
/// the server.
/// </summary>
public class CSetPushFlagRequest : CRequestBase
{
    private int push_flag;

    public CSetPushFlagRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.push_flag
        };
        return new Ucss.AMFRequest("PlayerService.setPushFlag", args, string.Empty);
    }

    /// <summary>
    /// Must be called before submission. A resend reuses the same flag value.
    /// </summary>
    public void SetArg(int a_push_flag)
    {
        this.push_flag = a_push_flag;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // For codes other than 10000, dismissing the popup resends the flag unless the jump is
        // kTitle or kAppStore.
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

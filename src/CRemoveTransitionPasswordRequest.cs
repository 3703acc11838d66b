/// <summary>
/// Calls AccountService.removeTransitionPassword with only the session. No cached state is changed
/// on reply; EndCallBack logs code 10000 and shows an error popup for anything else.
/// </summary>
public class CRemoveTransitionPasswordRequest : CRequestBase
{
    public CRemoveTransitionPasswordRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession()
        };
        return new Ucss.AMFRequest("AccountService.removeTransitionPassword", args, string.Empty);
    }

    /// <summary>
    /// The reply value is never read. Only the result code is inspected, and no branch stores
    /// anything.
    /// </summary>
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000)
        {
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
        // Dismissing the popup resends this request unless the status maps to kTitle or kAppStore.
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

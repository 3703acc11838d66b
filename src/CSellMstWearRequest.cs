/// <summary>
/// Sends WearService.sellMstWear with the session and log_live_id. The reply is checked for type
/// and code but nothing from it is stored locally, so only EndCallBack's log or popup reflects the
/// result.
/// </summary>
public class CSellMstWearRequest : CRequestBase
{
    /// <summary>
    /// Public input field set directly by the caller, not through a setter. Resends reuse its
    /// value.
    /// </summary>
    public string log_live_id;

    public CSellMstWearRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.log_live_id
        };
        return new Ucss.AMFRequest("WearService.sellMstWear", args, string.Empty);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // The `as` cast makes any non-CAsSellWear value return early. The parsed reply is not
        // kept.
        CAsSellWear sellData = a_result.value as CAsSellWear;
        if (sellData == null) {
            return;
        }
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
        // For codes other than 10000, the popup's callback resends the sale unless the jump is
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

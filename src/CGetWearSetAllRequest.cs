/// <summary>
/// Replaces the cached list of all wear sets with WearService.getWearSetAll's reply. Success clears
/// the costume wear-set list on code 10000 and then adds each returned CAsWearSet. EndCallBack
/// shows an error popup for other codes.
/// </summary>
public class CGetWearSetAllRequest : CRequestBase
{
    public CGetWearSetAllRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession()
        };
        return new Ucss.AMFRequest("WearService.getWearSetAll", args, string.Empty);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        object[] wearData = a_result.value as object[];
        if (a_result.code != 10000)
        {
            return;
        }
        // The reset comes before the null check. A 10000 reply whose value is not an object array
        // therefore leaves the list empty instead of keeping old entries.
        CMonoSingleton<CParamManager>.Instance.m_CostumeParam.ResetCostumeWearSetAllParam();
        if (wearData == null)
        {
            return;
        }
        // The foreach casts every element to CAsWearSet. An element of another type throws
        // InvalidCastException and stops the loop partway.
        foreach (CAsWearSet data in wearData)
        {
            CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCostumeWearSetAllParam(data);
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // For codes other than 10000, dismissing the popup resends this request unless the jump is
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

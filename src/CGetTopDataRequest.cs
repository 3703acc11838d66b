/// <summary>
/// Loads the top data for one event through EventService.getTopData and caches it as m_TopData on
/// the shared event parameters. The caller sets mst_event_id, GetRequest sends it after the
/// session, and Success stores the reply only for code 10000.
/// </summary>
public class CGetTopDataRequest : CRequestBase
{
    /// <summary>
    /// Set this before submitting. It is the second AMF argument, and a resend reuses whatever
    /// value it holds then.
    /// </summary>
    public int mst_event_id;

    public CGetTopDataRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.mst_event_id
        };
        return new Ucss.AMFRequest("EventService.getTopData", args, string.Empty);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        object res = a_result.value;
        if (res == null) {
            return;
        }
        if (a_result.code != 10000) {
            return;
        }
        // If the value is not a CAsGetEventTopData, `as` yields null and m_TopData is overwritten
        // with null.
        CAsGetEventTopData data = res as CAsGetEventTopData;
        CMonoSingleton<CParamManager>.Instance.m_EventParam.m_TopData = data;
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // On any code other than 10000 an OK popup appears. Dismissing it resends this request
        // unless the code maps to kTitle or kAppStore.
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

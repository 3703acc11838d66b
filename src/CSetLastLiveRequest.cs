/// <summary>
/// Reports the last live to ActivityService.setLastLive and then clears the live marker in local
/// save data. SetArg must supply the live id before submission. On code 10000, Success loads the
/// music save data, sets m_isLive to false and saves it.
/// </summary>
public class CSetLastLiveRequest : CRequestBase
{
    private string log_live_id;

    public CSetLastLiveRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.log_live_id
        };
        return new Ucss.AMFRequest("ActivityService.setLastLive", args, string.Empty);
    }

    /// <summary>
    /// Stores the id sent after the session. A resend uses the same value.
    /// </summary>
    public void SetArg(string a_log_live_id)
    {
        this.log_live_id = a_log_live_id;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000) {
            return;
        }
        // The music save record is changed in memory and then saved right away, so the cleared
        // m_isLive persists.
        CMusicParameter musicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
        musicParam.m_isLive = false;
        CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // On failure the popup callback resends this request unless the status maps to kTitle or
        // kAppStore. Until one succeeds, the saved m_isLive flag is not cleared.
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

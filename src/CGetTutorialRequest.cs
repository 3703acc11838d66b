/// <summary>
/// Asks PlayerService.getTutorial for the state of one tutorial and keeps the answer on the request
/// itself. The caller sets tutorial_id, submits, and reads tutorial_flag once the reply has been
/// handled.
/// </summary>
public class CGetTutorialRequest : CRequestBase
{
    /// <summary>
    /// Input field, sent after the session. Resending this instance reuses it.
    /// </summary>
    public int tutorial_id;
    /// <summary>
    /// Output field, written only by Success. It keeps its previous value, 0 on a fresh instance,
    /// when the reply is null or the code is not 10000.
    /// </summary>
    public int tutorial_flag;

    public CGetTutorialRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.tutorial_id
        };
        return new Ucss.AMFRequest("PlayerService.getTutorial", args, string.Empty);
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
        CAsTutorial data = res as CAsTutorial;
        this.tutorial_flag = data.tutorial_flag;
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // Other codes show a popup. Its callback resends this instance, so the same tutorial_id is
        // queried again, except for kTitle and kAppStore jumps.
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

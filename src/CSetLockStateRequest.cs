/// <summary>
/// Sets the lock state of one wear item through WearService.setLockState and applies the same state
/// to the cached costume. SetArg supplies the wear id and state, which GetRequest sends after the
/// session.
/// </summary>
public class CSetLockStateRequest : CRequestBase
{
    private string usr_wear_id;

    private int lock_state;

    public CSetLockStateRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.usr_wear_id,
            this.lock_state
        };
        return new Ucss.AMFRequest("WearService.setLockState", args, string.Empty);
    }

    /// <summary>
    /// Both values are reused by Success, so they must stay as sent until the reply arrives.
    /// </summary>
    public void SetArg(string a_usr_wear_id, int a_lock_state)
    {
        this.usr_wear_id = a_usr_wear_id;
        this.lock_state = a_lock_state;
    }

    /// <summary>
    /// The cached costume is looked up by the stored usr_wear_id, and the lock_state that was sent
    /// is written onto that object.
    /// </summary>
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsWear costume = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(usr_wear_id);
        costume.lock_state = lock_state;
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // For codes other than 10000, dismissing the popup resends the same lock change unless the
        // jump is kTitle or kAppStore.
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

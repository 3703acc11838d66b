/// <summary>
/// Moves a set of wear items for one character through WearService.moveCloset and refreshes the
/// cached costume data from the reply. SetArg must run before submission, because GetRequest sends
/// the session, the wear id array and the character id in that order. Success passes the returned
/// wear list and wear-set list together to SetCostumeParam.
/// </summary>
public class CMoveClosetRequest : CRequestBase
{
    /// <summary>
    /// Sent as a single array argument. The reference is stored, so changes the caller makes to the
    /// array before sending are included.
    /// </summary>
    private string[] usr_wear_id;

    private string usr_character_id;

    public CMoveClosetRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.usr_wear_id,
            this.usr_character_id
        };
        return new Ucss.AMFRequest("WearService.moveCloset", args, string.Empty);
    }

    /// <summary>
    /// Stores both arguments for GetRequest. A resend after an error reuses them unchanged.
    /// </summary>
    public void SetArg(string[] a_usr_wear_id, string a_usr_character_id)
    {
        this.usr_wear_id = a_usr_wear_id;
        this.usr_character_id = a_usr_character_id;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // Only a CAsGetWearList value with code 10000 updates the cache. Anything else returns and
        // leaves the costume data as it was.
        CAsGetWearList getWearList = a_result.value as CAsGetWearList;
        if (getWearList == null) {
            return;
        }
        if (a_result.code != 10000) {
            return;
        }
        CMonoSingleton<CParamManager>.Instance.m_CostumeParam.SetCostumeParam(getWearList.wear_list, getWearList.wear_set_list);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // For other codes the popup callback resends this instance with the same ids, unless the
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

/// <summary>
/// Chooses which wear set a character uses through CharacterService.setMainWearSet and updates the
/// cached idol data to match. SetArg stores the character id and set number, GetRequest sends them
/// after the session, and Success copies the set number into the cached idol entry.
/// </summary>
public class CSetMainWearSetRequest : CRequestBase
{
    private string usr_character_id;

    private int wear_set_num;

    public CSetMainWearSetRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.usr_character_id,
            this.wear_set_num
        };
        return new Ucss.AMFRequest("CharacterService.setMainWearSet", args, string.Empty);
    }

    /// <summary>
    /// The stored values feed both the request and the cache update, so they must not change while
    /// the request is pending.
    /// </summary>
    public void SetArg(string a_usr_character_id, int a_wear_set_num)
    {
        this.usr_character_id = a_usr_character_id;
        this.wear_set_num = a_wear_set_num;
    }

    /// <summary>
    /// Read-modify-write on the idol cache: fetch by character id, set wear_set_num, then store it
    /// back under the same id.
    /// </summary>
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsGetMyCharacter Idol = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(usr_character_id);
        Idol.wear_set_num = wear_set_num;
        CMonoSingleton<CParamManager>.Instance.m_IdolParam.SetIdolParam(usr_character_id, Idol);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // On failure the popup callback resends this request with the same character and set,
        // unless the status maps to kTitle or kAppStore.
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

/// <summary>
/// Sets the player's two-part nickname through PlayerService.setNickname and updates the cached
/// player status. The caller fills both parts with the two setters before submitting. GetRequest
/// sends them after the session, and on code 10000 Success writes them back into the cache.
/// </summary>
public class CSetNicknameRequest : CRequestBase
{
    private string m_NickNameId_First;

    private string m_NickNameId_Second;

    public CSetNicknameRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.m_NickNameId_First,
            this.m_NickNameId_Second
        };
        return new Ucss.AMFRequest("PlayerService.setNickname", args, string.Empty);
    }

    /// <summary>
    /// Stored id for the first part, sent as the second argument.
    /// </summary>
    public void SetNicknameIdFirst(string a_NickNameID)
    {
        this.m_NickNameId_First = a_NickNameID;
    }

    /// <summary>
    /// Stored id for the second part, sent last. Success writes it to usr_nickname_id_last.
    /// </summary>
    public void SetNicknameIdSecond(string a_NickNameID)
    {
        this.m_NickNameId_Second = a_NickNameID;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000) {
            return;
        }
        // The cached player status is fetched, both nickname ids are replaced with the values
        // sent, and the status is stored again through SetPlayerParam.
        CAsGetNowPlayerStatusAll nowPlayerStatus = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
        nowPlayerStatus.usr_nickname_id_first = this.m_NickNameId_First;
        nowPlayerStatus.usr_nickname_id_last = this.m_NickNameId_Second;
        CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam(nowPlayerStatus);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // On failure the popup's callback resends both ids unless the status maps to kTitle or
        // kAppStore.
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

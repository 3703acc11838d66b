/// <summary>
/// Fetches the story list for the current session from InformationService.getStoryList and hands it
/// to the shared story parameters in CParamManager. GetRequest sends the session alone, Success
/// stores the result, and EndCallBack decides between logging and an error popup.
/// </summary>
public class CGetStoryListRequest : CRequestBase
{
    public CGetStoryListRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession()
        };
        return new Ucss.AMFRequest("InformationService.getStoryList", args, string.Empty);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // The `as` cast yields null for any value that is not an object array, so such replies
        // never reach SetStoryParam.
        object[] DataList = a_result.value as object[];
        if (DataList == null) {
            return;
        }
        if (a_result.code != 10000) {
            return;
        }
        CMonoSingleton<CParamManager>.Instance.m_StoryParam.SetStoryParam(DataList);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // When the popup is dismissed, the status is mapped to a jump kind. This same instance is
        // resubmitted unless the jump is kTitle or kAppStore.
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

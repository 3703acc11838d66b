/*
 * Reports a tutorial step to PlayerService.setTutorial. Callers set tutorial_id on the public
 * field directly, because the class has no SetArg. Errors use the shared popup-and-resend
 * handling.
 */
using UnityEngine;

public class CSetTutorialRequest : CRequestBase
{
    public int tutorial_id;
	public int tutorial_flag;

    public CSetTutorialRequest() : base()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        // The array is positional, with the session first and tutorial_id second; no other field
        // is sent.
        object[] aParam = {
            GetSession(),
            tutorial_id
        };
        Ucss.AMFRequest req = new Ucss.AMFRequest("PlayerService.setTutorial", aParam, string.Empty);
        return req;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        object result = a_result.value;

        if (result == null) return;
        if (a_result.code != StatusCodes.kStatusNormal) return;
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == StatusCodes.kStatusNormal)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
                delegate(int index, object arg)
                {
                    // The popup callback runs when the user presses OK. For a status that maps to
                    // neither a title nor a store jump, the request is queued again at high
                    // priority.
                    switch (CNetworkError.getMenuKindByStatusCode(a_iID)) {
                    case CNetworkError.ErrorJump.kTitle:
                    case CNetworkError.ErrorJump.kAppStore:
                        break;
                    default:
                        CMonoSingleton<CNetworkManager>.Instance.Request(this, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                        break;
                    }
                    
                }, null);
        }
    }
}

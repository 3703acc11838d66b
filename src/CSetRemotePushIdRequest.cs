/*
 * Sends the device's push ID and the session to AccountService.setRemotePushId. SetArg must store
 * the ID before the request is built, because GetRequest reads the field. Success only writes a
 * log line, so the client keeps nothing from the reply. A failed call shows an error popup and may
 * send the same request again.
 */
using UnityEngine;

public class CSetRemotePushIdRequest : CRequestBase
{
    private string push_id;

    public CSetRemotePushIdRequest() : base()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        // Parameters are positional, with the session first and the push ID second, and a resend
        // uses whatever push_id holds at that time.
        object[] aParam = {
            GetSession(),
            push_id
        };
        return new Ucss.AMFRequest("AccountService.setRemotePushId", aParam, string.Empty);
    }

    public void SetArg(string a_push_id)
    {
        push_id = a_push_id;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        Debug.Log("[CSetRemotePushIdRequest] Success");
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

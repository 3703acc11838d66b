/*
 * Calls PlayerService.expandAndAcceptCommonCloset with the session and the log_live_id the caller
 * assigns before sending. Success casts the reply and checks the code but stores nothing, so this
 * class keeps no local state from the call. On any code other than 10000 an error dialog opens.
 * Unless the status maps to the title or app store jump, its OK handler resends this same instance
 * with the same log_live_id.
 */
using UnityEngine;
using AMF;

public class CExpandAndAcceptCommonClosetRequest : CRequestBase
{
    /// <summary>
    /// Must be assigned before the request is sent, because it is passed to the server unchanged;
    /// if it was never set, null is sent.
    /// </summary>
    public string log_live_id;
    public CExpandAndAcceptCommonClosetRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession(),
			log_live_id
		};
        return new Ucss.AMFRequest("PlayerService.expandAndAcceptCommonCloset", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsExpandCommonCloset data = a_result.value as CAsExpandCommonCloset;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, (int index, object arg) =>
            {
                CNetworkError.ErrorJump kind = CNetworkError.getMenuKindByStatusCode(a_iID);
                switch (kind)
                {
                    case CNetworkError.ErrorJump.kTitle:
                        break;
                    case CNetworkError.ErrorJump.kAppStore:
                        break;
                    default:
                        //リトライする
                        CMonoSingleton<CNetworkManager>.Instance.Request(this, 2);
                        break;
                }
            }
            );

        }
    }
}

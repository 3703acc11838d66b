/*
 * Reports the end of a live to ActivityService.endLive. It sends the session, the saved live log
 * ID, the recorded input bytes and the user's tap timing. A reply that is non-null and carries
 * code 10000 is kept on the music parameters, and the saved live flag is cleared and written back
 * to storage. EndCallBack first turns infinite retry off on the network manager. On any other code
 * it shows an error dialog whose OK handler resends this same instance unless the status maps to
 * the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CEndLiveRequest : CRequestBase
{
    public CEndLiveRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        // The music and user data are read from the save data manager each time GetRequest runs,
        // so a resend carries whatever is saved at that moment.
        CMusicParameter p = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
        CUserParameter up = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
        byte[] input = p.GetInputByte();
        int tapTiming = up.tapTiming;
        object[] Args =
		{
			GetSession(),
			p.log_live_id,
			input, 
			tapTiming
		};
        return new Ucss.AMFRequest("ActivityService.endLive", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        object value = a_result.value;
        if (value == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        if (value != null)
        {
            // A value of another type casts to null, and that null is stored as m_EndLive.
            CAsEndLive data = value as CAsEndLive;
            CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_EndLive = data;

            CMusicParameter m = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
            // m_isLive is cleared and the music data saved in the same step, so the persisted data
            // no longer marks a live as running once the server has accepted its end.
            m.m_isLive = false;
            CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        // Turned off on every completion, success or failure, before a retry can be queued from
        // the dialog.
        CMonoSingleton<CNetworkManager>.Instance.m_InfiniteRetry = false;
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

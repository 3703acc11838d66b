/*
 * Asks ActivityService.getLastLive for the last live matching the saved live log ID. A successful
 * reply restores the music, style and difficulty selection and the selected event ID, and keeps
 * the whole record as m_LastLive. m_bSuccess exposes the outcome: it starts true, becomes false
 * when EndCallBack gets any code other than 10000, and becomes true again when Success accepts a
 * reply. On a failing code an error dialog opens, and its OK handler resends this same instance
 * unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetLastLiveRequest : CRequestBase
{
    public bool m_bSuccess = true;
    public CGetLastLiveRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        // The same saved log_live_id that CEndLiveRequest sends; it is reread on each send.
        CMusicParameter p = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

        object[] Args =
		{
			GetSession(),
			p.log_live_id
		};
        return new Ucss.AMFRequest("ActivityService.getLastLive", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsLastLive data = a_result.value as CAsLastLive;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }
        m_bSuccess = true;
        Debug.Log("GetLastLive: musicid:" + data.mst_music_id + " style:" + data.mst_style_id + " diff:" + data.mst_rhythm_difficulty_id);
        // The selection is rebuilt from the server's record before the event ID and the full
        // record are stored.
        CMonoSingleton<CParamManager>.Instance.m_MusicListParam.SetMusicIDSelectParam(
            data.mst_music_id,
            data.mst_style_id,
            data.mst_rhythm_difficulty_id);
        CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID = data.mst_event_id;

        CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive = data;
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            // Set before the dialog appears; a later successful resend of this instance sets it
            // true again in Success.
            m_bSuccess = false;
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

/*
 * Loads the event list through ActivityService.getEventList, sending only the session. When the
 * reply is an object array and the code is 10000, the stored event list is emptied and refilled
 * with the returned entries in order. On any other code an error dialog opens, and its OK handler
 * resends this same instance unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetEventListRequest : CRequestBase
{
    public CGetEventListRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("ActivityService.getEventList", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // Any reply that is not an object array returns here, before the stored list is touched.
        object[] list = a_result.value as object[];
        if (list == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        // Cleared only after both checks pass, so a failed call keeps the previous event list. An
        // empty array leaves the list empty.
        CMonoSingleton<CParamManager>.Instance.m_EventParam.m_EventList.Clear();
        // foreach casts each element to CAsGetEventList, so an element of another type throws
        // InvalidCastException partway through the refill.
        foreach (CAsGetEventList data in list)
        {
            CMonoSingleton<CParamManager>.Instance.m_EventParam.m_EventList.Add(data);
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

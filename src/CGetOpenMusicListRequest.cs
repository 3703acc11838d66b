/*
 * Loads the list of open music through ActivityService.getOpenMusicList, sending only the session.
 * When the reply is an object array and the code is 10000, the music list parameters' open list is
 * cleared and refilled with the returned entries in order. On any other code an error dialog
 * opens, and its OK handler resends this same instance unless the status maps to the title or app
 * store jump.
 */
using UnityEngine;
using AMF;

public class CGetOpenMusicListRequest : CRequestBase
{
    public CGetOpenMusicListRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("ActivityService.getOpenMusicList", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        object[] list = a_result.value as object[];
        if (list == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        // inst refers to the same List object as m_MusicOpenList, so clearing it here empties the
        // list that the loop then refills.
        System.Collections.Generic.List<CAsGetOpenMusicList> inst = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.m_MusicOpenList;
        inst.Clear();
        // Each element is cast to CAsGetOpenMusicList; an element of another type throws
        // InvalidCastException and leaves the list partly filled.
        foreach (CAsGetOpenMusicList data in list)
        {
            CMonoSingleton<CParamManager>.Instance.m_MusicListParam.m_MusicOpenList.Add(data);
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

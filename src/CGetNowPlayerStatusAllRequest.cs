/*
 * Fetches the complete current player status through PlayerService.getNowPlayerStatusAll, sending
 * only the session. A reply that casts to CAsGetNowPlayerStatusAll and carries code 10000 is
 * passed whole to SetPlayerParam. On any other code an error dialog opens, and its OK handler
 * resends this same instance unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetNowPlayerStatusAllRequest : CRequestBase
{
    public CGetNowPlayerStatusAllRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("PlayerService.getNowPlayerStatusAll", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsGetNowPlayerStatusAll data = a_result.value as CAsGetNowPlayerStatusAll;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        // Reached only after both checks, so a null reply or a failing code leaves the earlier
        // player parameters unchanged.
        CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam(data);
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

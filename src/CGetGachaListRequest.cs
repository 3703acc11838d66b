/*
 * Loads the gacha list through GachaService.getGachaList, sending only the session. Only a reply
 * that casts to CAsGetGachaList and carries code 10000 is passed to SetGachaListParam. On any
 * other code an error dialog opens, and its OK handler resends this same instance unless the
 * status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetGachaListRequest : CRequestBase
{
    public CGetGachaListRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("GachaService.getGachaList", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsGetGachaList data = a_result.value as CAsGetGachaList;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        // Reached only after both checks pass, so a null reply or a failing code leaves the
        // previous gacha list untouched.
        CMonoSingleton<CParamManager>.Instance.m_GachaParam.SetGachaListParam(data);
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

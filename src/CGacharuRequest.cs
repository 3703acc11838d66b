/*
 * Performs a gacha draw through GachaService.gacharu. It sends the selected gacha ID, use type and
 * ticket ID from the gacha parameters. Only a reply that casts to CAsGacharu and carries code
 * 10000 is handed to SetGacharuParam. On any other code an error dialog opens, and its OK handler
 * resends this same instance unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGacharuRequest : CRequestBase
{
    public CGacharuRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        // The selection is read each time GetRequest runs, so a retry sends whatever is selected
        // at that moment.
        object[] Args =
		{
            GetSession(),
            CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectGachaId,
            CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectUseType,
            CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectUseTicketID
		};
        return new Ucss.AMFRequest("GachaService.gacharu", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // A reply of another type casts to null and returns before the code is checked, so the
        // previous draw result stays in the gacha parameters.
        CAsGacharu data = a_result.value as CAsGacharu;
        
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        CMonoSingleton<CParamManager>.Instance.m_GachaParam.SetGacharuParam(data);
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

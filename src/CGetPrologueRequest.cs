/*
 * Loads the prologue through StoryService.getPrologue, sending only the session. A reply that
 * casts to CAsPrologue and carries code 10000 is stored in the story parameters. A null reply or
 * any other code leaves them unchanged. On a failing code an error dialog opens, and its OK
 * handler resends this same instance unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetPrologueRequest : CRequestBase
{
    public CGetPrologueRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("StoryService.getPrologue", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // A reply of any other type casts to null and returns here, before the code is checked.
        CAsPrologue data = a_result.value as CAsPrologue;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        // 戻り値をストーリーパラメータに格納
        CMonoSingleton<CParamManager>.Instance.m_StoryParam.SetPrologueParam(data);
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

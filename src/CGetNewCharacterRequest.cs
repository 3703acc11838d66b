/*
 * Loads newly obtained characters through CharacterService.getNewCharacter, sending only the
 * session. When the reply is an object array and the code is 10000, the idol parameters'
 * new-character list is cleared and each returned entry is added in order. On any other code an
 * error dialog opens, and its OK handler resends this same instance unless the status maps to the
 * title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetNewCharacterRequest : CRequestBase
{
    public CGetNewCharacterRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("CharacterService.getNewCharacter", Args);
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

        // Cleared only after both checks pass, so a failed call keeps the previous new-character
        // entries. An empty array leaves none.
        CMonoSingleton<CParamManager>.Instance.m_IdolParam.NewIdolParamClear();

        // Each element is cast to CAsGetNewCharacter; an element of another type throws
        // InvalidCastException after some entries may already be added.
        foreach (CAsGetNewCharacter data in list)
        {
            CMonoSingleton<CParamManager>.Instance.m_IdolParam.AddNewIdolParam(data);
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

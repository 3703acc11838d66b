/*
 * Fetches the character existence flag through CharacterService.getCharacterExistenceFlag, sending
 * only the session. A reply that casts to CAsGetCharacterExistenceFlag and carries code 10000 has
 * its flag passed to the player parameters. On any other code an error dialog opens, and its OK
 * handler resends this same instance unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetCharacterExistenceFlagRequest : CRequestBase
{
    public CGetCharacterExistenceFlagRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession()
		};
        return new Ucss.AMFRequest("CharacterService.getCharacterExistenceFlag", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsGetCharacterExistenceFlag data = a_result.value as CAsGetCharacterExistenceFlag;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }

        // The flag is passed through unchanged; a null reply or a failing code returns earlier and
        // leaves the previous flag in place.
        CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetManageMentFlag(data.flag);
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

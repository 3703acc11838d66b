/*
 * Claims a challenge reward through ChallengeService.getChallengeReward, using the ID set through
 * SetUsrChallengeID. Success reads only the result code and never the reply value, so nothing is
 * stored locally. On any code other than 10000 an error dialog opens, and its OK handler resends
 * this same instance for the same challenge unless the status maps to the title or app store jump.
 */
using UnityEngine;
using AMF;

public class CGetChallengeRewardRequest : CRequestBase
{
    /// <summary>
    /// Stays on the instance after sending, so a retry of this object claims the same challenge; if
    /// it was never set, null is sent.
    /// </summary>
    string m_UsrChallengeID;

    public CGetChallengeRewardRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession(),
			m_UsrChallengeID
		};
        return new Ucss.AMFRequest("ChallengeService.getChallengeReward", Args);
    }

    public void SetUsrChallengeID(string a_UsrChallengeID)
    {
        m_UsrChallengeID = a_UsrChallengeID;
    }

 
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000)
        {
            return;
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

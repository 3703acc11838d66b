/*
 * Asks CharacterService.setSkill to give one idol a skill, then copies the change into the idol
 * list held by CParamManager. SetArg fills both IDs, and GetRequest sends them after the session.
 * Success updates the local parameters, and EndCallBack handles errors with a popup and a possible
 * resend.
 */
using UnityEngine;

public class CSetSkillRequest : CRequestBase
{
    private string m_sIdolID;           // アイドルのID
    private string m_sIdolSkillID;      // スキルID

    public CSetSkillRequest() : base()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] aParam = {
            GetSession(),
            m_sIdolID,
            m_sIdolSkillID
        };
        return new Ucss.AMFRequest("CharacterService.setSkill", aParam, string.Empty);
    }

    public void SetArg(string a_sIdolID, string a_sIdolSkillID)
    {
        m_sIdolID = a_sIdolID;
        m_sIdolSkillID = a_sIdolSkillID;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // A non-normal result code returns before the loop, so the local list changes only when
        // the server accepted the new skill.
        if (a_result.code != StatusCodes.kStatusNormal)
        {
            return;
        }
        // アイドルパラメータリストから該当アイドルを抽出してスキルIDを挿し替え
        int nCnt = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax();
        for (int i = 0; i < nCnt; ++i)
        {
            CAsGetMyCharacter param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
            // Matches on the user character UUID and stops at the first hit; if no idol in the
            // list matches, nothing is changed.
            if (param.usr_character_id == m_sIdolID)
            {
                param.usr_character_skill_id = m_sIdolSkillID;
                break;
            }
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == StatusCodes.kStatusNormal)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
                delegate(int index, object arg)
                {
                    // Title and store jumps are not resent here; every other status queues this
                    // same request again at high priority with the stored IDs.
                    switch (CNetworkError.getMenuKindByStatusCode(a_iID)) {
                    case CNetworkError.ErrorJump.kTitle:
                    case CNetworkError.ErrorJump.kAppStore:
                        break;
                    default:
                        CMonoSingleton<CNetworkManager>.Instance.Request(this, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                        break;
                    }
                }, null);
        }
    }
}

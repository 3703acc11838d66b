/*
 * Support menu window that records the pressed button in m_buttonID for the scene to poll;
 * PlayAnimation resets it to eMAIN, so each press is handled once.
 */
using UnityEngine;

public class CSupport : CWindowBase
{
    public enum eBUTTON_ID
    {
        eMAIN,
        eHELP,
        eFAQ,
        eCONTACT
    }

    public eBUTTON_ID m_buttonID;

    public void OnClickHelp()
    {
        m_buttonID = eBUTTON_ID.eHELP;
    }

    public void OnClickFAQ()
    {
        m_buttonID = eBUTTON_ID.eFAQ;
    }

    public void OnClickContact()
    {
        m_buttonID = eBUTTON_ID.eCONTACT;
    }

    public override void PlayAnimation(bool a_bIn)
    {
        base.PlayAnimation(a_bIn);

        m_buttonID = eBUTTON_ID.eMAIN;
    }
}

/*
 * Contact dialog window that keeps the last pressed button in m_buttonID for CSupportMain to poll;
 * animating it in or out resets the value to eMAIN.
 */
using UnityEngine;

public class CSupportContact : CWindowBase
{
    public enum eBUTTON_ID
    {
        eMAIN,
        ePRIVACY,
        eMAIL,
        eCANCEL
    }

    public eBUTTON_ID m_buttonID;

    public void OnClickPrivacy()
    {
        m_buttonID = eBUTTON_ID.ePRIVACY;
    }

    public void OnClickMail()
    {
        m_buttonID = eBUTTON_ID.eMAIL;
    }

    public void OnClickCancel()
    {
        m_buttonID = eBUTTON_ID.eCANCEL;
    }

    public override void PlayAnimation(bool a_bIn)
    {
        base.PlayAnimation(a_bIn);
        m_buttonID = eBUTTON_ID.eMAIN;
    }
}

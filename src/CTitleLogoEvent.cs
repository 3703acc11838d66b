/*
 * Forwards TitleCall to the assigned CTitle, without its m_iCallCnt check.
 */
using UnityEngine;

public class CTitleLogoEvent : MonoBehaviour {

	public CTitle m_Title;

	public void TitleCall() {
		m_Title.TitleCall();
	}
}

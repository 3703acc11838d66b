/*
 * Keeps two option toggles for a menu. SetNow shows the auto-download state through the sprite on
 * m_AutoDL and shows or hides the m_VoiceDL button. OnButtonClick routes clicks by object name,
 * either flipping m_bAutoDL or raising the m_bVoiceDownload and m_bTapTiming flags, which Start
 * clears after its first SetNow.
 */
using UnityEngine;

public class CAthor : MonoBehaviour
{
	public bool m_bAutoDL;
	public bool m_bVoiceDL = true;
	public UIButton m_AutoDL = null;
	public UIButton m_VoiceDL = null;
	public bool m_bTapTiming { get; set; }
	public bool m_bVoiceDownload { get; set; }
	private void Start ()
	{
		SetNow();
		m_bTapTiming = false;
		m_bVoiceDownload = false;
	}
	public void SetNow()
	{
		if( m_bAutoDL == true ) {
			m_AutoDL.normalSprite = "tex_06menu_setbtn_DL_01";
		} else {
			m_AutoDL.normalSprite = "tex_06menu_setbtn_DL_04";
		}
		if( m_bVoiceDL == true ) {
			m_VoiceDL.gameObject.SetActive( true );
		} else {
			m_VoiceDL.gameObject.SetActive( false );
		}
	}
	/// <summary>
	/// Dispatch goes by the clicked GameObject's name, and a name with no case does nothing. A
	/// VoiceDL click is ignored while m_bVoiceDL is false, which is also when SetNow hides that
	/// button.
	/// </summary>
	public void OnButtonClick(GameObject a_obj)
	{
		switch( a_obj.name ) {
			case "VoiceAutoDL":
				m_bAutoDL = !m_bAutoDL;
				SetNow();
				break;
			case "VoiceDL":
				if( m_bVoiceDL == true ) {
					TapVoiceDownload();
				}
				break;
			case "TapTiming":
				TapTimingCheck();
				break;
		}
	}
	private void TapVoiceDownload()
	{
		m_bVoiceDownload = true;
	}
	private void TapTimingCheck()
	{
		m_bTapTiming = true;
	}
}

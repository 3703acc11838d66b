/*
 * Drives a status bar overlay: each frame it writes the current local time as hours and minutes,
 * and it swaps the antenna sprite when the device's network reachability changes. The GPS sprite
 * is only hidden at start.
 */
using UnityEngine;

public class CExternalView : MonoBehaviour
{
	public UILabel m_TimeLabel = null;

	public UISprite m_GPSSprite = null;
	public UISprite m_NetState = null;

	// 現在のGPS状態
	private bool m_bBeforeGPSFlag = false;
	/// <summary>
	/// Last reachability seen; the antenna sprite is reassigned only when the current value differs
	/// from this.
	/// </summary>
	private NetworkReachability m_BeforeNetState = NetworkReachability.NotReachable;

	void Start ()
	{
		m_bBeforeGPSFlag = false;
		m_GPSSprite.enabled = false;
	}
	
	void Update ()
	{
		System.DateTime n = System.DateTime.Now;

		// D2 pads to two digits, so 9:05 shows as "09:05".
		string sHour = string.Format("{0:D2}",n.Hour);
		string sMin = string.Format("{0:D2}",n.Minute);

		m_TimeLabel.text =  sHour + ':' + sMin;
		
		if ( Application.internetReachability != m_BeforeNetState )
		{
			switch ( Application.internetReachability )
			{
			case NetworkReachability.NotReachable:
				m_NetState.spriteName = "tex_07common_antena_02";
				break;
				
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				m_NetState.spriteName = "tex_07common_antena_01";
				break;
				
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				m_NetState.spriteName = "tex_07common_antena_03";
				break;
			}
			
			// Resizes the widget to the native size of the sprite just assigned.
			m_NetState.GetComponent<UIWidget>().MakePixelPerfect();
			m_BeforeNetState = Application.internetReachability;
		}
	}
}

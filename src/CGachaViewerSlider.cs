/*
 * Shows the attached Slider's current value as text in m_Target whenever OnValueChangedOwn is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CGachaViewerSlider : MonoBehaviour {
	public Text m_Target;

	public void OnValueChangedOwn() {
		Slider o_MySlider = GetComponent<Slider>();
		if ( o_MySlider != null && m_Target != null) {
			m_Target.text = o_MySlider.value.ToString();
		}
	}
}

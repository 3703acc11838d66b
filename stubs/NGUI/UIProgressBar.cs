// Stand-in for NGUI's UIProgressBar and UISlider: a value from 0 to 1 that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float m_Value = 1f;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return m_Value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_Value) return;
			m_Value = v;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>NGUI redraws the bar here; nothing is drawn.</summary>
	public void ForceUpdate() { }
}

public class UISlider : UIProgressBar
{
}

/*
 * Drives a gauge widget. Setup reads the twinkle gauge minimum, maximum and magnify values from
 * the start-live parameters, or from the last-live ones when no start live exists, then resizes
 * the sprites and resets the bar. Set and Add change the stored value, and UpdateGauge turns it
 * into a bar fraction, an icon tint and a sprite choice. Setup must run first, because it sets the
 * per-unit scale and minimum.
 */
using System;
using UnityEngine;

public class CMusicGage : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private int m_GageMaxHeight = 640;

	[SerializeField]
	private UIProgressBar m_Bar;

	[SerializeField]
	private UISprite m_Gage;

	[SerializeField]
	private UISprite m_Base;

	[SerializeField]
	private UISprite m_Icon;

	private float m_GageValue;

	private float m_OneValue;

	private Color m_Color;

	private int m_Min;

	public void Setup(int a_Max)
	{
		int magnify = 0;
		int gaugeMax = 0;
		int gaugeMin = 0;
		CAsStartLive startLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive;
		if (startLive == null)
		{
			CAsLastLive lastLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive;
			if (lastLive != null)
			{
				gaugeMin = lastLive.twinkle_gauge_min;
				magnify = lastLive.twinkle_gauge_magnify;
				gaugeMax = lastLive.twinkle_gauge_max;
			}
			else
			{
				Debug.Log("Not Last Live Data!!");
				gaugeMin = 0;
				magnify = 0;
				gaugeMax = 0;
			}
		}
		else
		{
			magnify = startLive.twinkle_gauge_magnify;
			gaugeMax = startLive.twinkle_gauge_max;
			gaugeMin = startLive.twinkle_gauge_min;
		}
		// Both sprites shrink by the same amount, so a 640-high base with magnify 5 gives 640 -
		// 320 = 320 and ends 320 high.
		int heightDiff = m_GageMaxHeight - (int)((float)m_Base.height * ((float)magnify / 10f));
		m_Base.height -= heightDiff;
		m_Gage.height -= heightDiff;
		// Scales raw values to bar fractions: with gaugeMax 200, a value of 50 gives 0.25.
		m_OneValue = 1f / (float)gaugeMax;
		m_GageValue = 0f;
		m_Bar.value = 0f;
		m_Min = gaugeMin;
	}

	public void Set(float a_Value)
	{
		m_GageValue = a_Value;
		UpdateGauge();
	}

	public void Add(float a_Value)
	{
		m_GageValue += a_Value;
		UpdateGauge();
	}

	private void UpdateGauge()
	{
		if (m_GageValue < 0f)
		{
			// Brightness falls linearly from 255/255 at zero to 102/255 when the value reaches m_Min, and
			// keeps falling below that.
			float brightness = (255f - 153f / Mathf.Abs((float)m_Min) * Mathf.Abs(m_GageValue)) / 255f;
			m_Color.r = brightness;
			m_Color.g = brightness;
			m_Color.b = brightness;
			m_Color.a = 255f;
		}
		else
		{
			m_Color.r = 255f;
			m_Color.g = 255f;
			m_Color.b = 255f;
			m_Color.a = 255f;
		}
		m_Icon.color = m_Color;
		m_Bar.value = m_GageValue * m_OneValue;
		ChangeTexture();
	}

	private void ChangeTexture()
	{
		// Reaching gaugeMax switches to the tiled full-gauge sprite.
		if (m_Bar.value >= 1f)
		{
			m_Gage.spriteName = "tex_10gmain_gage_02";
			m_Gage.type = UIBasicSprite.Type.Tiled;
		}
		else
		{
			m_Gage.spriteName = "tex_10gmain_main_gage_01";
			m_Gage.type = UIBasicSprite.Type.Advanced;
		}
	}

	public void PauseAnimation(bool a_bPause)
	{
		if (a_bPause)
		{
			// Speed 0 freezes the animator in place, and 1 resumes normal playback.
			m_Animator.speed = 0f;
		}
		else
		{
			m_Animator.speed = 1f;
		}
	}
}

// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha): each frame they move from `from` to `to` over `duration` after `delay`, then run onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	/// <summary>The game's own addition to NGUI: while set, the tween stands still.</summary>
	public bool m_bPause;

	Direction m_Direction = Direction.Forward;
	float m_Factor;
	bool m_Started;
	float m_DelayLeft;

	/// <summary>Applies the point reached, 0 at `from` and 1 at `to`.</summary>
	protected abstract void Sample(float factor);

	/// <summary>One frame: after the delay, moves on by Time.deltaTime / duration; a Once tween that arrives disables itself and runs onFinished.</summary>
	void Update()
	{
		if (m_bPause) return;
		float dt = Time.deltaTime;
		if (!m_Started)
		{
			m_Started = true;
			m_DelayLeft = delay;
		}
		if (m_DelayLeft > 0f)
		{
			m_DelayLeft -= dt;
			if (m_DelayLeft > 1e-5f) return;
			dt = Mathf.Max(0f, -m_DelayLeft);
			m_DelayLeft = 0f;
		}
		float step = duration > 0f ? dt / duration : 1f;
		m_Factor += m_Direction == Direction.Reverse ? -step : step;
		if (style == Style.Once)
		{
			bool forward = m_Direction != Direction.Reverse;
			if (forward ? m_Factor >= 1f - 1e-5f : m_Factor <= 1e-5f)
			{
				m_Factor = forward ? 1f : 0f;
				Sample(m_Factor);
				enabled = false;
				EventDelegate.Execute(onFinished);
				return;
			}
		}
		else if (style == Style.Loop)
		{
			if (m_Factor > 1f) m_Factor -= Mathf.Floor(m_Factor);
			else if (m_Factor < 0f) m_Factor += Mathf.Ceil(-m_Factor);
		}
		else if (m_Factor > 1f)
		{
			m_Factor = 2f - m_Factor;
			m_Direction = Direction.Reverse;
		}
		else if (m_Factor < 0f)
		{
			m_Factor = -m_Factor;
			m_Direction = Direction.Forward;
		}
		Sample(m_Factor);
	}

	/// <summary>Plays on from where it is, forward to `to` or back to `from`.</summary>
	public void Play(bool forward)
	{
		m_Direction = forward ? Direction.Forward : Direction.Reverse;
		if (!enabled) m_Started = false;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	/// <summary>Goes back to the start of its direction, and waits the delay again.</summary>
	public void ResetToBeginning()
	{
		m_Started = false;
		m_Factor = m_Direction == Direction.Reverse ? 1f : 0f;
		Sample(m_Factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void Sample(float factor) { value = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void Sample(float factor) { value = from + (to - from) * factor; }
}

/// <summary>from and to are Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void Sample(float factor) { value = Quaternion.Euler(from + (to - from) * factor); }
}

/// <summary>Fades the widget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float m_Alpha = 1f;

	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.alpha : m_Alpha;
		}
		set
		{
			m_Alpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}

	protected override void Sample(float factor) { value = from + (to - from) * factor; }
}

// Stand-in for NGUI's UIButtonColor, UIButton and UIEventTrigger: state colors and sprite on the object's widget, and the EventDelegate lists a tap runs.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color hover = Color.white;
	public Color pressed = new Color(0.75f, 0.75f, 0.75f, 1f);
	public Color disabledColor = Color.gray;

	Color m_DefaultColor;
	bool m_HasDefault;

	/// <summary>The widget this button tints: the one on its own object.</summary>
	UIWidget widget { get { return GetComponent<UIWidget>(); } }

	/// <summary>The normal color; until set, the widget's color as first seen.</summary>
	public Color defaultColor
	{
		get
		{
			if (!m_HasDefault)
			{
				UIWidget w = widget;
				m_DefaultColor = w == null ? Color.white : w.color;
				m_HasDefault = true;
			}
			return m_DefaultColor;
		}
		set { m_DefaultColor = value; m_HasDefault = true; }
	}

	/// <summary>Gives the widget the state's color (the normal one is taken first, before any tint).</summary>
	public void SetState(State state, bool instant)
	{
		Color normal = defaultColor;
		Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : normal;
		UIWidget w = widget;
		if (w != null) w.color = c;
	}
}

public class UIButton : UIButtonColor
{
	bool m_IsEnabled = true;
	string m_NormalSprite = "";

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Whether taps reach onClick; off shows the disabled color.</summary>
	public bool isEnabled
	{
		get { return enabled && m_IsEnabled; }
		set
		{
			if (m_IsEnabled == value) return;
			m_IsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	/// <summary>The sprite shown in every state here; setting it sets the sprite on this object.</summary>
	public string normalSprite
	{
		get { return m_NormalSprite; }
		set
		{
			m_NormalSprite = value ?? "";
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = m_NormalSprite;
		}
	}

	/// <summary>A tap: runs onClick when enabled.</summary>
	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();

	void OnPress(bool isPressed) { EventDelegate.Execute(isPressed ? onPress : onRelease); }

	void OnDragOut() { EventDelegate.Execute(onDragOut); }
}

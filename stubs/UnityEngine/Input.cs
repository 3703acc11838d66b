// Stand-in for UnityEngine.Input: keys, mouse, touches and axes hold what a test or a try sets; nothing presses by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>A key or button goes down or up when SetKey/SetMouseButton says so; GetKeyDown/Up answer true in the frame after that call.</summary>
	public static class Input
	{
		class Button
		{
			public bool m_Held;
			public int m_DownFrame = -1;
			public int m_UpFrame = -1;
		}

		static Dictionary<KeyCode, Button> s_Keys = new Dictionary<KeyCode, Button>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		/// <summary>For tests and tries: the touches of the coming frames.</summary>
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		static Button Get(KeyCode key)
		{
			Button b;
			if (!s_Keys.TryGetValue(key, out b)) s_Keys[key] = b = new Button();
			return b;
		}

		static KeyCode Parse(string name)
		{
			KeyCode k;
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>For tests and tries: presses or releases a key (or a mouse button, as Mouse0..2).</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			Button b = Get(key);
			if (b.m_Held == down) return;
			b.m_Held = down;
			if (down) b.m_DownFrame = Time.frameCount;
			else b.m_UpFrame = Time.frameCount;
		}

		public static bool GetKey(KeyCode key) { return Get(key).m_Held; }

		public static bool GetKeyDown(KeyCode key) { return Get(key).m_DownFrame == Time.frameCount; }

		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static bool GetMouseButtonUp(int button) { return Get(KeyCode.Mouse0 + button).m_UpFrame == Time.frameCount; }

		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		/// <summary>For tests and tries: the value GetAxis answers for that axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel") in the coming frames.</summary>
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

		/// <summary>Releases everything: no key held, no touch, axes at 0.</summary>
		public static void ResetInputAxes()
		{
			s_Keys.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}

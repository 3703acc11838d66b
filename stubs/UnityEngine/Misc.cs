// Stand-in for small UnityEngine leftovers: the phone keyboard, URL escaping, layer names and the immediate-mode GUI of debug scenes.
using System;
using System.Text;

namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	/// <summary>The keyboard opened last is the one shown; a test or a try types into text and sets done or wasCanceled, which closes it.</summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Shown;
		bool m_Done;
		bool m_Canceled;

		public string text;
		public TouchScreenKeyboardType type;
		public bool multiline;
		public bool secure;
		public string textPlaceholder;
		public bool active;

		public static bool isSupported { get { return true; } }

		public static bool visible { get { return s_Shown != null && s_Shown.active; } }

		/// <summary>For tests and tries: the keyboard on screen, or null.</summary>
		public static TouchScreenKeyboard shown { get { return visible ? s_Shown : null; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			s_Shown = new TouchScreenKeyboard { text = text ?? "", type = keyboardType, multiline = multiline, secure = secure, textPlaceholder = textPlaceholder, active = true };
			return s_Shown;
		}

		public bool done { get { return m_Done; } set { m_Done = value; if (value) active = false; } }

		public bool wasCanceled { get { return m_Canceled; } set { m_Canceled = value; if (value) active = false; } }
	}

	public sealed class WWW
	{
		/// <summary>Escapes as Unity does: letters, digits and -_.!*'() stay, a space becomes '+', other UTF-8 bytes %xx.</summary>
		public static string EscapeURL(string s)
		{
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if (b < 128 && (char.IsLetterOrDigit(c) || "-_.!*'()".IndexOf(c) >= 0)) sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>Unity's built-in layers by their numbers; a user layer name not known here gives -1, as an undefined one does.</summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
	}

	/// <summary>Draws nothing; a button is pressed when a run clicks its label (--press), in the next frame's OnGUI.</summary>
	public static class GUI
	{
		static string s_Pressed;
		static int s_PressedFrame = -1;

		internal static void Press(string label)
		{
			s_Pressed = label;
			s_PressedFrame = Time.frameCount;
		}

		/// <summary>True once, for the first button of the pressed label in the frame after the click.</summary>
		internal static bool Pressed(string text)
		{
			if (text != s_Pressed || s_PressedFrame != Time.frameCount) return false;
			s_Pressed = null;
			return true;
		}

		public static void Box(Rect position, string text) { }

		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
	}

	public sealed class GUILayoutOption
	{
	}
}

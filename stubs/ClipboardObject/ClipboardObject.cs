// Stand-in for the clipboard plug-in: SetText keeps the text as the device's one clipboard.
using UnityEngine;

public class ClipboardObject : MonoBehaviour
{
	/// <summary>What the clipboard holds now.</summary>
	public static string Text { get; private set; }

	public void SetText(string a_Text) { Text = a_Text; }
}

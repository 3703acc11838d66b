// Stand-in for the on-screen DebugConsole add-on: keeps whether it is shown.
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	public bool isShow;

	public void Show() { isShow = true; }

	public void Hide() { isShow = false; }
}

// Stand-in for NGUI's UICamera: the current touch, the drag count, and Notify, which sends an event message to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One finger or the mouse: the objects it is over, pressing and dragging.</summary>
	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public GameObject last;
	}

	public static MouseOrTouch currentTouch;
	/// <summary>How many touches are dragging; no touch comes in here, so it is what a test sets.</summary>
	public static int dragCount;

	/// <summary>Sends the event (OnPress, OnClick, ...) to the object's scripts, if it is active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

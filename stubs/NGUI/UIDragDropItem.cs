// Stand-in for NGUI's UIDragDropItem: the drag state a drag-and-drop item keeps; a release of a clone destroys it.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public bool interactable = true;
	public bool cloneOnDrag;

	protected bool mPressed;
	protected bool mDragging;
	protected UICamera.MouseOrTouch mTouch;

	protected virtual void Start() { }

	/// <summary>Begins the drag of this object.</summary>
	protected virtual void StartDragging()
	{
		if (!interactable || mDragging) return;
		mDragging = true;
		OnDragDropStart();
	}

	protected virtual void OnDragDropStart() { mDragging = true; }

	/// <summary>Ends the drag over the surface; a dragged clone goes away.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		mPressed = false;
		mTouch = null;
		if (cloneOnDrag) Destroy(gameObject);
	}
}

// Stand-in for NGUI's UIGrid, UIScrollView, UICenterOnChild and UIWrapContent: the grid lays its children out in cells; nothing scrolls, onCenter hears of each centering.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells in a line before the next line starts; 0 keeps all in one line.</summary>
	public int maxPerLine;

	/// <summary>Puts the children, in their order, into cells going right (or down) from this object's origin.</summary>
	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = transform.GetChild(i);
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -line * cellHeight, z)
				: new Vector3(line * cellWidth, -along * cellHeight, z);
		}
	}

	/// <summary>Makes the transform a child of the grid and lays the grid out again.</summary>
	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Nothing is clipped here, so all the content is in view and scrolling moves nothing.</summary>
	public void ResetPosition() { }

	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	/// <summary>Tells onCenter that the child is now in the middle (nothing scrolls here).</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		if (onCenter != null) onCenter(target.gameObject);
	}
}

public class UIWrapContent : MonoBehaviour
{
	/// <summary>The children stay in the order the grid laid them out.</summary>
	public void SortBasedOnScrollMovement() { }

	/// <summary>Nothing is clipped here, so no child leaves the view and none is moved round.</summary>
	public void WrapContent() { }
}

// Stand-in for NGUI's NGUITools: AddChild, which copies a prefab under a parent.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab, made a child of the parent at its origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}

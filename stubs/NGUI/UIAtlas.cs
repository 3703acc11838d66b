// Stand-in for NGUI's UIAtlas and UISpriteData: an atlas is its texture and the list of named rectangles in it.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name = "";
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Texture texture;

	/// <summary>The sprite of that name, or null.</summary>
	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sd in spriteList)
			if (sd != null && sd.name == name) return sd;
		return null;
	}
}

// Stand-in for NGUI's widgets (UIWidget, UIBasicSprite, UISprite, UILabel, UITexture): they keep color, size, depth, text and sprite; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color m_Color = Color.white;

	public int width = 100;
	public int height = 100;
	public int depth;
	/// <summary>The game's own addition to NGUI; kept as set.</summary>
	public bool CompulsionAlpha;

	public Color color { get { return m_Color; } set { m_Color = value; } }

	public float alpha { get { return m_Color.a; } set { m_Color.a = value; } }

	/// <summary>Its alpha times that of the nearest widget above it.</summary>
	public float CalculateFinalAlpha(int frameID)
	{
		Transform p = transform.parent;
		UIWidget above = p == null ? null : p.GetComponentInParent<UIWidget>();
		return above == null ? alpha : alpha * above.CalculateFinalAlpha(frameID);
	}

	/// <summary>Sizes the widget to its content's pixels, where it knows them.</summary>
	public virtual void MakePixelPerfect() { }

	/// <summary>NGUI refreshes the drawing here; nothing is drawn.</summary>
	public void Update() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public Type type = Type.Simple;
}

public class UISprite : UIBasicSprite
{
	/// <summary>A property, so the scene stand-in leaves it empty until the game sets it.</summary>
	public UIAtlas atlas { get; set; }

	public string spriteName { get; set; } = "";

	/// <summary>The sprite's size in the atlas.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sd = atlas == null ? null : atlas.GetSprite(spriteName);
		if (sd == null) return;
		width = sd.width;
		height = sd.height;
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;

	/// <summary>The texture's size.</summary>
	public override void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UILabel : UIWidget
{
	string m_Text = "";

	public Color effectColor = Color.black;
	public int fontSize = 16;
	public int spacingX;
	public int spacingY;

	public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
}

// Stand-in for Unity's rendering types: cameras, renderers, materials, textures and meshes keep their values as plain data; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
	}

	/// <summary>Keeps the properties set on it by name; color is "_Color" and mainTexture "_MainTex".</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string prop, T fallback)
		{
			object v;
			return m_Props.TryGetValue(prop, out v) && v is T t ? t : fallback;
		}

		public void SetColor(string prop, Color value) { m_Props[prop] = value; }

		public void SetFloat(string prop, float value) { m_Props[prop] = value; }

		public void SetVector(string prop, Vector4 value) { m_Props[prop] = value; }

		public Vector4 GetVector(string prop) { return Get(prop, Vector4.zero); }

		public void SetTexture(string prop, Texture value) { m_Props[prop] = value; }

		public Texture GetTexture(string prop) { return Get<Texture>(prop, null); }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }

		public int height { get { return m_Height; } }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	/// <summary>Its pixels are kept; ReadPixels reads a blank screen, so it fills the rectangle with black.</summary>
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// format and mipmap are ignored, and the pixels are always kept as Color32, whereas Unity
		/// stores the format given and reports it through the texture's format property.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < m_Height; y++)
				for (int x = 0; x < (int)source.width && destX + x < m_Width; x++)
					m_Pixels[(destY + y) * m_Width + destX + x] = new Color32(0, 0, 0, 255);
		}

		/// <summary>
		/// Does nothing. Unity uploads the changed pixels to the graphics card here, while this
		/// stub's pixels need no upload.
		/// </summary>
		public void Apply() { }

		/// <summary>A real PNG of the pixels (RGBA, no filtering, stored deflate blocks).</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new List<byte>();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.Add(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw.Add(c.r); raw.Add(c.g); raw.Add(c.b); raw.Add(c.a);
				}
			}
			var png = new List<byte> { 137, 80, 78, 71, 13, 10, 26, 10 };
			var ihdr = new List<byte>();
			AddBE(ihdr, m_Width); AddBE(ihdr, m_Height);
			ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", Zlib(raw.ToArray()));
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void AddBE(List<byte> b, int v) { b.Add((byte)(v >> 24)); b.Add((byte)(v >> 16)); b.Add((byte)(v >> 8)); b.Add((byte)v); }

		static void Chunk(List<byte> png, string type, byte[] data)
		{
			AddBE(png, data.Length);
			var body = new List<byte>();
			foreach (char c in type) body.Add((byte)c);
			body.AddRange(data);
			png.AddRange(body);
			AddBE(png, (int)Crc(body.ToArray()));
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xffffffff;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xffffffff;
		}

		static byte[] Zlib(byte[] data)
		{
			var z = new List<byte> { 0x78, 0x01 };
			int pos = 0;
			do
			{
				int n = Math.Min(65535, data.Length - pos);
				z.Add((byte)(pos + n >= data.Length ? 1 : 0));
				z.Add((byte)n); z.Add((byte)(n >> 8)); z.Add((byte)~n); z.Add((byte)(~n >> 8));
				for (int i = 0; i < n; i++) z.Add(data[pos + i]);
				pos += n;
			} while (pos < data.Length);
			uint a = 1, b = 0;
			foreach (byte d in data) { a = (a + d) % 65521; b = (b + a) % 65521; }
			AddBE(z, (int)((b << 16) | a));
			return z.ToArray();
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public int depth;
		bool m_Created;

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		/// <summary>
		/// Always succeeds here, whereas Unity can fail to create a render texture and then returns
		/// false.
		/// </summary>
		public bool Create() { m_Created = true; return true; }

		public bool IsCreated() { return m_Created; }

		public void Release() { m_Created = false; }
	}

	public class Font : Object
	{
	}

	public class Mesh : Object
	{
		/// <summary>Its blend shapes' names, in order, as a written-out model's renderer says them: {"sharedMesh": {"m_BlendShapes": [...]}}.</summary>
		[SerializeField] internal List<string> m_BlendShapes = new List<string>();

		/// <summary>
		/// A plain field, so every reader shares one array, whereas Unity's vertices property hands
		/// out a fresh copy on each read.
		/// </summary>
		public Vector3[] vertices;

		public int blendShapeCount { get { return m_BlendShapes.Count; } }

		public string GetBlendShapeName(int index) { return m_BlendShapes[index]; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials;

		/// <summary>Its first material; a renderer given none gets a blank one named after its object.</summary>
		public Material material
		{
			// Hands back the stored material itself, whereas Unity's getter clones a shared
			// material into the renderer's own copy, named with "(Instance)", the first time it is
			// read.
			get
			{
				if (m_Materials == null || m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) { name = gameObject.name } };
				return m_Materials[0];
			}
			set { if (m_Materials == null || m_Materials.Length == 0) m_Materials = new[] { value }; else m_Materials[0] = value; }
		}

		internal override void ResetRuntimeState()
		{
			base.ResetRuntimeState();
			if (m_Materials != null) m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m));
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer
	{
		Dictionary<int, float> m_Weights = new Dictionary<int, float>();

		public Mesh sharedMesh;
		public Transform rootBone;
		public SkinQuality quality;
		public bool updateWhenOffscreen;

		public void SetBlendShapeWeight(int index, float value) { m_Weights[index] = value; }

		public float GetBlendShapeWeight(int index)
		{
			float w;
			return m_Weights.TryGetValue(index, out w) ? w : 0f;
		}

		internal override void ResetRuntimeState()
		{
			base.ResetRuntimeState();
			m_Weights = new Dictionary<int, float>(m_Weights);
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }

		public void Play() { isPlaying = true; isPaused = false; }

		public void Pause() { isPlaying = false; isPaused = true; }
	}

	/// <summary>Draws nothing. Points map between world and screen as through an orthographic camera with its size and rect.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		internal int m_Renders;

		static List<Camera> Enabled()
		{
			var list = new List<Camera>();
			foreach (Object o in FindObjectsOfType(typeof(Camera))) list.Add((Camera)o);
			return list;
		}

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return Enabled().Find(c => c.CompareTag("MainCamera")) ?? Application.SceneCamera(); } }

		public static Camera[] allCameras { get { return Enabled().ToArray(); } }

		public static int allCamerasCount { get { return Enabled().Count; } }

		float pixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }

		float pixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }

		float aspect { get { return pixelHeight == 0f ? 1f : pixelWidth / pixelHeight; } }

		/// <summary>Counts the renders asked for; nothing is drawn.</summary>
		public void Render() { m_Renders++; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = (v.x / (orthographicSize * aspect) * 0.5f + 0.5f) * pixelWidth + rect.x * Screen.width;
			float y = (v.y / orthographicSize * 0.5f + 0.5f) * pixelHeight + rect.y * Screen.height;
			return new Vector3(x, y, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float vx = ((position.x - rect.x * Screen.width) / pixelWidth - 0.5f) * 2f * orthographicSize * aspect;
			float vy = ((position.y - rect.y * Screen.height) / pixelHeight - 0.5f) * 2f * orthographicSize;
			return transform.position + transform.rotation * new Vector3(vx, vy, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		/// <summary>
		/// Draws nothing. Unity draws gizmo lines only in the editor's Scene view, so a built
		/// player shows none either.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

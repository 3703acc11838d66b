// Stand-in for Resources, TextAsset and AssetBundle, reading the repo's data/ folder (env GAME_CONTENT_DIR, else the first folder from the working folder up that holds Game.csproj and data/): .txt/.json/.bytes give a TextAsset, .controller an animator controller (JSON in it: its layers' states and their lengths, its parameters), any other file blank art (a placeholder GameObject; a .prefab holding JSON {"Component": {fields}, "children": [{"name", ...}]} carries those components, values and children), a missing one null; a bundle is a zip of such files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ICSharpCode.SharpZipLib.Zip;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset() { }

		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		static readonly string[] kTextExtensions = { ".txt", ".json", ".bytes" };

		// 同じパスは同じアセットを返す (Unity と同じ)
		static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		/// <summary>The data/ folder: GAME_CONTENT_DIR, else found from the working folder upward (null when there is none).</summary>
		internal static string ContentDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_CONTENT_DIR");
				if (!string.IsNullOrEmpty(dir)) return dir;
				for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				{
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(d.FullName, "data")))
						return Path.Combine(d.FullName, "data");
				}
				return null;
			}
		}

		/// <summary>A file's content as Unity would import it: text as a TextAsset, anything else as blank art.</summary>
		internal static Object MakeAsset(string fileName, byte[] bytes)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			if (Array.IndexOf(kTextExtensions, Path.GetExtension(fileName).ToLowerInvariant()) >= 0) return new TextAsset(name, bytes);
			if (Path.GetExtension(fileName).ToLowerInvariant() == ".controller") return MakeController(name, bytes);
			GameObject art = new GameObject(name, false);
			art.m_IsPlaceholder = true;
			if (Path.GetExtension(fileName).ToLowerInvariant() == ".prefab" && bytes.Length > 0) Populate(art, JObject.Parse(Encoding.UTF8.GetString(bytes)));
			return art;
		}

		/// <summary>A material written out: {"name", "mainTexture": {"width", "height"}}; a texture: {"width", "height"} (blank, of that size);
		/// an animator controller as a .controller file holds it.</summary>
		class MaterialConverter : JsonConverter
		{
			public override bool CanConvert(Type t) { return t == typeof(Material) || t == typeof(Texture) || t == typeof(RuntimeAnimatorController); }

			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
			{
				JObject m = JObject.Load(reader);
				if (t == typeof(Texture)) return new Texture2D((int)m["width"], (int)m["height"]);
				if (t == typeof(RuntimeAnimatorController)) return MakeController("", Encoding.UTF8.GetBytes(m.ToString()));
				Material mat = new Material((Shader)null) { name = (string)m["name"] ?? "" };
				if (m["mainTexture"] is JObject tex) mat.mainTexture = new Texture2D((int)tex["width"], (int)tex["height"]);
				return mat;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
		}

		/// <summary>A scene object written out as a string: the path of its object from the prefab's root (a component: the one of the field's type there).</summary>
		class PartConverter : JsonConverter
		{
			readonly GameObject m_Root;

			public PartConverter(GameObject root) { m_Root = root; }

			public override bool CanConvert(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.Null) return null;
				if (token.Type != JTokenType.String)
				{
					object part = existing ?? Activator.CreateInstance(t, true);
					serializer.Populate(token.CreateReader(), part);
					return part;
				}
				GameObject go = m_Root.transform.Find((string)token).gameObject;
				return t == typeof(GameObject) ? (object)go : go.GetComponent(t);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
		}

		/// <summary>A button's wiring: {"methodName", "target": the path of the target's object under the level's root, where it is looked up when
		/// called; none: the root, where the level's script is}.</summary>
		class DelegateConverter : JsonConverter
		{
			public override bool CanConvert(Type t) { return t == typeof(EventDelegate); }

			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
			{
				JObject d = JObject.Load(reader);
				return new EventDelegate { methodName = (string)d["methodName"], m_ScenePath = (string)d["target"] ?? "" };
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
		}

		/// <summary>The fields Unity serializes: the public ones and the [SerializeField] private ones.</summary>
		class SerializedFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				List<MemberInfo> members = base.GetSerializableMembers(t);
				for (Type b = t; b != null; b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsDefined(typeof(SerializeField), false)) members.Add(f);
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
			{
				JsonProperty property = base.CreateProperty(member, serialization);
				if (member is FieldInfo) property.Writable = true;
				return property;
			}
		}

		static readonly SerializedFields s_SerializedFields = new SerializedFields();

		/// <summary>A prefab's components with their serialized values, e.g. {"UIAtlas": {"spriteList": [{"name": "a"}]}} (a renderer's material, an
		/// atlas's texture as MaterialConverter reads them, an object as PartConverter, a button's wiring as DelegateConverter), "active": false for
		/// an inactive object, and its children, each {"name": "Judge", "UISprite": {...}}; what it does not say stays blank. Every object is made
		/// before any value is set, and children get their components before their parent, so that a value may name any of them.</summary>
		static void Populate(GameObject go, JObject json)
		{
			MakeChildren(go, json);
			SetValues(go, json, new JsonSerializerSettings { ContractResolver = s_SerializedFields, Converters = { new MaterialConverter(), new PartConverter(go), new DelegateConverter() } });
		}

		static void MakeChildren(GameObject go, JObject json)
		{
			go.name = (string)json["name"] ?? go.name;
			go.m_ActiveSelf = (bool?)json["active"] ?? true;
			foreach (JObject node in (JArray)json["children"] ?? new JArray())
			{
				GameObject child = new GameObject("GameObject", false);
				child.m_IsPlaceholder = true;
				child.transform.SetParentRaw(go.transform);
				MakeChildren(child, node);
			}
		}

		static void SetValues(GameObject go, JObject json, JsonSerializerSettings settings)
		{
			int child = 0;
			foreach (JObject node in (JArray)json["children"] ?? new JArray()) SetValues(go.transform.GetChild(child++).gameObject, node, settings);
			foreach (JProperty c in json.Properties())
				if (c.Name != "name" && c.Name != "active" && c.Name != "children")
					JsonConvert.PopulateObject(c.Value.ToString(), go.GetComponent(typeof(Resources).Assembly.GetType(c.Name, true)), settings);
		}

		/// <summary>An animator controller; a file holding JSON gives it {"layers": [{"name", "states": [{"name", "tag", "length" (s), "next" (the state it goes on to when it ends)}]}]}, and
		/// {"parameters": ["Wait", ...]}: bool parameters, each starting the state of its name.</summary>
		static RuntimeAnimatorController MakeController(string name, byte[] bytes)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name };
			if (bytes.Length == 0) return controller;
			JObject json = JObject.Parse(Encoding.UTF8.GetString(bytes));
			if (json["layers"] is JArray layers)
				for (int i = 0; i < layers.Count; i++)
				{
					if (i > 0) controller.AddLayer((string)layers[i]["name"]);
					foreach (JToken st in (JArray)layers[i]["states"] ?? new JArray())
						controller.AddState((string)st["name"], (string)st["tag"] ?? "", (float?)st["length"] ?? 1f, i, (string)st["next"]);
				}
			foreach (JToken p in (JArray)json["parameters"] ?? new JArray())
			{
				controller.AddState((string)p);
				controller.AddParameter((string)p, AnimatorControllerParameterType.Bool);
				controller.AddTransition((string)p, (string)p);
			}
			return controller;
		}

		/// <summary>data/Resources/path.* ; null when no such file is shipped.</summary>
		public static Object Load(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Object asset;
			if (s_Loaded.TryGetValue(path, out asset) && asset) return asset;
			string content = ContentDir;
			if (content == null) return null;
			string dir = Path.GetDirectoryName(Path.Combine(content, "Resources", path));
			if (!Directory.Exists(dir)) return null;
			string baseName = Path.GetFileName(path);
			string[] files = Directory.GetFiles(dir, baseName + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) != baseName) continue;
				asset = MakeAsset(file, File.ReadAllBytes(file));
				s_Loaded[path] = asset;
				return asset;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		/// <summary>Loads at once; the request is already done.</summary>
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { m_Asset = Load(path) }; }

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_Loaded))
				if (ReferenceEquals(pair.Value, assetToUnload)) s_Loaded.Remove(pair.Key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_Loaded.Clear();
			return new AsyncOperation();
		}
	}

	/// <summary>A stand-in bundle: a zip of named files; an asset's name is its file name without the extension.</summary>
	public class AssetBundle : Object
	{
		List<KeyValuePair<string, byte[]>> m_Files = new List<KeyValuePair<string, byte[]>>();
		Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>null when the file is missing or not a bundle, as Unity returns it.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			AssetBundle bundle = new AssetBundle();
			bundle.name = Path.GetFileName(path);
			try
			{
				using (ZipInputStream zip = new ZipInputStream(File.OpenRead(path)))
				{
					ZipEntry entry;
					while ((entry = zip.GetNextEntry()) != null)
					{
						if (entry.IsDirectory) continue;
						MemoryStream ms = new MemoryStream();
						zip.CopyTo(ms);
						bundle.m_Files.Add(new KeyValuePair<string, byte[]>(entry.Name, ms.ToArray()));
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("AssetBundle " + path + ": " + ex.Message);
				return null;
			}
			return bundle;
		}

		/// <summary>The bundle's first file.</summary>
		public Object mainAsset { get { return m_Files.Count > 0 ? LoadAsset(Path.GetFileNameWithoutExtension(m_Files[0].Key)) : null; } }

		public Object LoadAsset(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Object asset;
			if (m_Assets.TryGetValue(name, out asset)) return asset;
			foreach (var file in m_Files)
			{
				string withoutExt = file.Key.Substring(0, file.Key.Length - Path.GetExtension(file.Key).Length);
				if (string.Equals(Path.GetFileName(withoutExt), name, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(withoutExt, name, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(file.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					asset = Resources.MakeAsset(file.Key, file.Value);
					m_Assets[name] = asset;
					return asset;
				}
			}
			return null;
		}

		/// <summary>Loads at once; the request is already done.</summary>
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { m_Asset = LoadAsset(name) }; }

		/// <summary>Drops the files; with true, the assets loaded from it are destroyed as well.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in m_Assets.Values) PlayerLoop.DestroyNow(asset);
			m_Assets.Clear();
			m_Files.Clear();
		}
	}
}

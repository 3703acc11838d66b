// Stand-in for Resources, TextAsset and AssetBundle, reading the repo's data/ folder (env GAME_CONTENT_DIR, else the first folder from the working folder up that holds Game.csproj and data/): .txt/.json/.bytes give a TextAsset, .controller an animator controller (empty, or the layers and states its JSON writes out), a .prefab holding JSON the prefab it writes out, any other file blank art (a placeholder GameObject), a missing one null; a bundle is a zip of such files.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset() { }

		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }

		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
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
			if (Path.GetExtension(fileName).ToLowerInvariant() == ".controller") return Controller(name, bytes);
			if (Path.GetExtension(fileName).ToLowerInvariant() == ".prefab" && bytes.Length > 0) return Prefab.Make(name, Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(bytes)), null);
			GameObject art = new GameObject(name, false);
			art.m_IsPlaceholder = true;
			return art;
		}

		/// <summary>An animator controller written out as JSON: {"layers": [{"name", "states": [{"name", "tag", "length" (s)}]}], "parameters": [{"name", "type"}]};
		/// an empty file is a controller without states.</summary>
		static RuntimeAnimatorController Controller(string name, byte[] bytes)
		{
			RuntimeAnimatorController ctr = new RuntimeAnimatorController();
			ctr.name = name;
			if (bytes.Length == 0) return ctr;
			Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(bytes));
			if (json["layers"] is Newtonsoft.Json.Linq.JArray layers)
				for (int i = 0; i < layers.Count; i++)
				{
					if (i > 0) ctr.AddLayer((string)layers[i]["name"]);
					foreach (Newtonsoft.Json.Linq.JToken st in (Newtonsoft.Json.Linq.JArray)layers[i]["states"] ?? new Newtonsoft.Json.Linq.JArray())
						ctr.AddState((string)st["name"], (string)st["tag"] ?? "", (float?)st["length"] ?? 1f, i);
				}
			if (json["parameters"] is Newtonsoft.Json.Linq.JArray parameters)
				foreach (Newtonsoft.Json.Linq.JToken pa in parameters)
					ctr.AddParameter((string)pa["name"], (AnimatorControllerParameterType)Enum.Parse(typeof(AnimatorControllerParameterType), (string)pa["type"] ?? "Bool"));
			return ctr;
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

	/// <summary>A prefab written out (a .prefab file holding JSON): {"name", "components": {"Type": {"member": value}}, "children": [...]}.
	/// A member of a component type is a separate asset holding that component, its value that component's members (an NGUI atlas).
	/// What it does not list is blank art: its objects are placeholders.</summary>
	static class Prefab
	{
		/// <summary>Built inactive, so that no script of an asset wakes (as in Unity); its copies are active.</summary>
		internal static GameObject Make(string name, Newtonsoft.Json.Linq.JObject node, Transform parent)
		{
			GameObject go = new GameObject((string)node["name"] ?? name, false);
			go.m_IsPlaceholder = true;
			go.m_ActiveSelf = parent != null;
			if (parent != null) go.transform.SetParentRaw(parent);
			if (node["components"] is Newtonsoft.Json.Linq.JObject components)
				foreach (var pair in components) Fill(go.GetComponent(FindType(pair.Key)), (Newtonsoft.Json.Linq.JObject)pair.Value);
			if (node["children"] is Newtonsoft.Json.Linq.JArray children)
				foreach (Newtonsoft.Json.Linq.JObject child in children) Make("GameObject", child, go.transform);
			if (parent == null) go.m_ActiveSelf = true;
			return go;
		}

		static Type FindType(string name)
		{
			foreach (Type t in typeof(Prefab).Assembly.GetTypes())
				if (t.Name == name && (t.Namespace == null || t.Namespace == "UnityEngine") && typeof(Component).IsAssignableFrom(t)) return t;
			throw new ArgumentException("Prefab: no component " + name);
		}

		static void Fill(object target, Newtonsoft.Json.Linq.JObject members)
		{
			const System.Reflection.BindingFlags kAny = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			foreach (var pair in members)
			{
				System.Reflection.FieldInfo f = target.GetType().GetField(pair.Key, kAny);
				System.Reflection.PropertyInfo p = f == null ? target.GetType().GetProperty(pair.Key, kAny) : null;
				Type type = f != null ? f.FieldType : p.PropertyType;
				object value;
				if (typeof(Component).IsAssignableFrom(type))
				{
					GameObject asset = new GameObject(pair.Key, false);
					asset.m_ActiveSelf = false;
					value = asset.AddComponent(type);
					asset.m_ActiveSelf = true;
					Fill(value, (Newtonsoft.Json.Linq.JObject)pair.Value);
				}
				else value = pair.Value.ToObject(type);
				if (f != null) f.SetValue(target, value);
				else p.SetValue(target, value);
			}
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

// Stand-in for the Unity player loop: one frame runs Start, Update, coroutines, LateUpdate and OnGUI (once, the repaint), then due destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		const BindingFlags kAnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		const int kPlaceholderDepth = 4;

		static List<GameObject> s_Objects = new List<GameObject>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_PlaceholderDepth;

		internal static List<Exception> s_Exceptions = new List<Exception>();

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

		internal static List<GameObject> AllObjects() { return new List<GameObject>(s_Objects); }

		internal static void Reset()
		{
			foreach (GameObject go in AllObjects())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_Exceptions.Clear();
			Time.Reset();
			Random.s_Random = new System.Random(0);
		}

		static MethodInfo Find(Type type, string name, object arg)
		{
			string key = type.FullName + "." + name + (arg == null ? "" : "/1");
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(kAnyInstance | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 || (n == 1 && arg != null)) { m = mi; if (n == (arg == null ? 0 : 1)) break; }
				}
			}
			s_Methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method by name; returns whether the object had one. An IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name, arg);
			if (m == null) return false;
			object result = Invoke(target, m, arg);
			if (result is IEnumerator e) target.StartCoroutine(e);
			return true;
		}

		static object Invoke(object target, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException ex)
			{
				Report(ex.InnerException);
				return null;
			}
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		internal static void Report(Exception ex)
		{
			s_Exceptions.Add(ex);
			Debug.LogException(ex);
		}

		/// <summary>Gives each null serialized GameObject or component field the child of its name, else a blank child object standing for what the scene held (an empty list too, as the scene's values replace initializers; a null string is empty, as Unity serializes it);
		/// a component of that type above it in the hierarchy is what the scene pointed at, and data/Scene/SceneHeld.txt may say what else it held there (SceneHeld). [Serializable] class fields are made, as Unity makes them.</summary>
		internal static void FillPlaceholders(Component c)
		{
			if (!(c is MonoBehaviour) || s_PlaceholderDepth >= kPlaceholderDepth) return;
			s_PlaceholderDepth++;
			try { FillFields(c, c.GetType(), typeof(MonoBehaviour), c.transform, new HashSet<GameObject>()); }
			finally { s_PlaceholderDepth--; }
		}

		/// <summary>made: the placeholders made for this component's fields so far (two [Serializable] class fields' members of one name are two objects).</summary>
		static void FillFields(object target, Type type, Type stop, Transform owner, HashSet<GameObject> made)
		{
			for (Type t = type; t != stop && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(kAnyInstance | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					Type ft = f.FieldType;
					string held = SceneHeld(t.Name + "." + f.Name);
					if (held != null && (held[0] == '[' || held[0] == '"') && !IsSceneType(ft))
					{
						// シーンの値 (文言など) は初期化子を上書きする
						f.SetValue(target, Newtonsoft.Json.JsonConvert.DeserializeObject(held, ft));
						continue;
					}
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSceneType(ft.GetGenericArguments()[0]))
					{
						// シーンの値は初期化子の空リストを上書きする
						System.Collections.IList list = (System.Collections.IList)(f.GetValue(target) ?? Activator.CreateInstance(ft));
						if (list.Count == 0) foreach (object o in SceneArray(owner, t.Name + "." + f.Name, f.Name, ft.GetGenericArguments()[0])) list.Add(o);
						f.SetValue(target, list);
						continue;
					}
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && ft.GetGenericArguments()[0].IsValueType && held != null)
					{
						// 値 (Vector3 など) のリスト: シーンが持っていた数だけの既定値
						System.Collections.IList list = (System.Collections.IList)(f.GetValue(target) ?? Activator.CreateInstance(ft));
						if (list.Count == 0) for (int i = int.Parse(held); i > 0; i--) list.Add(Activator.CreateInstance(ft.GetGenericArguments()[0]));
						f.SetValue(target, list);
						continue;
					}
					object current = f.GetValue(target);
					if (current != null)
					{
						// a [Serializable] class the field already holds is filled from the scene as well
						if (IsOwnSerializable(ft)) FillFields(current, ft, typeof(object), owner, made);
						continue;
					}
					if (ft == typeof(string)) { f.SetValue(target, string.Empty); continue; }	// Unity は文字列を null のまま残さない
					if (ft.IsArray && IsSceneType(ft.GetElementType())) f.SetValue(target, SceneArray(owner, t.Name + "." + f.Name, f.Name, ft.GetElementType()));
					else if (ft.IsArray && ft.GetElementType().IsPrimitive && held != null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), int.Parse(held)));
					else if (IsSceneType(ft) && !ft.IsAbstract)
					{
						Component above = typeof(MonoBehaviour).IsAssignableFrom(ft) ? Above(owner, ft) : null;
						if (above != null) held = null;
						object value = above ?? (held != null && held[0] != '{' ? SceneObject(owner, held, ft) : Child(owner, f.Name, ft, made));
						if (value == null)
						{
							value = MakePlaceholder(owner, f.Name, ft);
							made.Add(value as GameObject ?? ((Component)value).gameObject);
						}
						// {...}: the values the scene gave the component there
						if (held != null && held[0] == '{') Newtonsoft.Json.JsonConvert.PopulateObject(held, value);
						f.SetValue(target, value);
					}
					else if (IsOwnSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object value = Activator.CreateInstance(ft);
						f.SetValue(target, value);
						FillFields(value, ft, typeof(object), owner, made);
					}
				}
			}
		}

		static Dictionary<string, string> s_SceneHeld;

		/// <summary>What data/Scene/SceneHeld.txt says the scene held in the field Class.field: an array's length, or the name of the object it
		/// pointed at (fields of several classes may name the same object); or, for a level's name, its other objects; null when it says nothing.</summary>
		static string SceneHeld(string key)
		{
			if (s_SceneHeld == null)
			{
				s_SceneHeld = new Dictionary<string, string>();
				string dir = Resources.ContentDir;
				string path = dir == null ? null : System.IO.Path.Combine(dir, "Scene", "SceneHeld.txt");
				if (path != null && System.IO.File.Exists(path))
					foreach (string line in System.IO.File.ReadAllLines(path))
					{
						string[] cols = line.Split('\t');
						if (!line.StartsWith("#") && cols.Length >= 2) s_SceneHeld[cols[0].Trim()] = cols[1].Trim();
					}
			}
			string held;
			return s_SceneHeld.TryGetValue(key, out held) ? held : null;
		}

		/// <summary>An array of scene objects: as many blank placeholders as the scene held, else none.</summary>
		static Array SceneArray(Transform owner, string key, string name, Type element)
		{
			int length;
			int.TryParse(SceneHeld(key), out length);
			Array array = Array.CreateInstance(element, length);
			for (int i = 0; i < length; i++) array.SetValue(MakePlaceholder(owner, name + i, element), i);
			return array;
		}

		/// <summary>The scene object the field pointed at: with "@file", a copy of the prefab data/Scene/file.prefab writes out; else one of that
		/// name already in this scene, or a new placeholder named so under the scene's root, its own fields filled as a scene object's.</summary>
		static object SceneObject(Transform owner, string name, Type type)
		{
			GameObject found = null;
			if (!name.StartsWith("@")) GameObject.Walk(owner.root.gameObject, go => { if (found == null && go.name == name && !go.m_Destroyed) found = go; });
			if (found != null) return type == typeof(GameObject) ? (object)found : found.GetComponent(type);
			// シーンに一つのオブジェクト: その中身もシーンの物として埋める
			int depth = s_PlaceholderDepth;
			s_PlaceholderDepth = 0;
			try { return name.StartsWith("@") ? CopyPrefab(owner, name.Substring(1), type) : MakePlaceholder(owner.root, name, type); }
			finally { s_PlaceholderDepth = depth; }
		}

		/// <summary>A copy of the prefab data/Scene/file.prefab writes out, named as the prefab (its "name", else the file's), under the parent.</summary>
		static object CopyPrefab(Transform parent, string file, Type type)
		{
			string path = System.IO.Path.Combine(Resources.ContentDir, "Scene", file + ".prefab");
			GameObject asset = (GameObject)Resources.MakeAsset(path, System.IO.File.ReadAllBytes(path));
			GameObject copy = Object.Instantiate(asset, parent);
			copy.name = asset.name;
			return type == typeof(GameObject) ? (object)copy : copy.GetComponent(type);
		}

		/// <summary>What the level held beside its script's fields: SceneHeld.txt's line of the level's name lists, under its root, "@file" for a copy
		/// of a written-out prefab and a plain name for a blank object (a menu window, an anchor).</summary>
		internal static void MakeLevelContent(GameObject root)
		{
			string held = SceneHeld(root.name);
			if (held == null) return;
			foreach (string name in held.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				if (name.StartsWith("@")) CopyPrefab(root.transform, name.Substring(1), typeof(GameObject));
				else MakePlaceholder(root.transform, name, typeof(GameObject));
		}

		/// <summary>A child the object already has under the field's name (a written-out prefab's, not one made for another field), or null.</summary>
		static object Child(Transform owner, string name, Type type, HashSet<GameObject> made)
		{
			for (int i = 0; i < owner.childCount; i++)
			{
				GameObject go = owner.GetChild(i).gameObject;
				if (go.name == name && !go.m_Destroyed && !made.Contains(go)) return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
			}
			return null;
		}

		static Component Above(Transform owner, Type type)
		{
			for (Transform t = owner.parent; t != null; t = t.parent)
				foreach (Component c in t.gameObject.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		static bool IsOwnSerializable(Type t) { return t.IsClass && t.IsSerializable && t.Namespace == null && !typeof(Object).IsAssignableFrom(t); }

		static bool IsSceneType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		internal static object MakePlaceholder(Transform parent, string name, Type type)
		{
			GameObject go = new GameObject(name, !parent.gameObject.m_Asset);
			go.m_IsPlaceholder = true;
			go.transform.SetParentRaw(parent);
			if (type == typeof(GameObject)) return go;
			return go.GetComponent(type);
		}

		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.m_Destroyed) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !c.m_OnEnabled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
			{
				c.m_OnEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(Component c, bool stopCoroutines)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (c.m_OnEnabled)
			{
				c.m_OnEnabled = false;
				Call(mb, "OnDisable");
			}
			if (stopCoroutines) StopCoroutines(mb, r => true);
		}

		internal static void ActiveChanged(GameObject root, bool nowActive)
		{
			GameObject.Walk(root, go =>
			{
				if (go != root && !go.m_ActiveSelf) return;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (nowActive) Activate(c);
					else Deactivate(c, true);
				}
			});
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (enabled) Activate(b);
			else Deactivate(b, false);
		}

		internal static void DestroyLater(Object obj, float t) { s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.SetParentRaw(null);
				go.transform.OnDestroyObject();
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb)
				{
					if (c.gameObject.activeInHierarchy) Deactivate(c, true);
					StopCoroutines(mb, r => true);
					if (c.m_Awoken) Call(mb, "OnDestroy");
				}
			}
			obj.OnDestroyObject();
		}

		/// <summary>Unity runs a coroutine at once up to its first yield.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			Step(co);
			if (!co.m_Done) s_Coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && match(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception ex)
			{
				Report(ex);
				more = false;
			}
			if (!more) { co.m_Done = true; return; }
			object y = co.m_Routine.Current;
			co.m_Frame = Time.frameCount;
			co.m_EndOfFrame = y is WaitForEndOfFrame;
			if (y is WaitForSeconds ws) co.m_Wait = Time.time + ws.m_Seconds;
			else if (y is IEnumerator nested) co.m_Wait = StartCoroutine(co.m_Owner, nested);
			else co.m_Wait = y;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (!co.m_EndOfFrame && co.m_Frame >= Time.frameCount) return false;
			if (w is float until) return Time.time >= until - 1e-5f;
			if (w is Coroutine inner) return inner.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_EndOfFrame != endOfFrame || !Ready(co)) continue;
				if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
				Step(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb && mb.enabled && !c.m_Destroyed) list.Add(mb);
			}
			return list;
		}

		static void EachLive(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (!mb.m_Destroyed && mb.isActiveAndEnabled && mb.m_Started) Call(mb, message);
		}

		/// <summary>One frame of the player.</summary>
		internal static void Frame()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
				mb.m_Started = true;
				Call(mb, "Start");
			}
			EachLive("Update");
			ResumeCoroutines(false);
			EachLive("LateUpdate");
			EachLive("OnGUI");
			ResumeCoroutines(true);
			foreach (var d in s_Destroys.ToArray())
			{
				if (d.Value > Time.time + 1e-5f) continue;
				s_Destroys.Remove(d);
				if (!d.Key.m_Destroyed) DestroyNow(d.Key);
			}
			Time.Advance();
		}
	}
}

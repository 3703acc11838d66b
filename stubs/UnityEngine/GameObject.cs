// Stand-in for UnityEngine.GameObject: components, active state, hierarchy search, messages and scene placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		/// <summary>A blank object standing for what the scene held: GetComponent adds what is asked for.</summary>
		internal bool m_IsPlaceholder;
		/// <summary>Part of a loaded asset, outside the scene: its components are neither filled nor woken (a copy of it is).</summary>
		internal bool m_Asset;
		Transform m_Transform;

		public int layer;
		/// <summary>
		/// Any string is kept as the tag in this stub, unlike Unity, whose tag setter throws for a
		/// tag the project does not define.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (register) PlayerLoop.Register(this);
			m_Asset = !register;
			if (Application.s_LevelRootPending && name == Application.loadedLevelName)
			{
				Application.s_LevelRootPending = false;
				Application.s_LevelRoot = this;
				Application.s_LevelContentPending = true;
				m_IsPlaceholder = true;
			}
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy) PlayerLoop.ActiveChanged(this, !before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// A type marked DisallowMultipleComponent is added a second time in this stub, unlike
		/// Unity, which refuses the second copy and returns null.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_Asset) return c;
			// the level's script comes with what the level held beside it (data/Scene/SceneHeld.txt), before its own fields are filled
			if (this == Application.s_LevelRoot && Application.s_LevelContentPending && c is MonoBehaviour)
			{
				Application.s_LevelContentPending = false;
				PlayerLoop.MakeLevelContent(this);
			}
			PlayerLoop.FillPlaceholders(c);
			if (activeInHierarchy) PlayerLoop.Activate(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			// On a placeholder object, a missing concrete component is created and returned in
			// this stub, unlike Unity's GetComponent, which returns null. Objects that are not
			// placeholders give null, as in Unity.
			if (!m_IsPlaceholder || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			Component added = AddComponent(type);
			// a model's skinned renderer holds its mesh: a blank one here
			if (added is SkinnedMeshRenderer skin) skin.sharedMesh = new Mesh { name = name };
			return added;
		}

		public T[] GetComponents<T>() { return Collect<T>(false, true, false); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = Collect<T>(true, includeInactive, false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false); }

		public T GetComponentInParent<T>()
		{
			T[] all = Collect<T>(false, false, true);
			return all.Length > 0 ? all[0] : default(T);
		}

		internal T[] Collect<T>(bool children, bool includeInactive, bool parents)
		{
			var list = new List<T>();
			if (parents)
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (includeInactive || t.gameObject.activeInHierarchy) t.gameObject.AddOwn(list);
			}
			else if (!children) AddOwn(list);
			else Walk(this, go => { if (includeInactive || go.activeInHierarchy) go.AddOwn(list); });
			return list.ToArray();
		}

		void AddOwn<T>(List<T> list)
		{
			foreach (Component c in m_Components)
				if (c is T tc && !c.m_Destroyed) list.Add(tc);
		}

		internal static void Walk(GameObject go, Action<GameObject> action)
		{
			action(go);
			foreach (Transform child in go.transform.m_Children.ToArray()) Walk(child.gameObject, action);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					// "/A/B": A is a root object; "A/B": A may have a parent
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if ((go.transform.parent == null || name[0] != '/') && go.name == path.Substring(0, slash))
					{
						Transform t = go.transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			// When no active object has the name, "Main Camera" gives the scene camera's object in
			// this stub, unlike Unity, which returns null.
			return name == "Main Camera" && Application.SceneCamera() != null ? Application.SceneCamera().gameObject : null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			GameObject[] found = PlayerLoop.AllObjects().FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws. "MainCamera" also falls back to the scene camera when nothing carries that
			// tag.
			if (found.Length == 0 && tag == "MainCamera" && Application.SceneCamera() != null) return new[] { Application.SceneCamera().gameObject };
			return found;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		/// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed) found |= PlayerLoop.Call(mb, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name, true);
			map[this] = copy;
			copy.m_ActiveSelf = m_ActiveSelf;
			copy.m_IsPlaceholder = m_IsPlaceholder;
			copy.layer = layer;
			copy.tag = tag;
			map[transform] = copy.transform;
			copy.transform.CopyLocal(transform);
			if (parent != null) copy.transform.SetParentRaw(parent);
			foreach (Component c in m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = (Component)c.MemberwiseCloneObject();
				cc.m_GameObject = copy;
				cc.ResetRuntimeState();
				copy.m_Components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.m_Children) child.gameObject.CloneTree(copy.transform, map);
			return copy;
		}

		/// <summary>Runs Awake and OnEnable on a freshly copied hierarchy.</summary>
		internal void RunAddedCallbacks()
		{
			if (!activeInHierarchy) return;
			Walk(this, go =>
			{
				if (!go.activeInHierarchy) return;
				foreach (Component c in go.m_Components.ToArray()) PlayerLoop.Activate(c);
			});
		}

		internal override void OnDestroyObject()
		{
			base.OnDestroyObject();
			PlayerLoop.Unregister(this);
		}
	}
}

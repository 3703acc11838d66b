// Stand-in for UnityEngine.Object: names, Unity's null for destroyed objects, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		int m_Id = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !Alive(this)); }

		public override int GetHashCode() { return m_Id; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj)) PlayerLoop.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj)) PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// An empty new object kept across scenes stands for a manager prefab that the first scene held.
			if (go.m_Components.Count == 1 && go.transform.childCount == 0 && go.transform.parent == null) go.m_IsPlaceholder = true;
			go.transform.root.gameObject.m_DontDestroy = true;
		}

		internal virtual void OnDestroyObject() { m_Destroyed = true; }

		public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		/// <summary>Copies a GameObject's whole hierarchy (or a component's object); references inside the copy point into the copy, and its lists are its own.</summary>
		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

		/// <summary>The copy made under the parent (null: a root), so that its empty fields are filled as the parent's scene has them.</summary>
		internal static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) return (T)original.MemberwiseCloneObject();
			GameObject src = go ?? comp.gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = src.CloneTree(parent, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is Component) RemapFields(pair.Value, typeof(Component), map);
			// a placeholder's copy holds what the prefab held: its components' empty fields are filled as a new placeholder's are
			foreach (Object o in new List<Object>(map.Values))
				if (o is Component c && c.gameObject.m_IsPlaceholder) PlayerLoop.FillPlaceholders(c);
			copy.RunAddedCallbacks();
			return (T)(object)(go != null ? copy : map[comp]);
		}

		internal Object MemberwiseCloneObject()
		{
			Object o = (Object)MemberwiseClone();
			o.m_Id = ++s_NextId;
			return o;
		}

		static void RemapFields(object target, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != stop && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(target, Remap(f.GetValue(target), map, (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized));
		}

		/// <summary>A field's value in the copy: its objects point into the copy, and its arrays, lists and, where Unity serializes it, [Serializable]
		/// class or struct values are the copy's own (Unity copies what it serializes).</summary>
		static object Remap(object v, Dictionary<Object, Object> map, bool serialized)
		{
			Object mapped;
			if (v is Object ov) return map.TryGetValue(ov, out mapped) ? mapped : v;
			if (v is Array arr)
			{
				Array na = (Array)arr.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map, serialized), i);
				return na;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) nl.Add(Remap(e, map, serialized));
				return nl;
			}
			Type vt = v == null ? null : v.GetType();
			if (!serialized || vt == null || !vt.IsSerializable || vt.Namespace != null || vt.IsEnum || vt.IsPrimitive) return v;
			object copy = s_MemberwiseClone.Invoke(v, null);
			RemapFields(copy, typeof(object), map);
			return copy;
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		/// <summary>Active objects and enabled components of the type, as Unity finds them.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in PlayerLoop.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed && (!(c is Behaviour b) || b.enabled)) list.Add(c);
			}
			return list.ToArray();
		}
	}

	public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}

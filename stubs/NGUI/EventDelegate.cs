// Stand-in for NGUI's EventDelegate: a callback, or a target MonoBehaviour and method name with parameters, that Execute calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of the target method: obj is what is passed.</summary>
	public class Parameter
	{
		public UnityEngine.Object obj;
		readonly Type m_Type;

		internal Parameter(Type type) { m_Type = type; }

		/// <summary>obj as the method wants it: itself, its GameObject, or a component of it.</summary>
		internal object value
		{
			get
			{
				if (obj == null) return m_Type.IsValueType ? Activator.CreateInstance(m_Type) : null;
				if (m_Type.IsInstanceOfType(obj)) return obj;
				if (m_Type == typeof(GameObject) && obj is Component c) return c.gameObject;
				if (typeof(Component).IsAssignableFrom(m_Type))
				{
					GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
					if (go != null) return go.GetComponent(m_Type);
				}
				return null;
			}
		}
	}

	const BindingFlags kAnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	Callback m_Callback;
	MonoBehaviour m_Target;
	string m_MethodName;
	MethodInfo m_Method;
	Parameter[] m_Parameters;
	bool m_Cached;
	/// <summary>Wired in a written-out scene (data/Scene): the path of the target's object under the level's root, "" the root, where the
	/// level's script is; the target is the component there that has the method, looked up when it is first called.</summary>
	internal string m_ScenePath;

	public EventDelegate() { }

	public EventDelegate(Callback call) { m_Callback = call; }

	public MonoBehaviour target
	{
		get { return m_Target; }
		set { m_Target = value; m_Callback = null; m_Cached = false; }
	}

	public string methodName
	{
		get { return m_MethodName; }
		set { m_MethodName = value; m_Callback = null; m_Cached = false; }
	}

	/// <summary>One per argument of the target's method, to be filled before Execute.</summary>
	public Parameter[] parameters
	{
		get { Cache(); return m_Parameters; }
	}

	void Cache()
	{
		if (m_Target == null && m_ScenePath != null) target = SceneTarget();
		if (m_Cached) return;
		m_Cached = true;
		m_Method = null;
		if (m_Target != null && !string.IsNullOrEmpty(m_MethodName))
		{
			for (Type t = m_Target.GetType(); t != null && m_Method == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(kAnyInstance))
					if (mi.Name == m_MethodName && !mi.IsGenericMethodDefinition) { m_Method = mi; break; }
		}
		ParameterInfo[] infos = m_Method == null ? new ParameterInfo[0] : m_Method.GetParameters();
		m_Parameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; i++) m_Parameters[i] = new Parameter(infos[i].ParameterType);
	}

	MonoBehaviour SceneTarget()
	{
		Transform t = Application.s_LevelRoot == null ? null : Application.s_LevelRoot.transform.Find(m_ScenePath);
		if (t == null) return null;
		foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
			for (Type type = mb.GetType(); type != null; type = type.BaseType)
				if (Array.Exists(type.GetMethods(kAnyInstance), m => m.Name == m_MethodName)) return mb;
		return null;
	}

	/// <summary>Calls the callback or the target's method; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		Cache();
		if (m_Method == null || m_Target == null) return false;
		object[] args = new object[m_Parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = m_Parameters[i].value;
		try
		{
			m_Method.Invoke(m_Target, args);
		}
		catch (TargetInvocationException ex)
		{
			ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
		}
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null) list[i].Execute();
	}

	/// <summary>Replaces what the list held by the one callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}
}

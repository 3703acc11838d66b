// Stand-in for UnityEngine.Component and Behaviour: the object a component sits on, and its enabled switch.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnabled;

		public GameObject gameObject { get { return m_GameObject; } }

		public override string name { get { return m_GameObject == null ? base.name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; } }

		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

		/// <summary>
		/// Unity reports a tag that is not defined; this stub just compares, giving false.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		internal virtual void ResetRuntimeState() { m_Awoken = m_Started = m_OnEnabled = false; }

		internal override void OnDestroyObject()
		{
			base.OnDestroyObject();
			if (m_GameObject != null) m_GameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy) PlayerLoop.EnabledChanged(this, value);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}
}

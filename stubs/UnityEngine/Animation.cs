// Stand-in for Unity's Animator and its controller: states per layer whose normalized time grows with Time.time and speed; parameters are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
	}

	/// <summary>What a controller asset holds, as far as callers read it: layers, states (tag, length in seconds), parameters, and
	/// transitions a parameter starts. An empty controller (or none) still plays any state asked for, one second long.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State
		{
			public string m_Name;
			public string m_Tag;
			public float m_Length;
			/// <summary>The state it goes on to when it ends (a transition on exit time); null: it stays.</summary>
			public string m_Next;
		}

		internal List<string> m_Layers = new List<string> { "Base Layer" };
		internal List<List<State>> m_States = new List<List<State>> { new List<State>() };
		internal List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
		internal Dictionary<string, KeyValuePair<int, string>> m_Transitions = new Dictionary<string, KeyValuePair<int, string>>();

		internal virtual RuntimeAnimatorController Source { get { return this; } }

		/// <summary>Adds a layer and returns its index.</summary>
		public int AddLayer(string layerName)
		{
			m_Layers.Add(layerName);
			m_States.Add(new List<State>());
			return m_Layers.Count - 1;
		}

		/// <summary>Adds a state to a layer; the first state of a layer is its default state.</summary>
		public void AddState(string stateName, string tag = "", float length = 1f, int layer = 0, string next = null)
		{
			m_States[layer].Add(new State { m_Name = stateName, m_Tag = tag ?? "", m_Length = length, m_Next = next });
		}

		public void AddParameter(string paramName, AnimatorControllerParameterType type)
		{
			m_Parameters.Add(new AnimatorControllerParameter { name = paramName, type = type });
		}

		/// <summary>Setting the bool parameter true, or the trigger, plays the state on the layer.</summary>
		public void AddTransition(string paramName, string stateName, int layer = 0)
		{
			m_Transitions[paramName] = new KeyValuePair<int, string>(layer, stateName);
		}

		internal State FindState(int layer, string stateName)
		{
			if (layer < 0 || layer >= m_States.Count) return null;
			return m_States[layer].Find(s => s.m_Name == stateName);
		}
	}

	/// <summary>Stands for the controller it overrides.</summary>
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		internal override RuntimeAnimatorController Source
		{
			get { return runtimeAnimatorController == null ? this : runtimeAnimatorController.Source; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal string m_LayerName;
		internal string m_Tag;
		internal float m_Length;
		internal float m_NormalizedTime;

		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public int shortNameHash { get { return m_Name == null ? 0 : Animator.StringToHash(m_Name); } }
		public int fullPathHash { get { return m_Name == null ? 0 : Animator.StringToHash(m_LayerName + "." + m_Name); } }

		public bool IsName(string name)
		{
			return m_Name != null && (name == m_Name || name == m_LayerName + "." + m_Name);
		}

		/// <summary>The controller's tag of the state; a state the controller does not list is taken to carry the tags its name contains.</summary>
		public bool IsTag(string tag)
		{
			if (m_Name == null || string.IsNullOrEmpty(tag)) return false;
			return m_Tag != null ? m_Tag == tag : m_Name.Contains(tag);
		}
	}

	public struct AnimatorTransitionInfo
	{
		public float normalizedTime;
	}

	/// <summary>No motion is computed: each layer holds its state and a normalized time that grows lazily from Time.time.</summary>
	public class Animator : Behaviour
	{
		class Layer
		{
			public string m_Name;
			public string m_State;
			public float m_Norm;
			public float m_Weight = 1f;
			public object Clone() { return MemberwiseClone(); }
		}

		static Dictionary<int, string> s_HashNames = new Dictionary<int, string>();

		RuntimeAnimatorController m_Controller;
		List<Layer> m_Layers = new List<Layer>();
		float m_Since = Time.time;
		float m_Speed = 1f;
		Dictionary<string, object> m_Params = new Dictionary<string, object>();

		public Animator() { Rebind(); }

		internal override void ResetRuntimeState()
		{
			base.ResetRuntimeState();
			m_Layers = m_Layers.ConvertAll(l => (Layer)l.Clone());
			m_Params = new Dictionary<string, object>(m_Params);
		}

		/// <summary>FNV-1a of the name; the names hashed are remembered so that Play(hash) finds the state.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
			s_HashNames[(int)h] = name;
			return (int)h;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; Rebind(); }
		}

		RuntimeAnimatorController Source { get { return m_Controller == null ? null : m_Controller.Source; } }

		public float speed
		{
			get { return m_Speed; }
			set { Fold(); m_Speed = value; }
		}

		public int layerCount { get { return m_Layers.Count; } }

		public AnimatorControllerParameter[] parameters
		{
			get { return Source == null ? new AnimatorControllerParameter[0] : Source.m_Parameters.ToArray(); }
		}

		/// <summary>Brings every layer's time up to now, so that a change of speed counts from here.</summary>
		void Fold()
		{
			float now = Time.time;
			foreach (Layer l in m_Layers) l.m_Norm += (now - m_Since) * m_Speed / Length(m_Layers.IndexOf(l), l.m_State);
			m_Since = now;
		}

		float Length(int layer, string state)
		{
			RuntimeAnimatorController.State s = Source == null ? null : Source.FindState(layer, state);
			return s == null || s.m_Length <= 0f ? 1f : s.m_Length;
		}

		/// <summary>Back to each layer's default state at time 0.</summary>
		public void Rebind()
		{
			m_Layers.Clear();
			m_Since = Time.time;
			RuntimeAnimatorController src = Source;
			if (src == null) { m_Layers.Add(new Layer { m_Name = "Base Layer" }); return; }
			for (int i = 0; i < src.m_Layers.Count; i++)
				m_Layers.Add(new Layer { m_Name = src.m_Layers[i], m_State = src.m_States[i].Count > 0 ? src.m_States[i][0].m_Name : null });
		}

		public int GetLayerIndex(string layerName)
		{
			int i = m_Layers.FindIndex(l => l.m_Name == layerName);
			if (i >= 0 || Source != null) return i;
			Fold();
			m_Layers.Add(new Layer { m_Name = layerName });
			return m_Layers.Count - 1;
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_Layers[layerIndex].m_Weight = weight; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		/// <summary>Starts the state on the layer (-1: the first), at the normalized time given or from its start.</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Fold();
			int dot = stateName.LastIndexOf('.');
			if (layer < 0 && dot > 0) layer = m_Layers.FindIndex(l => l.m_Name == stateName.Substring(0, dot));
			if (dot > 0) stateName = stateName.Substring(dot + 1);
			if (layer < 0) layer = 0;
			if (layer >= m_Layers.Count) return;
			Layer lay = m_Layers[layer];
			if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = lay.m_State == stateName ? lay.m_Norm : 0f;
			lay.m_State = stateName;
			lay.m_Norm = normalizedTime;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			string name;
			if (stateNameHash != 0 && s_HashNames.TryGetValue(stateNameHash, out name)) Play(name, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = m_Layers[layerIndex];
			// 終わった状態は次の状態へ (終了時刻での遷移)、残りの時間はそのまま
			for (RuntimeAnimatorController.State cur = Source == null || l.m_State == null ? null : Source.FindState(layerIndex, l.m_State); cur != null && cur.m_Next != null; cur = Source.FindState(layerIndex, l.m_State))
			{
				Fold();
				if (l.m_Norm < 1f) break;
				float over = (l.m_Norm - 1f) * Length(layerIndex, l.m_State);
				l.m_State = cur.m_Next;
				l.m_Norm = over / Length(layerIndex, l.m_State);
			}
			RuntimeAnimatorController.State s = Source == null || l.m_State == null ? null : Source.FindState(layerIndex, l.m_State);
			float len = Length(layerIndex, l.m_State);
			return new AnimatorStateInfo
			{
				m_Name = l.m_State,
				m_LayerName = l.m_Name,
				m_Tag = s == null ? null : s.m_Tag,
				m_Length = len,
				m_NormalizedTime = l.m_Norm + (Time.time - m_Since) * m_Speed / len,
			};
		}

		/// <summary>States change at once here, so there is never a next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

		void Fire(string name)
		{
			KeyValuePair<int, string> to;
			if (Source != null && Source.m_Transitions.TryGetValue(name, out to)) Play(to.Value, to.Key, 0f);
		}

		T Get<T>(string name)
		{
			object v;
			return m_Params.TryGetValue(name, out v) && v is T t ? t : default(T);
		}

		public void SetBool(string name, bool value)
		{
			m_Params[name] = value;
			if (value) Fire(name);
		}

		public bool GetBool(string name) { return Get<bool>(name); }
	}
}

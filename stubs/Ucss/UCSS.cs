// Stand-in for the UCSS client: records each service's URL and hands requests to the in-process game server; replies come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using GameServer;

namespace Ucss
{
	public static class UCSS
	{
		/// <summary>A reply waiting for its frame.</summary>
		class Pending
		{
			public string m_Id;
			public int m_Frame;
			public float m_Time;
			public Action m_Deliver;
		}

		/// <summary>Hidden object kept across scenes; its Update delivers the replies that are due.</summary>
		class Dispatcher : MonoBehaviour
		{
			void Update()
			{
				foreach (Pending p in s_Pending.ToArray())
				{
					if (p.m_Frame >= Time.frameCount || p.m_Time > Time.time + 1e-5f || !s_Pending.Remove(p)) continue;
					try
					{
						p.m_Deliver();
					}
					catch (Exception ex)
					{
						PlayerLoop.Report(ex);
					}
				}
			}

			/// <summary>The world is gone (a test's reset): so are its services and replies.</summary>
			void OnDestroy()
			{
				if (s_Dispatcher != this) return;
				s_Pending.Clear();
				s_Urls.Clear();
			}
		}

		static Dictionary<UCSSservices, string> s_Urls = new Dictionary<UCSSservices, string>();
		static List<Pending> s_Pending = new List<Pending>();
		static Dispatcher s_Dispatcher;
		static int s_LastId;

		static void Later(string id, float seconds, Action deliver)
		{
			if (s_Dispatcher == null)
			{
				GameObject go = new GameObject("UCSS");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Dispatcher = go.AddComponent<Dispatcher>();
			}
			s_Pending.Add(new Pending { m_Id = id, m_Frame = Time.frameCount, m_Time = Time.time + seconds, m_Deliver = deliver });
		}

		public static void InitService(UCSSprotocols protocol, UCSSservices service, string url, Action onInited, Action<string, string> onError)
		{
			s_Urls[service] = url;
			Later(null, 0f, () => onInited?.Invoke());
		}

		/// <summary>Gives the request a transaction id and lets the game server stand-in answer it.</summary>
		public static void DoRequest(UCSSservices service, AMFRequest request)
		{
			string id = (++s_LastId).ToString();
			request.transactionId = id;
			if (!s_Urls.ContainsKey(service))
			{
				Later(id, 0f, () => request.onError?.Invoke("Service " + service + " is not initialised", id));
				return;
			}
			Reply reply = Server.Handle(request.target, request.parameters);
			switch (reply.m_Outcome)
			{
			case Outcome.Error:
				Later(id, 0f, () => request.onError?.Invoke(reply.m_Error, id));
				break;
			case Outcome.TimeOut:
				Later(id, request.timeOut, () => request.onTimeOut?.Invoke(id));
				break;
			default:
				Later(id, 0f, () => request.successCallback?.Invoke(reply.m_Result, id));
				break;
			}
		}

		public static void RemoveTransaction(UCSSservices service, string transactionId)
		{
			s_Pending.RemoveAll(p => p.m_Id == transactionId);
		}
	}
}

// Stand-in for the game's PHP API and data server: in the same process, one store of players in memory, a handler per target.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace GameServer
{
	/// <summary>How a request is answered: a result (handler), an empty reply, a transport error or no reply (timeout).</summary>
	public enum Outcome
	{
		Answer,
		Empty,
		Error,
		TimeOut
	}

	public class Reply
	{
		public Outcome m_Outcome;
		public CAsResult m_Result;
		public string m_Error;
	}

	/// <summary>Marks a static handler CAsResult (Call) of a target, e.g. "AccountService.changeUserName". Session = false: no session is checked.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class TargetAttribute : Attribute
	{
		public string m_Name;
		public bool Session = true;

		public TargetAttribute(string name) { m_Name = name; }
	}

	/// <summary>One request as a handler sees it: its parameters and the player it is for.</summary>
	public class Call
	{
		public string m_Target;
		public object[] m_Params;
		/// <summary>The session's player (checked before the handler), or the one the handler sets.</summary>
		public PlayerState m_Player;

		public Call(string target, object[] parameters)
		{
			m_Target = target;
			m_Params = parameters ?? new object[0];
		}

		public CAsSession Session { get { return m_Params.Length > 0 ? m_Params[0] as CAsSession : null; } }

		public string Str(int i) { return m_Params[i] as string; }

		public int Int(int i) { return Convert.ToInt32(m_Params[i]); }

		public CAsResult Ok(object value) { return new CAsResult { code = StatusCodes.kStatusNormal, value = value }; }

		public CAsResult Fail(int code, string message = "") { return new CAsResult { code = code, message = message }; }
	}

	public static class Server
	{
		class Entry
		{
			public Func<Call, CAsResult> m_Handler;
			public bool m_Session;
		}

		const int kFirstPlayerId = 100000001;

		static Dictionary<string, Entry> s_Handlers;
		static Queue<Outcome> s_Forced = new Queue<Outcome>();
		static System.Random s_Random = new System.Random(1);
		static int s_NextPlayerId = kFirstPlayerId;

		/// <summary>The store: player ID → player. It holds from the start the development account DownloadTestMain logs in as.</summary>
		public static Dictionary<string, PlayerState> Players = new Dictionary<string, PlayerState> { { kDevPlayerId, DevPlayer() } };

		const string kDevPlayerId = "PLAYER_ID_PLACEHOLDER";

		static PlayerState DevPlayer() { return new PlayerState(kDevPlayerId, "PASSWORD_PLACEHOLDER", "Dev", "DEVDEV00"); }

		/// <summary>The resource version the server holds; a login with an older one (not 0) answers 20003.</summary>
		public static int ResourceVersion = 1;

		static DateTime? s_Now;

		/// <summary>The server's clock; a test may set it (Reset gives the real clock back).</summary>
		public static DateTime Now { get { return s_Now ?? DateTime.Now; } set { s_Now = value; } }

		/// <summary>For tests: a store holding only the development account, no forced outcomes, the first IDs and random strings again.</summary>
		public static void Reset()
		{
			Players.Clear();
			Players.Add(kDevPlayerId, DevPlayer());
			s_Forced.Clear();
			s_Random = new System.Random(1);
			s_NextPlayerId = kFirstPlayerId;
			ResourceVersion = 1;
			s_Now = null;
		}

		/// <summary>For tests: the next request is answered empty, with a transport error or not at all (timeout), without reaching its handler.</summary>
		public static void ForceNext(Outcome outcome) { s_Forced.Enqueue(outcome); }

		/// <summary>The table target → handler, from the [Target] methods of the classes in this namespace (one class a service).</summary>
		static Dictionary<string, Entry> Handlers
		{
			get
			{
				if (s_Handlers != null) return s_Handlers;
				var table = new Dictionary<string, Entry>();
				foreach (Type t in typeof(Server).Assembly.GetTypes())
				{
					if (t.Namespace != typeof(Server).Namespace) continue;
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						TargetAttribute a = m.GetCustomAttribute<TargetAttribute>();
						if (a == null) continue;
						table.Add(a.m_Name, new Entry { m_Handler = (Func<Call, CAsResult>)Delegate.CreateDelegate(typeof(Func<Call, CAsResult>), m), m_Session = a.Session });
					}
				}
				return s_Handlers = table;
			}
		}

		/// <summary>Answers one request: a forced outcome if one is queued, an error for an unknown target, else the handler's result (30003 for a session the server did not issue).</summary>
		public static Reply Handle(string target, object[] parameters)
		{
			if (s_Forced.Count > 0)
			{
				Outcome forced = s_Forced.Dequeue();
				if (forced != Outcome.Answer) return new Reply { m_Outcome = forced, m_Error = forced == Outcome.Error ? "Forced error" : null };
			}
			Entry entry;
			if (target == null || !Handlers.TryGetValue(target, out entry)) return new Reply { m_Outcome = Outcome.Error, m_Error = "Method " + target + " not found" };
			Call call = new Call(target, parameters);
			CAsResult result;
			if (entry.m_Session && (call.m_Player = FindBySession(call.Session)) == null) result = call.Fail(StatusCodes.kStatusSessionError);
			else
			{
				try
				{
					result = entry.m_Handler(call);
				}
				catch (Exception ex)
				{
					PlayerLoop.Report(ex);
					result = call.Fail(StatusCodes.kStatusServerError);
				}
			}
			result.time = Now;
			if (call.m_Player != null) result.sequence = ++call.m_Player.m_Sequence;
			else if (call.Session != null) result.sequence = call.Session.sequence;
			return new Reply { m_Outcome = Outcome.Answer, m_Result = result };
		}

		/// <summary>The player whose current session this is, or null.</summary>
		public static PlayerState FindBySession(CAsSession session)
		{
			PlayerState p;
			if (session == null || string.IsNullOrEmpty(session.session_id) || session.usr_player_id == null) return null;
			if (!Players.TryGetValue(session.usr_player_id, out p) || p.m_SessionId != session.session_id) return null;
			return p;
		}

		public static PlayerState Find(string playerId)
		{
			PlayerState p;
			return playerId != null && Players.TryGetValue(playerId, out p) ? p : null;
		}

		/// <summary>A new player in the store, with the next nine-digit ID and a new password.</summary>
		public static PlayerState AddPlayer(string name)
		{
			PlayerState p = new PlayerState((s_NextPlayerId++).ToString(), RandomString(16, kAlnum), name, RandomString(8, kUpper));
			Players.Add(p.m_Id, p);
			return p;
		}

		public const string kAlnum = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		public const string kUpper = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		public const string kLower = "abcdefghijkmnpqrstuvwxyz23456789";
		public const string kHex = "0123456789abcdef";

		/// <summary>A non-negative random int from the server's generator (a live's seed).</summary>
		public static int RandomInt() { return s_Random.Next(); }

		/// <summary>A number from 0 to a_Max - 1 from the server's random (what a draw rolls).</summary>
		public static int Roll(int a_Max) { return s_Random.Next(a_Max); }

		public static string RandomString(int length, string alphabet)
		{
			StringBuilder sb = new StringBuilder(length);
			for (int i = 0; i < length; i++) sb.Append(alphabet[s_Random.Next(alphabet.Length)]);
			return sb.ToString();
		}

		/// <summary>A deep copy, so what the client is sent is not the store's own object (as over a network).</summary>
		public static T Copy<T>(T value) { return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value)); }
	}
}

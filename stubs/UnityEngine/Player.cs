// Stand-in for the Unity player: makes the first scene, runs frames until Application.Quit or --frames N; a reset for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>dotnet run -- [NAME] [--frames N] [--tap HANDLER]...: no NAME starts the app, NAME starts a scene holding just that MonoBehaviour;
		/// each --tap is a user's tap on a button of the running scene, one a frame after the first, calling that handler.</summary>
		public static int Main(string[] args)
		{
			string scene = null;
			int frames = -1;
			List<string> taps = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
				else if (args[i] == "--tap" && i + 1 < args.Length) taps.Add(args[++i]);
				else scene = args[i];
			}
			if (scene == null) StartApp();
			else if (StartScene(scene) == null)
			{
				Console.Error.WriteLine("No MonoBehaviour named " + scene);
				return 2;
			}
			int n = 0;
			while (!Application.s_Quit && (frames < 0 || n < frames))
			{
				Frame();
				n++;
				if (n <= taps.Count) Tap(taps[n - 1]);
			}
			Console.WriteLine("frames: " + n + ", exceptions: " + Exceptions.Count);
			return Exceptions.Count == 0 ? 0 : 1;
		}

		/// <summary>The first scene: a root object with launch; the game's scene manager then opens the Title scene.</summary>
		public static void StartApp()
		{
			StartScene("launch");
			Type manager = FindType("CSceneManager");
			if (manager != null) manager.GetMethod("StartApp", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
		}

		/// <summary>A root object named after a MonoBehaviour class, holding just that component. The root stands for the scene (a placeholder).</summary>
		public static MonoBehaviour StartScene(string className)
		{
			Type type = FindType(className);
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
			GameObject root = new GameObject(type.Name);
			root.m_IsPlaceholder = true;
			Application.s_LevelRoot = root;
			Application.s_LevelContentPending = true;
			return (MonoBehaviour)root.AddComponent(type);
		}

		/// <summary>A tap on a button: the first active MonoBehaviour holding a public handler of that name (no parameters) gets the call, as NGUI's EventDelegate makes it.</summary>
		static void Tap(string handler)
		{
			foreach (MonoBehaviour target in Object.FindObjectsOfType<MonoBehaviour>())
			{
				MethodInfo method = target.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
				if (method == null) continue;
				try { method.Invoke(target, null); }
				catch (TargetInvocationException ex) { PlayerLoop.Report(ex.InnerException); }
				return;
			}
			Debug.LogWarning("Tap: no handler " + handler);
		}

		static Type FindType(string name)
		{
			Type[] types = typeof(Player).Assembly.GetTypes();
			return Array.Find(types, t => t.Name == name && t.Namespace == null)
				?? Array.Find(types, t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) && t.Namespace == null);
		}

		public static void Frame() { PlayerLoop.Frame(); }

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) PlayerLoop.Frame();
		}

		/// <summary>Runs frames until the condition holds, at most maxFrames; returns whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				PlayerLoop.Frame();
			}
			return condition();
		}

		/// <summary>Exceptions that scripts threw, which Unity logs and goes on from.</summary>
		public static List<Exception> Exceptions { get { return PlayerLoop.s_Exceptions; } }

		/// <summary>For tests: destroys every object and clears the loop, the loaded assets, the time and the quit flag.</summary>
		public static void Reset()
		{
			PlayerLoop.Reset();
			Resources.UnloadUnusedAssets();
			Application.s_Quit = false;
			Application.s_LevelRootPending = false;
			Application.s_LevelContentPending = false;
			Application.s_LevelRoot = null;
			Application.s_OpenedURLs.Clear();
			Input.ResetInputAxes();
			TouchScreenKeyboard.s_Shown = null;
		}
	}
}

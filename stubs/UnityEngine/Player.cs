// Stand-in for the Unity player: makes the first scene, runs frames until Application.Quit or --frames N with the user's input (taps, clicks, keys, the home button); a reset for tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>dotnet run -- [NAME] [--frames N] [--tap HANDLER]... [--press LABEL]... [--background N] [--key KEY]... [--axis NAME VALUE]...:
		/// no NAME starts the app, NAME starts a scene holding just that MonoBehaviour; each --tap is a user's tap on a button of the running scene,
		/// calling that handler, and each --press a click on the IMGUI button of that label, one a frame after the first, in order; --background sends
		/// the app to the background after frame N and brings it back; --key holds a key or mouse button (Mouse0..2) and --axis sets an axis from the start.</summary>
		public static int Main(string[] args)
		{
			string scene = null;
			int frames = -1;
			int background = -1;
			List<Action> taps = new List<Action>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
				else if (args[i] == "--tap" && i + 1 < args.Length) { string handler = args[++i]; taps.Add(() => Tap(handler)); }
				else if (args[i] == "--press" && i + 1 < args.Length) { string label = args[++i]; taps.Add(() => GUI.Press(label)); }
				else if (args[i] == "--background" && i + 1 < args.Length) background = int.Parse(args[++i]);
				else if (args[i] == "--key" && i + 1 < args.Length) Input.SetKey(Enum.Parse<KeyCode>(args[++i]), true);
				else if (args[i] == "--axis" && i + 2 < args.Length) { Input.SetAxis(args[i + 1], float.Parse(args[i + 2], CultureInfo.InvariantCulture)); i += 2; }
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
				if (n <= taps.Count) taps[n - 1]();
				if (n == background)
				{
					ApplicationPause(true);
					ApplicationPause(false);
				}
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

		/// <summary>The app goes to the background (true) or comes back (false), as a phone's home button and its return make it:
		/// every active MonoBehaviour that has OnApplicationPause gets it.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour target in Object.FindObjectsOfType<MonoBehaviour>()) PlayerLoop.Call(target, "OnApplicationPause", paused);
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

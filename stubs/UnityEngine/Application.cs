// Stand-in for UnityEngine.Application, Screen and SystemInfo: the save folder, level loads, quitting, a phone's screen and blank screenshots of it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static bool s_Quit;
		internal static List<string> s_OpenedURLs = new List<string>();

		/// <summary>The URLs OpenURL was given, oldest first.</summary>
		public static IReadOnlyList<string> OpenedURLs { get { return s_OpenedURLs; } }

		public static string loadedLevelName { get; private set; } = "";

		/// <summary>GAME_DATA_DIR, else save/ under the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(dir);
				return dir.TrimEnd('/');
			}
		}

		/// <summary>Scenes are not written: every root object not kept by DontDestroyOnLoad goes, and the name is kept.
		/// The next root object made with the level's name stands for the level's content: it is a placeholder.</summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in PlayerLoop.AllObjects())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) PlayerLoop.DestroyNow(go);
			loadedLevelName = name;
			s_LevelRootPending = true;
		}

		internal static bool s_LevelRootPending;
		/// <summary>The level root's first script is still to come: what the level held is made with it.</summary>
		internal static bool s_LevelContentPending;
		internal static GameObject s_LevelRoot;

		/// <summary>Every scene holds a main camera: under the level's root placeholder, one stands for it.</summary>
		internal static Camera SceneCamera()
		{
			if (s_LevelRoot == null || !s_LevelRoot.activeInHierarchy) return null;
			Transform t = s_LevelRoot.transform.Find("Main Camera");
			t.gameObject.tag = "MainCamera";
			return t.gameObject.GetComponent<Camera>();
		}

		public static void LoadLevelAdditive(string name) { Debug.Log("LoadLevelAdditive " + name); }

		public static void LoadLevelAdditive(int index) { Debug.Log("LoadLevelAdditive " + index); }

		public static void Quit() { s_Quit = true; }

		public static void OpenURL(string url) { s_OpenedURLs.Add(url); }

		/// <summary>Nothing is rendered: writes a blank image of the screen's size at the path.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Texture2D screen = new Texture2D(Screen.width, Screen.height);
			screen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			File.WriteAllBytes(filename, screen.EncodeToPNG());
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in Phone"; } }
		public static string operatingSystem { get { return "Android OS 5.0 / stand-in"; } }
	}
}

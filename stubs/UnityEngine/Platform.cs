// Stand-in for Unity's Time, Application, Debug, Input, Screen, SystemInfo and Handheld (headless, fixed-step).
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>Game time advances by EngineHost.Step scaled by timeScale each frame, never by the wall clock.</summary>
	public static class Time
	{
		public static float deltaTime
		{
			get { return EngineHost.deltaTime; }
		}

		public static float time
		{
			get { return (float)EngineHost.time; }
		}

		public static float timeScale
		{
			get { return EngineHost.timeScale; }
			set { EngineHost.timeScale = value < 0f ? 0f : value; }
		}

		/// <summary>Stored; AddForce uses it as Unity's physics step does. The stand-in steps physics once per frame.</summary>
		public static float fixedDeltaTime
		{
			get { return EngineHost.fixedDeltaTime; }
			set { EngineHost.fixedDeltaTime = value; }
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>$GAME_DATA_DIR if set (read each time), else ~/.local/share/runner-game; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "runner-game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static int targetFrameRate { get; set; }

		public static string version
		{
			get { return "1.0"; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void OpenURL(string url)
		{
			EngineHost.Log("OpenURL: " + url);
		}

		/// <summary>OnApplicationQuit on every live behaviour, then EngineHost.QuitRequested is true.</summary>
		public static void Quit()
		{
			EngineHost.RequestQuit();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Log(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			EngineHost.Log("Error: " + (message == null ? "Null" : message.ToString()));
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		/// <summary>True during the frame after EngineHost.PressKey(key).</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return EngineHost.GetKeyDown(key);
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}

	public static class SystemInfo
	{
		public static int systemMemorySize
		{
			get { return 4096; }
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			EngineHost.Log("Handheld.Vibrate");
		}
	}
}

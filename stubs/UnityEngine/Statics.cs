// Stand-in for the Unity engine's static services (Debug, Time, PlayerPrefs, Application, Input,
// GUI, Handheld, SystemInfo): console output, game time, in-memory prefs and input fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("[Log] " + message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[Warning] " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[Error] " + message);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeSinceLevelLoad { get { return time - Host.LevelLoadTime; } }
	}

	/// <summary>
	/// Values live only in this in-memory dictionary for the life of the process, unlike Unity,
	/// which keeps PlayerPrefs on disk between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_Values[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_Values[key] = value;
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
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string levelName)
		{
			Host.s_PendingLevel = levelName;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Quit]");
			Host.QuitRequested = true;
		}
	}

	public enum KeyCode
	{
		None,
		Space,
		Escape,
		Return,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static Touch[] s_Touches = new Touch[0];

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			Host.s_ButtonsDrawn.Add(text);
			if (Host.s_PendingClick == text)
			{
				Host.s_PendingClick = null;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Both calls do nothing here, while Unity shows and hides the device's activity spinner on iOS
	/// and Android.
	/// </summary>
	public static class Handheld
	{
		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
	}
}

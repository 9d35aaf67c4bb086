// Stand-in for the game engine: the phone around the game (Time, Screen, Input, Application, Debug
// with its kept log, PlayerPrefs persisted under GAME_DATA_DIR, SystemInfo, Handheld, scenes, the
// phone's Java side). Videos, vibration and opened links only write a line to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public sealed class Screen
	{
		private static ScreenOrientation _orientation = ScreenOrientation.Portrait;

		public static int width { get { return IsLandscape ? 1920 : 1080; } }
		public static int height { get { return IsLandscape ? 1080 : 1920; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

		/// <summary>Takes effect at once, swapping the resolution.</summary>
		public static ScreenOrientation orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		private static bool IsLandscape
		{
			get { return _orientation == ScreenOrientation.LandscapeLeft || _orientation == ScreenOrientation.LandscapeRight; }
		}
	}

	public enum KeyCode { None, Escape, Return }

	/// <summary>Holds what the host sets: the keys (Escape is the phone's back button). The host calls a
	/// button's handler itself, so no touch or mouse button is ever held.</summary>
	public sealed class Input
	{
		private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get; private set; }

		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }

		/// <summary>The key counts as pressed during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			KeysDown.Add(key);
		}

		internal static void EndFrame()
		{
			KeysDown.Clear();
		}
	}

	public class Application
	{
		/// <summary>The phone's storage for one player: GAME_DATA_DIR, else ./game-data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "game-data" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static bool isQuitRequested { get; private set; }

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			isQuitRequested = true;
		}
	}

	public class Debug
	{
		private static readonly List<string> Kept = new List<string>();

		/// <summary>The lines logged so far (the last 2000), as the phone's app log keeps them.</summary>
		public static string[] KeptLog
		{
			get { lock (Kept) return Kept.ToArray(); }
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		private static void Write(string level, object message)
		{
			string line = level + message;
			lock (Kept)
			{
				Kept.Add(line);
				if (Kept.Count > 2000)
					Kept.RemoveAt(0);
			}
			Console.Error.WriteLine(line);
		}
	}

	/// <summary>Persisted as JSON in GAME_DATA_DIR/PlayerPrefs.json.</summary>
	public sealed class PlayerPrefs
	{
		private static Dictionary<string, string> Values;
		private static string LoadedFrom;

		private static Dictionary<string, string> Store
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (LoadedFrom != file)
				{
					LoadedFrom = file;
					Values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return Values;
			}
		}

		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { string v; return Store.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { string v; return Store.TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Store.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }

		private static void Set(string key, string value)
		{
			Store[key] = value;
			File.WriteAllText(LoadedFrom, JsonSerializer.Serialize(Values));
		}
	}

	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS (stand-in on " + System.Runtime.InteropServices.RuntimeInformation.OSDescription + ")"; } }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate");
		}

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}

	/// <summary>The phone's Java side: the game's base activity answers GetAppLog with the kept log.</summary>
	public class AndroidJavaClass : IDisposable
	{
		private readonly string ClassName;

		public AndroidJavaClass(string className)
		{
			ClassName = className;
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName == "GetAppLog" && typeof(T) == typeof(string))
				return (T)(object)string.Join("\n", Debug.KeptLog);
			Debug.LogWarning("AndroidJavaClass " + ClassName + " has no static " + methodName);
			return default(T);
		}

		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public class SceneManager
	{
		private static string Active = "Main";

		public static Scene GetActiveScene()
		{
			return new Scene { name = Active };
		}

		public static void LoadScene(string sceneName)
		{
			if (!string.IsNullOrEmpty(sceneName))
				Active = sceneName;
		}
	}
}

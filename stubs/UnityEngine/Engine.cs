// Stand-in for UnityEngine's Time, Input, Screen, Camera, Application, Debug and PlayerPrefs.
// Time runs on the host's frames; input is what the host set for the frame; storage is a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's frame clock, input, camera, logging and PlayerPrefs for a host that drives
	/// them. Each frame the host calls Time.BeginFrame and Input.BeginFrame, which turn the keys
	/// queued in pressed into that frame's down set. PlayerPrefs persists to a JSON file.
	/// </summary>
	public static class Time
	{
		static float m_TimeScale = 1;
		internal static bool inFixed;
		static float frameDelta;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime = Host.FrameTime;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime * m_TimeScale : frameDelta * m_TimeScale; } }
		public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = Math.Max(0, value); } }

		internal static void BeginFrame(float dt)
		{
			frameDelta = dt;
			unscaledTime += dt;
			time += dt * m_TimeScale;
		}
		internal static void Reset() { time = 0; unscaledTime = 0; m_TimeScale = 1; }
	}

	public enum KeyCode
	{
		None, Backspace, Delete, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, RightControl,
		UpArrow, DownArrow, LeftArrow, RightArrow, F1,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		internal static bool mouseHeld;
		internal static List<KeyCode> pressed = new List<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		// The buttons of Unity's default input settings and the project's own up and down.
		static Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
		{
			{ "Cancel", new[] { KeyCode.Escape } },
			{ "Submit", new[] { KeyCode.Return } },
			{ "up", new[] { KeyCode.UpArrow } },
			{ "down", new[] { KeyCode.DownArrow } },
		};

		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(pressed);
			pressed.Clear();
		}
		internal static void Reset() { pressed.Clear(); down.Clear(); mouseHeld = false; mousePosition = Vector3.zero; }

		// A key pressed in a frame is down and held for that frame.
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Unlike Unity, where GetKey stays true every frame a key is held, this is true only in
		/// the frame the key was pressed.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// A button name missing from the table gives false here, while Unity throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttons.TryGetValue(buttonName, out KeyCode[] keys) && keys.Any(down.Contains); }
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which returns the axis value.
		/// </summary>
		public static float GetAxis(string axisName) { return 0; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;
		public RenderTexture targetTexture;

		// The enabled camera tagged MainCamera.
		public static Camera main { get { return Host.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Host.FindAll<Camera>().Where(c => c.enabled).ToArray(); } }

		public void Render() { }

		float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 o = transform.position + transform.right * ((p.x - Screen.width / 2f) * UnitsPerPixel) + transform.up * ((p.y - Screen.height / 2f) * UnitsPerPixel);
			return o + transform.forward * p.z;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(Vector3.Dot(d, transform.right) / UnitsPerPixel + Screen.width / 2f,
				Vector3.Dot(d, transform.up) / UnitsPerPixel + Screen.height / 2f, Vector3.Dot(d, transform.forward));
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		// The folder the setting GAME_DATA names, else "data" beside the program.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		internal static void Raise(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write(message?.ToString() ?? "Null", "", LogType.Log); }
		public static void LogError(object message) { Write(message?.ToString() ?? "Null", "", LogType.Error); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }

		static void Write(string message, string stack, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message + (stack != "" ? "\n" + stack : ""));
			Application.Raise(message, stack, type);
		}
	}

	// Kept in playerprefs.json in persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return prefs;
			}
		}
		/// <summary>
		/// Writes the file on every set, while Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Store(string key, object value) { Prefs[key] = value; File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs)); }

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
		public static void SetInt(string key, int value) { Store(key, value); }
		public static void DeleteAll() { Prefs.Clear(); File.Delete(FilePath); }
	}
}

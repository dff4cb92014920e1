// Stand-in for Unity: Application, Time, Input, Screen, Debug, Gizmos, Resources and the other static services,
// written from the project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage { English, Polish, Unknown }

	public static class Application
	{
		static string s_persistentDataPath;
		/// <summary>Settings: where the player's files go (default: a per-user folder), and whether it runs as the editor.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					// Unity's is read-only and set per platform; here it comes from GAME_DATA_PATH
					// or an eartraining folder under local application data, can be set, and the
					// folder is created on each read.
					s_persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "eartraining");
				}
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		/// <summary>
		/// Read-only in Unity; here it can be set, and it starts true only when GAME_EDITOR is 1.
		/// </summary>
		public static bool isEditor { get; set; } = Environment.GetEnvironmentVariable("GAME_EDITOR") == "1";
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? CultureInfo.CurrentCulture.Name;
				// Only Polish or English comes back, judged from LANG or the current culture;
				// Unity reports many more languages.
				return lang.StartsWith("pl", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Polish : SystemLanguage.English;
			}
		}
		/// <summary>
		/// Unity closes the player; this only sets Host.QuitRequested, which ends Host.Run.
		/// </summary>
		public static void Quit() { Host.Quit(); }
		public static void LoadLevel(string name) { Host.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var op = new AsyncOperation();
			Host.RequestLoad(name, op);
			return op;
		}
	}

	public static class Time
	{
		internal static float s_fixedAccumulator;
		internal static bool s_inFixed;
		static float s_deltaTime, s_unscaled;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaled; } }
		public static float fixedDeltaTime { get; set; } = Host.FrameStep;
		public static float time { get; private set; }
		public static int frameCount { get { return Host.FrameCount; } }

		internal static void Advance(float step)
		{
			s_unscaled = step;
			s_deltaTime = step * timeScale;
			time += s_deltaTime;
		}
		internal static void Reset()
		{
			s_fixedAccumulator = 0; s_deltaTime = s_unscaled = 0; time = 0; timeScale = 1f; s_inFixed = false;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Delete, Tab, Return, Escape, Space, LeftShift, RightShift,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static readonly HashSet<int> s_buttonsDown = new HashSet<int>();
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_buttonsDown.Contains(button); }
		/// <summary>Host side: a key or mouse button goes down for this frame.</summary>
		public static void PressKey(KeyCode key) { s_keysDown.Add(key); }
		public static void PressMouse(int button, Vector3 position) { mousePosition = position; s_buttonsDown.Add(button); }
		internal static void Clear() { s_keysDown.Clear(); s_buttonsDown.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		public static int graphicsMemorySize { get { return 1024; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Output(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Host.Output("warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Host.Output("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Host.Output("exception: " + e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		public byte[] bytes { get { return m_bytes; } }
		public string text
		{
			get
			{
				// A byte order mark is not part of the text.
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		/// <summary>The Resources folder the build copies beside the program.</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Host side: makes an asset loadable by path (outside every scene).</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject || asset is Component) Host.MakeAsset(asset);
			s_assets[path] = asset;
		}
		internal static void Clear() { s_assets.Clear(); }

		public static Object Load(string path)
		{
			Object asset;
			// Registered assets come first; otherwise a loose file beside the program is read and
			// always returned as a TextAsset, whereas Unity loads only assets built into the
			// player.
			if (s_assets.TryGetValue(path, out asset)) return asset;
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			if (!Directory.Exists(dir)) return null;
			foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			var o = Load(path);
			if (o is T) return (T)o;
			var go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
			return null;
		}
	}
}

// Stand-in for Unity's engine runtime services: Time, Input, Screen, Application, PlayerPrefs, Resources, Debug, attributes (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum ScreenOrientation { Portrait = 1 }
	public enum KeyCode { Escape = 27 }

	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public class AsyncOperation
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
	}

	public static class Time
	{
		internal static double s_Time, s_Real;
		static float s_Delta;
		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		public static float realtimeSinceStartup { get { return (float)s_Real; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float frame)
		{
			frameCount++;
			s_Delta = frame * timeScale;
			s_Time += s_Delta;
			s_Real += frame;
		}
		internal static void Reset() { s_Time = s_Real = 0; s_Delta = 0; timeScale = 1; frameCount = 0; }
	}

	// Held state set by the host; the Down edges show during the first frame after the press.
	public static class Input
	{
		static Vector3 s_Mouse;
		static bool s_Held, s_PendDown, s_Down;
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PendKeys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_Mouse; } }
		/// <summary>
		/// Only button 0 is tracked, so any other button reads as not pressed, unlike Unity, which
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && (s_Held || s_Down); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		public static void SetMouse(Vector3 position, bool down)
		{
			s_Mouse = position;
			if (down && !s_Held) s_PendDown = true;
			s_Held = down;
		}
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && s_Keys.Add(key)) s_PendKeys.Add(key);
			if (!down) s_Keys.Remove(key);
		}

		internal static void NewFrame()
		{
			s_Down = s_PendDown;
			s_PendDown = false;
			s_KeysDown.Clear();
			s_KeysDown.UnionWith(s_PendKeys);
			s_PendKeys.Clear();
		}
		internal static void Reset()
		{
			s_Mouse = Vector3.zero;
			s_Held = s_PendDown = s_Down = false;
			s_Keys.Clear(); s_PendKeys.Clear(); s_KeysDown.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 320 by 480 until SetResolution is called, unlike Unity, which reports the real
		/// window size.
		/// </summary>
		public static int width { get; private set; } = 320;
		public static int height { get; private set; } = 480;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static void SetResolution(int w, int h) { width = w; height = h; }
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		/// <summary>
		/// Stays Android until SetPlatform is called, unlike Unity, where platform reports the
		/// system the game actually runs on.
		/// </summary>
		static RuntimePlatform s_Platform = RuntimePlatform.Android;

		public static RuntimePlatform platform { get { return s_Platform; } }
		public static void SetPlatform(RuntimePlatform p) { s_Platform = p; }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		// Loads at the end of the current frame; the operation is done from then on.
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name); }
		/// <summary>
		/// Prints the address instead of opening it, unlike Unity, which opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Warnings and errors print just like plain logs, unlike Unity, which marks their
		/// severity.
		/// </summary>
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	// Typed key/value store in a text file: one "type<TAB>key<TAB>value" line per key (\\, \t, \n, \r escaped).
	public static class PlayerPrefs
	{
		static string s_Path = "Cannonball.prefs";
		static Dictionary<string, object> s_Data;

		public static string FilePath { get { return s_Path; } set { s_Path = value; s_Data = null; } }

		static Dictionary<string, object> Data
		{
			get
			{
				if (s_Data != null) return s_Data;
				s_Data = new Dictionary<string, object>();
				if (File.Exists(s_Path))
					foreach (string line in File.ReadAllLines(s_Path, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_Data[k] = i;
						else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_Data[k] = f;
						else if (p[0] == "s") s_Data[k] = v;
					}
				return s_Data;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static T Get<T>(string key, T def) { return Data.TryGetValue(key, out object v) && v is T t ? t : def; }
		/// <summary>
		/// Each set writes the whole file at once, unlike Unity, which writes only on Save or on
		/// quit.
		/// </summary>
		static void Set(string key, object value) { Data[key] = value; Save(); }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void DeleteAll() { Data.Clear(); Save(); }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(s_Path, sb.ToString(), new UTF8Encoding(false));
		}
	}

	// Assets by path: what the host registered first, else a file under Folder (as a TextAsset).
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static string Folder { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void Register(string path, Object asset)
		{
			if (asset is GameObject g) Engine.MarkPrefab(g);
			s_Registered[path] = asset;
		}
		internal static void Clear() { s_Registered.Clear(); s_Loaded.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (s_Registered.TryGetValue(path, out Object r) && r && type.IsInstanceOfType(r)) return r;
			if (!s_Loaded.TryGetValue(path, out Object asset) || !asset)
			{
				asset = null;
				string full = Path.Combine(Folder, path), dir = Path.GetDirectoryName(full);
				if (Directory.Exists(dir))
				{
					string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
					Array.Sort(files, StringComparer.Ordinal);
					if (files.Length > 0)
					{
						// Any file loads as a TextAsset whatever its extension, unlike Unity,
						// which imports images, sounds and prefabs as their own types.
						asset = new TextAsset(File.ReadAllBytes(files[0])) { name = Path.GetFileName(path) };
						s_Loaded[path] = asset;
					}
				}
			}
			return asset != null && type.IsInstanceOfType(asset) ? asset : null;
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (KeyValuePair<string, Object> kv in s_Loaded)
				if (ReferenceEquals(kv.Value, asset)) { s_Loaded.Remove(kv.Key); break; }
		}
		/// <summary>
		/// Nothing is unloaded and the operation is done at once, unlike Unity, which unloads over
		/// later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }
	}
}

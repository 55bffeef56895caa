// Stand-in for the Unity player's services: Time (a fixed 1/60 s frame), Input (fed by the
// host), Screen (900x600), Application (scene loading, quit, URLs, data path), PlayerPrefs (kept
// in a file), Resources (a registry the host fills) and Debug (standard output).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Time {
		public const float frameTime = 1f / 60f;
		static float scale = 1f;
		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// deltaTime is always 1/60 s times timeScale in this stub, whereas Unity measures it from
		/// each real frame.
		/// </summary>
		public static float deltaTime { get { return frameTime * scale; } }
		public static float unscaledDeltaTime { get { return frameTime; } }
		public static float timeScale {
			get { return scale; }
			set { scale = value < 0 ? 0 : value; }
		}
		internal static void Advance() {
			frameCount++;
			time += deltaTime;
			unscaledTime += frameTime;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		/// <summary>The host presses (true) or releases (false) a key before the next frame.</summary>
		public static void SetKey(KeyCode key, bool pressed) {
			if(pressed && held.Add(key)) down.Add(key);
			if(!pressed && held.Remove(key)) up.Add(key);
		}
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 900 by 600 in this stub, whereas Unity reports the real window or
		/// display size.
		/// </summary>
		public static int width { get { return 900; } }
		public static int height { get { return 600; } }
	}


	public static class Application {
		public static int targetFrameRate = 60;
		public static bool isLoadingLevel { get { return PlayerLoop.pendingScene != null; } }
		public static string loadedLevelName { get { return PlayerLoop.loadedScene; } }

		public static void LoadLevel(string name) { PlayerLoop.RequestScene(name); }

		/// <summary>
		/// Quit only logs and calls the host's hook in this stub, whereas Unity closes the player.
		/// </summary>
		public static void Quit() {
			Debug.Log("Application.Quit");
			PlayerLoop.onQuit?.Invoke();
		}

		/// <summary>
		/// OpenURL only logs in this stub, whereas Unity opens the URL with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		/// <summary>BELVIRIA_DATA_PATH points it elsewhere (tests use a temporary folder).</summary>
		public static string persistentDataPath {
			get {
				string p = Environment.GetEnvironmentVariable("BELVIRIA_DATA_PATH");
				if(string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Belviria");
				Directory.CreateDirectory(p);
				return p;
			}
		}
	}

	/// <summary>Key/value settings kept in a file under Application.persistentDataPath, written at each change.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values {
			get {
				string path = FilePath;
				if(values == null || loadedFrom != path) {
					values = new Dictionary<string, string>();
					loadedFrom = path;
					if(File.Exists(path))
						foreach(string line in File.ReadAllLines(path, Encoding.UTF8)) {
							int tab = line.IndexOf('\t');
							if(tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for(int i = 0; i < s.Length; i++) {
				if(s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else b.Append(s[i]);
			}
			return b.ToString();
		}
		/// <summary>
		/// Every change writes the whole file at once in this stub, whereas Unity keeps changes in
		/// memory until Save is called or the player quits.
		/// </summary>
		static void Set(string key, string value) {
			Values[key] = value;
			Save();
		}
		public static void Save() {
			StringBuilder b = new StringBuilder();
			foreach(KeyValuePair<string, string> p in Values) b.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
			File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if(Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) {
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			string v; int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}
	}

	public class AsyncOperation : YieldInstruction {
		/// <summary>
		/// The operation is always done in this stub, whereas Unity's asynchronous operations
		/// finish over later frames.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public static class Resources {
		static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

		/// <summary>The host registers each asset under its Resources path (e.g. "Skill/fireBall").</summary>
		public static void Register(string path, Object asset) { registry[path] = asset; }

		static readonly Dictionary<string, Func<string, Object>> folders = new Dictionary<string, Func<string, Object>>();

		/// <summary>The host's placeholder for every asset of a folder (e.g. blank "Music/" clips),
		/// made on the first load of each name.</summary>
		public static void RegisterFolder(string folder, Func<string, Object> make) { folders[folder] = make; }

		public static Object Load(string path) {
			Object o;
			if(registry.TryGetValue(path, out o)) return o;
			int slash = path.LastIndexOf('/');
			Func<string, Object> make;
			if(slash > 0 && folders.TryGetValue(path.Substring(0, slash), out make)) {
				o = make(path.Substring(slash + 1));
				registry[path] = o;
			}
			return o;
		}
		public static Object Load(string path, Type type) {
			Object o = Load(path);
			if(o == null) return null;
			if(type.IsInstanceOfType(o)) return o;
			return o is GameObject go ? go.GetComponent(type) : null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// UnloadUnusedAssets unloads nothing in this stub, whereas Unity frees assets that are no
		/// longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static Object[] FindObjectsOfTypeAll(Type type) {
			List<Object> list = new List<Object>();
			foreach(Object o in PlayerLoop.AllObjects()) if(type.IsInstanceOfType(o)) list.Add(o);
			foreach(Object o in registry.Values) if(type.IsInstanceOfType(o)) list.Add(o);
			return list.ToArray();
		}
	}

	public static class Debug {
		/// <summary>Where the log goes (standard output unless the host or a test points it elsewhere).</summary>
		public static TextWriter output = Console.Out;
		public static void Log(object message) { output.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { output.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { output.WriteLine("Exception: " + e); }
	}

	public static class GUILayout {
		/// <summary>
		/// Label draws nothing in this stub, whereas Unity lays out and draws a label.
		/// </summary>
		public static void Label(string text) { }
	}
}

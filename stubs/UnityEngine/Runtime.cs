// Stand-in for Unity's runtime services (UnityEngine is not rebuilt): Time, Input, Screen, Application,
// Debug, PlayerPrefs (kept in a file under Application.persistentDataPath) and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt) {
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { timeScale = 1f; deltaTime = 0f; time = 0f; frameCount = 0; }
	}

	public enum KeyCode { Tab, Escape, Delete, LeftShift, LeftControl }

	// the start sets the pointer and keys; "Down" lasts one frame
	public static class Input {
		public static Vector3 mousePosition { get; internal set; }
		static bool mouseDown;
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>
		/// Only the left button (0) can be down in this stub; Unity reports the other mouse buttons
		/// as well.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		/// <summary>
		/// Nothing in this stub adds to held, so GetKey is always false, whereas Unity reports a
		/// key on every frame it is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void PressMouse(Vector3 pos) { mousePosition = pos; mouseDown = true; }
		internal static void PressKey(KeyCode key) { down.Add(key); }
		internal static void EndFrame() { mouseDown = false; down.Clear(); }
		internal static void Reset() { mousePosition = Vector3.zero; mouseDown = false; held.Clear(); down.Clear(); }
	}

	public static class Screen {
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			Screen.width = width;
			Screen.height = height;
		}
		internal static void Reset() { width = 720; height = 1280; }
	}

	public enum SystemLanguage { Japanese, English }

	// what the game asks of the device is recorded for the start to print: no network, no real quit
	public static class Application {
		public static int targetFrameRate = -1;
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "SelleVia");
		/// <summary>
		/// Always English here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		internal static bool quitRequested;
		internal static readonly List<string> notices = new List<string>();

		public static void Quit() {
			quitRequested = true;
			PlayerPrefs.Save();
			notices.Add("quit");
		}
		public static void OpenURL(string url) { notices.Add("open " + url); }
		// an empty file stands for the image; as in a desktop build, a bare name lands in the working folder
		public static void CaptureScreenshot(string filename) {
			string path = Path.GetFullPath(filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new byte[0]);
			notices.Add("screenshot " + path);
		}
		internal static void Reset() { targetFrameRate = -1; quitRequested = false; notices.Clear(); Screen.Reset(); }
	}

	// the game's log is not shown
	public static class Debug {
		public static void Log(object message) { }
		public static void LogWarning(object message) { }
	}

	public class PlayerPrefsException : Exception {
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] kv = line.Split('\t');
							if (kv.Length == 2) prefs[kv[0]] = Encoding.UTF8.GetString(Convert.FromBase64String(kv[1]));
						}
					}
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Prefs) {
				sb.Append(kv.Key).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Value))).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}
		internal static void Reset() { prefs = null; }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	// Resources/<path>.*: text, PNG sprites (sheets cut in 16 x 16 cells), WAV clips; prefabs the start registers
	public static class Resources {
		const int CELL = 16;
		internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, object> cache = new Dictionary<string, object>();

		internal static void AddPrefab(string path, GameObject prefab) {
			Engine.MakeAsset(prefab);
			prefabs[path] = prefab;
		}
		internal static void Reset() { prefabs.Clear(); }

		public static Object Load(string path) {
			// Without a type, only prefabs registered through AddPrefab are found; Unity's untyped
			// Load returns any asset at the path.
			return prefabs.TryGetValue(path, out GameObject go) ? go : null;
		}

		public static Object Load(string path, Type type) {
			if (type == typeof(GameObject)) return Load(path);
			string key = type.Name + ":" + path;
			if (cache.TryGetValue(key, out object hit)) return (Object)hit;
			string file = Find(path);
			Object asset = null;
			if (file != null && type == typeof(TextAsset)) asset = new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
			if (file != null && type == typeof(Sprite)) asset = new Sprite(Texture2D.Read(file));
			if (file != null && type == typeof(AudioClip)) asset = new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
			cache[key] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			string key = "all:" + path;
			if (!cache.TryGetValue(key, out object hit)) {
				string file = Find(path);
				List<Sprite> cells = new List<Sprite>();
				if (file != null) {
					Texture2D tex = Texture2D.Read(file);
					for (int y = tex.height / CELL - 1; y >= 0; y--) {
						for (int x = 0; x < tex.width / CELL; x++) {
							cells.Add(new Sprite(tex) { name = tex.name + "_" + cells.Count });
						}
					}
				}
				hit = cells.ToArray();
				cache[key] = hit;
			}
			// Only image sheets cut into sprites are read, so any T but Sprite or Object gets an
			// empty array; Unity loads every asset of type T at the path.
			return hit as T[] ?? new T[0];
		}

		static string Find(string path) {
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir)) {
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) return f;
			}
			return null;
		}
	}
}

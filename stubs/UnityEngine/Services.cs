// Stand-in for the Unity engine: static services (Time, Input, Screen, Application, PlayerPrefs, Debug, Resources, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

// Frame time is 1/60 s of unscaled time; the clocks advance in EngineHost.frame().
public static class Time {
	internal const double frameTime = 1.0 / 60.0;
	internal static double scaled, level, real;
	internal static bool inFixed;
	static float _timeScale = 1f;

	public static float timeScale { get { return _timeScale; } set { _timeScale = Math.Max(0f, value); } }
	/// <summary>
	/// Fixed at 0.02 and read-only here, whereas Unity lets code set fixedDeltaTime.
	/// </summary>
	public static float fixedDeltaTime { get { return 0.02f; } }
	public static float unscaledDeltaTime { get { return (float)frameTime; } }
	public static float deltaTime { get { return inFixed ? fixedDeltaTime : (float)frameTime * _timeScale; } }
	/// <summary>
	/// Equals deltaTime outside the fixed step, since every frame here lasts exactly 1/60 s of
	/// unscaled time; Unity smooths it over real frame times.
	/// </summary>
	public static float smoothDeltaTime { get { return (float)frameTime * _timeScale; } }
	public static float time { get { return (float)scaled; } }
	public static float timeSinceLevelLoad { get { return (float)level; } }
	public static float realtimeSinceStartup { get { return (float)real; } }
	public static int frameCount { get; internal set; }
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

public struct Touch {
	public Vector2 position { get; internal set; }
	public Vector2 deltaPosition { get; internal set; }
	public TouchPhase phase { get; internal set; }
}

// Mouse button 0 and touch 0 both come from the host's pointer (EngineHost.pointerDown/Move/Up); the
// state of a frame is taken at its start.
public static class Input {
	static bool _hostDown, _downPending, _upPending, _held, _buttonDown;
	static Vector2 _hostPosition, _position, _delta;
	static int _touchCount;
	static TouchPhase _phase;
	static HashSet<KeyCode> _keysPending = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>();

	public static Vector3 mousePosition { get { return _position; } }
	/// <summary>
	/// Only button 0 is tracked; buttons 1 and 2 always give false, unlike Unity, which reports the
	/// right and middle mouse buttons.
	/// </summary>
	public static bool GetMouseButton(int button) { return button == 0 && _held; }
	public static bool GetMouseButtonDown(int button) { return button == 0 && _buttonDown; }
	public static int touchCount { get { return _touchCount; } }
	public static Touch GetTouch(int index) {
		if (index != 0 || _touchCount == 0) throw new ArgumentException("Index out of bounds.");
		return new Touch { position = _position, deltaPosition = _delta, phase = _phase };
	}
	public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

	internal static void pointerDown(float x, float y) {
		_hostPosition = new Vector2(x, y);
		if (!_hostDown) { _hostDown = true; _downPending = true; }
	}
	internal static void pointerMove(float x, float y) { _hostPosition = new Vector2(x, y); }
	internal static void pointerUp() {
		if (_hostDown) { _hostDown = false; _upPending = true; }
	}
	internal static void pressKey(KeyCode key) { _keysPending.Add(key); }

	internal static void update() {
		_keysDown = _keysPending;
		_keysPending = new HashSet<KeyCode>();
		_buttonDown = false;
		_delta = _hostPosition - _position;
		if (_held && _upPending) {
			_upPending = false;
			_held = false;
			_touchCount = 1;
			_phase = TouchPhase.Ended;
		} else if (_downPending) {
			_downPending = false;
			_held = true;
			_buttonDown = true;
			_touchCount = 1;
			_phase = TouchPhase.Began;
			_delta = Vector2.zero;
		} else if (_held) {
			_touchCount = 1;
			_phase = _delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
		} else {
			_touchCount = 0;
			_upPending = false;
		}
		_position = _hostPosition;
	}
	internal static void clear() {
		_hostDown = _downPending = _upPending = _held = _buttonDown = false;
		_touchCount = 0;
		_keysPending.Clear();
		_keysDown.Clear();
	}
}

public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

public static class Screen {
	public static int width { get; internal set; } = 720;
	public static int height { get; internal set; } = 1280;
	public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
}

public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

public static class Application {
	/// <summary>
	/// Always Android, whatever machine runs the code, so a branch on any other platform is never
	/// taken here.
	/// </summary>
	public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
	public static string persistentDataPath { get { return EngineHost.persistentDataPath; } }
}

public static class SystemInfo {
	/// <summary>
	/// A fixed string on every run, where Unity gives an identifier of the device itself.
	/// </summary>
	public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
}

// Kept in <persistentDataPath>/PlayerPrefs.txt, written on each change, read again when the path changes.
public static class PlayerPrefs {
	static Dictionary<string, object> _values = new Dictionary<string, object>();
	static string _loadedFrom;

	static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
	static Dictionary<string, object> values {
		get {
			if (_loadedFrom != file) load();
			return _values;
		}
	}

	public static bool HasKey(string key) { return values.ContainsKey(key); }
	public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
	public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
	public static void SetInt(string key, int value) { values[key] = value; save(); }
	public static void SetString(string key, string value) { values[key] = value ?? ""; save(); }
	public static void DeleteKey(string key) { if (values.Remove(key)) save(); }

	static void load() {
		_values = new Dictionary<string, object>();
		_loadedFrom = file;
		if (!File.Exists(_loadedFrom)) return;
		foreach (var line in File.ReadAllLines(_loadedFrom)) {
			var part = line.Split('\t');
			if (part.Length != 3) continue;
			string key = unescape(part[1]), text = unescape(part[2]);
			_values[key] = part[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : (object)text;
		}
	}
	static void save() {
		var sb = new StringBuilder();
		foreach (var kv in _values) {
			string type = kv.Value is int ? "i" : "s";
			sb.Append(type).Append('\t').Append(escape(kv.Key)).Append('\t')
				.Append(escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
		}
		Directory.CreateDirectory(Path.GetDirectoryName(_loadedFrom));
		File.WriteAllText(_loadedFrom, sb.ToString());
	}
	static string escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
	static string unescape(string s) {
		var sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++) {
			char c = s[i];
			if (c == '\\' && i + 1 < s.Length) {
				c = s[++i];
				c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
			}
			sb.Append(c);
		}
		return sb.ToString();
	}
}

public static class Debug {
	// Where Debug.Log lines go; the host may replace it.
	public static Action<string> logHandler = line => System.Console.WriteLine(line);
	public static void Log(object message) { logHandler?.Invoke(message == null ? "Null" : message.ToString()); }
}

// Resources.Load returns the prefab that the host registered for the path (EngineHost.registerPrefab), or null.
public static class Resources {
	public static Object Load(string path) { return EngineHost.prefab(path); }
}

public struct LayerMask {
	public static int NameToLayer(string layerName) {
		// Only these four names map to layers; Unity's other built-in names such as "Water" or
		// "Ignore Raycast" give -1 here.
		switch (layerName) {
			case "Default": return 0;
			case "UI": return 5;
			case "CharacterBody": return 8;
			case "Platform": return 9;
			default: return -1;
		}
	}
}

public static class QualitySettings {
	static int _level = 1;
	public static void SetQualityLevel(int index) { _level = index; }
	public static int GetQualityLevel() { return _level; }
}

// No crash reports are ever collected here.
public sealed class CrashReport {
	public readonly DateTime time;
	public readonly string text;
	public static CrashReport[] reports { get { return new CrashReport[0]; } }
}

public class UnityException : Exception {
	public UnityException(string message) : base(message) {}
}

[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) {} }
[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute {}
[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute {}

}

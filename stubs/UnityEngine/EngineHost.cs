// Stand-in for the Unity engine: the player loop (lifecycle messages, time, invokes, scenes, prefabs) and the host's controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

// For the host program and the tests only; the game never calls it.
public static class EngineHost {
	sealed class Invocation {
		public MonoBehaviour target;
		public string method;
		public double due;
		public long order;
	}

	static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
	static readonly Dictionary<string, Func<GameObject>> _prefabs = new Dictionary<string, Func<GameObject>>();
	static readonly Dictionary<string, GameObject> _prefabObjects = new Dictionary<string, GameObject>();
	static readonly List<GameObject> _objects = new List<GameObject>();
	static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
	static readonly List<MonoBehaviour> _pending = new List<MonoBehaviour>();
	static readonly List<GameObject> _pendingObjects = new List<GameObject>();
	static readonly List<GameObject> _becameVisible = new List<GameObject>();
	static readonly List<Invocation> _invokes = new List<Invocation>();
	static readonly Dictionary<(Type, string), (MethodInfo, int)> _methods = new Dictionary<(Type, string), (MethodInfo, int)>();
	static int _buildDepth;
	static bool _inFrame, _loading;
	static int? _pendingScene;
	static double _fixedTime;
	static long _invokeCount;
	static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "DoodleRope");

	// Exceptions thrown by engine messages, Invokes and SendMessage: logged through Debug.logHandler and kept
	// here (as Unity logs them and goes on).
	public static readonly List<Exception> exceptions = new List<Exception>();
	// Index of the loaded scene, -1 before the first.
	public static int scene { get; private set; } = -1;

	public static string persistentDataPath {
		get { return _persistentDataPath; }
		set { _persistentDataPath = value; Directory.CreateDirectory(value); }
	}

	public static void registerScene(int index, Action builder) { _scenes[index] = builder; }
	public static void registerPrefab(string resourcesPath, Func<GameObject> builder) { _prefabs[resourcesPath] = builder; }

	// Between frames: destroys every scene object, runs the scene's builder, then Awake/OnEnable. During a frame: at its end.
	public static void loadScene(int index) {
		_pendingScene = index;
		if (_inFrame || _loading) return;
		while (_pendingScene != null) {
			int next = _pendingScene.Value;
			_pendingScene = null;
			if (!_scenes.TryGetValue(next, out var builder)) throw new UnityException("Scene " + next + " is not registered by the host");
			_loading = true;
			try {
				clearScene();
				Time.level = 0;
				scene = next;
				build(builder);
			} finally {
				_loading = false;
			}
		}
	}
	internal static void requestScene(int index) { _pendingScene = index; }

	public static void advance(float seconds) {
		int frames = (int)Math.Round(seconds / Time.frameTime);
		if (frames == 0 && seconds > 0f) frames = 1;
		for (int i = 0; i < frames; i++) frame();
	}

	// One frame: input, Start, fixed steps (FixedUpdate then Physics2D), Update, due Invokes,
	// OnBecameVisible, then a requested scene load.
	public static void frame() {
		if (_inFrame) throw new InvalidOperationException("EngineHost.frame() called during a frame");
		_inFrame = true;
		try {
			Time.frameCount++;
			double scaledDelta = Time.frameTime * Time.timeScale;
			Time.real += Time.frameTime;
			Time.scaled += scaledDelta;
			Time.level += scaledDelta;
			Input.update();
			runStarts();
			_fixedTime += scaledDelta;
			// The fixed step is always 0.02 s of scaled time and steps per frame are not capped,
			// unlike Unity, where the step is Time.fixedDeltaTime (0.02 by default) and the
			// catch-up is limited by Time.maximumDeltaTime.
			while (_fixedTime >= 0.02 - 1e-9) {
				_fixedTime -= 0.02;
				runStarts();
				Time.inFixed = true;
				try {
					foreach (var mb in _behaviours.ToArray()) if (mb.live && mb.started && !mb.destroyed) message(mb, "FixedUpdate");
					Physics2D.simulate(0.02f);
				} finally {
					Time.inFixed = false;
				}
			}
			runStarts();
			// No LateUpdate message is ever sent in this loop, while Unity calls LateUpdate on
			// live behaviours after Update each frame.
			foreach (var mb in _behaviours.ToArray()) if (mb.live && mb.started && !mb.destroyed) message(mb, "Update");
			runInvokes();
			var visible = _becameVisible.ToArray();
			var sent = new HashSet<GameObject>();
			_becameVisible.Clear();
			// OnBecameVisible goes once to each object with a Renderer that turns active, with no
			// camera check and no OnBecameInvisible, unlike Unity, which sends both as a renderer
			// enters or leaves any camera's view.
			foreach (var go in visible) if (sent.Add(go) && !go.destroyed && go.activeInHierarchy) go.SendMessage("OnBecameVisible");
		} finally {
			_inFrame = false;
		}
		if (_pendingScene != null) loadScene(_pendingScene.Value);
	}

	public static void pointerDown(float x, float y) { Input.pointerDown(x, y); }
	public static void pointerMove(float x, float y) { Input.pointerMove(x, y); }
	public static void pointerUp() { Input.pointerUp(); }
	public static void pressKey(KeyCode key) { Input.pressKey(key); }
	// A tap on a 3D object: OnMouseUpAsButton.
	public static void tap(GameObject go) { go.SendMessage("OnMouseUpAsButton"); }

	// Empties the scene and resets time and input (for tests). Registrations and PlayerPrefs stay.
	public static void reset() {
		clearScene();
		_pending.Clear();
		_pendingObjects.Clear();
		_buildDepth = 0;
		_pendingScene = null;
		scene = -1;
		Time.timeScale = 1f;
		Time.scaled = Time.level = Time.real = _fixedTime = 0;
		Time.frameCount = 0;
		Input.clear();
		exceptions.Clear();
	}

	// ---- engine side ----

	internal static GameObject prefab(string path) {
		if (!_prefabs.ContainsKey(path)) return null;
		if (!_prefabObjects.TryGetValue(path, out var go)) _prefabObjects[path] = go = GameObject.prefab(path);
		return go;
	}

	internal static Object instantiate(Object original) {
		if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
		var source = original as GameObject ?? (original as Component)?.gameObject;
		if (source == null || source.prefabPath == null) {
			throw new UnityException("stand-in: only prefabs from Resources.Load can be instantiated (" + original.name + ")");
		}
		var builder = _prefabs[source.prefabPath];
		GameObject copy = null;
		build(() => {
			// The copy is rebuilt from the registered builder, so changes made to the loaded
			// prefab object are not carried over, unlike Unity's Instantiate, which clones the
			// original's current state.
			copy = builder();
			copy.name = source.name;
			copy.SetActive(true);
		});
		return original is Component ? copy.component(original.GetType()) : copy;
	}

	// Runs a builder with Awake/OnEnable held back until the outermost one returns.
	static void build(Action builder) {
		_buildDepth++;
		try {
			builder();
		} finally {
			if (--_buildDepth == 0) flush();
		}
	}
	static void flush() {
		while (_pending.Count > 0 || _pendingObjects.Count > 0) {
			var order = new List<GameObject>(_pendingObjects);
			var seen = new HashSet<GameObject>(order);
			foreach (var mb in _pending) {
				mb.deferred = false;
				if (seen.Add(mb.gameObject)) order.Add(mb.gameObject);
			}
			_pending.Clear();
			_pendingObjects.Clear();
			foreach (var go in order) if (!go.destroyed) refreshObject(go);
		}
	}

	internal static void register(GameObject go) {
		_objects.Add(go);
		if (_buildDepth > 0) _pendingObjects.Add(go);
		else go.liveActive = go.activeInHierarchy;
	}
	internal static void added(MonoBehaviour mb) {
		_behaviours.Add(mb);
		if (_buildDepth > 0) {
			mb.deferred = true;
			_pending.Add(mb);
		} else {
			refreshObject(mb.gameObject);
		}
	}

	// Brings the object and its children in line with activeInHierarchy/enabled: Awake, OnEnable, OnDisable.
	internal static void refresh(GameObject go) {
		refreshObject(go);
		foreach (var child in go.transform.children.ToArray()) if (!child.gameObject.destroyed) refresh(child.gameObject);
	}
	internal static void refreshObject(GameObject go) {
		if (go.prefabPath != null) return;
		if (go.activeInHierarchy) {
			if (!go.liveActive) {
				go.liveActive = true;
				if (go.GetComponent<Renderer>() != null) _becameVisible.Add(go);
			}
		} else {
			go.liveActive = false;
		}
		foreach (var c in go.components.ToArray()) {
			if (!(c is MonoBehaviour mb) || mb.deferred || mb.destroyed) continue;
			if (!mb.awoken && go.activeInHierarchy) {
				mb.awoken = true;
				message(mb, "Awake");
			}
			bool on = mb.awoken && go.activeInHierarchy && mb.enabled && !mb.destroyed;
			if (on && !mb.live) {
				mb.live = true;
				message(mb, "OnEnable");
			} else if (!on && mb.live) {
				mb.live = false;
				message(mb, "OnDisable");
			}
		}
	}

	static void runStarts() {
		foreach (var mb in _behaviours.ToArray()) {
			if (mb.live && !mb.started && !mb.destroyed) {
				mb.started = true;
				message(mb, "Start");
			}
		}
	}

	// ---- messages ----

	static (MethodInfo, int) method(Type type, string name) {
		if (_methods.TryGetValue((type, name), out var found)) return found;
		found = (null, 0);
		for (var t = type; t != null && found.Item1 == null; t = t.BaseType) {
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				int n = m.GetParameters().Length;
				if (m.Name == name && n <= 1 && (found.Item1 == null || n == 0)) found = (m, n);
			}
		}
		return _methods[(type, name)] = found;
	}
	// Calls a message (no argument) if the behaviour defines it; returns false if it does not.
	static bool message(MonoBehaviour mb, string name) {
		var (m, n) = method(mb.GetType(), name);
		if (m == null || n != 0) return false;
		// A message method returning IEnumerator is invoked but its enumerator is dropped, so a
		// coroutine Start never runs past its first yield here, whereas Unity runs such a Start as
		// a coroutine.
		call(mb, m, null);
		return true;
	}
	internal static void sendMessage(GameObject go, string name, object value) {
		if (go.destroyed || !go.activeInHierarchy) return;
		foreach (var c in go.components.ToArray()) {
			if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
			var (m, n) = method(mb.GetType(), name);
			// A name no behaviour defines is skipped silently, while Unity's SendMessage by
			// default logs a no-receiver error.
			if (m != null) call(mb, m, n == 0 ? null : new[] { value });
		}
	}
	static void call(MonoBehaviour mb, MethodInfo m, object[] args) {
		try {
			m.Invoke(mb, args);
		} catch (TargetInvocationException e) {
			report(e.InnerException ?? e);
		}
	}
	static void report(Exception e) {
		exceptions.Add(e);
		Debug.logHandler?.Invoke(e.ToString());
	}

	// ---- Invoke, scene teardown, FindObjectsOfType ----

	internal static void invoke(MonoBehaviour mb, string name, float delay) {
		_invokes.Add(new Invocation { target = mb, method = name, due = Time.scaled + delay, order = _invokeCount++ });
	}
	internal static bool isInvoking(MonoBehaviour mb, string name) {
		foreach (var i in _invokes) if (i.target == mb && i.method == name) return true;
		return false;
	}
	internal static void cancelInvoke(MonoBehaviour mb, string name) {
		_invokes.RemoveAll(i => ReferenceEquals(i.target, mb) && (name == null || i.method == name));
	}
	static void runInvokes() {
		var due = _invokes.FindAll(i => i.due <= Time.scaled + 1e-6);
		due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
		foreach (var i in due) {
			if (!_invokes.Remove(i) || i.target.destroyed) continue;
			if (!message(i.target, i.method)) {
				Debug.logHandler?.Invoke("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}
	}

	static void destroyNow(GameObject go) {
		if (go.destroyed || go.prefabPath != null) return;
		teardown(go);
		var parent = go.transform.parentRef;
		if (!(parent is null)) parent.children.Remove(go.transform);
		go.transform.parentRef = null;
	}
	static void teardown(GameObject go) {
		foreach (var c in go.components.ToArray()) {
			if (c is MonoBehaviour mb && mb.live) { mb.live = false; message(mb, "OnDisable"); }
		}
		foreach (var child in go.transform.children.ToArray()) teardown(child.gameObject);
		foreach (var c in go.components.ToArray()) {
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) message(mb, "OnDestroy");
			c.destroyed = true;
		}
		go.destroyed = true;
	}
	static void compact() {
		_objects.RemoveAll(o => o.destroyed);
		_behaviours.RemoveAll(b => b.destroyed);
		_invokes.RemoveAll(i => i.target.destroyed);
		_becameVisible.RemoveAll(o => o.destroyed);
	}
	static void clearScene() {
		foreach (var go in _objects.ToArray()) if (!go.destroyed && go.transform.parentRef is null) destroyNow(go);
		foreach (var go in _objects.ToArray()) if (!go.destroyed) destroyNow(go);
		compact();
	}

	internal static Object[] findObjectsOfType(Type type) {
		var list = new List<Object>();
		foreach (var go in _objects) {
			if (go.destroyed || !go.activeInHierarchy) continue;
			if (type.IsInstanceOfType(go)) list.Add(go);
			foreach (var c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
		}
		return list.ToArray();
	}
}

}

// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour (objects, components, activation).
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Object {
	string _name;
	internal bool destroyed;

	public virtual string name { get { return _name; } set { _name = value; } }

	static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
	public static implicit operator bool(Object o) { return alive(o); }
	// As in Unity: a destroyed object equals null.
	public static bool operator ==(Object a, Object b) {
		if (ReferenceEquals(a, null)) return !alive(b);
		if (ReferenceEquals(b, null)) return !alive(a);
		return ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }
	public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
	public override int GetHashCode() { return base.GetHashCode(); }
	public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

	// Frees an asset such as a texture: from then on it equals null.
	public static void Destroy(Object obj) { obj.destroyed = true; }
	public static Object Instantiate(Object original) { return EngineHost.instantiate(original); }
	public static Object[] FindObjectsOfType(Type type) { return EngineHost.findObjectsOfType(type); }
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Component() { gameObject = GameObject.adding; }
	public Transform transform { get { return gameObject.transform; } }
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
	public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
}

public class Behaviour : Component {
	bool _enabled = true;
	public bool enabled {
		get { return _enabled; }
		set {
			if (_enabled == value) return;
			_enabled = value;
			if (this is MonoBehaviour && gameObject != null) EngineHost.refreshObject(gameObject);
		}
	}
}

// Engine messages (Awake, Start, Update, ...) are found by name through reflection by EngineHost.
public class MonoBehaviour : Behaviour {
	internal bool awoken, live, started, deferred;
	public void Invoke(string methodName, float time) { EngineHost.invoke(this, methodName, time); }
	public bool IsInvoking(string methodName) { return EngineHost.isInvoking(this, methodName); }
	public void CancelInvoke(string methodName) { EngineHost.cancelInvoke(this, methodName); }
}

public sealed class GameObject : Object {
	internal static GameObject adding;
	internal readonly List<Component> components = new List<Component>();
	internal bool activeFlag = true, liveActive;
	internal string prefabPath; // set on the prefab objects that Resources.Load returns (not in the scene)

	public Transform transform { get; private set; }
	public string tag { get; set; } = "Untagged";
	public int layer { get; set; }

	public GameObject(string name) : this(name, null, true) {}
	public GameObject(string name, params Type[] components) : this(name, components, true) {}
	GameObject(string name, Type[] types, bool scene) {
		this.name = name;
		bool rect = types != null && Array.IndexOf(types, typeof(RectTransform)) >= 0;
		transform = (Transform)AddComponent(rect ? typeof(RectTransform) : typeof(Transform));
		if (scene) EngineHost.register(this);
		if (types != null) foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
	}
	internal static GameObject prefab(string path) {
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), null, false);
		go.prefabPath = path;
		return go;
	}

	public bool activeSelf { get { return activeFlag; } }
	public bool activeInHierarchy {
		get { return activeFlag && (transform.parentRef is null || transform.parentRef.gameObject.activeInHierarchy); }
	}
	public void SetActive(bool value) {
		if (activeFlag == value) return;
		activeFlag = value;
		if (!destroyed) EngineHost.refresh(this);
	}
	/// <summary>
	/// Any string is compared as it is, and a tag that does not exist gives false without any
	/// report. Unity's CompareTag reports an error for a tag that is not defined in the project.
	/// </summary>
	public bool CompareTag(string tag) { return this.tag == tag; }

	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent(Type type) {
		if (typeof(Transform).IsAssignableFrom(type) && transform != null) {
			if (type.IsInstanceOfType(transform)) return transform;
			throw new UnityException("stand-in: create the GameObject with typeof(RectTransform) to get a RectTransform");
		}
		var previous = adding;
		adding = this;
		Component c;
		try { c = (Component)Activator.CreateInstance(type, true); } finally { adding = previous; }
		c.gameObject = this;
		components.Add(c);
		if (c is MonoBehaviour mb && prefabPath == null) EngineHost.added(mb);
		return c;
	}
	public T GetComponent<T>() {
		foreach (var c in components) if (c is T t) return t;
		return default(T);
	}
	internal Component component(Type type) {
		foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
		return null;
	}
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
		var list = new List<T>();
		if (includeInactive || activeInHierarchy) collect(this, includeInactive, list);
		return list.ToArray();
	}
	static void collect<T>(GameObject go, bool includeInactive, List<T> list) {
		foreach (var c in go.components) if (c is T t) list.Add(t);
		foreach (var child in go.transform.children) {
			if (includeInactive || child.gameObject.activeFlag) collect(child.gameObject, includeInactive, list);
		}
	}
	// Calls the method (public or not) on each MonoBehaviour of the object, if the object is active.
	public void SendMessage(string methodName, object value = null) { EngineHost.sendMessage(this, methodName, value); }
}

}

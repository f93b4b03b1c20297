// Stand-in for the maker's utility library (branoren): a pool of reusable GameObjects.
using System.Collections.Generic;
using UnityEngine;

namespace branoren {

// Pool key = the object's name (the resources path's last part). Destroyed instances (a scene
// reload) are dropped; the prefab stays, so getInstance can always build a new one.
public static class ObjectPool {
	private static readonly Dictionary<string, UnityEngine.Object> _prefabs = new Dictionary<string, UnityEngine.Object>();
	private static readonly Dictionary<string, List<GameObject>> _free = new Dictionary<string, List<GameObject>>();

	public static bool hasInstance(string key) {
		return _prefabs.ContainsKey(key) || free(key).Count > 0;
	}

	public static void poolInstanceFromResourses(string path, int count) {
		var key = path.Substring(path.LastIndexOf('/') + 1);
		var prefab = Resources.Load(path);
		if (prefab == null) { Debug.Log("ObjectPool: no resource " + path); return; }
		_prefabs[key] = prefab;
		for (var i = 0; i < count; i++) poolInstance(create(key));
	}

	public static GameObject getInstance(string key) {
		var list = free(key);
		GameObject go;
		if (list.Count > 0) { go = list[list.Count - 1]; list.RemoveAt(list.Count - 1); }
		else go = create(key);
		if (go == null) return null;
		go.SetActive(true);
		return go;
	}

	public static void poolInstance(GameObject go) {
		if (go == null) return;
		go.SetActive(false);
		var list = free(go.name);
		if (!list.Contains(go)) list.Add(go);
	}

	private static GameObject create(string key) {
		if (!_prefabs.TryGetValue(key, out var prefab)) return null;
		var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null) go.name = key;
		return go;
	}

	private static List<GameObject> free(string key) {
		if (!_free.TryGetValue(key, out var list)) _free[key] = list = new List<GameObject>();
		list.RemoveAll(go => go == null);
		return list;
	}
}
}

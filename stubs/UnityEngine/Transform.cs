// Stand-in for the Unity engine: Transform hierarchy (world values composed through the parents) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component {
	internal Transform parentRef;
	internal readonly List<Transform> children = new List<Transform>();
	Vector3 _localPosition;
	Quaternion _localRotation = Quaternion.identity;
	Vector3 _localScale = Vector3.one;

	public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
	public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
	public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

	public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
	public int childCount { get { return children.Count; } }
	public Transform GetChild(int index) { return children[index]; }

	// Direct child by name; "a/b" walks down the path.
	public Transform FindChild(string name) {
		Transform t = this;
		foreach (var part in name.Split('/')) {
			Transform found = null;
			foreach (var c in t.children) {
				if (c.gameObject.name == part) { found = c; break; }
			}
			if (found == null) return null;
			t = found;
		}
		return t;
	}

	static Vector3 mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	static float div(float a, float b) { return b == 0f ? 0f : a / b; }
	static Vector3 div(Vector3 a, Vector3 b) { return new Vector3(div(a.x, b.x), div(a.y, b.y), div(a.z, b.z)); }

	// Local point of this transform -> world point.
	Vector3 toWorld(Vector3 p) {
		Vector3 l = _localPosition + _localRotation * mul(_localScale, p);
		return parentRef is null ? l : parentRef.toWorld(l);
	}
	Vector3 toLocal(Vector3 world) {
		Vector3 p = parentRef is null ? world : parentRef.toLocal(world);
		return div(Quaternion.Inverse(_localRotation) * (p - _localPosition), _localScale);
	}

	public Vector3 position {
		get { return parentRef is null ? _localPosition : parentRef.toWorld(_localPosition); }
		set { _localPosition = parentRef is null ? value : parentRef.toLocal(value); }
	}
	public Quaternion rotation {
		get { return parentRef is null ? _localRotation : parentRef.rotation * _localRotation; }
		set { _localRotation = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
	}
	// Product of the scales up the hierarchy (rotation skew ignored).
	public Vector3 lossyScale { get { return parentRef is null ? _localScale : mul(parentRef.lossyScale, _localScale); } }

	// Space.Self, as Unity's Rotate(axis, angle).
	public void Rotate(Vector3 axis, float angle) { _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }

	public void SetParent(Transform parent, bool worldPositionStays) {
		if (ReferenceEquals(parent, parentRef)) return;
		Vector3 p = position, s = lossyScale;
		Quaternion r = rotation;
		if (!(parentRef is null)) parentRef.children.Remove(this);
		parentRef = parent;
		if (!(parent is null)) parent.children.Add(this);
		if (worldPositionStays) {
			position = p;
			rotation = r;
			_localScale = parent is null ? s : div(s, parent.lossyScale);
		}
		if (!gameObject.destroyed) EngineHost.refresh(gameObject);
	}
}

public class RectTransform : Transform {
	/// <summary>
	/// Both offsets are plain stored values here, tied to nothing else. In Unity they are computed
	/// from the anchors, anchoredPosition and sizeDelta, and setting them moves the rect.
	/// </summary>
	public Vector2 offsetMin { get; set; }
	public Vector2 offsetMax { get; set; }
}

}

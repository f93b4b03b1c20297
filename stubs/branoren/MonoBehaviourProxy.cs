// Stand-in for the maker's utility library (branoren): a MonoBehaviour with events and a click.
using System;
using UnityEngine;

namespace branoren {

// Dispatches "click" (target = this) when its object is tapped while mouseEnabled.
public class MonoBehaviourProxy : MonoBehaviour {
	private readonly EventDispatcher _events = new EventDispatcher();

	public bool mouseEnabled { get; set; }
	public Collider2D collider { get { return GetComponent<Collider2D>(); } }
	public Vector3 localPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }
	public Quaternion localRotation { get { return transform.localRotation; } set { transform.localRotation = value; } }
	public Vector3 localScale { get { return transform.localScale; } set { transform.localScale = value; } }

	public void addEventListener(string type, Action<CustomEvent> listener) { _events.addEventListener(type, listener); }
	public void removeEventListener(string type, Action<CustomEvent> listener) { _events.removeEventListener(type, listener); }
	public void dispatchEvent(CustomEvent e) { _events.dispatchEvent(e); }

	public void OnMouseUpAsButton() {
		if (mouseEnabled) dispatchEvent(new CustomEvent("click", this));
	}
}
}

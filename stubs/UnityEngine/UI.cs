// Stand-in for Unity UI (UnityEngine.UI) and UnityEngine.Events: components that keep the state they are given; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> _listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void Invoke() {
			foreach (UnityAction call in _listeners.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic { }

	public class RawImage : Graphic {
		public Texture texture;
	}

	// onClick.Invoke does not look at interactable (as in Unity); a click handler should.
	public class Button : MonoBehaviour {
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Outline : MonoBehaviour {
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}

// Stand-in for the maker's utility library (branoren): the full-screen fade overlay.
using UnityEngine;

namespace branoren {

// The overlay lives on a GameObject it makes itself; a scene reload destroys it, so the screen is
// clear again. fadeIn runs on unscaled time and dispatches "complete" when it ends.
public class ScreenOverlay : EventDispatcher {
	public static readonly ScreenOverlay instance = new ScreenOverlay();

	private Fader _fader;

	private ScreenOverlay() {}

	public bool objectEnabled {
		get { return _fader != null && _fader.gameObject.activeSelf; }
	}

	// alpha goes 0 -> 1 over duration after delay; keepEnabled = false hides the overlay once done.
	public void fadeIn(float duration, float delay, bool keepEnabled) {
		if (_fader == null) _fader = new GameObject("ScreenOverlay").AddComponent<Fader>();
		_fader.gameObject.SetActive(true);
		_fader.begin(this, duration, delay, keepEnabled);
	}

	public class Fader : MonoBehaviour {
		public float alpha;
		private ScreenOverlay _owner;
		private float _time, _duration, _delay;
		private bool _keep, _running;

		public void begin(ScreenOverlay owner, float duration, float delay, bool keep) {
			_owner = owner; _duration = duration; _delay = delay; _keep = keep;
			_time = 0f; alpha = 0f; _running = true;
		}

		public void Update() {
			if (!_running) return;
			_time += Time.unscaledDeltaTime;
			alpha = _duration > 0f ? Mathf.Clamp01((_time - _delay) / _duration) : (_time >= _delay ? 1f : 0f);
			if (_time < _delay + _duration) return;
			_running = false;
			if (!_keep) gameObject.SetActive(false);
			_owner.dispatchEvent(new CustomEvent("complete", _owner));
		}
	}
}
}

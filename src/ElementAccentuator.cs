/*
 * Fades the Active child's image in and out once per pulse after a first wait of delay seconds,
 * then repeats pulses until stop is called.
 */
using UnityEngine;
using UnityEngine.UI;


namespace doodleRope {
/// <summary>
/// Accentuator that pulses an element's highlight using transparency.
/// </summary>
public class ElementAccentuator: MonoBehaviour {
	public float delay;
	public float interval;
	private bool _isLooped = true;
	private float _x;
	private float _delay;
	private float _interval;
	private Transform _activeStateTransform;
	private Image _activeStateImage;

	/// <summary>
	/// A repeat sets _delay equal to delay, so Update skips the wait and the next pulse begins at
	/// once.
	/// </summary>
	public void accent(bool isRepeat = false) {
		this._x = 0;
		this._delay = 0;
		this._interval = 0;
		if (isRepeat) {
			this._delay = delay;
		}
	}

	public void stop() {
		this._isLooped = false;	
	}

	public void OnEnable() {
		this._activeStateImage.color = new Color(1, 1, 1, 0);
	}

	public void Awake() {
		this._activeStateTransform = transform.FindChild ("Active");
		this._activeStateImage = this._activeStateTransform.GetComponent<Image> ();
	}

	public void Start() {
		// A delay of -1 becomes float.MaxValue, which the timer counting up from zero never
		// reaches, so no pulse starts on its own.
		if (delay == -1) {
			delay = float.MaxValue;
		}
		accent ();
	}

	public void Update() {
		if (_delay < delay) {
			this._delay += Time.deltaTime;
		} else if (this._activeStateImage != null) {
			if (_x <= 2) {
				// _x rises by 4 per second, and the alpha is 0 at x=0, 1 at x=1 and 0 again at
				// x=2, so one pulse lasts half a second.
				this._x = Mathf.Clamp(this._x + 4 * Time.deltaTime, 0, 10);
				var a = 0.5f * Mathf.Sin(3f * Mathf.PI / 2f + Mathf.PI * this._x) + 0.5f;
				var color = new Color(1, 1, 1, a);
				this._activeStateImage.color = color;
			} else {
				// After stop, the image keeps its last alpha, which is near zero.
				if (this._isLooped) {
					accent(true);
				}
			}
		}
	}
}
}

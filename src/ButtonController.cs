/*
 * Makes a button's Label child look pressed by shifting its rect down 2 units on pointer down, and
 * puts back the offsets saved in Awake on pointer up.
 */
using UnityEngine;


namespace doodleRope {
public class ButtonController: MonoBehaviour {
	private Transform _labelTransform;
	private RectTransform _rectTransform;
	private Vector2 _offsetMin;
	private Vector2 _offsetMax;

	public void pointerDown() {
		Console.trace (_rectTransform.offsetMin);
		Console.trace (_rectTransform.offsetMax);
		// Both offsets move together so the label keeps its size, and the shift is taken from the
		// saved rest offsets, so repeated presses do not add up.
		this._rectTransform.offsetMin = this._offsetMin - new Vector2 (0, 2);
		this._rectTransform.offsetMax = this._offsetMax - new Vector2 (0, 2);
	}

	public void pointerUp() {
		this._rectTransform.offsetMin = this._offsetMin;
		this._rectTransform.offsetMax = this._offsetMax;
	}

	public void Awake() {
		_rectTransform = transform.FindChild ("Label").GetComponent<RectTransform> ();
		_offsetMin = this._rectTransform.offsetMin;
		_offsetMax = this._rectTransform.offsetMax;
	}
}
}

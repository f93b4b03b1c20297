/*
 * Writes a coin amount into the child Text, looking that child up on the first assignment.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope {

public class CoinsText : MonoBehaviour {
	private Text _labelText;

	public int coins {
		set {
			if (this._labelText == null) {
				this._labelText = transform.FindChild ("Text").GetComponent<Text> ();
			}
			this._labelText.text = "" + value;
		}
	}
}
}

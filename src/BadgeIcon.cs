/*
 * Shows a badge that displays a plus icon when its number is zero and a text label when it is
 * positive; both setters find the child objects on first use and toggle them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope
{
	public class BadgeIcon : MonoBehaviour
	{
		private Transform _plusTransform;
		private Text _labelText;
		private int _count = 0;

		public int count {
			get { return _count; }
			set {
				_count = value;

				// The children are looked up on the first set; a negative value hides both the
				// icon and the label.
				if (this._plusTransform == null) {
					this._plusTransform = transform.FindChild ("PlusIcon");
					this._labelText = transform.FindChild ("Text").GetComponent<Text> ();
				}

				this._plusTransform.gameObject.SetActive (value == 0);
				this._labelText.gameObject.SetActive (value > 0);

				if (value > 0) {
					this._labelText.text = "" + value.ToString();
				}
			}
		}

		public int countPlus {
			set {
				if (this._plusTransform == null) {
					this._plusTransform = transform.FindChild ("PlusIcon");
					this._labelText = transform.FindChild ("Text").GetComponent<Text> ();
				}

				this._plusTransform.gameObject.SetActive (value == 0);
				this._labelText.gameObject.SetActive (value > 0);

				if (value > 0) {
					// Same display as count but prefixed, so 3 shows "x3"; this setter does not
					// store the value in _count.
					this._labelText.text = "x" + value.ToString();
				}
			}
		}
	}
}

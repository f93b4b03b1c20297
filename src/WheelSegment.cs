/*
 * Describes one wheel segment in the Inspector: reward flags, a percentage and a coin amount
 * parsed from its child "Text" label.
 */
using UnityEngine;
using branoren;

namespace doodleRope
{
	/// <summary>
	/// Внутри сегмента.
	/// </summary>
	public class WheelSegment : MonoBehaviour
	{
		public int coins {
			get {
				// Returns -1 when there is no "Text" child. int.Parse throws on a label that is
				// not a number.
				if (transform.FindChild ("Text") != null) {
					UnityEngine.UI.Text text = transform.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ();	
					return int.Parse(text.text);
				} 
				return -1;
			}
		}

		public bool isJackPot; ///Выбивано. Джекп%!
		public bool isBoosterPassability; ///Проходимость 
		public bool isBoosterSize; ///Размер

		[Tooltip("Probability of one segment (all wheel shoud have 100 percents).")]
		public int probability; ///Вероятноссь
	}

}

using UnityEngine;

namespace doodleRope
{
    /// <summary>
	/// Короче информация о секторе колеса фортуны!
	/// </summary>
	public class WheelSegmentData {
        public bool isJackPot = false;
        public string booster = string.Empty;
        public int coins = 0;
        /// <summary>
        /// Percent; the sum over all segments must equal 100.
        /// </summary>
        public int probability = 0; // В процентах [0..100]
    }
}

using UnityEngine;

namespace doodleRope
{
	/// <summary>
	/// Элемент список бустеров на панельке покупки.
	/// </summary>
	public class BoostItemRenderer : MonoBehaviour
	{
		/// <summary>
		/// Booster count and coin price of one offer.
		/// </summary>
		public int amount;
		public int coins;
	}
}

/*
 * Holds the data for one bank offer; BankPanel reads coins to decide whether the offer is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope
{
    public class BankItemRenderer: MonoBehaviour
    {
        public int coins;
        public float price;
    }
}

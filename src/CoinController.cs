/*
 * Spins a coin's child model. collect adds one to the saved coin total and one to a static
 * per-session counter.
 */
using UnityEngine;

namespace doodleRope{
  public class CoinController : MonoBehaviour {
    Transform _coinTransform;

    static public int sessionCoins = 0;

    public void collect() {
      SettingManager.instance.coins++;
      sessionCoins++;
    }
    public void Awake() {
      _coinTransform = transform.FindChild("Coin");
    }
    public void Update() {
      _coinTransform.Rotate(Vector3.up, 200f * Time.deltaTime);
    }
  }
}

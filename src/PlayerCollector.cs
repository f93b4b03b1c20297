/*
 * Rises with the camera, never back down, and ends the game when a collider tagged Player exits
 * its trigger.
 */
using UnityEngine;

namespace doodleRope{
  public class PlayerCollector : MonoBehaviour {
    public Transform cameraTransform;

    public void OnTriggerExit2D(Collider2D collider) {
      if (collider.CompareTag("Player")) {
        DoodleRope.instance.gameOver();
      } else {

      }
    }
    public void Update() {
      Vector3 cameraPosition = cameraTransform.localPosition;

      Vector3 position = transform.localPosition;
      // Follows the camera upward, never down, as ObjectCollector does.
      if (cameraPosition.y > position.y) {
        position.y = cameraPosition.y;
      }
      transform.localPosition = position;
    }
  }
}

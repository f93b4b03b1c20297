/*
 * Rises with the camera and recycles each platform that touches its trigger. The platform is torn
 * down, returned to the object pool, and replaced through the platform manager.
 */
using UnityEngine;

namespace doodleRope{
  public class ObjectCollector : MonoBehaviour {
    public Transform cameraTransform;

    public void OnTriggerEnter2D(Collider2D collider) {
      if (collider.CompareTag("Platform")) {
        
        // Assumes every collider tagged Platform carries a PlatformController.
        PlatformController platformController = collider.GetComponent<PlatformController>();
        platformController.destroy();
        branoren.ObjectPool.poolInstance(platformController.gameObject);

        DoodleRope.instance.platformManager.addPlatform();
      } else {
      }
    }
    public void Update() {
      Vector3 cameraPosition = cameraTransform.localPosition;

      Vector3 position = transform.localPosition;
      // Follows the camera upward, never down.
      if (cameraPosition.y > position.y) {
        position.y = cameraPosition.y;
      }
      transform.localPosition = position;
    }
  }
}

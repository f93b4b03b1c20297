/*
 * Sizes the main and foreground orthographic cameras from the screen aspect ratio. Then, each
 * physics step, it moves the camera's parent toward a point 2 units above a player. A standing
 * member of the pair is followed; if both fly, their midpoint is followed; otherwise the camera
 * holds still. The parent moves rather than this transform, so the camera keeps its local offset.
 */
using UnityEngine;

namespace doodleRope{
  public class CameraController : MonoBehaviour {
    public float dampTime                = 0.15f;
    public PlayerController player;

    Vector3 velocity                   = Vector3.zero;
    Vector3 _leftBorderPosition;
    Vector3 _rightBorderPosition;
    Vector3 _topBorderPosition;
    Vector3 _bottomBorderPosition;

    Camera _camera;
    Camera _cameraForeground;

    public void Start() {
      float ratio = (float)Screen.width / (float)Screen.height;
      _camera = GetComponent<Camera>();
      _cameraForeground = transform.FindChild("ForegroundCamera").GetComponent<Camera>();

      Vector3 cameraParentLocalPosition = transform.localPosition;

      // A screen narrower than 3:2, such as 4:3 at 1.33, gets size 8.5. A screen of 3:2 or wider,
      // such as 16:9 at 1.78, gets size 10.
      if (ratio < 3f / 2f) {
        _camera.orthographicSize = 9f - 0.5f;

      } else {
        _camera.orthographicSize = 7.5f + 2.5f;
      }

      // The foreground camera copies the size so both layers line up.
      _cameraForeground.orthographicSize = _camera.orthographicSize;

      _leftBorderPosition = _camera.ViewportToWorldPoint(new Vector3(0.20f, 0.50f, -10f));
      _rightBorderPosition = _camera.ViewportToWorldPoint(new Vector3(0.80f, 0.50f, -10f));
      _topBorderPosition = _camera.ViewportToWorldPoint(new Vector3(0.50f, 0.75f, -10f));
      _bottomBorderPosition = _camera.ViewportToWorldPoint(new Vector3(0.50f, 0.25f, -10f));

      Console.trace("Screen = " + Screen.width + "x" + Screen.height + " (" + ratio + "), fov = " + _camera.fieldOfView);
    }
    public void OnDrawGizmos() {
    }

    float interpVelocity;
    public void FixedUpdate() {
      if (player) {
        Transform target = null;

        // A standing partner takes priority, and this player is checked first. With neither
        // standing, the camera only moves when both fly.
        if (player.state == PlayerController.State.Stand) {
          target = player.transform;
        } else if (player.connected.state == PlayerController.State.Stand) {
          target = player.connected.transform;
        } else {
          if (player.state == PlayerController.State.Fly && player.connected.state == PlayerController.State.Fly) {
            Vector3 position1 = player.position;
            Vector3 position2 = player.connected.position;


            Vector3 centerPosition = Vector3.Lerp(position1, position2, 0.5f);
            // Aims 2 units above the midpoint, matching the offset used for a single standing
            // target.
            centerPosition.y += 2f;

            Vector3 cameraPosition = transform.parent.position;
            Vector3 diff = (centerPosition - cameraPosition);
            // Speed is six times the distance, so a 2-unit gap gives 12 units per second, and the
            // 0.15 lerp softens the step further.
            interpVelocity = diff.magnitude * 6f;

            Vector3 targetPosition = transform.parent.position + diff.normalized * interpVelocity * Time.deltaTime;
            transform.parent.position = Vector3.Lerp(this.transform.parent.position, targetPosition, 0.15f);
          }
        }

        if (target != null) {
          Vector3 targetPosition = target.position;
          targetPosition.y += 2f;

          Vector3 cameraPosition = transform.parent.position;
          Vector3 diff  = (targetPosition - cameraPosition);
          
          // Same easing as the flying case, aimed at the standing character.
          interpVelocity = diff.magnitude * 6f;
          targetPosition = transform.parent.position + diff.normalized * interpVelocity * Time.deltaTime;
          transform.parent.position = Vector3.Lerp(transform.parent.position, targetPosition, 0.15f);
        }
      }
    }
  }
}

/*
 * Shows a balloon that is hidden from Awake until activate. While a player transform is held it
 * sticks to that player's position. After deactivate drops the player it rises with growing speed.
 */
using UnityEngine;

namespace doodleRope{
  public class BalloonController : MonoBehaviour {
    Transform _playerTransform;
    Transform _balloonTransform;

    public void activate(Transform playerTransform) {
      DoodleRope.instance.soundManager.playBalloonIn();
      _playerTransform = playerTransform;
      transform.position = _playerTransform.position;
      gameObject.SetActive(true);
    }
    public void deactivate() {
      DoodleRope.instance.soundManager.playBalloonOut();
      _playerTransform = null;
      _speed = 0f;
    }
    public void Awake() {
      _balloonTransform = transform.FindChild("Baloon");
      gameObject.SetActive(false);
    }
    float _speed = 0f;
    public void Update() {
      if (_playerTransform != null) {
        transform.position = _playerTransform.position;
      } else {
        // Speed gains 0.085 per second and is added every frame, so the climb accelerates.
        // deactivate resets it to zero.
        _speed += 0.085f * Time.deltaTime;

        Vector3 position = transform.position;
        position.y += _speed;
        transform.position = position;
      }

      _balloonTransform.Rotate(Vector3.up, 25f * Time.deltaTime);
    }
  }
}

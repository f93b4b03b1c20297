/*
 * Drives a character's Animator and its procedural squash, stretch and bob. A PlayerController
 * picks the controller asset with setAnimator and switches states with setTrigger. Each frame it
 * calls one of updateFly, updateFlop or updateStand to reshape the transform. setAnimator has to
 * run first, because setTrigger and setDefaultAnimation do nothing while no Animator is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace doodleRope{
  public class AnimatedController : MonoBehaviour {
    public RuntimeAnimatorController [] runtimeAnimatorController;

    Animator _animator;
    string _trigger = string.Empty;

    /// <summary>
    /// Maps a character object name to a slot in runtimeAnimatorController. Both variants of a
    /// number share a slot, so Char31 and Char32 both use element 2. An unlisted name makes the
    /// indexer throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, int> CharacterNameTable = new Dictionary<string, int> {
      { "Char11", 0 },
      { "Char12", 0 },
      { "Char21", 1 },
      { "Char22", 1 },
      { "Char31", 2 },
      { "Char32", 2 },
      { "Char41", 3 },
      { "Char42", 3 },
      { "Char51", 4 },
      { "Char52", 4 },
      { "Char61", 5 },
      { "Char62", 5 },
    };

    public void setAnimator(Animator animator, string characterName) {
      int index = CharacterNameTable[characterName];
      _animator = animator;
      // The array needs at least six entries for every listed name to resolve.
      _animator.runtimeAnimatorController = runtimeAnimatorController[index];
    }
    public void setDefaultAnimation(string name) {
      if (_animator != null) {
        _animator.Play(name);
      }
    }
    public void setTrigger(string name, string playerName = "") {
      if (_animator != null) {
        
        // Clears the previous trigger first, so an unconsumed trigger cannot fire later after a
        // different state was requested.
        if(_trigger != string.Empty) {
          _animator.ResetTrigger(_trigger);
        }

        _animator.SetTrigger(name);
        _trigger = name;
      }
    }

    Transform _headTransform;
    Transform _shouldersTransform;
    Transform _stomacheTransform;
    Transform _legsTransform;

    public void Awake() {
    }
    public void Start() {
      _headTransform = transform.FindChild("CHAR011_head");
      _shouldersTransform = transform.FindChild("CHAR011_Shoulders");
      _stomacheTransform = transform.FindChild("CHAR011_Stomache");
      _legsTransform = transform.FindChild("CHAR011_legs");
      // A character with no parent starts in the Flop animation.
      if (transform.parent == null) {
        setTrigger("Flop");
      }
    }
    float _standValue = 0f;
    public void updateFly() {
      _standValue = 0f;
      Vector3 scale = transform.localScale;
      // Uniform scale pulses between 0.9 and 1.05: 0.975 plus sine times 0.075, with the PI offset
      // flipping the sign. At 14 radians per second one cycle lasts about 0.45 s.
      scale.x = (0.925f+0.05f) + Mathf.Sin(Mathf.PI + Time.timeSinceLevelLoad * 14f) * 0.075f;
      scale.y = scale.x;
      scale.z = scale.x;
      transform.localScale = scale;
    }
    public void updateFlop(float value) {
      _standValue = 0f;

      // At value 0 the target height is 1.15. At value 1 it is 1.15 - 0.4225 = 0.7275, which the
      // clamp raises to 0.85.
      float size = 1.15f - Mathf.Pow(0.65f*value, 2f);

      size = Mathf.Clamp(size, 0.85f, 1.15f);

      Vector3 scale = new Vector3(1f, size, 1f);

      // Eases toward the target, closing 2.5 × deltaTime of the gap per frame.
      transform.localScale = Vector3.Lerp(transform.localScale, scale, 2.5f * Time.deltaTime);
    }
    public void updateStand(float value) {
      // Phase advances at 14 radians per second, and updateFly and updateFlop reset it, so each
      // stand wobble starts from phase zero.
      _standValue += Time.deltaTime * 14f;

      Vector3 position = transform.localPosition;
      // Bobs local height by up to 0.1 on the same 14 rad/s clock that updateFly uses.
      position.y = 0f + Mathf.Sin(Time.timeSinceLevelLoad * 14f) * 0.1f;
      transform.localPosition = position;

      Vector3 scale = transform.localScale;
      // X and Y use opposite cosine phases, so one axis shrinks while the other grows.
      scale.x = (0.925f+0.05f) + Mathf.Cos(Mathf.PI + _standValue) * 0.075f;
      scale.y = (0.925f+0.05f) + Mathf.Cos(_standValue) * 0.075f;
      scale.z = scale.x;
      scale *= 10f;
    }
    public void Update() {
      if (transform.parent == null) {
        if (_flopWave > PlayerController.FlopWaveLimit) {
          _flopDirection = -1f;
        } if (_flopWave < -PlayerController.FlopWaveLimit) {
          _flopDirection = +1f;
        }

        // Ping-pongs _flopWave at 3 per second, reversing once it passes ±FlopWaveLimit.
        _flopWave += _flopDirection * 3.0f * Time.smoothDeltaTime;
      }
    }

    float _flopWave = 0f;
    float _flopDirection = 1f;
  }
}

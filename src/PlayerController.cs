/*
 * Runs one of a linked pair of characters, each holding the other in connected. One stands on a
 * platform while the other swings under it in Flop. rush throws both into Fly, and a downward
 * raycast from a feeler point lands a falling body on a new platform, which makes its partner
 * swing. Update handles landing and leaving checks, animation and the tutorial arrow. FixedUpdate
 * steers the rigidbody: a pendulum at radius Distance for Flop, a straight-down hang for
 * FallDownDangle, and a pinned slide for Stand.
 */
using UnityEngine;
using branoren;

namespace doodleRope{
  public class PlayerController : MonoBehaviour {
    public enum State {
      Fly,
      Flop,
      Stand,
      FallDown,
      FallDownDangle,
    };
    public PlayerSoundManager soundManager;
    /// <summary>
    /// Setting the height also moves the feeler origin to 0.6 left and 0.65 × height below the
    /// body; a height of 2 puts it at (-0.6, -1.3).
    /// </summary>
    public float standHeight {
      set {
        _standHeight = value;
        _feelerShift = new Vector2(-0.6f, -_standHeight*(0.65f));
      }
      get { return _standHeight; }
    }
    public PlayerController connected;
    public int index;

    PlatformController _platformController;
    /// <summary>
    /// Returns -1 when no platform is attached.
    /// </summary>
    public int platformIndex {
      get {
        if (_platformController != null) {
          return _platformController.index;
        }
        return -1;
      }
    }
    
    float _standHeight;
    float _direction;
    [SerializeField]
    Transform _platform;
    Transform _arrowTransform;
    SpriteRenderer _arrowSpriteRenderer;
    AnimatedController _animated;
    Renderer [] _renderers;
    float _defaultMass;
    /// <summary>
    /// About 1.396 radians; the swing reverses once the angle passes this on either side.
    /// </summary>
    public const float FlopWaveLimit = 80f * Mathf.Deg2Rad;
    public void correctDirection(float direction) {
      _direction = direction;
    }
    public const float Distance = 3.5f;

    float _flopForceMultiplier;
    float _flopWave;
    float _stateTime;
    [SerializeField]
    State _state;

    Vector3 standPosition;
    Vector3 flopPosition;
    Vector3 velocity;
    Vector3 nextFlopPosition;

    public Rigidbody2D _rigidbody;
    Transform _characterRootTransform;
    Transform _solidTransform;

    float _standDirection            = 1f;
    float _flopVelocityLerp           = 0.75f;

    float _flopDirection             = 1f;

    Vector2 _platformPosition        = Vector2.zero;

    Vector2 _feeler                  = Vector2.down;
    Vector2 _feelerShift             = new Vector2(-0.6f, 0f);
    Vector2 _flopForce               = new Vector2();
    Vector2 _rushForce               = new Vector2();
    Vector2 _standForce              = new Vector2();
    Vector2 _slipForce               = new Vector2();
    Color _color                     = Color.white;

    /// <summary>
    /// Detaches the old PlatformController's player link first, then links the new platform both
    /// ways and records it as the game's current platform. Null only detaches.
    /// </summary>
    public Transform platform {
      set {
        if (_platformController != null) {
          _platformController.player = null;
          _platformController = null;
        }

        _platform = value;

        if (_platform != null) {
          _platformController = _platform.GetComponent<PlatformController>();
          _platformController.player = this;

          DoodleRope.instance.platform = _platformController;
        } else {
          
        }
      }
      get {
        return _platform;
      }
    }
    public float stateTime {
      get {
        return _stateTime;
      }
    }

    public Color color {
      set {
        // Writes only on change, to every renderer cached under the character root.
        if (_color != value) {
          _color = value;
          
          foreach (Renderer renderer in _renderers) {
            renderer.material.color = value;
          }
        }
      }
    }
    /// <summary>
    /// Sets _state directly, bypassing the state setter, so stateTime keeps counting. The anchor is
    /// rebuilt from the platform centre rather than from a hit point.
    /// </summary>
    public void restoreState(State state, Transform platform) {
      
      _state = state;
      this.platform = platform;
      _slipForce = Vector2.zero;

      if (platform != null) {
        _platformPosition = (Vector2)platform.position;
        _platformPosition.y += standHeight;
      }

      updateState(_state);
    }

    public void updateState(State value) {
      // Standing triples the body's mass, so 1 becomes 3; every other state restores the original
      // mass.
      if (value == State.Stand) {
        _animated.setTrigger("Stand", gameObject.name);
        // Captures the horizontal direction before the velocity is zeroed below.
        _standDirection = Mathf.Sign(_rigidbody.velocity.x);
        _rigidbody.mass = _defaultMass*3f;
      } else {
        _rigidbody.mass = _defaultMass;

        if (value == State.Flop) {
          _animated.setTrigger("Flop", gameObject.name);
        } else if (value == State.Fly) {
          _animated.setTrigger("Fly", gameObject.name);
        }
      }
      // Every state change zeroes velocity, which is why rush applies its impulse only after
      // setting the states.
      _rigidbody.velocity = Vector2.zero;
    }
    public State state {
      get {
        return _state;
      } set {
        // stateTime restarts only when entering or leaving Stand; for example, a Flop to Fly
        // switch keeps counting.
        if (_state == State.Stand || value == State.Stand) {
          _stateTime = 0f;
        }

        _state = value;
        updateState(_state);

      }
    }
    
    public Transform characterRootTransform {
      get {
        return _characterRootTransform;
      }
    }

    public Transform character {
      get {
        return _solidTransform;
      } set {
        // Keeps the old model's local offset, clears its controller asset and pools it, then
        // re-collects renderers. The new object's name has to be a key of the AnimatedController
        // table.
        Vector3 localPosition = _solidTransform.localPosition;
        _solidTransform.GetComponent<Animator>().runtimeAnimatorController = null;
        ObjectPool.poolInstance(_solidTransform.gameObject);
        _solidTransform = value;
        _solidTransform.SetParent(_characterRootTransform, false);
        _solidTransform.localPosition = localPosition;
        _renderers = _characterRootTransform.GetComponentsInChildren<Renderer>(true);
        Console.trace("name = " + _solidTransform.name + ", " + _solidTransform.GetComponent<Animator>());
        _animated.setAnimator(_solidTransform.GetComponent<Animator>(), _solidTransform.name);
        MarketItemRenderer.setLayerRecursively(_solidTransform.gameObject, LayerMask.NameToLayer("CharacterBody"));
        MarketItemRenderer.disableShadows(_solidTransform.gameObject);
      }
    }


    public Vector2 position {
      get {
        return (Vector2)transform.position;
      }
    }
    public void stand(RaycastHit2D hit) {
      Console.trace("stand(): " + this.gameObject.name);
      if (SettingManager.instance.isTutorialInput) {
        SettingManager.instance.isTutorialInput = false;
        AnalyticsDecorator.instance.tutorialProceed("Input", true);
      }
      DoodleRope.instance.soundManager.postponeCharacterVoice();
      DoodleRope.instance.soundManager.cancelGameOver();

      // The partner switches to Flop before this one stands.
      connected.state = State.Flop;
      state = State.Stand;
      platform = hit.transform;
      _platformController.playHit();
      // Initial push is the platform's slip in the direction the body moved on landing.
      _standForce = new Vector2(_platformController.slip, 0f);
      _standForce.x *= _standDirection;
      
      _slipForce = Vector2.zero;
      // The anchor takes x from the feeler hit point, shifted back by the feeler's 0.6 offset, and
      // y from the platform plus standHeight. FixedUpdate pulls the body toward it.
      _platformPosition = (Vector2)platform.position;
      _platformPosition.x = hit.point.x - _feelerShift.x;
      _platformPosition.y += standHeight;
    }
    public void rush() {
      if (_arrowTransform != null) {
        _arrowTransform.gameObject.SetActive(false);
        _arrowTransform = null;
      }

      //платформа отсоединяется 
      if (connected.platform != null) {
        connected.platform = null;
      }

      soundManager.playJump();
      connected.state = State.Fly;
      state = State.Fly;

      // Blends 40% straight up with 60% of the last swing force, then normalizes. The impulse is
      // therefore always 100 whatever the swing speed was.
      _rushForce = (Vector2.up*0.4f) + (_flopForce*0.6f);
      _rigidbody.AddForce(_rushForce.normalized*100f, ForceMode2D.Impulse);
    }
    
    public void OnDrawGizmos() {
      if (state == State.Stand) {
        float distance = Vector3.Distance(transform.position, connected.transform.position);
        Gizmos.color = new Color(1f, 1f, 1f, 1f);
        Gizmos.DrawWireSphere(transform.position, distance);
      } else if (state == State.Flop) {
      } else if (state == State.Fly && _rigidbody != null) {
        GizmosLite.color = new Color(1f, 1f, 0f, 0.5f);
        GizmosLite.drawArrowXY(_rigidbody.position, _rushForce, 0.65f, 25f);
      }

      if (_rigidbody != null) {
        GizmosLite.color = Color.blue;
        GizmosLite.drawArrowXY(_rigidbody.position, _rigidbody.velocity, 0.65f, 25f);
        GizmosLite.color = Color.white;
        GizmosLite.drawArrowYZ(_rigidbody.position + _feelerShift, _feeler * 0.5f, 0.35f, 25f);
      }
    }


    public void Awake() {
      _rigidbody = GetComponent<Rigidbody2D>();
      _defaultMass = _rigidbody.mass;
      
      _characterRootTransform = transform.FindChild("CharacterRoot");
      _solidTransform = _characterRootTransform.FindChild("Char1" + index);
      _animated = _characterRootTransform.GetComponent<AnimatedController>();
      
      _animated.setAnimator(_solidTransform.GetComponent<Animator>(), "Char1" + index);
      _renderers = _characterRootTransform.GetComponentsInChildren<Renderer>(true);

      _arrowTransform = transform.FindChild("Arrow");
      // The tutorial arrow survives only while tutorial input is pending. Otherwise it is hidden
      // and set to null, so later checks skip it.
      if (_arrowTransform != null) {
        if (SettingManager.instance.isTutorialInput) {
          _arrowSpriteRenderer = _arrowTransform.FindChild("ArrowFill").GetComponent<SpriteRenderer>();
        } else {
          _arrowTransform.gameObject.SetActive(false);
          _arrowTransform = null;
        }
      }
    }
    public void Start() {
      if (state != State.Stand) {
        _animated.setDefaultAnimation("PlayerFlop");
      }

      if (state == State.Stand) {
        _rigidbody.mass = _defaultMass*3f;
        // Re-runs the setter so a platform serialized in the scene gets its two-way link.
        platform = _platform;
        
        _platformPosition = (Vector2)platform.position;
        _platformPosition.y += standHeight;
        
        DoodleRope.instance.soundManager.postponeCharacterVoice();
      }

      if (state == State.Flop) {
        // Seeds the swing with an immediate velocity, using the FixedUpdate pendulum math with a
        // factor of 450 instead of 425.
        float angle = getCurrentAngle(connected._rigidbody.position, _rigidbody.position);
        angle = degToRad(angle);
        if (angle > FlopWaveLimit) {
          _flopDirection = -1f;
        } if (angle < -FlopWaveLimit) {
          _flopDirection = +1f;
        }

        angle += _flopDirection * 1f * Mathf.PI * Time.deltaTime;

        _connectedPosition = _rigidbody.position - connected._rigidbody.position;
        _nextPosition.x = Mathf.Sin(angle) * Distance;
        _nextPosition.y = -(Mathf.Cos(angle) * Distance);
        _flopForce = _nextPosition - _connectedPosition;
        
        
        Vector2 forceMask = _flopForce.normalized * 450f * Time.deltaTime;
        _rigidbody.velocity = forceMask;
      }
    }
    Vector2 _connectedPosition;
    Vector2 _nextPosition;

    /// <summary>
    /// Returns the signed angle in degrees between straight down and the vector from standPosition
    /// to flopPosition, taking the side from the cross product's z. A body directly right of its
    /// anchor gives 90; one directly left gives -90.
    /// </summary>
    float getCurrentAngle(Vector3 standPosition, Vector3 flopPosition) {
      flopPosition -= standPosition;
      standPosition = Vector3.down;

      Vector3 p = Vector3.Cross(standPosition, flopPosition);
      float angle = Vector2.Angle(standPosition, flopPosition);
      angle *= Mathf.Sign(p.z);

      return angle;
    }
    float angleMax = 0f;
    bool _needUpdate;
    Vector3 prevPos = Vector3.zero;
    public void Update() {
      // Fades any tint back toward white.
      this.color = Color.Lerp(_color, Color.white, 1f*Time.deltaTime);
      
      if (_state == State.Flop) {
        // Both values ramp up while swinging, clamped at 60 and 0.75, and leaving Flop zeroes
        // them.
        _flopForceMultiplier = Mathf.Clamp(_flopForceMultiplier + 5f * Time.smoothDeltaTime, 0f, 60f);
        _flopVelocityLerp = Mathf.Clamp(_flopVelocityLerp + 0.5f * Time.smoothDeltaTime, 0f, 0.75f);

        float angle = getCurrentAngle(connected._rigidbody.position, _rigidbody.position);
        _animated.updateFlop(angle/90f);

        if (_arrowTransform != null) {
          _arrowTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

          Color color = Color.red;
          // Green needs more than 45° from vertical on the side matching _direction; the opposite
          // side is always red. With a negative _direction, -60° shows green and +60° shows red.
          if (Mathf.Abs(angle) > 45f) {
            color = Color.green;
          }

          if (_direction < 0f) {
            if (angle > 0f) {
              _arrowSpriteRenderer.color = Color.red;
            } else {
              _arrowSpriteRenderer.color = color;
            }
          } else {
            if (angle > 0f) {
              _arrowSpriteRenderer.color = color;
            } else {
              _arrowSpriteRenderer.color = Color.red;
            }
          }
        }
      } else {
        _flopForceMultiplier = 0f;
        _flopVelocityLerp = 0f;

        if (state == State.Fly) {
          // Landing needs over 0.5 s in this state, a Platform-layer hit within 0.45 below the
          // feeler that is not the current platform, and downward velocity.
          if (_stateTime > 0.5f) {
            
            RaycastHit2D hit = Physics2D.Raycast(_rigidbody.position + _feelerShift, _feeler, 0.45f, 1 << LayerMask.NameToLayer("Platform"));
            
            if (hit.transform != null && hit.transform != platform) {
              if (_rigidbody.velocity.y < 0f) {
                stand(hit);
              }
            }
          }

          _animated.updateFly();
        } else if (state == State.Stand) {
          RaycastHit2D hit = Physics2D.Raycast(_rigidbody.position + _feelerShift, _feeler, 0.45f, 1 << LayerMask.NameToLayer("Platform"));
          // Losing the platform under the feeler drops both characters into Fly. Losing an ice
          // platform also bumps the saved fall count before the link is cleared.
          if (hit.transform == null || hit.transform != platform) {
            connected.state = State.Fly;
            state = State.Fly;

            if(_platformController is PlatformIceController) {
              SettingManager.instance.platformFallCount += 1;
            }

            platform = null;
          }

          // Measures the partner as seen from this body, the reverse of the Flop case.
          float angle = getCurrentAngle(_rigidbody.position, connected._rigidbody.position);
          _animated.updateStand(angle/90f);
        }
      }

      _stateTime += Time.deltaTime;
    }
    float degToRad(float angle) {
      return angle * Mathf.Deg2Rad;
    }
    float radToDeg(float angle) {
      return angle * Mathf.Rad2Deg;
    }

    public void FixedUpdate() {
      if (_state == State.Flop) {
        float angle = getCurrentAngle(connected._rigidbody.position, _rigidbody.position);
        angle = degToRad(angle);

        // Reverses past ±80°, then advances by π × deltaTime radians; at 50 steps per second that
        // is about 0.063. The next point lies on the circle of radius Distance below the partner.
        if (angle > FlopWaveLimit) {
          _flopDirection = -1f;
        } if (angle < -FlopWaveLimit) {
          _flopDirection = +1f;
        }

        angle += _flopDirection * 1f * Mathf.PI * Time.deltaTime;

        _connectedPosition = _rigidbody.position - connected._rigidbody.position;
        _nextPosition.x = Mathf.Sin(angle) * Distance;
        _nextPosition.y = -(Mathf.Cos(angle) * Distance);
        // Points from the current offset to the next point; rush reuses it as its launch bias.
        _flopForce = _nextPosition - _connectedPosition;
        
        Vector2 nextVelocity = _flopForce.normalized * 425f * Time.deltaTime;
        // Velocity eases toward the pendulum speed rather than being set, so collisions still
        // affect the swing.
        _rigidbody.velocity = Vector2.Lerp(_rigidbody.velocity, nextVelocity, 4.5f * Time.deltaTime);
        
        // Rotation follows the swing angle converted back to degrees.
        float rotation = Mathf.Lerp(_rigidbody.rotation, (angle * Mathf.Rad2Deg), 2.5f * Time.deltaTime);
        _rigidbody.MoveRotation(rotation);
      } else if (state == State.FallDownDangle) {
        
        float angle = getCurrentAngle(connected._rigidbody.position, _rigidbody.position);
        angle = degToRad(angle);

        if (angle > FlopWaveLimit) {
          _flopDirection = -1f;
        } if (angle < -FlopWaveLimit) {
          _flopDirection = +1f;
        }

        angle += _flopDirection * 1f * Mathf.PI * Time.deltaTime;

        _connectedPosition = _rigidbody.position - connected._rigidbody.position;
        // Targets the point straight below the partner, angle 0, so the body settles hanging. The
        // advanced angle only drives rotation.
        _nextPosition.x = Mathf.Sin(0f) * Distance;
        _nextPosition.y = -(Mathf.Cos(0f) * Distance);

        _flopForce = _nextPosition - _connectedPosition;
        
        Vector2 nextVelocity = _flopForce.normalized * 425f * Time.deltaTime;
        _rigidbody.velocity = Vector2.Lerp(_rigidbody.velocity, nextVelocity, 4.5f * Time.deltaTime);
        
        float rotation = Mathf.Lerp(_rigidbody.rotation, (angle * Mathf.Rad2Deg), 2.5f * Time.deltaTime);
        _rigidbody.MoveRotation(rotation);
      }  else {
        if (state == State.Stand) {
          Vector2 velocity = connected._rigidbody.velocity;
          velocity.Normalize();
          // Slip takes the sign of the partner's horizontal motion, scaled by the platform's slip;
          // harmless platforms cancel it.
          Vector2 slipForce = new Vector2(_platformController.slip * velocity.x, 0f);
          
          if(_platformController.isHarmless){
            _slipForce = Vector2.zero;
          } else {
            _slipForce = Vector2.Lerp(_slipForce, slipForce, 1f * Time.deltaTime);
          }
          Vector2 nextPosition = _platformPosition + _slipForce;

          // Pulls hard toward anchor plus slip: 25 × deltaTime of the gap, which is half the gap
          // at 0.02 s.
          Vector2 position = Vector2.Lerp(_rigidbody.position, nextPosition, 25f * Time.deltaTime);
          _rigidbody.MovePosition(position);
        }

        // In every other state the body rights itself toward zero rotation.
        float rotation = Mathf.Lerp(_rigidbody.rotation, 0f, 5f * Time.deltaTime);
        _rigidbody.MoveRotation(rotation);
      }
    }
  }
}

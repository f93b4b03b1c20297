/*
 * Swings the connected body around this one on a rope of length Distance. Each physics step reads
 * its signed angle from straight down, reverses direction past FlopWaveLimit radians, advances the
 * angle and steers the connected body's velocity toward that point. OnDrawGizmos draws the offsets
 * that FixedUpdate stores.
 */
using branoren;
using UnityEngine;

namespace doodleRope {
	public class TestPlayer:MonoBehaviour {
		public const float FlopWaveLimit = 1.3089969f;

		///	Длинна одного звена каната  (длинна проста, это первое что в голову пришло)
		public const float Distance = 3.5f;

		public Transform connected;
		private Rigidbody2D _rigidbody;

		private Rigidbody2D _connectedRigidbody;
		private Vector2 _connectedPosition;
		private Vector2 _nextPosition = new Vector2();
		private Vector2 _flopForce;
		private float _flopDirection = 1f;
		private float _flopWave = 0f;

		public void Start() {
			_rigidbody = GetComponent<Rigidbody2D>();
			_connectedRigidbody = connected.GetComponent<Rigidbody2D>();
		}

		private float degToRad(float angle) {
			return angle*Mathf.PI/180f
			;
		}

		private float radToDeg(float angle) {
			return angle*180f/Mathf.PI;
		}

		/// <summary>
		/// Returns signed degrees from straight down to the offset, with counterclockwise positive;
		/// an offset of (1,0) gives cross z = 1 and +90.
		/// </summary>
		private float getCurrentAngle(Vector3 standPosition, Vector3 flopPosition) {
			flopPosition -= standPosition;

			standPosition = new Vector3(0, -1, 0);
			
			Vector3 cross = Vector3.Cross(standPosition, flopPosition);
			float angle = Vector2.Angle(standPosition, flopPosition);
			
			angle *=Mathf.Sign(cross.z);
			return angle;
		}

		public void OnDrawGizmos() {
			if (_rigidbody == null) return;
			Gizmos.color = Color.white;
			Gizmos.DrawLine(_rigidbody.position, _connectedPosition+ _rigidbody.position );
			Gizmos.DrawLine(_rigidbody.position, _nextPosition+ _rigidbody.position );

			Gizmos.color = Color.blue;
			Gizmos.DrawLine(_rigidbody.position + _connectedPosition, _rigidbody.position + _connectedPosition+ _flopForce );
		}

		public void FixedUpdate() {
			float angle = getCurrentAngle(_rigidbody.position, _connectedRigidbody.position);
			angle = degToRad(angle);			

			// Between the limits the previous direction is kept, so each swing runs to a limit
			// before reversing.
			if (angle > FlopWaveLimit) {
				_flopDirection = -1f;
			} else if (angle < -FlopWaveLimit) {
				_flopDirection = 1f;
			}



			float mul = Mathf.Cos(angle /1f );
			mul = Abs(mul);
			mul = 1f;	//	небольшой хак, чтобы получилась другая векторная скорость
			// Advances 6π radians per second; at smoothDeltaTime 0.02 that is about 0.38 rad per
			// step.
			angle += _flopDirection * 6f * mul * Mathf.PI*Time.smoothDeltaTime;

			_connectedPosition = _connectedRigidbody.position - _rigidbody.position;

			// Target point at the new angle on a circle of radius Distance, with the same
			// zero-down convention as getCurrentAngle.
			_nextPosition.x = Mathf.Sin(angle) * Distance;
			_nextPosition.y = -Mathf.Cos(angle) * Distance;

			
			_flopForce = _nextPosition - _connectedPosition;
			Vector2 resultV = _flopForce.normalized * 375f * Time.smoothDeltaTime;
			branoren.Stats.setValue("multiply", mul);
			branoren.Stats.setValue("angle", radToDeg(angle) );
			branoren.Stats.setValue("_flopDirection", _flopDirection);

			// Blends rather than sets velocity: at a 0.02 step the factor is 0.05, closing 5% of
			// the gap to resultV.
			_connectedRigidbody.velocity = Vector2.Lerp( _connectedRigidbody.velocity, resultV, 2.5f * Time.smoothDeltaTime);
		}

		private static float Abs(float value) {
			return Mathf.Abs(value);
		}
	}
}

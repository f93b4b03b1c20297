/*
 * Draws a gizmo sketch of a unit circle, two marker spheres and three vectors, while Update
 * recomputes the vectors each frame from a fixed wave angle of 2π.
 */
using UnityEngine;

namespace doodleRope {
	public class TestScene:MonoBehaviour {
		public void Start() {
		}

		private Vector3 standPosition = Vector3.right;
		private Vector3 flopPosition = new Vector3(1f, 1f, 0f);
		private Vector2 _flopForce = new Vector2();
		private Vector2 _flopForceNext = new Vector2();
		private Vector2 _flopVelocity = new Vector2();

		private float _flopWave = Mathf.PI/2f;

		public void OnDrawGizmos() {
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(Vector3.zero, 1f);
			
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(standPosition, 0.5f);
			Gizmos.DrawWireSphere(flopPosition, 0.25f);
			
			Gizmos.color = Color.green;
			Gizmos.DrawLine(Vector3.zero, (Vector3)_flopForce *1f );

			Gizmos.color = Color.red;
			Gizmos.DrawLine(Vector3.zero, (Vector3)_flopForceNext* 1f );

			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(_flopForce, _flopForce + _flopVelocity * 1f);

		}

		public void Update() {
			Vector3 cross = Vector3.Cross(standPosition, flopPosition);
			float angle = Vector3.Angle(standPosition, flopPosition);

			// With the default vectors, right and (1,1,0), cross z is 1, so the angle stays at +45
			// degrees.
			angle *=Mathf.Sign(cross.z);

			_flopWave = 2f*Mathf.PI;


			// Because _flopWave is reset to 2π each frame, _flopForce is about (1,0) on the unit
			// circle.
			_flopForce.x = Mathf.Cos( _flopWave)*1f;
			_flopForce.y = Mathf.Sin( _flopWave)*1f;

			_flopVelocity = _flopForceNext - _flopForce;
		}
	}
}

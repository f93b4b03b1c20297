/*
 * Controls a character built from 2D rigidbody bones. In ragdoll mode physics moves the bones, and
 * otherwise updateFlop turns the legs toward a signed target angle. Update swings a wave value
 * back and forth. Start must run before isRagdoll or updateFlop, because it collects the bones and
 * child transforms.
 */
using UnityEngine;
using branoren;

namespace doodleRope
{
	public class RigidController : MonoBehaviour 
	{
		Rigidbody2D[] _bones;
		
		Animator _animator;
		
		bool _isRagdoll;
		
		Transform _headTransform;
		
		Transform _shouldersTransform;
		
		Transform _stomacheTransform;
		
		Transform _legsTransform;

		public bool isRagdoll {
			get {return _isRagdoll;}
			// true makes every bone non-kinematic so physics moves it, and false makes every bone
			// kinematic.
			set 
			{
				_isRagdoll = value;
				
				foreach (var bone in _bones) 
				{
					bone.isKinematic = !value;
				}
			} 
		}
		
		float _flopWave = 0.0f;
		
		Vector3 _flopForce = Vector3.zero; // actually, it's a Vector2, but need for calculation in 3D space
		
		float _flopDirection = 1f; // 1/-1 - forward/backward max rotation angle flopping animation
		
		public void updateFlop(float flopWave, Vector3 position, Vector3 flopPosition) 
		{
			if (isRagdoll) { // disable flop animation on Ragdoll
				return;
			}
			
			_flopForce.x = Mathf.Sin(flopWave) * 6f;
			_flopForce.y = -(Mathf.Cos(flopWave) * 6f);
			
			// Vector2.Angle is always between 0 and 180 degrees. The sign of the cross product's z
			// adds the direction, so a flopPosition 30 degrees clockwise from position gives -30.
			Vector3 cross = Vector3.Cross(position, flopPosition);
			
			var angle = Vector2.Angle(position, flopPosition);
			
			angle *= Mathf.Sign(cross.z);
			
			branoren.Stats.setValue("angleLegs", angle);
			
			var rotation = Quaternion.AngleAxis(angle, -Vector3.forward);
			
			// Each call moves the legs a quarter of the remaining way, so repeated calls ease them
			// toward the target instead of snapping.
			_legsTransform.localRotation = Quaternion.Lerp(_legsTransform.localRotation, rotation, 0.25f); 	
		}
		
		public void Start () {
			_bones = gameObject.GetComponentsInChildren<Rigidbody2D>();
			
			_animator = GetComponent<Animator>();
			
			_headTransform = transform.FindChild("CHAR011_head");
			
			_shouldersTransform = transform.FindChild("CHAR011_Shoulders");
			
			_stomacheTransform = transform.FindChild("CHAR011_Stomache");
			
			_legsTransform = transform.FindChild("CHAR011_legs");
		}
		
		public void Update () 
		{
			// Turns back past plus or minus PI/2.25, about 80 degrees, moving at 3 radians per
			// second.
			if (_flopWave > Mathf.PI / 2.25f) 
			{
				_flopDirection = -1;
			}
			
			if (_flopWave < -Mathf.PI / 2.25f) 
			{
				_flopDirection = 1;
			}
			
			_flopWave += (_flopDirection * 3f * Time.smoothDeltaTime);
			
			Console.trace("_flopWave = " + _flopWave);
		}
		
		public void FixedUpdate () {
		}
	}
}

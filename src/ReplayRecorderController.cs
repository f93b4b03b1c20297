/*
 * Records timed snapshots of the transform of every non-UI object with a Rigidbody2D, plus the
 * camera container, and replays them by restoring one snapshot. record starts a new list with one
 * snapshot, and Update adds more while recording is on. stop is called directly or when the
 * optional time limit runs out, and it makes all bodies kinematic so physics no longer moves them.
 * Setting progress afterwards moves through the list by restoring the snapshot nearest that
 * fraction.
 */
using UnityEngine;
using System.Collections.Generic;

namespace doodleRope
{
	public class ReplayRecorderController : MonoBehaviour
	{
		///
		/// Properties
		/// 	
		
		List<Dictionary<GameObject, ObjectState>> _objectStateList;

		float _recordFrameInterval;
		float _recordFrameTime;
		float _recordTime;

		bool _isRecording;
		
		private float _lerp;

		private float _progress;
		/// <summary>
		/// Maps the 0..1 fraction onto snapshot indices. With 11 snapshots, 0.34 gives 10 * 0.34 =
		/// 3.4, which rounds to index 3. record must have run first so the list exists.
		/// </summary>
		public float progress
		{
			set
			{
				_progress = Mathf.Clamp01(value);
	 
				var length = _objectStateList.Count - 1;
				
				var index = length * _progress;
				
				restoreState(Mathf.RoundToInt(index));
			}
			
			get {return _progress;}
		}

		///
		/// Recorder
		/// 
		
		public void record(int frameRate = 30, float recordTime = -1f) 
		{
			Console.trace("record = " + recordTime);
			
			// Seconds between snapshots: 30 gives about 0.033 s.
			_recordFrameInterval = 1f / frameRate;
			
			// Zero or less means no time limit, so stop must be called directly.
			_recordTime = recordTime;
			
			_objectStateList = new List<Dictionary<GameObject, ObjectState>>();
			
			_recordFrameTime = 0;
			
			_isRecording = true;
			
			saveCurrentState();
			
			_lerp = 0;
		}
		
		public void stop()
		{
			Console.trace("stop()");
			
			disablePhysics();
			
			_isRecording = false;
		}
		
		public void disablePhysics()
		{
			Object[] rigidbodies = FindObjectsOfType(typeof(Rigidbody2D));
			
			foreach (var rigidbody in rigidbodies)
			{
				((Rigidbody2D)rigidbody).isKinematic = true;
			}
		}
		
		public void enablePhysics()
		{
			Object[] rigidbodies = FindObjectsOfType(typeof(Rigidbody2D));
			
			foreach (var rigidbody in rigidbodies)
			{
				((Rigidbody2D)rigidbody).isKinematic = false;
			}
		}
		
		private void saveCurrentState()
		{
			var UILayer = LayerMask.NameToLayer("UI");

			Object[] rigidbodies = FindObjectsOfType(typeof(Rigidbody2D));
			
			var objectStatesDictionary = new Dictionary<GameObject, ObjectState>();
			foreach (var rigidbody in rigidbodies)
			{
				var gameObject = ((Rigidbody2D)rigidbody).gameObject;
				
				// UI objects are left out of the snapshot, so replay never moves them.
				if (gameObject.layer == UILayer)
				{
					continue;
				}
				
				var state = new ObjectState(gameObject, Time.realtimeSinceStartup);
				
				// Keyed by GameObject, so each object is stored once per snapshot.
				objectStatesDictionary[gameObject] = state;
			}
			
			// The camera container is stored in every snapshot, so replay moves the view as well.
			var cameraContainer = DoodleRope.instance.cameraContainer;

			var cameraState = new ObjectState(cameraContainer.gameObject, Time.realtimeSinceStartup);
			
			objectStatesDictionary[cameraContainer.gameObject] = cameraState;
			
			_objectStateList.Add(objectStatesDictionary);
		}
		
		void restoreState(int index) 
		{
			var objectStatesDictionary = _objectStateList[index];
			
			foreach(KeyValuePair<GameObject, ObjectState> objectState in objectStatesDictionary) 
			{
				var state = objectState.Value;

				state.restore();
			}
		}
		
		///
		/// Updaters
		/// 
		
		public void Start () {
			
		}

		public void Update () 
		{
			if (_isRecording) 
			{
				if (_recordTime > 0f) 
				{
					_recordTime -= Time.deltaTime;
					
					if (_recordTime <= 0f) 
					{
						stop();
					}
				}
				
				// _lerp rises by 0.1 per second. Once it is clamped at 1, after about ten seconds,
				// no more snapshots are taken, but the time limit above still counts down.
				if (_lerp == 1f) {
					return;
				}
				
				// A snapshot is taken only after more than one interval has built up. The counter
				// then resets to zero and drops any leftover time.
				if (_recordFrameTime > _recordFrameInterval)
				{
					saveCurrentState();
					
					_recordFrameTime = 0f;
				}
				else
				{
					_recordFrameTime += Time.deltaTime;
				}
				
				_lerp = Mathf.Clamp01(_lerp + 0.1f * Time.deltaTime);
			}
		}
	}

	class ObjectState 
	{
		public GameObject gameObject; // entire GameObject
		public float time; // last record time
		public Vector3 position; // object position
		public Quaternion rotation; // object rotation
		public Vector3 localScale; // object scale

		public ObjectState(GameObject gameObject, float time) // constructor
		{
			this.gameObject = gameObject;
			
			position = gameObject.transform.position; // position
			rotation = gameObject.transform.rotation; // rotation
			localScale = gameObject.transform.localScale; // localScale
			
			this.time = time;
		}
		
		public void restore()
		{
			// Only world position, rotation and local scale are written back, because ObjectState
			// stores nothing else.
			gameObject.transform.position = position; // position
			gameObject.transform.rotation = rotation; // rotation
			gameObject.transform.localScale = localScale; // localScale
		}
	}
}

/*
 * Stages a single vehicle for a photo. activate stores the vehicle name and delay and enables the
 * object, and Update counts the delay down. makePicture then places a pooled vehicle under
 * Players, shows the decoration matching a random camera and has PaparazzoController render at
 * once through that camera. It disables the object again, so each activation yields one picture.
 */
using UnityEngine;
using System;
using branoren;
using System.Collections.Generic;

namespace doodleRope 
{
	public class VehiclePresentation : MonoBehaviour {
		
		private ShareImageComposer _imageComposer;
		private Transform _playerTransform;
		private Transform _solidTransform;
		
		private Transform content_1_Transform;
		private Transform content_2_Transform;
		
		private List<Camera> _cameraList = new List<Camera>();

		private string _vehicleName;
		private float _delay;

		public void activate(string vehicleName, float delay) {
			Console.trace("VehiclePresentation::activate(): " + vehicleName);

			_vehicleName = vehicleName;
			_delay = delay;

			gameObject.SetActive(true);
		}

		private void makePicture() {		
			Console.trace("VehiclePresentation::makePicture()");	
			
			int cameraCount = 1;
			Transform decorations = transform.FindChild("Decorations");
			Transform decorationTransform;

			// Numbering starts at 1 and stops at the first missing name, so every decoration is
			// hidden before one is shown again.
			while(decorations.FindChild("Camera_" + cameraCount)) {
				decorationTransform = decorations.FindChild("Camera_" + cameraCount);
				decorationTransform.gameObject.SetActive(false);
				cameraCount++;
			}
			
			// The vehicle prefab is loaded from Resources into the pool only the first time its
			// name is seen.
			if (!ObjectPool.hasInstance(_vehicleName)) {
				ObjectPool.poolInstanceFromResourses("Vehicles/" + _vehicleName, 1);
			}

			vehicle = ObjectPool.getInstance(_vehicleName).transform;

			Camera camera = getRandomCamera();
			decorationTransform = decorations.FindChild(camera.name);
			
			decorationTransform.gameObject.SetActive(true);
			
			PaparazzoController paparazzo = DoodleRope.instance.paparazzo;
			// A zero delay makes the paparazzo render immediately, with the same camera used for
			// background and foreground.
			paparazzo.activate(0, camera, camera, _vehicleName);

			gameObject.SetActive(false);
		}
		
		private Camera getRandomCamera() {
			// The upper bound is exclusive, so any camera in the list can be chosen; an empty list
			// throws.
			int index = UnityEngine.Random.Range(0, _cameraList.Count);
			return _cameraList[index];
		}
		
		public Transform vehicle {
			set {
				// The vehicle shown before goes back to the pool.
				if (_solidTransform != null) {
					ObjectPool.poolInstance(_solidTransform.gameObject);
				}
				_solidTransform = value;
				
				content_1_Transform = value;
				// The new vehicle is reparented and reset so it sits at the Players origin with no
				// rotation and unit scale.
				content_1_Transform.parent = _playerTransform;
				content_1_Transform.localPosition = new Vector3(0, 0, 0);
				content_1_Transform.localRotation = Quaternion.identity;
				content_1_Transform.localScale = Vector3.one;
			}
		}
		
		public void Start() {
			int cameraCount = 1;
			Transform cameraContainer = transform.FindChild("Cameras");
			
			// Cameras named Camera_1, Camera_2 and so on are collected until a number is missing;
			// with Camera_1, Camera_2 and Camera_4, only the first two are used.
			while(cameraContainer.FindChild("Camera_" + cameraCount)) {
				Transform cameraTransform = cameraContainer.FindChild("Camera_" + cameraCount);
				Camera camera = cameraTransform.GetComponent<Camera>();
				_cameraList.Add(camera);
				cameraCount++;
			}

			_playerTransform = transform.FindChild("Players");
			_solidTransform = null;
			// Because the object starts hidden, Update runs only after activate.
			gameObject.SetActive(false);
		}
		
		public void Update() {
			if(_delay > 0) {
				_delay -= Time.deltaTime;
				return;
			}
			
			makePicture();
		}
	}
	
}

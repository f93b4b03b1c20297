/*
 * Picks a fortune wheel result by weighted chance and animates the wheel to it. spin fills a list
 * of 100 segment indices by probability, shuffles it and takes the first entry. It then sets a
 * target angle. Update eases the rotation over unscaled time and calls the stop callback once.
 * resultSegment is valid only after spin has set _resultIndex.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using branoren;
using S = branoren.StringUtility;

namespace doodleRope
{
	/// <summary>
	/// Контроллер для операции с колесом, написанным на картинках.
	/// </summary>
	public class WheelController : MonoBehaviour
	{
		private readonly WheelSegmentData[] segments = {
			// ^^^Нужно хранить в порядке следования (по часовой стрелке) relative centers of segments
			// , чтобы рассчитывать результат вращения.
			new WheelSegmentData() { probability = 5, isJackPot = true },
			new WheelSegmentData() { probability = 14, coins = 5 },
			new WheelSegmentData() { probability = 13, booster = "Passability" },
			new WheelSegmentData() { probability = 14, coins = 3 },
			new WheelSegmentData() { probability = 13, coins = 10 },
			new WheelSegmentData() { probability = 13, booster = "Size" },
			new WheelSegmentData() { probability = 14, coins = 5 },
			new WheelSegmentData() { probability = 14, coins = 3 }
		};
		private int _resultIndex = -1;
		private float _startAngle;
		private float _resultAngle;
		private float _lerpAngle = -1;
		private List<int> _probabilityList;
		private Action _stopCallback;
		
		/// <summary>
		/// Each index is added as many times as its probability: 5+14+13+14+13+13+14+14 gives 100
		/// entries. Any other total throws, so changes to the probabilities must keep the sum at
		/// 100.
		/// </summary>
		private void calculateProbabilities() {
			Console.trace("calculateProbabilities");
			_probabilityList = new List<int>(100);
			for(int i = 0; i < segments.Length; i++ ) {
				WheelSegmentData segment = segments[i];
				for(int j = 0; j < segment.probability; j++ ) {
					_probabilityList.Add(i);
				}
			}
			if (_probabilityList.Count != 100) {
				throw new UnityException("Wheel's overall probability is " + _probabilityList.Count + "%, should be 100%.");
			}
			// Shuffles by a random key for each slot, and the first slot is the result.
			_probabilityList = _probabilityList.OrderBy(x => UnityEngine.Random.value).ToList();
		}

		public WheelSegmentData resultSegment {
			get { return segments[_resultIndex]; }
		}

		public void spin(Action stopCallback) {
			calculateProbabilities();
			_resultIndex = _probabilityList[0];
			Console.trace("Win: " + segments[_resultIndex]);
			_startAngle = 0;
			// The target is four full turns (1440 degrees) minus 45 degrees per segment; for index
			// 2, the wheel stops at 1350 degrees. This assumes the wheel starts at 0, which
			// OnEnable and _startAngle ensure.
			_resultAngle = 1440 - _resultIndex * 45.0f;
			_lerpAngle = 0;
			_stopCallback = stopCallback;
		}

		public void OnEnable() {
			transform.localRotation = Quaternion.AngleAxis(0, Vector3.back);
		}

		public void Update() {
			// A value of -1 marks an idle wheel. Progress grows by 0.18 per unscaled second, so a
			// spin takes about 5.6 seconds even while Time.timeScale is 0. The cosine turns
			// progress into an ease-in-out curve, and clamping makes the check against 1
			// reachable.
			if (_lerpAngle != -1) {
				_lerpAngle += 0.18f * Time.unscaledDeltaTime;
				_lerpAngle = Mathf.Clamp01(_lerpAngle);
				float t = 0.5f * Mathf.Cos(Mathf.PI + Mathf.PI * _lerpAngle) + 0.5f;
				float angle = Mathf.Lerp(_startAngle, _resultAngle, t);
				transform.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
				if (_lerpAngle == 1) {
					_stopCallback();
					_lerpAngle = -1;
				}
			}
		}
	}
}

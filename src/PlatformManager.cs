using System.Collections.Generic;
using UnityEngine;
using branoren;

namespace doodleRope {
	/// <summary>
	/// Builds the climb above the scene's first platform, keeps a fixed number of platforms in it
	/// as ObjectCollector recycles them, and applies the two boosters to a range of indices.
	/// </summary>
	public class PlatformManager : MonoBehaviour {
		/// <summary>
		/// The platform player one stands on when the scene starts; the climb goes on above it.
		/// </summary>
		public PlatformController firstPlatform;

		/// <summary>
		/// Pool keys of the prefabs "Platforms/&lt;kind&gt;", one per kind.
		/// </summary>
		private static readonly string[] Kinds = { "Platform", "PlatformFire", "PlatformIce", "PlatformSand", "PlatformGrass" };
		private const int Count = 10;
		/// <summary>
		/// BoostBar reads a width of 1.25 or more as already boosted, so plain widths stay below.
		/// </summary>
		private const float BoostedWidth = 1.5f;
		private const float MinWidth = 0.8f;
		private const float MaxWidth = 1.1f;
		/// <summary>
		/// Each platform is this much higher than the previous one and shifted sideways by at most
		/// MaxShift, staying within MaxX of x = 0, so that a jump timed well reaches it.
		/// </summary>
		private const float MinStep = 2.5f;
		private const float MaxStep = 3f;
		private const float MaxShift = 1.5f;
		private const float MaxX = 2.5f;
		private const float CoinChance = 0.3f;

		private List<PlatformController> _platforms = new List<PlatformController>();
		/// <summary>
		/// Platforms below these indices are harmless or boosted in width, the ones made later too.
		/// </summary>
		private int _harmlessEnd;
		private int _boostedEnd;

		public void addPlatform() {
			// ObjectCollector has just returned a platform to the pool.
			_platforms.RemoveAll(platform => !platform.gameObject.activeSelf);

			PlatformController last = _platforms[_platforms.Count - 1];
			PlatformController next = ObjectPool.getInstance(Kinds[Random.Range(0, Kinds.Length)]).GetComponent<PlatformController>();

			Vector3 position = last.transform.position;
			position.x = Mathf.Clamp(position.x + Random.Range(-MaxShift, MaxShift), -MaxX, MaxX);
			position.y += Random.Range(MinStep, MaxStep);
			next.transform.position = position;

			next.index = last.index + 1;
			next.width = next.index < _boostedEnd ? BoostedWidth : Random.Range(MinWidth, MaxWidth);
			if (next.index < _harmlessEnd) {
				next.isHarmless = true;
			}
			if (Random.value < CoinChance) {
				next.createBonus("Coin");
			}

			last.nextPlatform = next;
			_platforms.Add(next);
		}

		public void boostPassability(int index, int count) {
			_harmlessEnd = Mathf.Max(_harmlessEnd, index + count);
			foreach (PlatformController platform in _platforms) {
				if (platform.index >= index && platform.index < index + count) {
					platform.isHarmless = true;
				}
			}
			DoodleRope.instance.soundManager.playBoosterPassabilityApply();
		}

		public void boostSize(int index, int count) {
			_boostedEnd = Mathf.Max(_boostedEnd, index + count);
			foreach (PlatformController platform in _platforms) {
				if (platform.index >= index && platform.index < index + count) {
					platform.width = BoostedWidth;
				}
			}
			DoodleRope.instance.soundManager.playBoosterSizeApply();
		}

		public void Start() {
			foreach (string kind in Kinds) {
				ObjectPool.poolInstanceFromResourses("Platforms/" + kind, Count);
			}
			ObjectPool.poolInstanceFromResourses("Bonuses/Coin", Count);

			_platforms.Add(firstPlatform);
			while (_platforms.Count < Count) {
				addPlatform();
			}
		}
	}
}

/*
 * Logs each 2D trigger or collision entry on this object via Console.trace, with both objects'
 * names and, for collisions, the enabled flag.
 */
using System;
using UnityEngine;

namespace doodleRope {
	public class TestPlatform:MonoBehaviour {
		public void OnTriggerEnter2D(Collider2D collider) {
			Console.trace("PlatformCollector::OnTriggerEnter2D: " + gameObject.name + " - " + collider.gameObject.name);
		}

		public void OnCollisionEnter2D(Collision2D collision) {
			Console.trace("PlatformCollector::OnCollisionEnter2D: " + gameObject.name + " - " + collision.gameObject.name + " - " + collision.enabled);
		}

	}
}

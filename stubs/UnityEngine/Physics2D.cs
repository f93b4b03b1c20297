// Stand-in for the Unity engine: 2D physics (bodies, boxes, rope joint, raycast, trigger messages), run in the fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1f;
		public bool isKinematic;
		public float gravityScale = 1f;
		float _rotation;
		Vector2 _force, _movePosition;
		float _moveRotation;
		bool _moving, _rotating;

		public Vector2 position {
			get { return (Vector2)transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public float rotation {
			get { return _rotation; }
			set { _rotation = value; transform.rotation = Quaternion.AngleAxis(value, Vector3.forward); }
		}
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
			// Unlike Unity, where forces and impulses on a kinematic body have no effect, an
			// impulse here changes a kinematic body's velocity too, and step then moves the body
			// by that velocity.
			if (mode == ForceMode2D.Impulse) {
				velocity = velocity + force * (1f / mass);
			} else {
				_force = _force + force;
			}
		}
		public void MovePosition(Vector2 position) { _movePosition = position; _moving = true; }
		public void MoveRotation(float angle) { _moveRotation = angle; _rotating = true; }

		internal float inverseMass { get { return isKinematic || mass <= 0f ? 0f : 1f / mass; } }

		/// <summary>
		/// Bodies only integrate and never collide: a body passes through every non-trigger
		/// collider, where Unity would stop it or push it apart.
		/// </summary>
		internal void step(float dt) {
			// A body moved by MovePosition keeps its velocity for that step (gravity does not pile up under it).
			if (!isKinematic && !_moving) {
				velocity = velocity + (Physics2D.gravity * gravityScale + _force * (1f / mass)) * dt;
			}
			if (_moving) {
				position = _movePosition;
			} else if (velocity.x != 0f || velocity.y != 0f) {
				position = position + velocity * dt;
			}
			if (_rotating) {
				rotation = _moveRotation;
			}
			_force = Vector2.zero;
			_moving = _rotating = false;
		}
	}

	public class Collider2D : Behaviour {
		static int _count;
		internal readonly int id = ++_count;
		public bool isTrigger;
		public Vector2 offset;

		// World box, axis-aligned, scaled by the transform and its parents.
		internal virtual bool box(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
		internal bool live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		internal Vector3 lossyScale() {
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent) {
				Vector3 l = t.localScale;
				s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
			}
			return s;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);

		internal override bool box(out Vector2 min, out Vector2 max) {
			Vector3 s = lossyScale();
			Vector3 p = transform.position;
			Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			// The box keeps its axes fixed and ignores the transform's rotation, whereas Unity's
			// BoxCollider2D turns with the object.
			Vector2 h = new Vector2(MathF.Abs(size.x * s.x) * 0.5f, MathF.Abs(size.y * s.y) * 0.5f);
			min = c - h;
			max = c + h;
			return true;
		}
	}

	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
	}

	// Keeps the centres of its body and connectedBody at most `distance` apart (exactly, unless maxDistanceOnly).
	public class DistanceJoint2D : Joint2D {
		public float distance = 1f;
		public bool maxDistanceOnly;

		internal void solve() {
			Rigidbody2D a = GetComponent<Rigidbody2D>();
			Rigidbody2D b = connectedBody;
			// With no connectedBody the joint does nothing here; in Unity the joint then ties the
			// body to a fixed point in world space.
			if (a == null || b == null || !b.gameObject.activeInHierarchy) {
				return;
			}
			float wa = a.inverseMass, wb = b.inverseMass;
			if (wa + wb == 0f) {
				return;
			}
			Vector2 d = a.position - b.position;
			float length = MathF.Sqrt(d.x * d.x + d.y * d.y);
			if (length < 1e-6f || (maxDistanceOnly && length <= distance)) {
				return;
			}
			Vector2 n = d * (1f / length);
			float error = length - distance;
			a.position = a.position - n * (error * wa / (wa + wb));
			b.position = b.position + n * (error * wb / (wa + wb));
			// Drop the relative velocity that stretches (or, for a rigid rod, shortens) the rope.
			Vector2 rv = a.velocity - b.velocity;
			float vn = rv.x * n.x + rv.y * n.y;
			if (vn > 0f || !maxDistanceOnly) {
				a.velocity = a.velocity - n * (vn * wa / (wa + wb));
				b.velocity = b.velocity + n * (vn * wb / (wa + wb));
			}
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// Compiles only: there is no collision response.
	public class Collision2D {
		public GameObject gameObject { get; internal set; }
		public bool enabled { get; internal set; }
	}

	public static partial class Physics2D {
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		static Dictionary<long, (Collider2D, Collider2D)> _overlaps = new Dictionary<long, (Collider2D, Collider2D)>();

		static List<T> all<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (Object o in Object.FindObjectsOfType(typeof(T))) {
				T c = o as T;
				if (c != null && c.gameObject.activeInHierarchy) {
					list.Add(c);
				}
			}
			return list;
		}

		internal static void simulate(float dt) {
			foreach (Rigidbody2D body in all<Rigidbody2D>()) {
				body.step(dt);
			}
			List<DistanceJoint2D> joints = all<DistanceJoint2D>().FindAll(j => j.enabled);
			for (int i = 0; i < 4; i++) {
				foreach (DistanceJoint2D joint in joints) {
					joint.solve();
				}
			}
			triggers();
		}

		static void triggers() {
			// Trigger pairs are found among colliders even when neither object has a Rigidbody2D;
			// Unity sends trigger messages only when at least one of the two has one.
			List<Collider2D> colliders = all<Collider2D>().FindAll(c => c.enabled);
			int n = colliders.Count;
			Vector2[] min = new Vector2[n], max = new Vector2[n];
			bool[] has = new bool[n];
			for (int i = 0; i < n; i++) {
				has[i] = colliders[i].box(out min[i], out max[i]);
			}
			Dictionary<long, (Collider2D, Collider2D)> now = new Dictionary<long, (Collider2D, Collider2D)>();
			List<(string, Collider2D, Collider2D)> messages = new List<(string, Collider2D, Collider2D)>();
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (!has[i] || !has[j] || !(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) {
						continue;
					}
					if (min[i].x <= max[j].x && min[j].x <= max[i].x && min[i].y <= max[j].y && min[j].y <= max[i].y) {
						long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
						now[key] = (a, b);
						if (!_overlaps.ContainsKey(key)) {
							messages.Add(("OnTriggerEnter2D", a, b));
						}
					}
				}
			}
			// A pair whose collider was disabled, deactivated or destroyed ends without a message.
			foreach (KeyValuePair<long, (Collider2D, Collider2D)> old in _overlaps) {
				if (!now.ContainsKey(old.Key) && old.Value.Item1.live && old.Value.Item2.live) {
					messages.Add(("OnTriggerExit2D", old.Value.Item1, old.Value.Item2));
				}
			}
			_overlaps = now;
			foreach ((string method, Collider2D a, Collider2D b) in messages) {
				if (a.live && b.live) {
					a.gameObject.SendMessage(method, b);
				}
				if (a.live && b.live) {
					b.gameObject.SendMessage(method, a);
				}
			}
		}

		// Nearest box on the layer mask hit by the ray within distance (a ray starting inside a box hits it at once).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5) {
			RaycastHit2D hit = new RaycastHit2D();
			float length = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
			if (length == 0f) {
				return hit;
			}
			Vector2 d = direction * (1f / length);
			float best = distance;
			foreach (Collider2D c in all<Collider2D>()) {
				Vector2 min, max;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.box(out min, out max)) {
					continue;
				}
				float near = 0f, far = best;
				int axis = -1;
				float sign = 0f;
				if (!slab(origin.x, d.x, min.x, max.x, ref near, ref far, 0, ref axis, ref sign)
					|| !slab(origin.y, d.y, min.y, max.y, ref near, ref far, 1, ref axis, ref sign)) {
					continue;
				}
				if (hit.collider == null || near < best) {
					best = near;
					hit.collider = c;
					hit.distance = near;
					hit.point = origin + d * near;
					hit.normal = axis == 0 ? new Vector2(sign, 0f) : axis == 1 ? new Vector2(0f, sign) : Vector2.zero - d;
				}
			}
			return hit;
		}

		static bool slab(float o, float d, float min, float max, ref float near, ref float far, int index, ref int axis, ref float sign) {
			if (d == 0f) {
				return o >= min && o <= max;
			}
			float t1 = (min - o) / d, t2 = (max - o) / d;
			float s = -MathF.Sign(d);
			if (t1 > t2) {
				(t1, t2) = (t2, t1);
			}
			if (t1 > near) {
				near = t1;
				axis = index;
				sign = s;
			}
			far = MathF.Min(far, t2);
			return near <= far;
		}
	}
}

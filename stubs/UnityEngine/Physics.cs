// Engine stand-in: plain physics (axis-aligned boxes, rays, trigger events, a falling body).
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Imitates a small part of Unity's physics: boxes and bodies add themselves to static lists
	/// that Raycast reads and Step advances, moving bodies under gravity and sending trigger
	/// entries.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	/// <summary>
	/// A box, taken in world space as the axis-aligned box around its corners.
	/// </summary>
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		public BoxCollider () {
			Physics.colliders.Add(this);
		}

		internal bool live { get { return enabled && !m_Destroyed && gameObject.activeInHierarchy; } }

		internal void GetBounds (out Vector3 min, out Vector3 max) {
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;

		public Rigidbody () {
			Physics.bodies.Add(this);
		}

		public void AddForce (Vector3 force, ForceMode mode) {
			if (!isKinematic) {
				// Unlike Unity, mass is ignored here: Force acts as Acceleration, and Impulse acts
				// as VelocityChange.
				velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.deltaTime;
			}
		}

		/// <summary>
		/// The body is empty in this stub, while Unity changes the body's angular velocity.
		/// </summary>
		public void AddTorque (Vector3 torque, ForceMode mode) {
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		internal static List<BoxCollider> colliders = new List<BoxCollider>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		internal static HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast (Ray ray, float maxDistance, int layerMask) {
			return RaycastAll(ray, maxDistance, layerMask).Length > 0;
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			if (hits.Length == 0) {
				return false;
			}
			hitInfo = hits[0];
			foreach (RaycastHit h in hits) {
				if (h.distance < hitInfo.distance) {
					hitInfo = h;
				}
			}
			return true;
		}

		/// <summary>
		/// Every enabled box of an active object on the mask's layers that the ray enters within
		/// the distance; a box around the ray's origin is not hit.
		/// </summary>
		public static RaycastHit[] RaycastAll (Ray ray, float maxDistance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider box in colliders.ToArray()) {
				if (!box.live || (layerMask & (1 << box.gameObject.layer)) == 0) {
					continue;
				}
				Vector3 min, max;
				box.GetBounds(out min, out max);
				float near = 0f, far = maxDistance;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++) {
					float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
					float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
					float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
					float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
					if (System.Math.Abs(d) < 1e-8f) {
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2) {
						float s = t1; t1 = t2; t2 = s;
					}
					if (t1 > near) near = t1;
					if (t2 < far) far = t2;
					miss = near > far;
				}
				if (!miss && near > 0f) {
					hits.Add(new RaycastHit { point = ray.GetPoint(near), distance = near, collider = box });
				}
			}
			return hits.ToArray();
		}

		/// <summary>
		/// Moves the falling bodies, then sends OnTriggerEnter for every pair of boxes (one at least
		/// a trigger) that began to overlap, to each box's object and to its body's object.
		/// </summary>
		internal static void Step () {
			bodies.RemoveAll(b => b.m_Destroyed);
			foreach (Rigidbody body in bodies.ToArray()) {
				if (!body.isKinematic && body.gameObject.activeInHierarchy) {
					body.velocity += gravity * Time.deltaTime;
					body.transform.position += body.velocity * Time.deltaTime;
				}
			}
			colliders.RemoveAll(c => c.m_Destroyed);
			List<BoxCollider> live = colliders.FindAll(c => c.live);
			Vector3[] mins = new Vector3[live.Count], maxs = new Vector3[live.Count];
			for (int i = 0; i < live.Count; i++) {
				live[i].GetBounds(out mins[i], out maxs[i]);
			}
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			var entered = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					// Unlike Unity, a pair needs no Rigidbody on either box to raise a trigger,
					// and two non-trigger boxes neither collide nor push apart.
					if (!live[i].isTrigger && !live[j].isTrigger) {
						continue;
					}
					if (mins[i].x < maxs[j].x && mins[j].x < maxs[i].x && mins[i].y < maxs[j].y && mins[j].y < maxs[i].y && mins[i].z < maxs[j].z && mins[j].z < maxs[i].z) {
						var pair = (live[i], live[j]);
						now.Add(pair);
						if (!overlaps.Contains(pair)) {
							entered.Add(pair);
						}
					}
				}
			}
			overlaps = now;
			// Only entries are sent; Unity also sends OnTriggerStay and OnTriggerExit, and this
			// stub never raises them.
			foreach (var pair in entered) {
				SendTrigger(pair.Item1, pair.Item2);
				SendTrigger(pair.Item2, pair.Item1);
			}
		}

		static void SendTrigger (BoxCollider box, BoxCollider other) {
			if (!box.live || !other.live) {
				return;
			}
			box.gameObject.SendMessage("OnTriggerEnter", other);
			for (Transform t = box.transform; t != null; t = t.parent) {
				if (t.GetComponent<Rigidbody>() != null) {
					if (t != box.transform) {
						t.gameObject.SendMessage("OnTriggerEnter", other);
					}
					break;
				}
			}
		}
	}
}

// Stand-in for UnityEngine's 2D physics module: colliders with real shapes and bounds, the ray
// queries (GetRayIntersection/All) and the trigger overlaps raised each fixed step. Rigidbodies,
// joints, forces and materials only hold the values set on them: there is no other simulation.
// The callbacks of a real contact (OnCollision*2D, OnJointBreak2D) are sent by the host, which
// builds the Collision2D and sets a joint's reaction force.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		// The shape in the object's local space (x, y); empty means no shape.
		internal virtual Vector2[] LocalShape() { return new Vector2[0]; }

		internal Vector2[] WorldShape()
		{
			Vector2[] local = LocalShape();
			Vector2[] world = new Vector2[local.Length];
			for (int i = 0; i < local.Length; i++)
				world[i] = transform.TransformPoint(new Vector3(local[i].x, local[i].y, 0f));
			return world;
		}

		internal bool HasShape { get { return LocalShape().Length > 0; } }

		// World axis-aligned box of the shape; zero size at the object's position with no shape.
		public Bounds bounds
		{
			get
			{
				Vector2[] world = WorldShape();
				float z = transform.position.z;
				if (world.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds(new Vector3(world[0].x, world[0].y, z), Vector3.zero);
				for (int i = 1; i < world.Length; i++) b.Encapsulate(new Vector3(world[i].x, world[i].y, z));
				return b;
			}
		}

		// Whether the world point lies inside the shape (even-odd rule, edges count as inside).
		internal bool OverlapPoint(Vector2 point)
		{
			Vector2[] poly = WorldShape();
			if (poly.Length == 0) return false;
			if (poly.Length < 3) return OnSegments(poly, point, 1e-4f);
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				Vector2 a = poly[i], b = poly[j];
				if ((a.y > point.y) != (b.y > point.y))
				{
					float x = (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x;
					if (point.x < x) inside = !inside;
				}
			}
			return inside || OnSegments(poly, point, 1e-4f);
		}

		static bool OnSegments(Vector2[] poly, Vector2 p, float eps)
		{
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
				Vector2 ab = b - a;
				float len2 = ab.sqrMagnitude;
				float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0f;
				if ((a + ab * t - p).sqrMagnitude <= eps * eps) return true;
			}
			return false;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		Vector2[] m_Points = new Vector2[0];

		// The outline in local space.
		public Vector2[] points
		{
			get { return m_Points; }
			set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		internal override Vector2[] LocalShape() { return m_Points; }
	}

	// The capsule is taken as its bounding box.
	public class CapsuleCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(0.5f, 1f);

		internal override Vector2[] LocalShape()
		{
			float hx = size.x * 0.5f, hy = size.y * 0.5f;
			return new Vector2[] {
				offset + new Vector2(-hx, -hy), offset + new Vector2(hx, -hy),
				offset + new Vector2(hx, hy), offset + new Vector2(-hx, hy) };
		}
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public enum RigidbodyInterpolation2D { None, Interpolate }

	public enum RigidbodySleepMode2D { StartAwake }

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType { get; set; }
		// As in Unity, kinematic is a body type: true is Kinematic, false is Dynamic.
		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}
		public float mass { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public RigidbodyInterpolation2D interpolation { get; set; }
		public RigidbodySleepMode2D sleepMode { get; set; }
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		// The force the joint last applied. Nothing simulates it: the host sets it when it
		// plays a contact.
		public Vector2 reactionForce { get; set; }

		public Vector2 GetReactionForce(float timeStep) { return reactionForce; }
	}

	public class FixedJoint2D : Joint2D { }

	public class HingeJoint2D : Joint2D { }

	// Declared by the scripts, never set.
	public struct JointMotor2D { }

	public class ConstantForce2D : Behaviour { }

	public struct RaycastHit2D
	{
		Collider2D m_Collider;
		Vector2 m_Point;

		internal RaycastHit2D(Collider2D collider, Vector2 point) { m_Collider = collider; m_Point = point; }

		// Null for a hit that found nothing.
		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	// Built by the host when it plays a contact, and handed to OnCollision*2D.
	public class Collision2D
	{
		public Collision2D(GameObject gameObject, Collider2D collider)
		{
			this.gameObject = gameObject;
			this.collider = collider;
		}

		public GameObject gameObject { get; }
		public Collider2D collider { get; }
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
			{ "UI", 5 }, { "player only", 8 }, { "objects only", 9 } };

		// -1 for a name the project does not define.
		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public static class Physics2D
	{
		const int IgnoreRaycastLayer = 2;

		// The nearest collider along the ray that contains the ray's point, or an empty hit.
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity)
		{
			RaycastHit2D[] all = GetRayIntersectionAll(ray, distance);
			return all.Length > 0 ? all[0] : default(RaycastHit2D);
		}

		// The enabled colliders of active objects that contain the ray's point where the ray meets
		// each collider's plane, nearest first. Objects on "Ignore Raycast" are skipped, as in Unity.
		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity)
		{
			List<KeyValuePair<float, RaycastHit2D>> found = new List<KeyValuePair<float, RaycastHit2D>>();
			foreach (Collider2D c in Host.FindAll<Collider2D>())
			{
				if (!c.enabled || c.gameObject.layer == IgnoreRaycastLayer || !c.HasShape) continue;
				float t = 0f;
				if (Mathf.Abs(ray.direction.z) > 1e-6f) t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
				if (t > distance) continue;
				Vector3 p = ray.GetPoint(t);
				Vector2 point = new Vector2(p.x, p.y);
				if (c.OverlapPoint(point)) found.Add(new KeyValuePair<float, RaycastHit2D>(t, new RaycastHit2D(c, point)));
			}
			// OrderBy is stable, so equal distances keep the scene order.
			return found.OrderBy(kv => kv.Key).Select(kv => kv.Value).ToArray();
		}

		// Trigger pairs overlapping at the last step, keyed by the two instance ids (smaller first).
		static readonly Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();

		static long Key(Collider2D a, Collider2D b)
		{
			int ia = a.GetInstanceID(), ib = b.GetInstanceID();
			if (ia > ib) { int t = ia; ia = ib; ib = t; }
			return ((long)ia << 32) | (uint)ib;
		}

		static bool Overlap2D(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}

		// Called by the host each fixed step. A trigger collider whose bounds start, go on or stop
		// overlapping another enabled collider raises OnTriggerEnter2D, OnTriggerStay2D or
		// OnTriggerExit2D on both objects, each getting the other's collider. A pair also stops
		// when either side is disabled, deactivated or destroyed.
		internal static void StepTriggers()
		{
			List<Collider2D> colliders = Host.FindAll<Collider2D>().Where(c => c.enabled && c.HasShape).ToList();
			Dictionary<Collider2D, Bounds> bounds = colliders.ToDictionary(c => c, c => c.bounds);
			List<long> order = new List<long>();
			Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
			foreach (Collider2D a in colliders)
			{
				if (!a.isTrigger) continue;
				foreach (Collider2D b in colliders)
				{
					if (a == b || a.gameObject == b.gameObject) continue;
					long key = Key(a, b);
					if (now.ContainsKey(key) || !Overlap2D(bounds[a], bounds[b])) continue;
					now[key] = new Collider2D[] { a, b };
					order.Add(key);
				}
			}
			foreach (KeyValuePair<long, Collider2D[]> kv in touching.ToList())
				if (!now.ContainsKey(kv.Key)) Send("OnTriggerExit2D", kv.Value[0], kv.Value[1]);
			foreach (long key in order)
				Send(touching.ContainsKey(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D", now[key][0], now[key][1]);
			touching.Clear();
			foreach (long key in order) touching[key] = now[key];
		}

		// Each side hears it while its object still exists; the argument is the other's collider.
		static void Send(string message, Collider2D a, Collider2D b)
		{
			if (a != null) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (b != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}
}

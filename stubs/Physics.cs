// Stand-in for the Unity engine's physics, plainly: every collider is a box in world space (a
// BoxCollider's center and size, other shapes their bounding box); rays hit the boxes; each fixed
// step sends trigger and collision messages. Bodies are not simulated. Not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct Bounds
	{
		public Vector3 center;
		public Vector3 size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
		public bool Intersects(Bounds b) { return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z; }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// A collider type that does not override this gets a unit box around its local origin,
		/// whatever its shape, while Unity uses each collider's own shape for bounds, raycasts and
		/// contacts.
		/// </summary>
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

		/// <summary>The world-space box around the collider's local box.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox();
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 e = local.extents;
					Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					Vector3 w = transform.TransformPoint(corner);
					min = new Vector3(System.Math.Min(min.x, w.x), System.Math.Min(min.y, w.y), System.Math.Min(min.z, w.z));
					max = new Vector3(System.Math.Max(max.x, w.x), System.Math.Max(max.y, w.y), System.Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r && r) return r;
				return null;
			}
		}

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	public partial struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public partial struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : collider ? collider.transform : null; } }
	}

	public partial class Collision
	{
		public Collider collider;
		public Collision(Collider other) { collider = other; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
			hit = default(RaycastHit);
			foreach (RaycastHit h in hits)
				if (!hit.collider || h.distance < hit.distance) hit = h;
			return hit.collider;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }

		/// <summary>Every enabled collider of an active object on the ray, layer 2 left out; a box
		/// the ray starts inside is not hit.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = ray.direction.normalized;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = Get(ray.origin, i), dir = Get(d, i), lo = Get(b.min, i), hi = Get(b.max, i);
					if (Mathf.Abs(dir) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > near) { near = t1; axis = i; }
					if (t2 < far) far = t2;
					miss = near > far;
				}
				if (miss || axis < 0 || near < 0 || near > maxDistance) continue;
				Vector3 normal = Vector3.zero;
				float sign = Get(d, axis) > 0 ? -1 : 1;
				if (axis == 0) normal.x = sign; else if (axis == 1) normal.y = sign; else normal.z = sign;
				hits.Add(new RaycastHit { point = ray.origin + d * near, normal = normal, distance = near, collider = c });
			}
			return hits.ToArray();
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Host.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && col.Live) list.Add(col);
			return list;
		}

		/// <summary>One fixed step: OnTriggerStay for each overlapping pair where one is a trigger,
		/// OnCollisionEnter for a pair of solid colliders that starts to touch.</summary>
		internal static void Step()
		{
			WheelCollider.Step();
			List<Collider> cols = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// Pairs get messages here even when neither collider has a Rigidbody, while
					// Unity sends trigger and collision messages only when at least one side of
					// the pair has a Rigidbody.
					if (a.gameObject == b.gameObject || (ra && ra == rb) || !a.Live || !b.Live || !a.bounds.Intersects(b.bounds)) continue;
					// Only OnTriggerStay and OnCollisionEnter are sent here, while Unity also
					// sends OnTriggerEnter, OnTriggerExit, OnCollisionStay and OnCollisionExit.
					if (a.isTrigger || b.isTrigger)
					{
						SendTo(a, "OnTriggerStay", b);
						SendTo(b, "OnTriggerStay", a);
					}
					else
					{
						now.Add((a, b));
						if (touching.Contains((a, b))) continue;
						SendTo(a, "OnCollisionEnter", new Collision(b));
						SendTo(b, "OnCollisionEnter", new Collision(a));
					}
				}
			touching = now;
		}

		static void SendTo(Collider c, string message, object arg)
		{
			foreach (Component s in c.gameObject.components.ToArray()) if (s is MonoBehaviour) s.Send(message, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r && r.gameObject != c.gameObject)
				foreach (Component s in r.gameObject.components.ToArray()) if (s is MonoBehaviour) s.Send(message, arg);
		}
	}
}

// Stand-in for Unity's physics: colliders, rigidbodies, layers, raycasts and trigger messages. Colliders keep Unity's
// shapes in their object's space (a box is a box through its transform; a sphere or capsule keeps its round section,
// its radius scaled by the largest scale across it); nothing moves by physics.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>How far along the ray it enters this collider; infinity if it misses or starts inside.</summary>
		internal virtual float Enter(Ray ray)
		{
			return Mathf.Infinity;
		}

		/// <summary>The point of this collider nearest to p (p itself where p is inside).</summary>
		internal virtual Vector3 ClosestPoint(Vector3 p)
		{
			return p;
		}

		/// <summary>The world vector a local vector of the object becomes.</summary>
		internal Vector3 WorldVector(Vector3 local)
		{
			return transform.TransformPoint(local) - transform.TransformPoint(Vector3.zero);
		}

		/// <summary>Where a ray enters a ball; infinity if it misses or starts inside.</summary>
		internal static float EnterBall(Ray ray, Vector3 c, float r)
		{
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction), disc = b * b - (m.sqrMagnitude - r * r);
			float t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
			return disc >= 0 && t >= 0 ? t : Mathf.Infinity;
		}

		internal static Vector3 NearBall(Vector3 p, Vector3 c, float r)
		{
			return (p - c).magnitude <= r ? p : c + (p - c).normalized * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override float Enter(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			float near = 0, far = Mathf.Infinity;
			for (int i = 0; i < 3; i++)
			{
				float h = Mathf.Abs(hs[i]);
				if (Mathf.Abs(os[i]) > h && os[i] * ds[i] >= 0)
					return Mathf.Infinity;
				if (ds[i] == 0)
					continue;
				float t1 = (-h - os[i]) / ds[i], t2 = (h - os[i]) / ds[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			return near > 0 && near <= far ? near : Mathf.Infinity;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center, h = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) / 2;
			return transform.TransformPoint(center + new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z)));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius
		{
			get { return radius * Mathf.Max(WorldVector(Vector3.right).magnitude, Mathf.Max(WorldVector(Vector3.up).magnitude, WorldVector(Vector3.forward).magnitude)); }
		}

		internal override float Enter(Ray ray)
		{
			return EnterBall(ray, transform.TransformPoint(center), WorldRadius);
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			return NearBall(p, transform.TransformPoint(center), WorldRadius);
		}
	}

	/// <summary>Upright along the object's y axis.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;

		/// <summary>The world segment whose points, widened by r, make the capsule.</summary>
		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 c = transform.TransformPoint(center), up = WorldVector(Vector3.up);
			r = radius * Mathf.Max(WorldVector(Vector3.right).magnitude, WorldVector(Vector3.forward).magnitude);
			Vector3 half = up.normalized * Mathf.Max(height * up.magnitude / 2 - r, 0);
			a = c - half;
			b = c + half;
		}

		static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			return ab.sqrMagnitude == 0 ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
		}

		internal override float Enter(Ray ray)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			if ((OnSegment(ray.origin, a, b) - ray.origin).magnitude <= r)
				return Mathf.Infinity;
			float t = Mathf.Min(EnterBall(ray, a, r), EnterBall(ray, b, r));
			Vector3 u = (b - a).normalized, m = Vector3.ProjectOnPlane(ray.origin - a, u), d = Vector3.ProjectOnPlane(ray.direction, u);
			float qa = d.sqrMagnitude, qb = Vector3.Dot(m, d), disc = qb * qb - qa * (m.sqrMagnitude - r * r);
			if (u.sqrMagnitude > 0 && qa > 1e-12f && disc >= 0)
			{
				float side = (-qb - Mathf.Sqrt(disc)) / qa, s = Vector3.Dot(ray.GetPoint(side) - a, u);
				if (side >= 0 && s >= 0 && s <= (b - a).magnitude)
					t = Mathf.Min(t, side);
			}
			return t;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			return NearBall(p, OnSegment(p, a, b), r);
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Interact UI" };

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}
	}

	public static class Physics
	{
		static IEnumerable<Collider> Live()
		{
			return EngineHost.world.AllOfType(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = Mathf.Infinity };
			foreach (Collider c in Live().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0))
			{
				float t = c.Enter(ray);
				if (t <= distance && t < hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.GetPoint(t), collider = c, distance = t };
			}
			return hitInfo.collider != null;
		}

		/// <summary>Whether two colliders share a point: projects back and forth between them (both are convex).</summary>
		static bool Overlap(Collider a, Collider b)
		{
			Vector3 p = b.ClosestPoint(a.transform.position);
			for (int i = 0; i < 32; i++)
			{
				Vector3 q = a.ClosestPoint(p);
				if ((q - p).sqrMagnitude < 1e-8f)
					return true;
				p = b.ClosestPoint(q);
			}
			return false;
		}

		/// <summary>Each frame: a collider with a Rigidbody that comes to touch a trigger collider sends OnTriggerEnter to both
		/// objects' scripts (with the other collider); when it leaves, OnTriggerExit.</summary>
		internal static void SimulateTriggers()
		{
			Collider[] live = Live().ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in live.Where(c => c.isTrigger))
				foreach (Collider body in live.Where(c => c.gameObject != trigger.gameObject && c.GetComponent<Rigidbody>() != null))
					if (Overlap(trigger, body))
						now.Add(new KeyValuePair<Collider, Collider>(trigger, body));
			HashSet<KeyValuePair<Collider, Collider>> touching = EngineHost.world.touching;
			foreach (KeyValuePair<Collider, Collider> pair in now.Except(touching).ToArray())
			{
				World.SendToObject(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
				World.SendToObject(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
			}
			foreach (KeyValuePair<Collider, Collider> pair in touching.Except(now).Where(p => live.Contains(p.Key) && live.Contains(p.Value)).ToArray())
			{
				World.SendToObject(pair.Key.gameObject, "OnTriggerExit", pair.Value);
				World.SendToObject(pair.Value.gameObject, "OnTriggerExit", pair.Key);
			}
			EngineHost.world.touching = now;
		}
	}
}

// Stand-in for Unity's physics (Unity engine): colliders keep their settings; RaycastAll crosses the live box colliders
// (unrotated boxes at their world place and scale), nearest first; 2D casts hit nothing; OverlapCircleAll finds the live 2D
// colliders whose object's centre lies in the circle; OverlapPoint the live 2D collider the point lies in (a circle by its
// radius, a box by its bounds), the nearest centre first. The one 2D body simulated is the plainest: a dynamic Rigidbody2D falls
// straight down under gravity (each fixed step, stepped by its collider) and rests on the top of the first live solid 2D
// collider under it (circles and boxes taken as their unrotated bounding boxes); it does not slide, roll or bounce.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The engine's built-in layers; the game's own layers were set in its project settings, which are not here.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++) if (names[i] == layerName) return i;
			return -1;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		// half the width and height of its bounding box, in world units
		internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

		// the enabled 2D colliders (a world dropped by Engine.Reset leaves its own here: those outside the scene's roots go)
		static readonly System.Collections.Generic.List<Collider2D> live = new System.Collections.Generic.List<Collider2D>();
		void OnEnable() { live.Add(this); }
		void OnDisable() { live.Remove(this); }

		static Collider2D[] solid;
		static int solidFrame = -1;

		// the live solid ones, taken once a frame
		internal static Collider2D[] Solid()
		{
			if (solidFrame == Time.frameCount && solid != null) return solid;
			var roots = new System.Collections.Generic.HashSet<GameObject>(UnityStandIn.Engine.Roots);
			live.RemoveAll(c => c == null || !roots.Contains(c.transform.root.gameObject));
			solidFrame = Time.frameCount;
			return solid = live.FindAll(c => !c.isTrigger && c.isActiveAndEnabled).ToArray();
		}

		void FixedUpdate()
		{
			var body = GetComponent<Rigidbody2D>();
			if (body != null) body.Fall(this);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(radius * Mathf.Abs(s.x), radius * Mathf.Abs(s.y)); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x) * 0.5f, size.y * Mathf.Abs(s.y) * 0.5f); } }
	}

	public class Rigidbody2D : Component
	{
		static readonly Vector2 gravity = new Vector2(0f, -9.81f);
		Vector2 velocity;
		Collider2D support;

		// a kinematic body is moved by its transform only
		public bool isKinematic { get; set; }

		// at rest on what is under it
		public bool IsSleeping() { return support != null; }

		internal void Fall(Collider2D own)
		{
			if (isKinematic) { velocity = Vector2.zero; support = null; return; }
			Vector3 p = transform.position;
			Vector2 h = own.HalfSize;
			float bottom = p.y - h.y;
			// at rest while what it rests on is still there, its top where it was
			if (support != null && support.isActiveAndEnabled && !support.isTrigger && Mathf.Abs(Top(support) - bottom) < 0.001f) return;
			support = null;
			velocity += gravity * Time.deltaTime;
			float to = bottom + velocity.y * Time.deltaTime, rest = float.NegativeInfinity;
			foreach (var c in Collider2D.Solid())
			{
				if (c.gameObject == gameObject) continue;
				Vector3 q = c.transform.position;
				float top = q.y + c.HalfSize.y;
				if (top <= bottom + 0.001f && top > to && top > rest && Mathf.Abs(q.x - p.x) < h.x + c.HalfSize.x) { rest = top; support = c; }
			}
			if (support != null) { to = rest; velocity = Vector2.zero; }
			transform.position = new Vector3(p.x, to + h.y, p.z);
		}

		static float Top(Collider2D c) { return c.transform.position.y + c.HalfSize.y; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new System.Collections.Generic.List<System.Tuple<float, RaycastHit>>();
			foreach (var b in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!b.enabled) continue;
				Vector3 c = b.transform.position, h = Vector3.Scale(b.size, b.transform.lossyScale) * 0.5f;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] lo = { c.x - Mathf.Abs(h.x), c.y - Mathf.Abs(h.y), c.z - Mathf.Abs(h.z) }, hi = { c.x + Mathf.Abs(h.x), c.y + Mathf.Abs(h.y), c.z + Mathf.Abs(h.z) };
				float near = 0f, far = float.PositiveInfinity;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (d[i] == 0f) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1f; continue; }
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					near = Mathf.Max(near, Mathf.Min(t1, t2)); far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near <= far) hits.Add(System.Tuple.Create(near, new RaycastHit { collider = b }));
			}
			hits.Sort((x, y) => x.Item1.CompareTo(y.Item1));
			return hits.ConvertAll(x => x.Item2).ToArray();
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return System.Array.FindAll(Object.FindObjectsOfType<Collider2D>(), c => c.enabled && c.gameObject.activeInHierarchy && Vector2.Distance(c.transform.position, point) <= radius);
		}
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D found = null;
			foreach (var c in Object.FindObjectsOfType<Collider2D>())
			{
				Vector2 d = (Vector2)c.transform.position - point, h = c.HalfSize;
				if (!c.enabled || (c is CircleCollider2D ? d.magnitude > h.x : Mathf.Abs(d.x) > h.x || Mathf.Abs(d.y) > h.y)) continue;
				if (found == null || d.magnitude < ((Vector2)found.transform.position - point).magnitude) found = c;
			}
			return found;
		}
	}
}

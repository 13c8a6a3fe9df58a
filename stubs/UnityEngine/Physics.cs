// Stand-in for Unity's physics (Unity engine): colliders keep their settings; nothing is simulated; RaycastAll crosses the live
// box colliders (unrotated boxes at their world place and scale), nearest first; 2D casts hit nothing; OverlapCircleAll finds the
// live 2D colliders whose object's centre lies in the circle.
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
	}
}

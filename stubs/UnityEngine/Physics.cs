// Stand-in for Unity's physics (Unity engine): colliders keep their settings; nothing is simulated and casts hit nothing;
// OverlapCircleAll finds the live 2D colliders whose object's centre lies in the circle.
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
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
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

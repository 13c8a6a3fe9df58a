// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer and MeshFilter (Unity engine): draw nothing; keep their materials and settings.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return false; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Material[] materials
		{
			get { if (mats == null) mats = new[] { new Material(Shader.Find("Standard")) }; return mats; }
			set { mats = value; }
		}
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { if (materials.Length > 0) materials[0] = value; else mats = new[] { value }; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}
}

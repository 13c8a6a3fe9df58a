// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity engine): draw nothing; keep their materials and settings.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material[] materials
		{
			get { if (mats == null) mats = new[] { new Material(Shader.Find("Standard")) }; return mats; }
			set { mats = value; }
		}
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { if (materials.Length > 0) materials[0] = value; else mats = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer { }
}

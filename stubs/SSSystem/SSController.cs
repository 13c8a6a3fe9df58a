// Stand-in for SSController (SSSystem "Scene & UI Manager" asset): the base of a scene's controller; Back closes the scene.
using UnityEngine;

public class SSController : MonoBehaviour
{
	public bool IsCache { get; set; } = true;

	public virtual void Awake()
	{
	}

	public virtual void OnSet(object data)
	{
	}

	public virtual void OnKeyBack()
	{
		SSSceneManager.Instance.Close(false, null);
	}
}

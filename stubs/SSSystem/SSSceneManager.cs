// Stand-in for SSSceneManager (SSSystem "Scene & UI Manager" asset): an object of the boot scene, as SSSystem's own scene
// holds it; the host opens a scene (its controller's object) with its data; Close destroys the open scene's controller
// object, then calls back.
using System;
using UnityEngine;

public class SSSceneManager : MonoBehaviour
{
	public static SSSceneManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// the host's "open scene": the scene named after its controller is loaded, woken, and handed its data
	public SSController Screen(string sceneName, object data = null)
	{
		var scene = (SSController)UnityEngine.Object.Instantiate(Resources.Load(sceneName, typeof(SSController)));
		scene.OnSet(data);
		return scene;
	}

	public void Close(bool imme, Action callback)
	{
		var scene = UnityEngine.Object.FindObjectOfType(typeof(SSController)) as SSController;
		if (scene != null)
			UnityEngine.Object.Destroy(scene.gameObject);
		if (callback != null)
			callback();
	}
}

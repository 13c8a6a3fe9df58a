// Stand-in for SSSceneManager (SSSystem "Scene & UI Manager" asset): Close destroys the open scene's controller object, then calls back.
using System;
using UnityEngine;

public class SSSceneManager
{
	static SSSceneManager _instance;
	public static SSSceneManager Instance { get { return _instance ?? (_instance = new SSSceneManager()); } }

	public void Close(bool imme, Action callback)
	{
		var scene = UnityEngine.Object.FindObjectOfType(typeof(SSController)) as SSController;
		if (scene != null)
			UnityEngine.Object.Destroy(scene.gameObject);
		if (callback != null)
			callback();
	}
}

// Stand-in for NGUI's UIToggledObjects: shows the activate list and hides the deactivate list while its toggle is on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		var toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		bool val = UIToggle.current.value;
		if (!enabled) return;
		foreach (var go in activate) if (go != null) go.SetActive(val);
		foreach (var go in deactivate) if (go != null) go.SetActive(!val);
	}
}

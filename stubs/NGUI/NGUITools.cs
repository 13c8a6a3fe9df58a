// Stand-in for NGUI's NGUITools: adds prefab instances as children, finds and destroys objects.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
		{
			var t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		var c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (var t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			var c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static T FindInParents<T>(Transform t) where T : Component { return t != null ? FindInParents<T>(t.gameObject) : null; }

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		var go = obj as GameObject;
		if (go != null) go.transform.SetParent(null, false);
		Object.Destroy(obj);
	}
}

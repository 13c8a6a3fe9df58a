/*
 * Page type that UINavigation stacks and slides; exposes its parent transform.
 */
using UnityEngine;

public class UINavigationItem : UIWidget
{
	public Transform parent { get { return transform.parent; } }

	protected virtual void Start()
	{
	}
}

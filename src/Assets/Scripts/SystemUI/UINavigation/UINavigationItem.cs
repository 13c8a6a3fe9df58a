using UnityEngine;

public class UINavigationItem : UIWidget
{
	protected virtual void Start()
	{
	}
}

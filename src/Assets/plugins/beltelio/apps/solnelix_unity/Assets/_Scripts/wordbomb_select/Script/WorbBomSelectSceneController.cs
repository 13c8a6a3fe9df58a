/*
 * Scene controller whose back-key handling only calls the SSController base. OnSize4Tap through
 * OnSize7Tap have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorbBomSelectSceneController : SSController 
{
	public override void OnKeyBack()
	{
        base.OnKeyBack();
	}

    public void OnSize4Tap()
    {

    }

    public void OnSize5Tap()
    {

    }

    public void OnSize6Tap()
    {

    }

    public void OnSize7Tap()
    {

    }
}

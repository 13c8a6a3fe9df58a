using UnityEngine;

public class TopBanner : MonoBehaviour
{
	/// <summary>
	/// TopSceneBannerController sets this to its OnBanner. A click does nothing while it is null.
	/// </summary>
	public System.Action OnBanner;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void OnClick()
	{
		Debug.Log("Banner");
		if (OnBanner != null)
		{
			OnBanner();
		}
	}
}

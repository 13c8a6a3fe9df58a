using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バナーコントローラー
/// </summary>
public class CouponBanner : MonoBehaviour 
{
	public Action OnBanner;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// With no OnBanner set, a click only logs.
	/// </summary>
	public void OnClick()
	{
		Debug.Log("Banner");
		if (OnBanner != null)
		{
			OnBanner.Invoke();
		}
	}
}

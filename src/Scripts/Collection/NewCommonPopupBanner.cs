/*
 * Shows a banner texture at its pixel size, and drops the texture reference on ReleaseTexture or
 * on destroy.
 */
using UnityEngine;

public class NewCommonPopupBanner : MonoBehaviour {

	[SerializeField]
	private UITexture m_Banner;

	void Start () {}
	
	void Update () {}

	public void SetTexture(Texture tex)
	{
		m_Banner.mainTexture = tex;
		m_Banner.MakePixelPerfect ();
	}

	public void ReleaseTexture()
	{
		m_Banner.mainTexture = null;
	}

	void OnDestroy()
	{
		ReleaseTexture ();
	}
}

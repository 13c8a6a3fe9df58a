/*
 * Tints a set of eight shine textures, either with one colour each from a fixed rainbow list or
 * with a single colour. It shows them only while IsEnable is set.
 */
using UnityEngine;

public class GachaRainbowController : MonoBehaviour 
{
	[SerializeField] UITexture[] m_ShinePart;

	private string[] COLORS = new string[]
	{
		"ff0600", 
		"ff6000",
		"fff000",
		"aeff01",
		"0ff1ff",
		"268cff",
		"6c00ff",
		"ff18bb",
	};

	public bool IsEnable{get; set;}

	public void RainbowMode()
	{
		// Both loops assume that at least eight shine parts are assigned.
		for (int i = 0; i < 8; i++) {
			m_ShinePart[i].color = Utilities.HexStringToColor(COLORS[i]);
		}
	}

	public void Show(bool isShow)
	{
		// Showing needs both the request and IsEnable; in any other case the object is hidden.
		if (isShow && IsEnable) {
			gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}

	public void SetColor(string color)
	{
		SetColor(Utilities.HexStringToColor(color));
	}

	public void SetColor(Color color)
	{
		for (int i = 0; i < 8; i++) 
		{
			m_ShinePart[i].color = color;
		}
	}

}

/*
 * Scrolls a row of sprites left by 2 units per frame as a looping strip, while StartEffect and
 * StopEffect only show or hide m_Evolution.
 */
using UnityEngine;

public class EvolutionWarningEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Evolution;
	[SerializeField]
	private UISprite[] m_Sprite;

	public void StartEffect()
	{
		m_Evolution.gameObject.SetActive(true);
	}

	public void StopEffect()
	{
		m_Evolution.gameObject.SetActive(false);
	}

	void Start()
	{
		int width = 0;

		// Places the sprites end to end from x=0, so widths of 100 and 150 give x=0 and x=100.
		for (int i = 0; i < m_Sprite.Length; ++i)
		{
			m_Sprite[i].transform.localPosition
				= new Vector3(width, m_Sprite[i].transform.localPosition.y, 0);
			width += m_Sprite[i].width;
		}
	}

	void Update()
	{
		for (int i = 0; i < m_Sprite.Length; ++i)
		{
			const int PANEL_WIDTH = 430;

			m_Sprite[i].transform.localPosition += new Vector3(-2, 0, 0);

			// Once a sprite has moved past -430 minus its width, it jumps to 430 plus its width,
			// and its y is reset to 0.
			if (m_Sprite[i].transform.localPosition.x
				<= -PANEL_WIDTH - m_Sprite[i].width)
			{
				m_Sprite[i].transform.localPosition
					= new Vector3(PANEL_WIDTH + m_Sprite[i].width, 0, 0);
			}
		}
	}
}

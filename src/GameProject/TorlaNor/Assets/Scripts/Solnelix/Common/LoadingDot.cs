/*
 * Cycles a label through one, two and three dots, advancing one step whenever the real time
 * accumulated since the last step passes m_Delay.
 */
using UnityEngine;


public class LoadingDot : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;

	[SerializeField]
	private float m_Delay;
	private float m_CurrentTime;

	private void LateUpdate()
	{
		m_CurrentTime += RealTime.deltaTime;

		if( m_CurrentTime > m_Delay ) {
			m_CurrentTime = 0.0f;

			// Text of any other length is left alone, so the label must start with one to three
			// characters for the cycle to run.
			switch( m_Label.text.Length ) {
			case 1:
				m_Label.text = "..";
				break;
			case 2:
				m_Label.text = "...";
				break;
			case 3:
				m_Label.text = ".";
				break;

			default:
				break;
			}
		}
	}
}

/*
 * Shows one recent word as a button label and runs the given callback on click.
 */
using UnityEngine;

public class LastInputButton : MonoBehaviour {

	[SerializeField]
	UILabel m_Label;
	[SerializeField]
	UIButton m_Button;

	public void Init(string label, EventDelegate.Callback callback)
	{
		m_Label.text = label;
		EventDelegate.Add(m_Button.onClick, callback);
	}

	public string GetLabel()
	{
		return m_Label.text;
	}
}

/*
 * Base for chat log lines: sets the time label, while subclasses supply the content and height.
 */
using UnityEngine;

public class TalkBaseLine : MonoBehaviour {

	[SerializeField]
	private UILabel m_Time;

	public virtual void SetTime(string time)
	{
		m_Time.text= time;
	}

	public virtual void SetContent(string s)
	{

	}

	public virtual int GetHeight()
	{
		return 0;
	}
}

/*
 * Chat log view that adds lines one at a time. Add picks one of four prefabs by sender and kind,
 * shifts the existing lines up, and slides the new line to the origin. Calls made while an
 * animation runs are queued and replayed in order as each sequence ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class TalkLogController : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_ImageLinePrefab;
	[SerializeField]
	private GameObject m_TextLinePrefab;
	[SerializeField]
	private GameObject m_MyImageLinePrefab;
	[SerializeField]
	private GameObject m_MyTextLinePrefab;

	[SerializeField]
	private UIScrollView m_ScrollView;
	[SerializeField]
	private UIProgressBar m_ScrollBar;

	private List<TalkBaseLine> m_Child;

	private Queue<TalkLineData> m_LineQueue;
	private bool m_IsBusy = false;

	void Start () {

		m_Child = new List<TalkBaseLine>();
		m_LineQueue = new Queue<TalkLineData> ();
	}

	public void Add(TalkLineData line)
	{
		if(m_IsBusy)
		{
			m_LineQueue.Enqueue(line);
			return;
		}
		m_IsBusy = true;

		GameObject newLine;

		if(line.Mine)
		{
			if(line.IsText)
			{
				newLine= NGUITools.AddChild(m_ScrollView.gameObject,m_MyTextLinePrefab);
			}
			else
			{
				newLine= NGUITools.AddChild(m_ScrollView.gameObject,m_MyImageLinePrefab);
			}
			// The player's own lines start 500 units to the right and slide in to x 0.
			newLine.transform.localPosition = new Vector3(500,0,0);
		}
		else
		{
			if(line.IsText)
			{
				newLine= NGUITools.AddChild(m_ScrollView.gameObject,m_TextLinePrefab);
			}
			else
			{
				newLine= NGUITools.AddChild(m_ScrollView.gameObject,m_ImageLinePrefab);
			}
		}

		TalkBaseLine talkViewController = newLine.GetComponent<TalkBaseLine>();

		talkViewController.SetContent (line.Content);
		talkViewController.SetTime (line.Time);

		// Lines move up by the height of the previous newest line: if that is a text line with a
		// background 100 tall, every line shifts by 130.
		int h = 0;
		if (m_Child.Count > 0) {
			h = m_Child[m_Child.Count-1].GetHeight();
		}

		for(var i=0;i<m_Child.Count;i++)
		{
			var pos = m_Child[i].transform.localPosition;
			pos.y+=h;
			HOTween.To(m_Child[i].transform,0.3f,new TweenParms().Prop("localPosition",pos));
		}
		m_Child.Add(talkViewController);

		m_ScrollView.ResetPosition ();

		Sequence seq = new Sequence();
		seq.AppendInterval (0.2f);
		seq.Append (HOTween.To (talkViewController.transform, 0.3f, new TweenParms ().Prop ("localPosition", Vector3.zero)));
		// m_IsBusy is cleared before CheckWaitingLine so that the dequeued line passes the busy
		// check.
		seq.AppendCallback (() => {
			m_IsBusy = false;
			CheckWaitingLine ();
		});
		seq.Play ();
	}

	private void CheckWaitingLine()
	{
		if (m_LineQueue.Count > 0) {
			Add(m_LineQueue.Dequeue());
		}
	}
}

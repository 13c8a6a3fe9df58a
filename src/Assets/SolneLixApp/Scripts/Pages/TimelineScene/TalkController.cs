/*
 * Chat input panel for the talk scene. Start records the panel's shown and hidden positions, loads
 * text stamps from the TextStamp resource, adds generated stamp sets, hands text and image stamps
 * to the tab controller, and registers itself with SystemManager until it is destroyed.
 * OnShowChatTap slides the panel up or back over 0.3 seconds and toggles the shield, tab contents
 * and show button when the tween ends. Sending text or tapping a stamp builds a TalkLineData
 * marked as the player's own, time-stamped with the current short time, and passes it to
 * TalkLogController.
 */
using UnityEngine;
using System;

using System.Linq;
using System.Collections.Generic;
using Holoville.HOTween;

public class TalkController : MonoBehaviour {

	[SerializeField]
	private GameObject m_ChatPanel;
	[SerializeField]
	private GameObject m_Shield;

	[SerializeField]
	private GameObject m_TextBox;
	[SerializeField]
	private UILabel m_TextBoxLabel;

	[SerializeField]
	private UISprite m_StampMode;
	[SerializeField]
	private UISprite m_TextMode;

	[SerializeField]
	private ChatTabController m_TabController;
	[SerializeField]
	private GameObject m_ShowChatBtn;

	[SerializeField]
	private TalkLogController m_LogController;

	public System.Action<bool,string> OnSendChatMessage;

	bool m_IsShow = false;

	Vector3 m_ChatPanelShowPosition;
	Vector3 m_ChatPanelHidePosition;

	void Start () {

		// The starting position is the hidden one and the shown one is 374 units higher; x and z
		// are forced to 0 in both.
		m_ChatPanelShowPosition= new Vector3(0,m_ChatPanel.transform.localPosition.y+374, 0);
		m_ChatPanelHidePosition= new Vector3(0,m_ChatPanel.transform.localPosition.y , 0);

		if (m_Shield.activeSelf) {
			m_Shield.SetActive(false);
		}

		if (!m_ShowChatBtn.activeSelf) {
			m_ShowChatBtn.SetActive(true);
		}

		SwitchToTextMode ();

		var stamps = LoadTextStamp ();
		List<List<string>> imgStamps = new List<List<string>> ();

		// Appends four rows to the loaded text stamps: row i holds i+11 copies of the string i, so
		// row 0 has eleven "0" entries and row 3 has fourteen "3" entries.
		for(var i=0;i<4;i++)
		{
			List<string >l = new List<string> ();
			for(var j=i+1+10;j>0;j--)
			{
				l.Add(i.ToString());
			}
			stamps.Add(l);
		}

		// Builds four image tabs, each with sprite names stamp_smn_01 to stamp_smn_04.
		for(var i1=0;i1<4;i1++)
		{
			List<string >l = new List<string> ();
			for(var j=0;j<4;j++)
			{
				l.Add("stamp_smn_0" + (j+1).ToString());
			}
			imgStamps.Add(l);
		}

		SetTextStamp (stamps);
		SetImageStamp (imgStamps);

		SystemManager.Instance.SetTalkController (this);
	}

	void OnDestroy()
	{
		SystemManager.Instance.SetTalkController (null);
	}

	void onTextSend(string s)
	{
		TalkLineData data = new TalkLineData ();
		data.Mine = true;
		data.IsText = true;
		data.Time = DateTime.Now.ToShortTimeString ();
		data.Content = s;
		m_LogController.Add (data);
	}

	public void OnSendClick()
	{
		TalkLineData data = new TalkLineData ();
		data.Mine = true;
		data.IsText = true;
		data.Time = DateTime.Now.ToShortTimeString ();

		data.Content = m_TextBoxLabel.text;
		m_LogController.Add (data);

	}

	public void StampClick(Solnelix.MiniGames.MessageTokenType tokenType,string s)
	{		
		bool isText = false;
		// Text and Freeword tokens are logged as text lines; any other token type becomes an image
		// line, where s is used as the sprite name.
		if(tokenType == Solnelix.MiniGames.MessageTokenType.Text || tokenType == Solnelix.MiniGames.MessageTokenType.Freeword)
		{
			isText = true;
		}

		TalkLineData data = new TalkLineData ();
		data.Mine = true;
		data.IsText = isText;
		data.Time = DateTime.Now.ToShortTimeString ();
		data.Content = s;
		m_LogController.Add (data);
	}

	public void OnShowChatTap()
	{
		// While the keyboard is showing, a tap only hides it and the panel does not move.
		if(KeyboardPlugin.IsShow)
		{
			KeyboardPlugin.Hide();
			return;
		}

		if (m_IsShow)
		{
			HOTween.To(m_ChatPanel.transform,0.3f,new TweenParms()
			           .Prop("localPosition",m_ChatPanelHidePosition)
			           .OnComplete(()=>{
				m_Shield.SetActive(false);
				m_TabController.ShowContent(false);
				m_IsShow = false;
				m_ShowChatBtn.SetActive(true);

			}));
		}
		else
		{
			// Snaps to the hidden position first, so the slide always starts from there.
			m_ChatPanel.transform.localPosition= m_ChatPanelHidePosition;
			m_ShowChatBtn.SetActive(false);
			m_ChatPanel.SetActive(true);
			HOTween.To(m_ChatPanel.transform,0.3f,new TweenParms()
			           .Prop("localPosition",m_ChatPanelShowPosition)
			           .OnComplete(()=>{
				m_Shield.SetActive(true);
				m_TabController.ShowContent(true);
				m_IsShow = true;
			}));
		}
	}

	public void SwitchToTextMode()
	{
		m_StampMode.spriteName="btn_stamp";
		m_TextMode.spriteName="btn_phrase_on";
		m_TabController.SwitchToTextMode ();
	}

	public void SwitchToImageMode()
	{
		m_StampMode.spriteName="btn_stamp_on";
		m_TextMode.spriteName="btn_phrase";
		m_TabController.SwitchToImageMode ();
	}

	public void SetTextStamp(List<List<string>> stamps)
	{
		m_TabController.SetTextStampForTabs (stamps);
	}

	public void SetImageStamp(List<List<string>> stamps)
	{
		m_TabController.SetImageStampForTabs (stamps);
	}

	private List<List<string>>  LoadTextStamp()
	{
		// Lines are split on '\n' alone, so a '\r' from Windows line endings stays on the last
		// item of each line.
		string textAsset = Resources.Load<TextAsset> ("TextStamp").text;

		var lines = textAsset.Split('\n');
		List<List<string>> stamps = new List<List<string>>();
		foreach(var line in lines) {
			stamps.Add(line.Split(',').ToList());
		}

		return stamps;
	}
}

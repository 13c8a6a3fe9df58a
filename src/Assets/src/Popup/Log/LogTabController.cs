/*
 * Runs the tabbed chat log. Selecting a tab index shows that tab's title, centres the scroll view
 * on its list, updates the target label and arrow, and sets ChatController's message type to the
 * tab index. For the private tab with no chosen partner, it fetches friends, drops NG members and
 * opens a partner popup, whose selection or close callbacks come back into this class. m_IsPopup
 * stops a second popup opening while one is pending, and m_Direct lets SetTarget supply a partner
 * without the popup. The public Set* methods switch tabs from outside by turning a header on and
 * calling OnSelectTab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

public class LogTabController : BaseTabController {
	[SerializeField] private UIScrollView m_TabPage;
	[SerializeField] private List<GameObject> m_Title;
	[SerializeField] private ArrowController m_Arrow;
	[SerializeField] private UILabel m_Target;
	[SerializeField] private GameObject m_ToLabel;
	
	private UICenterOnChild m_center;
	
	private int m_now;
	public List<PartnerData> PartnerDataList { get; private set; }
	PartnerData m_Partner;
	
	string[] m_Address; //グループ、個人用の相手。それぞれ分ける
	
	private bool m_IsPopup;
	private bool m_Direct;

	private void Awake() {
		// Holds one address per title, indexed by tab; each starts as the same default label, and
		// OnSelectPartner overwrites the entry for the current tab.
		m_Address = new string[m_Title.Count];
		for (int i = 0; i < m_Title.Count; i++) {
			m_Address[i] = "フレンド";
		}
		if (m_TabPage != null) {
			m_center = m_TabPage.GetComponent<UICenterOnChild>();
		}
	}
	protected override void Start() {
		base.Start();
		m_Direct = false;
		// Starts on tab 0 with m_Direct cleared, so the first selection takes the normal path,
		// which may open the popup.
		m_TabHeaders[0].ChangeToOn(true);
		OnSelectTab(0);
	}
	private void OnDisable() {
		m_IsPopup = false;
	}
	protected override void OnSelectTab(int tag) {
		base.OnSelectTab(tag);
		
		var table = CurrentList.transform;
		table = table.parent;
		if (table != null) {
			// Centres on the parent of the current list, not on the list itself.
			m_center.CenterOn(table);
			Debug.Log("OnSelectTab : " + tag + " : " + table.name);
		}
		// Every title is hidden first and then only the one at tag is shown, so a tag at or beyond
		// m_Title.Count leaves all titles hidden.
		for (int i = 0; i < m_Title.Count; i++) {
			if (m_Title[i] != null) m_Title[i].SetActive(false);
		}
		for (int i = 0; i < m_Title.Count; i++) {
			if (i == tag && m_Title[i] != null) m_Title[i].SetActive(true);
		}
		
		m_now = tag;
		m_Target.text = m_Address[m_now];
		
		m_Arrow.SetValue(m_now, m_Title.Count, true);
		
		// The cast means tab order must match the MessageModel.TYPE values, since the tab index
		// becomes the message type directly.
		ChatController.Instance.MessageType = (MessageModel.TYPE)m_now;
		if (m_ToLabel != null) m_ToLabel.SetActive(false);
		
		// The popup opens only for the private tab when no target is set and the switch did not
		// come from SetTarget; otherwise the circle and private tabs reload messages for the
		// current target, but only while the chat is open.
		if (ChatController.Instance.MessageType == MessageModel.TYPE.PRIVATE && ChatController.Instance.TargetData == null && !m_Direct) {
			ToPrivate();
		} else if (ChatController.Instance.MessageType == MessageModel.TYPE.CIRCLE || ChatController.Instance.MessageType == MessageModel.TYPE.PRIVATE) {
			if (ChatController.Instance.IsOpen) {
				ChatController.Instance.RecvTargetChatMessage();
			}
		}
		// m_Direct covers exactly one OnSelectTab call.
		m_Direct = false;
	}

	private void ToPrivate() {
		// m_IsPopup stays true from here until a partner is chosen, the popup closes, the fetch
		// fails or the object is disabled, so repeated clicks do not stack popups.
		if (m_IsPopup) return;
		m_IsPopup = true;
		GlobalUIController.Instance.EnableNaviShield(true);
		MessageModel.Instance.GetFriendsAsync()  // 相手は自身のfriends
			.ContinueWith(items => {
				// The list is kept between calls and rebuilt from the fresh friend list each time.
				if (PartnerDataList == null) {
					PartnerDataList = new List<PartnerData>();
				} else {
					PartnerDataList.Clear();
				}
				var select = items.Result.Where(x => !ChatController.Instance.IsNGMember(x.PlayerInfo.Id));
				foreach (var friend in select) {
					var data = new PartnerData(friend, "1 day ago", true, false);
					PartnerDataList.Add(data);
					data.friendProfile = friend;
					data.ThumbName = data.PlayerID.ToString();
				}
			})
			.OnCompleted(result => {
				// On failure the guard and the navigation shield are both released, so a later
				// click can try again.
				if (result.Success == false) {
					m_IsPopup = false;
					GlobalUIController.Instance.EnableNaviShield(false);
					return;
				}
				// While thumbnail loading is running, the popup waits for that queue to finish;
				// the deferred handler clears QueueFinish itself so it fires only once.
				if (LiveThumbTexture.Instance.IsRunning()) {
					LiveThumbTexture.Instance.QueueFinish = () => {
						GlobalUIController.Instance.EnableNaviShield(false);
						PopUp.CreatePartnerPopup(PartnerDataList, OnSelectPartner, OnFinished);
						LiveThumbTexture.Instance.QueueFinish = null;
					};
				} else {
					GlobalUIController.Instance.EnableNaviShield(false);
					PopUp.CreatePartnerPopup(PartnerDataList, OnSelectPartner, OnFinished);
				}
			});
	}

	public void OnToClick() {
		switch (m_now) {
		case 0: // ROOM
			break;
		case 1: // PRIVATE
			ToPrivate();
			break;
		case 2: // GROUP
			break;
		}
	}

	/// <summary>
	/// パートナー選択した場合
	/// </summary>
	/// <param name="data">PartnerData.</param>
	private void OnSelectPartner(PartnerData data)
	{
		m_Partner = data;
		// Storing the name per tab lets OnSelectTab show it again when the user returns to this
		// tab.
		m_Address[m_now] = m_Partner.friendProfile.PlayerInfo.Name;
		m_Target.text = m_Partner.friendProfile.PlayerInfo.Name;
		ChatController.Instance.TargetData = m_Partner;
		ChatController.Instance.RecvTargetChatMessage();
		m_IsPopup = false;
	}
	
	/// <summary>
	/// パートナー選択を閉じた場合
	/// </summary>
	private void OnFinished(bool cancel)
	{
		//キャンセルしたら部屋へ飛ばす
		if (cancel && ChatController.Instance.TargetData == null) {
			SetRoom();
		}
		// The flag is reset whether or not the popup was cancelled, so the next private selection
		// can open it again.
		m_IsPopup = false;
	}
	
	public void SetRoom()
	{
		int Num = 0;
		m_TabHeaders[Num].ChangeToOn(true);
		OnSelectTab(Num);
	}
	
	public void SetTarget(PartnerData data)
	{
		int Num = 1;
		m_TabHeaders[Num].ChangeToOn(true);
		// This is set before OnSelectTab so that choosing the private tab here does not open the
		// popup; with null data the tab is still selected and no partner is set.
		m_Direct = true;
		OnSelectTab(Num);
		if (data != null) {
			OnSelectPartner(data);
		}
	}
	
	public void SetTargetGroup()
	{
		int Num = 2;
		m_TabHeaders[Num].ChangeToOn(true);
		OnSelectTab(Num);
	}
	
	public void SetCircle()
	{
		int Num = 3;
		m_TabHeaders[Num].ChangeToOn(true);
		OnSelectTab(Num);
	}
	
	/// <summary>
	/// すべてのチャットウィンドウを閉じます.
	/// </summary>
	/// <param name="immediate">If set to <c>true</c> immediate.</param>
	public void OnAllClose(bool immediate = false)
	{
		for(int i = 0; i < m_TabHeaders.Length; i ++) {
			m_TabHeaders[i].ChangeToOff(immediate);
		}
	}

	public void TabReSetBasePosition()
	{
		for(int i = 0; i < m_TabHeaders.Length; i ++) {
			m_TabHeaders[i].SetBasePosition(m_TabHeaders[i].transform.localPosition);
		}
	}

	public void ListResetPosition(MessageModel.TYPE tab)
	{
		UITable _uiTable = m_Lists[(int)tab].GetComponent<UITable>();
		// The variable is declared before it is assigned so the lambda can unsubscribe itself,
		// which makes the scroll view reset once, after the next table reposition only.
		UITable.OnReposition onReposition = null;
		onReposition = () => {
			m_Lists[(int)tab].GetComponent<UIScrollView>().ResetPosition();
			_uiTable.onReposition -= onReposition;
		};
		_uiTable.onReposition += onReposition;
		// Asks the table to lay out its children, which in turn raises onReposition and runs the
		// handler above.
		_uiTable.repositionNow = true;
	}
}

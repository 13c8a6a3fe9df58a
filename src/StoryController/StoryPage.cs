/*
 * Fills one story page: the speaker name row, the caption, the pager position, and either a next
 * or a close button. It relays taps on those buttons through onClick and onClose. SetPage must run
 * before SetData, because SetData compares the entry's page with the count that SetPage stores.
 */
using UnityEngine;
using Solnelix.Models;

// ストーリーのページ
public class StoryPage : MonoBehaviour {
	[SerializeField] private UILabel	m_NameLabel;
	[SerializeField] private UISprite	m_NameBG;
	[SerializeField] private UILabel	m_Message;
	[SerializeField] private TextPagerController m_Pager;
	[SerializeField] private UIButton	m_Next;
	[SerializeField] private UIButton	m_Close;

	int m_PageMax;
	public System.Action onClick;
	public System.Action onClose;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData(StoryFlagData data, string name) {
		if (data == null) {
			return;
		}

		if (name != null) {
			if (m_NameLabel != null) {
				m_NameLabel.gameObject.SetActive(true);
				m_NameLabel.text = name;
			}
			if (m_NameBG != null) {
				m_NameBG.gameObject.SetActive(true);
			}
		}
		else {
			if (m_NameLabel != null) {
				m_NameLabel.gameObject.SetActive(false);
			}
			if (m_NameBG != null) {
				m_NameBG.gameObject.SetActive(false);
			}
		}

		// ストーリーの本文セット
		if (m_Message != null) {
			m_Message.text = data.caption;
		}

		// ページャーの設定
		if (m_PageMax > 1) {
			// page is one-based and the pager is zero-based, so page 1 selects pager position 0.
			m_Pager.Set(data.page - 1);
		}
		else {
			m_Pager.gameObject.SetActive(false);
		}

		// With 3 entries, page 3 is not below 3, so the last page shows Close instead of Next.
		if (data.page < m_PageMax) {
			m_Next.gameObject.SetActive(true);
			m_Close.gameObject.SetActive(false);
		}
		else {
			m_Next.gameObject.SetActive(false);
			m_Close.gameObject.SetActive(true);
		}
	}

	public void SetPage(int now, int max) {
		m_Pager.Begin(max, now);
		m_PageMax = max;
	}

	public void OnClickNext() {
		if (onClick != null) {
			onClick();
		}
	}
	public void OnClickClose() {
		if (onClose != null) {
			onClose();
		}
	}
}

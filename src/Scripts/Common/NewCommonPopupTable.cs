/*
 * Lays out one common popup from a NewCommonPopupSettings. SetData shows or hides each section by
 * whether its setting is filled in: the upper message, the message, icons, cost and possession
 * rows, notes and the button rows. It hands the filled sections to their child components, then
 * repositions the UITable so hidden sections take no space. ReleaseAtlas forwards to the icon
 * component.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

//----------------------------------------------------------------------
// 新共通ポップアップのテーブル
//----------------------------------------------------------------------
public class NewCommonPopupTable : MonoBehaviour {
	[SerializeField]	protected UITable				m_Table;
	[SerializeField]	protected GameObject			m_Icons;		// アイコン、アイテム情報のウィジェット直下
	[SerializeField]	protected GameObject			m_Costs;		// 消費ウィジェット直下
	[SerializeField]	protected GameObject			m_Possess;		// 所持ウィジェット直下
	[SerializeField]	protected UILabel				m_Notes;		// 注意事項
	[SerializeField]	protected GameObject[]			m_Buttons;		// ボタンウィジェットの親達
	[SerializeField]	protected UILabel				m_Message;
	[SerializeField]	protected UILabel				m_MessageUp;
	/// <summary>
	/// The longest button title, in characters, that still fits side by side; any longer title
	/// switches an automatic layout to vertical.
	/// </summary>
	[SerializeField]	protected int					m_ButtonLength = 5;

	private void Start() {
	}

	private void Update() {

	}

	//----------------------------------------------------------------------
	// データの設定
	//----------------------------------------------------------------------
	public void SetData(NewCommonPopupSettings settings, object data) {
		// Null settings leave every widget as it was.
		if (settings == null) {
			return;
		}
		// テキスト上
		if (m_MessageUp != null) {
			if (settings.ContentUp == null) {
				m_MessageUp.gameObject.SetActive(false);
			}
			else {
				m_MessageUp.gameObject.SetActive(true);
				m_MessageUp.text = settings.ContentUp;
			}
		}
		// テキスト
		if (settings.Content == null) {
			m_Message.gameObject.SetActive(false);
		}
		else {
			m_Message.gameObject.SetActive(true);
			m_Message.text = settings.Content;
		}
		// アイコン等
		if (settings.Icon == NewCommonPopupIcons.IconType.None) {
			m_Icons.SetActive(false);
		}
		else {
			m_Icons.SetActive(true);
			NewCommonPopupIcons icons = m_Icons.GetComponent< NewCommonPopupIcons >();
			if (icons != null) {
				icons.SetData(settings.Icon, settings.Count, data);
			}
		}
		// 消費・所持
		if (settings.CostType == GameItemType.None) {
			m_Costs.SetActive(false);
			m_Possess.SetActive(false);
		}
		else {
			// 消費コインがゼロ以上
			if (settings.Cost >= 0) {
				NewCommonPopupCosts cost = m_Costs.GetComponent<NewCommonPopupCosts>();
				if (cost != null) {
					cost.gameObject.SetActive(true);
					cost.SetData(settings.CostType, settings.Cost, settings.Caption, settings.Add);
				}
			}
			else {
				m_Costs.SetActive(false);
			}
			// 所持コインがゼロ以上
			if (settings.Have >= 0) {
				NewCommonPopupCosts have = m_Possess.GetComponent<NewCommonPopupCosts>();
				if (have != null) {
					have.gameObject.SetActive(true);
					// The possession row gets the same item type as the cost row, but no caption.
					have.SetData(settings.CostType, settings.Have, null, settings.Add);
				}
			}
			else {
				m_Possess.SetActive(false);
			}
		}
		// 注釈
		if (settings.Notes != null && settings.Notes.Length > 0) {
			m_Notes.gameObject.SetActive(true);
			m_Notes.text = settings.Notes;
		}
		else {
			m_Notes.gameObject.SetActive(false);
		}

		// ボタン
		if (m_Buttons != null) {
			bool isSingle = true;
			// settings.Buttons must not be null here, because its Count is read.
			if (settings.Buttons.Count > 1) {
				isSingle = false;
			}

			// An explicit Layout wins. Otherwise, one button whose title fits in m_ButtonLength
			// gives One, any longer title gives Vert, and the rest keep Hori (0). With a limit of
			// 5, "OK" and "Cancel" give a longest title of 6, which gives Vert.
			int n = settings.GetTitleLength();
			int c = 0;
			int d = 0;
			if (settings.Layout != NewCommonPopupSettings.ButtonLayout.Length) {
				c = (int)settings.Layout;
			}
			else if (isSingle == true && n <= m_ButtonLength) {
				c = (int)NewCommonPopupSettings.ButtonLayout.One;
			}
			else if (n > m_ButtonLength) {
				c = (int)NewCommonPopupSettings.ButtonLayout.Vert;
			}
			// Each list gives how many buttons each parent in m_Buttons takes, in order. Hori puts
			// two in the first, Vert two in the second, One one in the third, and Hori2Vert1 two
			// in the first and one in the second.
			List< int > buttonListarr = null;
			switch((NewCommonPopupSettings.ButtonLayout)c) {
			case NewCommonPopupSettings.ButtonLayout.Hori:
				buttonListarr = new List<int>{2, 0, 0};
				break;
			case NewCommonPopupSettings.ButtonLayout.Vert:
				buttonListarr = new List<int>{0, 2, 0};
				break;
			case NewCommonPopupSettings.ButtonLayout.One:
				buttonListarr = new List<int>{0, 0, 1};
				break;
			case NewCommonPopupSettings.ButtonLayout.Hori2Vert1:
				buttonListarr = new List<int>{2, 1, 0};
				break;
			}

			// Parents beyond the list, or with a count of 0, are hidden. d carries over from
			// parent to parent, so buttons are handed out in order: Hori2Vert1 with three buttons
			// gives 0 and 1 to the first parent and 2 to the second. With fewer buttons than
			// slots, later parents get shorter or empty lists.
			for(int i = 0; i < m_Buttons.Length; i++) {
				if (buttonListarr == null || i >= buttonListarr.Count || buttonListarr[i] == 0) {
					m_Buttons[i].SetActive(false);
				}
				else {
					m_Buttons[i].SetActive(true);

					List< NewCommonPopupButton.ButtonInfo > buttonlist = new List<NewCommonPopupButton.ButtonInfo>();
					for(int j = 0; j < buttonListarr[i]; j++) {
						if (d < settings.Buttons.Count) {
							buttonlist.Add(settings.Buttons[d]);
						}
						d++;
					}
					NewCommonPopupButtons buttons = m_Buttons[i].GetComponent<NewCommonPopupButtons>();
					if (buttons != null) {
						buttons.SetData(buttonlist);
					}
				}
			}
		}

		// Runs after all the visibility changes, so the table packs only the active sections. The
		// flag asks for one more pass on the table's next update.
		m_Table.Reposition();
		m_Table.repositionNow = true;
	}

	// アトラスをすてる
	public void ReleaseAtlas() {
		if (m_Icons == null) {
			return;
		}
		// アイコン等
		NewCommonPopupIcons icons = m_Icons.GetComponent< NewCommonPopupIcons >();
		if (icons != null) {
			icons.ReleaseAtlas();
		}
	}
}

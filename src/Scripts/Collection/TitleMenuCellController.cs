/*
 * A title-menu row that links its UITableViewCell touch to OnClickMenu and reports the index
 * stored by SetData.
 */
using UnityEngine;
using System;

public class TitleMenuCellController : MonoBehaviour {
	[SerializeField]
	private UILabel m_Title;
	private UITableViewCell m_Cell;

	public Action<int> OnClickMenu;

	void Awake()
	{
		// Needs a UITableViewCell on the same object, and it must be fetched here before SetData
		// writes Index.
		m_Cell = this.gameObject.GetComponent<UITableViewCell>();
		m_Cell.onTouched = onClickMenu;
	}

	void Start () {

	}

	void Update () {}

	public void SetData(int index, string text)
	{
		m_Cell.Index = index;
		m_Title.text = text;
	}

	void onClickMenu(int index)
	{
		if (OnClickMenu != null) {
			OnClickMenu (index);
		}
	}
}

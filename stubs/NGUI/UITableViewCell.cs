// Stand-in for the game's NGUI add-on UITableViewCell: a row of a UITableView; a tap (OnClick) reports its Index.
using UnityEngine;

public class UITableViewCell : MonoBehaviour
{
	public delegate void OnTouchedNotification(int index);

	public int Index;
	public OnTouchedNotification onTouched;

	internal string reuseIdentifier;
	internal UITableView tableView;

	void OnClick()
	{
		if (onTouched != null) onTouched(Index);
		if (tableView != null) tableView.CellTouched(this);
	}
}

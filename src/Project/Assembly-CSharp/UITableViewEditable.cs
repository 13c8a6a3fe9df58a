/// <summary>
/// Notified before and after a table row is deleted, the former with its cell object.
/// </summary>
public interface IUITableViewEditable
{
	void WillDeleteRowAtIndexInTableView(UITableView tableView, int rowIndex, UnityEngine.GameObject cellGameObject);
	void DidDeleteRowAtIndexInTableView(UITableView tableView, int rowIndex);
}

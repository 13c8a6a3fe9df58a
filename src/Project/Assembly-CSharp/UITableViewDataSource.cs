/// <summary>
/// Supplies a table view with its row count, per-row heights and cells, and is told when cells are
/// updated or killed.
/// </summary>
public interface IUITableViewDataSource
{
	UITableViewCell CellForRowAtIndexInTableView(UITableView tableView, int rowIndex);
	int NumberOfRowsInTableView(UITableView tableView);
	float HeightForRowInTableView(UITableView tableView, int rowIndex);
	void CellForRowWillBeKilled(UITableView tableView, int rowIndex);
	void UpdateCell(UITableViewCell cell, int rowIndex);
}

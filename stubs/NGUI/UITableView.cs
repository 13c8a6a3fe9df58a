// Stand-in for the game's NGUI add-on UITableView: ReloadData asks DataSource for every row's cell and height and stacks
// the cells downwards; cells are pooled by reuse identifier for the next reload; a tapped cell is reported to DelegateTarget.
using System.Collections.Generic;
using UnityEngine;

public class UITableView : MonoBehaviour
{
	public IUITableViewDataSource DataSource { get; set; }
	public object DelegateTarget { get; set; }

	readonly List<UITableViewCell> mCells = new List<UITableViewCell>();
	readonly List<UITableViewCell> mPool = new List<UITableViewCell>();

	public void ReloadData()
	{
		foreach (var c in mCells)
		{
			if (c == null) continue;
			if (string.IsNullOrEmpty(c.reuseIdentifier)) NGUITools.Destroy(c.gameObject);
			else { c.gameObject.SetActive(false); mPool.Add(c); }
		}
		mCells.Clear();
		if (DataSource == null) return;
		int rows = DataSource.NumberOfRowsInTableView(this);
		float y = 0f;
		for (int i = 0; i < rows; i++)
		{
			float h = DataSource.HeightForRowInTableView(this, i);
			var cell = DataSource.CellForRowAtIndexInTableView(this, i);
			if (cell != null)
			{
				mPool.Remove(cell);
				cell.Index = i;
				cell.tableView = this;
				cell.transform.localPosition = new Vector3(0f, -(y + h * 0.5f), 0f);
				cell.gameObject.SetActive(true);
			}
			mCells.Add(cell);
			y += h;
		}
	}

	// Reloads, then scrolls so that the given row is at the top of the view.
	public void ReloadData(int topRow)
	{
		ReloadData();
		var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || DataSource == null) return;
		float y = 0f;
		for (int i = 0; i < topRow && i < mCells.Count; i++) y += DataSource.HeightForRowInTableView(this, i);
		sv.ResetPosition();
		sv.MoveRelative(new Vector3(0f, y, 0f));
		sv.UpdateScrollbars();
	}

	public UITableViewCell DequeueReusableCellWithIndentifier(string identifier)
	{
		var cell = mPool.Find(c => c != null && c.reuseIdentifier == identifier);
		if (cell != null) mPool.Remove(cell);
		return cell;
	}

	public UITableViewCell AttachCellWithReuseIndentifier(GameObject prefab) { return AttachCellWithReuseIndentifier(prefab, null); }

	public UITableViewCell AttachCellWithReuseIndentifier(GameObject prefab, string identifier)
	{
		var go = NGUITools.AddChild(gameObject, prefab);
		var cell = NGUITools.AddMissingComponent<UITableViewCell>(go);
		cell.reuseIdentifier = identifier;
		cell.tableView = this;
		return cell;
	}

	public UITableViewCell CellForRow(int row) { return row >= 0 && row < mCells.Count ? mCells[row] : null; }

	public void UpdateData()
	{
		if (DataSource == null) return;
		for (int i = 0; i < mCells.Count; i++) if (mCells[i] != null) DataSource.UpdateCell(mCells[i], i);
	}

	public void ResetPosition()
	{
		var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null) sv.ResetPosition();
	}

	internal void CellTouched(UITableViewCell cell)
	{
		var touchable = DelegateTarget as IUITableViewTouchable;
		if (touchable != null) touchable.DidSelectedRowAtIndexInTableView(this, cell.Index);
	}
}

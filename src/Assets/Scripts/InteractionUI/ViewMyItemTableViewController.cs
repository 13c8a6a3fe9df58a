/*
 * Supplies a table view with rows of the player's items, built once in LoadData. For the send-gift
 * entrance it builds a single row that merges craft and evolution materials, drawn by
 * MyItemCellController. Otherwise it builds three rows (one recovery entry, craft materials,
 * evolution materials), each paired by index with a GameItemType that ViewMyItemCellController
 * uses for the header. Row height counts four items per line.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;
using ZendeTra;

public class ViewMyItemTableViewController : MonoBehaviour, IUITableViewDataSource
{
		#region SerializeField

		[SerializeField] private UITableView _tableView;
		[SerializeField] private GameObject _prefabTableViewCell;
		[SerializeField] private GameObject _scrollBarGameObject;

		#endregion

		#region Private field

		private const string CELL_INDENTIFIER = "ItemCellIndentifier";
		/// <summary>
		/// One inner list per row; in the send-gift case _gameTypeList stays empty, so it is
		/// indexed only outside that case.
		/// </summary>
		private List<List<MyItemData>> _myItemDataGroupList;
		 private List< GameItemType > _gameTypeList;
		#endregion

		#region Public Methods
		#region IUITableViewDataSource implementation

		UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView (UITableView tableView, int rowIndex)
		{
			UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier (CELL_INDENTIFIER);
			if (cell == null) {
				cell = tableView.AttachCellWithReuseIndentifier (_prefabTableViewCell, CELL_INDENTIFIER);
			}
		
			List<MyItemData> dataList = _myItemDataGroupList [rowIndex];

			// The send-gift case uses a different cell component on the same prefab and never
			// reads _gameTypeList.
			if (FromType() == BasicGiftData.EnteranceType.FromSendGiftPage) {
				cell.GetComponent<MyItemCellController> ().UpdateCellData<MyItemData, MyItemController> (dataList,true);
			} else {
				GameItemType gameType = _gameTypeList [rowIndex];
				cell.GetComponent<ViewMyItemCellController> ().UpdateCellData (dataList, gameType, true);
			}
			return cell;
		}



		int IUITableViewDataSource.NumberOfRowsInTableView (UITableView tableView)
	{
		return _myItemDataGroupList.Count;
	}

	float IUITableViewDataSource.HeightForRowInTableView (UITableView tableView, int rowIndex)
	{

		int link_cloth_len = _myItemDataGroupList [rowIndex].Count;
		var height = 130.0f;
		// Send-gift rows are 20 taller per line: 6 items give ceil(1.5) = 2 lines of 150, or 300,
		// plus 110 fixed, making 410; elsewhere the single recovery entry gives 130 + 110 = 240.
		if (FromType() == BasicGiftData.EnteranceType.FromSendGiftPage) {
			height += 20.0f;
		}

		var blockHeight = Mathf.CeilToInt (link_cloth_len / 4.0f) * height;
		return blockHeight + 50 + 60;

	}

	void IUITableViewDataSource.CellForRowWillBeKilled (UITableView tableView, int rowIndex)
	{

	}

	void IUITableViewDataSource.UpdateCell (UITableViewCell cell, int rowIndex)
	{
	}

	#endregion

		
		
	
		

		protected virtual void LoadData () {
			_myItemDataGroupList = new List<List<MyItemData>> ();
			_gameTypeList = new List<GameItemType> ();
			// The entrance type is read once here; ReloadData does not rerun LoadData, so rows
			// built for one entrance stay as they are.
			if (FromType() == BasicGiftData.EnteranceType.FromSendGiftPage) {
				//CraftMaterial
				List<MyItemData> craftMaterialDataList = new List<MyItemData>();
				foreach (var exp in ProfileModel.Instance.CurrentPlayer.CraftMaterials) {
					var myItemData = new MyItemData (exp, GameItemType.CraftMaterial, true);
					craftMaterialDataList.Add (myItemData);
				}

				//EvolutionMaterial
				foreach (var exp in ProfileModel.Instance.CurrentPlayer.EvolutionMaterials) {
					var myItemData = new MyItemData (exp, GameItemType.EvolutionMaterial, true);
					craftMaterialDataList.Add (myItemData);
				}
				
				// Both material kinds share one list, so the send-gift table always has exactly
				// one row.
				_myItemDataGroupList.Add (craftMaterialDataList);

				
			} else {
				var recoverDataList = new List<MyItemData> ();

				// The recovery row holds one entry with no item object behind it and is present
				// even when the player has no materials.
				var myItemData = new MyItemData (null, GameItemType.SkillRecovertyItem, true);

				recoverDataList.Add(myItemData);
				_myItemDataGroupList.Add (recoverDataList);
				// Each type is added in step with its row list, so index i of both lists describes
				// the same row.
				_gameTypeList.Add (GameItemType.SkillRecovertyItem);

				var materialDataList = new List<MyItemData> ();
				foreach (var exp in ProfileModel.Instance.CurrentPlayer.CraftMaterials) {
					var materialData = new MyItemData (exp, GameItemType.CraftMaterial, true);
					materialDataList.Add (materialData);
				}
				_myItemDataGroupList.Add (materialDataList);
				_gameTypeList.Add (GameItemType.CraftMaterial);

				var evolutionDataList = new List<MyItemData> ();
				foreach (var exp in ProfileModel.Instance.CurrentPlayer.EvolutionMaterials) {
					var evolutionData = new MyItemData (exp, GameItemType.EvolutionMaterial, true);
					evolutionDataList.Add (evolutionData);
				}
				_myItemDataGroupList.Add (evolutionDataList);
				_gameTypeList.Add (GameItemType.EvolutionMaterial);
			}

			
		}

		protected virtual void Start () {
			
			LoadData();
			// The data source is assigned only after LoadData, so the first reload already has
			// rows and types.
			_tableView.DataSource=this;

			_tableView.ReloadData();
			


		}

		public void SetIsVisible(bool isVisible)
		{
			gameObject.SetActive(isVisible);
			_scrollBarGameObject.SetActive(isVisible);
		}

		public void ReloadData()
		{
			_tableView.ReloadData();
		}


		/// <summary>
		/// Same lookup as in PieceTableViewController: the first live page among the three decides,
		/// defaulting to FromMyItem.
		/// </summary>
		private BasicGiftData.EnteranceType FromType() {
		BasicGiftData.EnteranceType enteranceType = BasicGiftData.EnteranceType.FromMyItem;
		if (MyItemAndPiecePage.Instance != null) {//自分のアイテム
			enteranceType = MyItemAndPiecePage.Instance.EnteranceType;
		} else if (SendGiftPage.Instance != null) {//プレゼント
			enteranceType = SendGiftPage.Instance.EnteranceType;
		} else if (WantedItemPopup.Instance != null) {//欲しい
            enteranceType = WantedItemPopup.Instance.EnteranceType;
		}

		return enteranceType;

		}


		#endregion
		
}

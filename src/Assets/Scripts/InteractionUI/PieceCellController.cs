/*
 * Fills one section cell with every piece of a single paint group. It sets the section title from
 * the paint record and wraps each piece in a PieceData with its icon sprite name. On the
 * profile-edit or character scene it flags the wished piece, then passes the list to the base
 * class to build PieceController entries.
 */
using System.Collections.Generic;
using UnityEngine;

using Solnelix.Models;
using ZendeTra;
using System.Linq;
using Beltelio.Data;

public class PieceCellController : BasicGiftCellController
{
	#region SerializeField
	[SerializeField] private UILabel _sectionLabel;
	#endregion

	public void UpdateCellData(IGrouping<int,PaintPieceData> paint,bool isTouchable)
	{
		var dataList = new List<PieceData>();

		PaintData paintTemp = GameDb.From<PaintData>().Get(paint.Key);
		_sectionLabel.text = paintTemp.Title;

		//欲しいアイテム
		PlayerWishList playerWishList = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.PlayerWishList;
        int wantItemID = playerWishList.item_id;

		int i = 0;
		foreach (PaintPieceData item in paint) {
			i++;
			var data = new PieceData(item, GameItemType.PaintPiece);
            
            // Only the piece whose id equals the wish list's item_id can be flagged, and only on
            // those two scenes.
            if(data.PieceInfo.Id == wantItemID)
            {
                if (NavigationHelper.Instance.isCurrentType(typeof(ProfileEditSceneController)) || NavigationHelper.Instance.isCurrentType(typeof(MyCharaScene)))
                {
                    data.IsSelected = true;
                }
            }

			dataList.Add(data);
			data.spriteName = Define.GamePaintPieceIconName(paintTemp.Id, item.Id);
	   	}
		UpdateCellData<PieceData, PieceController>(dataList,isTouchable);
	}
	 
}

/*
 * Shows a wished-for paint piece as an icon and slides its panel open or shut through two clips on
 * one animation helper, index 0 opening and index 1 closing. SetItem checks the wish, finds the
 * piece among the available paints by its item id, draws its icon and, once that succeeds, opens
 * the panel if it is closed. Open only works after a successful SetItem, and Open and Close both
 * skip when the state already matches or their clip is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Solnelix.Models;
using PlayerWishList = global::Solnelix.Models.PlayerWishList;
using PaintData = Solnelix.Models.PaintData;
using PaintPieceData = Solnelix.Models.PaintPieceData;

/// <summary>
/// 欲しい物表示
/// </summary>
public class WantItem : MonoBehaviour
{
    #region select fields
    /// <summary>
    /// 欲しい物のアイテム
    /// </summary>
    [SerializeField]
    private UISprite _item = null;
    [SerializeField]
    private Teldanor.AnimationHelper _itemAnim = null;
    #endregion
    /// <summary>
    /// 欲しい物がきちんと設定されているか
    /// </summary>
    bool _set;
    /// <summary>
    /// 現在開いている状態か
    /// </summary>
    bool _isOpen;

    #region function methods
    void Start()
    {
        // Only resets clip 0 when the panel is not open yet, so a SetItem that opened it before
        // Start runs is not snapped back.
        if(!_isOpen) {
			_itemAnim.InitAnimation(0);
		}
    }
    void Update()
    {
    }
    #endregion
    public void SetItem( PlayerWishList wish )
    {
        if( wish == null )
        {
            _set = false;
            return;
        }

        if( _item == null )
        {
            _set = false;
            return;
        }

        IList<PaintData> paints = PaintModel.Instance.AvailablePaints;
        int itemId = wish.item_id;
        int paintIdx = Define.GamePaintIndex( itemId );

        bool hasItem = false;
        if( itemId >= 0 && paintIdx < paints.Count )
        {
            PaintPieceData pieceData = paints[paintIdx].SearchPiece( itemId );
            if( pieceData != null )
            {
                Utilities.SetGiftIconExceptEquipment(_item, GameItemType.PaintPiece, pieceData );
                hasItem = true;
            }
        }

        // Any failed check leaves _set false, so Open does nothing.
        if(!hasItem)
        {
            _set = false;
            return;
        }
        
        _set = true;

        if (!_isOpen) {
			Open();
		}
    }

    public void Open()
    {
		if (!_set) {
            return;
		}	
        if(_isOpen || _itemAnim.IsPlayingAnimation(0)) {
            return;
		}
        _itemAnim.PlayAnimation(0);
        _isOpen = true;
	}

    public void Close()
    {
        if (!_isOpen || _itemAnim.IsPlayingAnimation(1)) {
            return;
		}           
        _itemAnim.PlayAnimation(1);
        _isOpen = false;
	}

    void OnDestroy()
    {
        _item.atlas = null;
    }
}

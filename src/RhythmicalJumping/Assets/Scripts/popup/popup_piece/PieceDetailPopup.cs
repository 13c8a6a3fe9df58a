/*
 * Shows one paint piece: its icon, paint title, piece name and owned count. The payload is a
 * MyItemData whose Item is a PaintPieceData. The icon atlas comes from the item data when one is
 * given, and is otherwise looked up by paint ID. OnDestroy clears the atlas reference before the
 * base cleanup runs.
 */
using UnityEngine;
using Solnelix.Models;

namespace ZendeTra
{
    public class PieceDetailPopup :  CommonPopupController
    {
        #region SERIALIZE_FIELDS
        [SerializeField]
        private UISprite _pieceIcon;

        [SerializeField]
        private UILabel _paintNameLabel;

        [SerializeField]
        private UILabel _haveNumberLabel;

        [SerializeField]
        private UILabel _pieceNameLabel;

        [SerializeField]
        private Transform _haveNumberTrans;
        #endregion

        #region OVERRIDE
        public override void OnSet (object data)
        {
            Init();

            MyItemData itemData = data as MyItemData;
            PaintPieceData pieceData = itemData.Item as PaintPieceData;
            
            int paintID = pieceData.PaintData.Id;
            int pieceID = pieceData.Id;
            // With no progress record, the count label keeps whatever text it had before.
            if (pieceData.CurrentProgress != null)
            {
                int haveNumber = pieceData.CurrentProgress.Amount;
                _haveNumberLabel.text = haveNumber.ToString();
            }

            if (itemData.IconAtlas == null)
            {
                // Looks up a shared atlas by the paint's ID when the caller did not supply one.
                _pieceIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(paintID));
            }
            else
            {
                _pieceIcon.atlas = itemData.IconAtlas;
            }
            // The sprite name is built from both the paint ID and the piece ID.
            _pieceIcon.spriteName = Define.GamePaintPieceIconName(paintID, pieceID);
            _paintNameLabel.text = pieceData.PaintData.Title;
            _pieceNameLabel.text = pieceData.Name;
            _haveNumberTrans.gameObject.SetActive(itemData.IsNeedHaveNumber);
        }

        /// <summary>
        /// Drops the widget's atlas reference before the base destroy logic runs.
        /// </summary>
        private void OnDestroy()
        {
            _pieceIcon.atlas = null;

            base.OnDestroy();
        }
        #endregion
    }
}

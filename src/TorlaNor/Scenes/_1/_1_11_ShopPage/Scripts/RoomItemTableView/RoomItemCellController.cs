/*
 * A grid cell holding one furniture exchange item. Init stores the data and sets its icon, a click
 * plays the select sound and hands the stored data to OnItemClick, and SetSelectMask toggles the
 * selection overlay.
 */
using UnityEngine;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView
{
    public class RoomItemCellController : MonoBehaviour
    {
        /// <summary>
        /// Starting from an empty delegate lets OnClick invoke it with no subscribers without a
        /// null check.
        /// </summary>
        public System.Action<RoomItemExchangeData> OnItemClick = delegate(RoomItemExchangeData a) { };

        public RoomItemExchangeData FurnitureData
        {
            get; private set;
        }

        [SerializeField]
        private MyRoomFurnitureIcon _icon = null;
        [SerializeField]
        private GameObject _selectedMask = null;

        public void Init(RoomItemExchangeData furnitureData)
        {
            FurnitureData = furnitureData;

            _icon.Set(furnitureData.ItemFurnitureData, false);
        }

        public void OnClick()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
            OnItemClick(FurnitureData);
        }

        public void SetSelectMask(bool enable)
        {
            _selectedMask.SetActive(enable);
        }
    }
}

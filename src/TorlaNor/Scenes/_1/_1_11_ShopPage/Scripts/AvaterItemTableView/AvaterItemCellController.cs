/*
 * Shop list cell for one avatar item. Init stores the exchange data and sets the icon, a click
 * plays a sound and passes that data to OnItemClick, and SetSelectMask toggles the selection
 * overlay.
 */
using System;
using UnityEngine;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView
{

    public class AvaterItemCellController : MonoBehaviour
    {
        [SerializeField] private EquipmentIconController _icon;
        [SerializeField] private GameObject _selectedMask;
        /// <summary>
        /// Starts as an empty handler, so OnClick can invoke it before any listener is attached.
        /// </summary>
        public Action<AvaterItemExchangeData> OnItemClick = a => { };

        public AvaterItemExchangeData avaterItemExchangeData { get; private set; }

        public void Init(AvaterItemExchangeData avaterItemExchangeData)
        {
            this.avaterItemExchangeData = avaterItemExchangeData;
            _icon.Set(avaterItemExchangeData.ItemEquipmentData);
        }

        public void OnClick()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
            OnItemClick(avaterItemExchangeData);
        }
        /// <summary>
        /// 選択状態の表示を ON/OFF する
        /// </summary>
        /// <param name="enable"></param>
        public void SetSelectMask(bool enable)
        {
            _selectedMask.SetActive(enable);
        }
    }
}

/*
 * A diamond variant whose HideObject also deactivates the out-of-service object before disabling
 * the button; RequireComponent ensures a UIButton exists for UiButton.
 */
using UnityEngine;
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts
{
    [RequireComponent(typeof(UIButton))]
    public class ShopRootDiamondButton : ShopRootButtonBase
    {
        [SerializeField] private GameObject _outOfServiceObject;

        /// <summary>
        /// 表示期間外はサービス終了アイコンを非表示にしてボタンを使用不可にする
        /// </summary>
        public override void HideObject()
        {
            if (_outOfServiceObject != null)
            {
                _outOfServiceObject.SetActive(false);
            }

            if (UiButton != null)
            {
                UiButton.isEnabled = false;
            }
        }
    }
}

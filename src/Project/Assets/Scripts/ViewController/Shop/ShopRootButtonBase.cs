/*
 * A root shop screen button bound by Initialize to a ShopNo row. It supplies that row's Sort value
 * for grid ordering and reports whether the current time lies in the row's window. It disables
 * itself when hidden, and shows the NEW and sale icons from ShopIcon rows. When both icons show, a
 * short fade-in delay runs before the animation plays.
 */
using Beltelio;
using UnityEngine;
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts
{
    /// <summary>
    /// ショップ・カタログのルート画面用ボタンの基底クラス
    /// </summary>
    public class ShopRootButtonBase : MonoBehaviour
    {
        /// <summary>
        /// Matched against ShopNo.Id and ShopIcon.ShopId by ShopRootNavigation.
        /// </summary>
        public int Id;

        private ShopNo _shopNo;

        [SerializeField] private GameObject _saleIconObject;
        [SerializeField] private GameObject _newIconObject;
        /// <summary>
        /// Looks up the Animation component once and caches it; Unity's bool test on the field
        /// repeats the lookup if the cached component was destroyed.
        /// </summary>
        public Animation IconAnimation
        {
            get { return _iconAnimation ? _iconAnimation : _iconAnimation = GetComponent<Animation>(); }
        }
        private Animation _iconAnimation = null;
        /// <summary>
        /// Values 1 and 2 match ShopIcon.IconId; any other id falls through the switch and shows
        /// nothing.
        /// </summary>
        private enum ShopIconEnum
        {
            NewIcon = 1,
            SaleIcon,
        }
        /// <summary>
        /// Starts with both icons hidden. This is skipped when either icon object is unassigned, as
        /// every icon step below is.
        /// </summary>
        void Awake()
        {
            if (_saleIconObject == null || _newIconObject == null) return;
            _saleIconObject.SetActive(false);
            _newIconObject.SetActive(false);
        }

        private UIButton _uiButton;
        public UIButton UiButton
        {
            get { return _uiButton ? _uiButton : _uiButton = GetComponent<UIButton>(); }
        }

        public void Initialize(ShopNo shopNo)
        {
            _shopNo = shopNo;
        }

        /// <summary>
        /// shop_noのテーブルの並び順を返す
        /// </summary>
        /// <returns></returns>
        public int GetSortNo()
        {
            // Without a bound row this returns -1, which the root screen's comparer treats as
            // equal to any button.
            if (_shopNo != null) return _shopNo.Sort;
            else return -1;
        }

        /// <summary>
        /// 表示開始 - 終了の間以外はthisを使用不可にする
        /// </summary>
        public virtual void HideObject()
        {
            if (UiButton != null)
            {
                UiButton.isEnabled = false;
            }
        }
        public bool IsInEffectivePeriod()
        {
            // A button with no matching row counts as out of period, so the root screen disables
            // it.
            if (_shopNo == null) return false;
            return TimeWindowValidator.WithinTimeWindow(_shopNo.StartAt, _shopNo.EndAt);
        }

        // 表示するアイコンを決める
        public void SetIcon(System.Collections.Generic.IEnumerable<ShopIcon> shopIcons)
        {
            // Both icons are reset first so icons from an earlier call don't linger; repeated icon
            // ids just set the same object active again.
            if (_saleIconObject == null || _newIconObject == null) return;
            _saleIconObject.SetActive(false);
            _newIconObject.SetActive(false);

            foreach (var shopIcon in shopIcons)
            {
                switch ((ShopIconEnum)shopIcon.IconId)
                {
                    case ShopIconEnum.NewIcon:
                        _newIconObject.SetActive(true);
                        break;
                    case ShopIconEnum.SaleIcon:
                        _saleIconObject.SetActive(true);
                        break;
                }
            }

            // activeInHierarchy is false while this button is inactive, so no coroutine starts
            // then; OnEnable starts it later.
            if (_newIconObject.activeInHierarchy && _saleIconObject.activeInHierarchy)
            {
                StartCoroutine(AnimEnumerator());
            }
        }

        private System.Collections.IEnumerator AnimEnumerator()
        {
            // Both sprites are made nearly transparent, then the animation plays after 0.3
            // seconds.
            _saleIconObject.GetComponent<UISprite>().alpha = .01f;
            _newIconObject.GetComponent<UISprite>().alpha = .01f;

            yield return new WaitForSeconds(.3f);

            IconAnimation.Play();
        }

        private void OnEnable()
        {
            if (_saleIconObject == null || _newIconObject == null) return;
            if (_newIconObject.activeInHierarchy && _saleIconObject.activeInHierarchy)
            {
                StartCoroutine(AnimEnumerator());
            }
        }
    }
}

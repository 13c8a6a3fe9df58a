/*
 * A shop screen that reads its navigation parameter into a ShopType and opens the matching
 * sub-screen once setup finishes. The Start coroutine sets up the global UI and shows the coin and
 * diamond balances. It then waits for page navigation to settle, loads the exchange set-item
 * status and runs the restore request behind a loading indicator. Finally it shows the tutorial
 * popup, whose callback pushes the sub-screen for the stored ShopType onto MainNavigation. The
 * static ShopErrorPopup and the click handlers reach the page through Instance, so they need the
 * current TorlaNorPage to be this ShopPage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Solnelix;
using Solnelix.Models;

using TorlaNor.Scenes._1._1_11_ShopPage.Scripts;

using Beltelio;

namespace ZendeTra
{
    public class ShopPage : TorlaNorPage
    {
        /// <summary>
        /// When true, OnBackButton ignores back presses.
        /// </summary>
        private bool isPopup = false;
        /// <summary>
        /// OnNavigatedTo compares the navigation parameter with each member's ToString, so the
        /// parameter text must equal a member name exactly; None means no sub-screen is opened
        /// after setup.
        /// </summary>
        public enum ShopType
        {
            ShopDiamond,
            ShopCoin,
            ShopItemChange,
            ShopSetItemChange,
            ShopRoomItemChange,
            ShopAvaterItemChange,
            None,
        }

        private ShopType _shopType = ShopType.None;
        /// <summary>
        /// Hides the base Instance and casts the current TorlaNorPage to ShopPage; the cast throws
        /// if the current page is some other page type.
        /// </summary>
        public static new ShopPage Instance
        {
            get
            {
                return (ShopPage)TorlaNorPage.Instance;
            }
        }

        /// <summary>
        /// Write-only; each assignment goes straight to GlobalUIController's navigation shield.
        /// </summary>
        public bool IsShield
        {
            set
            {
                GlobalUIController.Instance.EnableNaviShield(value);
            }
        }

        public bool IsPopup
        {
            get { return isPopup; }
            set { isPopup = value; }
        }

        /// <summary>
        /// A null or non-string parameter leaves _shopType unchanged, so it stays None unless set
        /// before. For example, the parameter "ShopCoin" stores ShopCoin, and the coin screen is
        /// pushed after the tutorial popup in Start.
        /// </summary>
        protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (e.Parameter == null) { return; }
            string str = e.Parameter as string;
            if (ShopType.ShopDiamond.ToString().Equals(str))
            {
                // Only the diamond entry point enables and locks the shield at once, before Start
                // has run.
                GlobalUIController.Instance.EnableNaviShield(true);
                GlobalUIController.Instance.SetNaviShieldLock(true);
                _shopType = ShopType.ShopDiamond;
            }
            else if (ShopType.ShopCoin.ToString().Equals(str))
            {
                _shopType = ShopType.ShopCoin;
            }
            else if (ShopType.ShopItemChange.ToString().Equals(str))
            {
                _shopType = ShopType.ShopItemChange;
            }
            else if (ShopType.ShopSetItemChange.ToString().Equals(str))
            {
                _shopType = ShopType.ShopSetItemChange;
            }
            else if (ShopType.ShopRoomItemChange.ToString().Equals(str))
            {
                _shopType = ShopType.ShopRoomItemChange;
            }
            else if (ShopType.ShopAvaterItemChange.ToString().Equals(str))
            {
                _shopType = ShopType.ShopAvaterItemChange;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Navigation stack that every On...Click handler pushes onto and OnBackButton pops from.
        /// </summary>
        public UINavigation MainNavigation;

        [SerializeField]
        UINavigationItem _rootNavgationItem;
        [SerializeField]
        GameObject _diamondNavGameObject;
        [SerializeField]
        GameObject _itemNavGameObject;
        [SerializeField]
        GameObject _coinNavGameObject;
        [SerializeField]
        GameObject _itemSetNavGameObject;
        [SerializeField]
        GameObject _roomItemNavGameObject;
        [SerializeField]
        GameObject _avaterItemNavGameObject;

        [SerializeField]
        UILabel _coinLabel;
        [SerializeField]
        UILabel _diamondLabel;

        [SerializeField]
        public DiamondTableViewController DiamondTableViewController;

        [SerializeField]
        GameObject _prepared;
        [SerializeField]
        UIButton _diamondButton;
        [SerializeField]
        UIButton _backButton;
        /// <summary>
        /// Filled in Start from the SetItemData of the exchange status result; it stays null until
        /// that request completes.
        /// </summary>
        public List<ShopModel.ExchangeSetItemStatusData> m_ExchangeStatus;

        /// <summary>
        /// Runs as a Unity coroutine, and its steps depend on order. The balances are drawn before
        /// any wait, and the back button is wired only after navigation stops. The sub-screen opens
        /// only after both requests are done and the tutorial popup calls back.
        /// </summary>
        IEnumerator Start()
        {
            _prepared.SetActive(false);
            ChatController.Instance.Show(false);
            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.HideLeftGroup(true);
            GlobalUIController.Instance.HideMarquee();
            GlobalUIController.Instance.Show(true);

            IsBackEnable = true;
            MainNavigation.RootNavigationItem = _rootNavgationItem;

            UpdateCoins();
            UpdateDiamonds();

            // Yields one frame at a time until NavigationHelper reports that no page transition is
            // running.
            while (NavigationHelper.Instance.IsNavigating)
            {
                yield return 0;
            }

            // Replaces any onClick already set on the back button with OnBackButton.
            UIEventListener.Get(_backButton.gameObject).onClick = (x) => OnBackButton();
            LoadingLite.Show();
            // Suspends Start until the status request completes, then keeps its SetItemData list.
            yield return ShopModel.Instance.ExchangeSetItemStatusAsync()
               .OnCompleted(x => m_ExchangeStatus = x.Result.SetItemData).AsCoroutine();

            // The restore result is not read here; the loop only waits frame by frame for it to
            // finish before hiding the loader.
            var op = ShopModel.Instance.RestoreAsync();
            while (!op.IsCompleted)
            {
                yield return 1;
            }
            LoadingLite.Hide();
            // None has no case, so a page opened without a known parameter stays on the root
            // screen.
            CatalogueComp.CreateTutorialPopup(this, () =>
            {
                switch (_shopType)
                {
                    case ShopType.ShopCoin:
                        OnCoinClick();
                        break;
                    case ShopType.ShopDiamond:
                        OnDiamondClick();
                        break;
                    case ShopType.ShopItemChange:
                        OnItemClick();
                        break;
                    case ShopType.ShopSetItemChange:
                        OnItemSetClick();
                        break;
                    case ShopType.ShopRoomItemChange:
                        OnRoomItemClick();
                        break;
                    case ShopType.ShopAvaterItemChange:
                        OnAvaterItemClick();
                        break;
                }
            });
        }

        private void OnNoClick()
        {
            PopUp.CreateCommonPrompt("Warnning", "Can not purchase because of age restriction", null, null, false);
        }

        /// <summary>
        /// Passes the birthday to the diamond table when one is assigned; otherwise the call does
        /// nothing.
        /// </summary>
        public void SetBirthday(int year, int month)
        {
            if (null != this.DiamondTableViewController)
            {
                this.DiamondTableViewController.SetBirthday(year, month);
            }
        }

        /// <summary>
        /// Back presses are dropped while a popup is flagged open or a push or pop animation is
        /// running, so no second pop can start mid-animation.
        /// </summary>
        public void OnBackButton()
        {
            if (IsPopup == true ||
                MainNavigation.IsAnimating)
            {
                return;
            }

            Instance.MainNavigation.PopNavigationItem();

        }

        /// <summary>
        /// Like the other click handlers, this ignores presses during animation so only one push
        /// runs at a time.
        /// </summary>
        public void OnDiamondClick()
        {
            if (MainNavigation.IsAnimating)
            {
                return;
            }
            // The shield is unlocked, enabled and locked again. This is the same enable-and-lock
            // pair that OnNavigatedTo applies for ShopDiamond.
            GlobalUIController.Instance.SetNaviShieldLock(false);
            GlobalUIController.Instance.EnableNaviShield(true);
            GlobalUIController.Instance.SetNaviShieldLock(true);

            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
            Instance.MainNavigation.PushNavigationItem(_diamondNavGameObject);
        }

        public void OnItemClick()
        {
            if (MainNavigation.IsAnimating)
            {
                return;
            }
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
            Instance.MainNavigation.PushNavigationItem(_itemNavGameObject);
        }

        public void OnCoinClick()
        {
            if (MainNavigation.IsAnimating)
            {
                return;
            }
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
            Instance.MainNavigation.PushNavigationItem(_coinNavGameObject);
        }

        public void OnItemSetClick()
        {
            if (MainNavigation.IsAnimating)
            {
                return;
            }

            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
            Instance.MainNavigation.PushNavigationItem(_itemSetNavGameObject);
        }

        public void OnRoomItemClick()
        {
            if (MainNavigation.IsAnimating)
            {
                return;
            }

            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
            Instance.MainNavigation.PushNavigationItem(_roomItemNavGameObject);
        }

        public void OnAvaterItemClick()
        {
            if (MainNavigation.IsAnimating)
            {
                return;
            }

            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
            Instance.MainNavigation.PushNavigationItem(_avaterItemNavGameObject);
        }

        /// <summary>
        /// Leaves the label's current text when BasicInfo is null. It is public so other code can
        /// refresh the balance after a change.
        /// </summary>
        public void UpdateCoins()
        {
            if (ProfileModel.Instance.CurrentPlayer.BasicInfo != null)
            {
                _coinLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin.ToString();
            }
        }

        public void UpdateDiamonds()
        {
            if (ProfileModel.Instance.CurrentPlayer.BasicInfo != null)
            {
                _diamondLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond.ToString();
            }
        }

        /// <summary>
        /// Builds a two-button shortage popup for Coin or Diamond and returns without showing
        /// anything for other item types. Confirming runs the caller's onOkAction and then opens
        /// the coin or diamond screen through Instance.
        /// </summary>
        public static void ShopErrorPopup(GameItemType gameItemType,int cost, System.Action onOkAction = null, System.Action onNgAction = null)
        {
            if (gameItemType != GameItemType.Diamond && gameItemType != GameItemType.Coin) { return; }
            var itemInfo = ItemTypeData.GetItemData((int)gameItemType);
            string titleStr = string.Empty;
            string contentStr = string.Empty;
            string captionStr = string.Empty;
            NewCommonPopupButton.ButtonInfo attentionButton = new NewCommonPopupButton.ButtonInfo();
            NewCommonPopupButton.ButtonInfo normalButton = new NewCommonPopupButton.ButtonInfo();
            switch (gameItemType)
            {
                case GameItemType.Coin:
                    titleStr = SR.ShopPopupDiamondNotEnoughTitle;
                    // The coin message is built from the item name in ItemTypeData, while the
                    // diamond message uses a fixed SR string.
                    contentStr = string.Format("{0}が不足しています。\n{0}交換に移動しますか？", itemInfo.name);
                    captionStr = string.Format("必要{0}", itemInfo.name);
                    attentionButton = new NewCommonPopupButton.ButtonInfo("はい", NewCommonPopupButton.BGType.Attention);
                    normalButton = new NewCommonPopupButton.ButtonInfo("いいえ", NewCommonPopupButton.BGType.Normal);
                    // Adding to the delegate runs the caller's action first and then the
                    // navigation. If onOkAction was null, the result is just OnCoinClick.
                    onOkAction += Instance.OnCoinClick;
                    break;
                case GameItemType.Diamond:
                    titleStr = SR.ShopPopupDiamondNotEnoughTitle;
                    contentStr = SR.ShopPopupDiamondNotEnoughMsg;
                    captionStr = string.Format("必要{0}", itemInfo.name);
                    attentionButton = new NewCommonPopupButton.ButtonInfo("はい", NewCommonPopupButton.BGType.Attention);
                    normalButton = new NewCommonPopupButton.ButtonInfo("いいえ", NewCommonPopupButton.BGType.Normal);
                    onOkAction += Instance.OnDiamondClick;
                    break;
            }
            // Maps index 0 to onOkAction and index 1 to onNgAction, matching the button list order
            // below (attention button, then normal button); other indexes do nothing.
            System.Action<int> popupAction = x =>
            {
                switch (x)
                {
                    case 0:
                        if(onOkAction != null)
                        {
                            onOkAction();
                        }
                        break;
                    case 1:
                        if(onNgAction != null)
                        {
                            onNgAction();
                        }
                        break;
                }
            };
            var settings = new NewCommonPopupSettings();
            settings.Title = titleStr;
            settings.Content = contentStr;
            settings.Caption = captionStr;
            settings.CostType = gameItemType;
            settings.Buttons = new List<NewCommonPopupButton.ButtonInfo>(new NewCommonPopupButton.ButtonInfo[] { attentionButton, normalButton });
            // Lays the two buttons out side by side.
            settings.Layout = NewCommonPopupSettings.ButtonLayout.Hori;
            PopUp.CreateNewCommonPopup(settings, null, popupAction);
        }
    }
}

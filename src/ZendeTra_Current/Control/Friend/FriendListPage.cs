using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Beltelio;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
    /// <summary>
    /// フレンド画面：フレンド一覧・申請一覧・検索の3タブ、編集モードでのまとめて削除
    /// </summary>
    public class FriendListPage : TorlaNorPage
    {
        public const int MAX_DELETE_NUMBER = 10;

        public delegate void SearchHandler(int userID, bool isSearch);
        public event SearchHandler SearchEvent;

        public delegate void EditHandler(bool isEditMode, bool isPlayAnimate);
        public event EditHandler EditEvent;

        [SerializeField]
        private FriendTableViewController m_FriendTable;
        [SerializeField]
        private RequestTableViewController m_RequestTable;
        [SerializeField]
        private SearchTableViewController m_SearchTable;
        [SerializeField]
        private UIInput m_SearchInput;
        [SerializeField]
        private UILabel m_EditButtonLabel;
        [SerializeField]
        private UILabel m_DeleteButtonLabel;
        [SerializeField]
        private GameObject m_DeleteButton;
        [SerializeField]
        private GameObject m_Badge;
        [SerializeField]
        private UILabel m_BadgeLabel;
        [SerializeField]
        private GameObject m_Mask;

        public new static FriendListPage Instance { get; private set; }

        public List<FriendData> FriendDataList { get; private set; }
        public List<RequestData> RequestDataList { get; private set; }
        public bool IsEditMode { get; private set; }
        public int CurrentTab { get; private set; }

        private readonly List<FriendDataBasic> m_DeleteList = new List<FriendDataBasic>();

        public bool IsMask
        {
            get { return m_Mask.activeSelf; }
            set { m_Mask.SetActive(value); }
        }

        public bool IsReachLimitDeleteNumber
        {
            get { return m_DeleteList.Count >= MAX_DELETE_NUMBER; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            Instance = this;
            FriendDataList = new List<FriendData>();
            RequestDataList = new List<RequestData>();
            m_Mask.SetActive(false);
            m_DeleteButton.SetActive(false);
        }

        protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.Show(true);
            int tab = e.Parameter is int ? (int)e.Parameter : 0;
            LoadLists(() => OnTabSelect(tab));
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>フレンドと申請をサーバから読む</summary>
        public void LoadLists(System.Action callback)
        {
            IsMask = true;
            FriendModel.Instance.GetFriendsAsync().OnCompleted(friends =>
            {
                FriendDataList.Clear();
                if (friends.Success)
                {
                    foreach (var profile in friends.Result)
                    {
                        var data = new FriendData(profile.PlayerInfo.Id, profile.PlayerInfo.Name, profile.PlayerInfo.LocalTimeLastLogin.ToString(), profile.PlayerInfo.StatusMessage);
                        data.friendProfile = profile;
                        FriendDataList.Add(data);
                    }
                }
                FriendModel.Instance.GetFriendRequestsAsync().OnCompleted(requests =>
                {
                    RequestDataList.Clear();
                    if (requests.Success)
                    {
                        foreach (var profile in requests.Result)
                        {
                            var data = new RequestData(profile.PlayerInfo.Id, profile.PlayerInfo.Name, profile.PlayerInfo.LocalTimeLastLogin.ToString());
                            data.friendProfile = profile;
                            RequestDataList.Add(data);
                        }
                    }
                    UpdateBadge(RequestDataList.Count);
                    IsMask = false;
                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
        }

        /// <summary>タブ: 0 フレンド、1 申請、2 検索</summary>
        public void OnTabSelect(int tab)
        {
            if (IsEditMode)
            {
                SetEditMode(false, false);
            }
            CurrentTab = tab;
            m_FriendTable.SetIsVisible(tab == 0);
            m_RequestTable.SetIsVisible(tab == 1);
            m_SearchTable.SetIsVisible(tab == 2);
        }

        public void OnFriendTabClick()
        {
            OnTabSelect(0);
        }

        public void OnRequestTabClick()
        {
            OnTabSelect(1);
        }

        public void OnSearchTabClick()
        {
            OnTabSelect(2);
        }

        public void OnSearchButtonClick()
        {
            int code;
            bool valid = int.TryParse(m_SearchInput.value, out code) && code > 0;
            if (SearchEvent != null)
            {
                SearchEvent(code, valid);
            }
        }

        public void OnEditButtonClick()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
            SetEditMode(!IsEditMode, true);
        }

        private void SetEditMode(bool isEditMode, bool isPlayAnimate)
        {
            IsEditMode = isEditMode;
            m_DeleteList.Clear();
            m_EditButtonLabel.text = isEditMode ? SR.FriendEditDone : SR.FriendEdit;
            m_DeleteButton.SetActive(isEditMode);
            UpdateDeleteButton();
            if (EditEvent != null)
            {
                EditEvent(isEditMode, isPlayAnimate);
            }
        }

        /// <summary>編集モードで選ばれた人を削除リストに出し入れする</summary>
        public void ModifyDelteFriendList(bool isAdd, FriendDataBasic data)
        {
            if (isAdd)
            {
                if (!m_DeleteList.Contains(data) && !IsReachLimitDeleteNumber)
                {
                    m_DeleteList.Add(data);
                }
            }
            else
            {
                m_DeleteList.Remove(data);
            }
            UpdateDeleteButton();
        }

        private void UpdateDeleteButton()
        {
            m_DeleteButtonLabel.text = SR.FriendDeleteButtonTitle(m_DeleteList.Count);
        }

        public void OnDeleteButtonClick()
        {
            if (m_DeleteList.Count == 0)
            {
                return;
            }
            var list = m_DeleteList.ToList();
            bool isFriend = CurrentTab == 0;
            PopUp.CreateFriendDeletePopup(list, isFriend, () =>
            {
                System.Action done = () => SetEditMode(false, false);
                if (isFriend)
                {
                    m_FriendTable.DeleteSelectedFriend(list, done);
                }
                else
                {
                    m_RequestTable.DeleteSelectedFriend(list, done);
                }
            });
        }

        public void UpdateBadge(int count)
        {
            m_Badge.SetActive(count > 0);
            m_BadgeLabel.text = count.ToString();
        }
    }
}

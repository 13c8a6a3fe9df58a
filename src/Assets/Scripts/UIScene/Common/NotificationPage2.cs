/*
 * Notification page with student, school and event tabs, each a NotiList, plus page buttons. Start
 * runs the base setup, hooks the page buttons, resets them to page 0 of 1 and calls Request, which
 * creates empty data lists and calls GetNGUserIDList. m_List is the list currently shown; page
 * taps act on it, and item taps look their index up in the matching data list. ReloadAvatarIcon
 * shows a light loading indicator while avatar thumbnails are built, and OnDestroy hides it if the
 * page goes away mid-run.
 */
using UnityEngine;
using System.Collections;
using Solnelix;

using Solnelix.Models;
using Models = Solnelix.Models;
using System.Collections.Generic;
using System;

using ZendeTra;


namespace ZendeTra
{
	public class NotificationPage2 : NotificationPage
	{
		[SerializeField]
		protected PageSet m_PageButton;

		[SerializeField]
		private List<UIToggle> m_TabHeaders;

		[SerializeField]
		private NotiList m_StudentList;
		[SerializeField]
		private NotiList m_SchoolList;
		[SerializeField]
		private NotiList m_EventList;

		/// <summary>
		/// Currently selected list; it stays null until OnSelected runs, and OnClickPage does
		/// nothing until then.
		/// </summary>
		private NotiList m_List;

		private List<NotiStudentData> _studentDataList;
		private List<NotiSchoolData> _schoolDataList;
        private List<EventBannerData> _eventDataList;

		private bool _isStudentContainsNews = false;
		private bool _isSchoolContainsNews = false;
		private bool _isEventContainsNews = false;

		/// <summary>
		/// True while ReloadAvatarIcon runs; OnDestroy reads it.
		/// </summary>
		private bool _isLoading;

		private List<string> m_ThumbName = null;

		// Use this for initialization
		void Start ()
		{
			base.Start ();

            m_PageButton.OnClickPage = OnClickPage;

			// 初期化
			InitPage (0, 1);

			Request ();
		}

		private void Request ()
		{
			_studentDataList = new List<NotiStudentData>();
			_schoolDataList = new List<NotiSchoolData>();
			_eventDataList = new List<EventBannerData>();

            m_ThumbName = new List<string>();

            Models.NGListModel.Instance.GetNGUserIDList()
                .ContinueWith((ng_user_result) => {
                    return;
                });
		}

		protected void AsyncGenerateAvatarPhotos (System.Action afterAction)
		{
			StartCoroutine (ReloadAvatarIcon (afterAction));
		}
		
		private IEnumerator ReloadAvatarIcon (System.Action afterAction)
		{

            LoadingLite.Show();
			_isLoading = true;

			int count = this._studentDataList.Count;
			foreach (NotiStudentData studentNotiData in this._studentDataList)
			{
				// Only students with both player info and an avatar get a thumbnail. Each entry
				// waits one frame, so 5 students take at least 5 frames plus 0.1 s before
				// afterAction runs.
				if (studentNotiData.StudentItem.PlayerBasicInfo != null && studentNotiData.StudentItem.Avatar != null)
				{
                    LiveThumbTexture.Instance.CreateForFriendList(
						studentNotiData.StudentItem.PlayerBasicInfo.Id.ToString(),
						studentNotiData.StudentItem.Avatar, true
						);
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.1f);

			afterAction();

            LoadingLite.Hide();
			_isLoading = false;
		}

		/// ページを初期化します
		private void InitPage (int page, int pageMax)
		{
			m_PageButton.InitPage (page, pageMax);
		}

		/// リストが選択された時の処理
		private void OnSelected (GameObject list)
		{
			m_List = list.GetComponent<NotiList> ();
			// The page buttons resync to the selected list's current page and page count.
			InitPage (m_List.Page, m_List.PageMax);
		}

		/// 今選択されているページのオフセットをセット
		public void OnClickPage (int page)
		{
			if (m_List == null)
				return;

			//	ページングボタンの処理
			if (m_List.Page == page)
				return;

			// Reached only for a page other than the current one, so tapping the current page does
			// nothing.
			m_List.ChangePage (page);
		}

		/// リストの項目が選択された時の処理
		public void OnClickItem (int index)
		{
            // Student taps do nothing here. A school tap opens the detail popup for that index. An
            // event tap opens its link when there is one, and otherwise opens the detail popup.
            if (m_List.Equals (m_StudentList)) {
            } else if (m_List.Equals (m_SchoolList)) {
                NotiSchoolData data = _schoolDataList [index];
                PopUp.CreateNotificationDetailPopup (data, NotificationTableView.NotificationType.FromSchool);
            } else if (m_List.Equals (m_EventList)) {
				EventBannerData data =  _eventDataList [index];
				// A URI of one character or fewer counts as no link.
				if (data.EventItem.LinkUri != null && data.EventItem.LinkUri.Length > 1) {
					NotiButtonCellController.ExecURL(data.EventItem.LinkUri, () => {
					});
				}
                else
                {
				    PopUp.CreateNotificationDetailPopup(data, NotificationTableView.NotificationType.FromEvent);
                }
			}
        }

        void OnDestroy()
        {
            // Hides the indicator only if the coroutine was mid-run, so each Show is paired with
            // one Hide.
            if (_isLoading)
            {
                LoadingLite.Hide();
                _isLoading = false;
            }
        }
    }
}

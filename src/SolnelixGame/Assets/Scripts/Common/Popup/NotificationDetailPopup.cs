/*
 * Shows the detail of one notification, either a school notice or an event banner, as a scrolling
 * list of rich-text pieces. OnSet reads the notification from a dictionary, fills the title, date
 * and optional update-date labels, and turns the parsed rich-text runs into FAQWebViewData
 * entries. Start records the popup as Instance and plays the open tween. When the tween finishes,
 * Start activates NotificationDetailTableView and hands it the built list, so OnSet has to run
 * before that tween ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
    public class NotificationDetailPopup : CommonPopupController
    {

        [SerializeField]
        NotificationDetailTableView _notiTableViewController;

        /// <summary>
        /// Built fresh in each OnSet call, then passed to the table view once the open tween ends.
        /// </summary>
        List<FAQWebViewData> _dataList;

        [SerializeField] UILabel _dateLabel;
        [SerializeField] UILabel _titleLabel; // config title
        [SerializeField] UILabel _npcName;
        [SerializeField] public GameObject _updateLabelRoot;
        [SerializeField] UILabel _updateLabel; // update time

        /// <summary>
        /// Button cells in NotificationDetailTableView use this to reach the open popup.
        /// </summary>
        public static NotificationDetailPopup Instance { get; private set; }

        override protected void Start()
        {
            Instance = this;
            SoundManager.Instance.PlaySE("Sound/SE/se_window_pop",1);
            m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
            HOTween.To(m_Base.transform, 0.3f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseOutBack)
                .OnComplete(() =>
                    {
                        _notiTableViewController.gameObject.SetActive(true);
                        _notiTableViewController.ReloadData(_dataList);
                    }));
        }

        public override void OnSet(object data)
        {
            // Expects the keys "type", holding the notification type's name, and "data". Any type
            // other than FromSchool is read as EventBannerData.
            Dictionary<string, object> d = data as Dictionary<string, object>;
            string type = d["type"] as string;
            Solnelix.Models.Run[] runs = null;
            _dataList = new List<FAQWebViewData>();
            DateTime startTime;
            string titleText;

            // Compares against the enum member's name as a string.
            if (type.Equals(NotificationTableView.NotificationType.FromSchool.ToString()))
            {
                NotiSchoolData currItemData = d["data"] as NotiSchoolData;
                runs = RichText.Parse(currItemData.SchoolItem.Content);
                startTime = currItemData.SchoolItem.StartTime;
                titleText = currItemData.SchoolItem.Title;
                m_Title.text = SR.NotificationSchoolDetailTitle;
            }
            else
            {
                EventBannerData currItemData = d["data"] as EventBannerData;
                runs = RichText.Parse(currItemData.EventItem.Content);
                startTime = currItemData.EventItem.StartTime;
                titleText = currItemData.EventItem.Title;
                // The update label is shown only for a positive UpdateTime. That value is a Unix
                // time, converted through ServerTime and shown as month and day.
                if (currItemData.EventItem.UpdateTime > 0)
                {
                    _updateLabel.text = ServerTime.FromUnixTime(currItemData.EventItem.UpdateTime).ToString("MM月dd日");
                    _updateLabelRoot.SetActive(true);
                }
                else
                {
                    _updateLabelRoot.SetActive(false);
                }

                m_Title.text = SR.NotificationEventDetailTitle;
            }
            // The date label uses only the year, month and day of the start time.
            var year = startTime.Year;
            var month = startTime.Month;
            var day = startTime.Day;
            _dateLabel.text = SR.DateTimeFormart(year, month, day);
            _titleLabel.text = titleText;
            // Each run becomes one list entry, in order. Game items keep the whole run plus its
            // item type, and links become buttons with text and URI. Run types not listed add
            // nothing.
            foreach (var run in runs)
            {
                switch (run.Type)
                {
                    case RichContentType.GameItem:
                        NotiGameItemData gameItemData = new NotiGameItemData(FAQWebViewData.FAQElementType.GameItem, run, run.ItemType);
                        _dataList.Add(gameItemData);
                        break;
                    case RichContentType.Image:
                        NotiImgData imgData = new NotiImgData(FAQWebViewData.FAQElementType.Image, run.ImageName);
                        _dataList.Add(imgData);
                        break;
                    case RichContentType.Link:
                        NotiButtonData buttonData = new NotiButtonData(FAQWebViewData.FAQElementType.Button, run.Text, run.LinkUri);
                        _dataList.Add(buttonData);
                        break;
                    case RichContentType.PlainText:
                        FAQTextData textData = new FAQTextData(FAQWebViewData.FAQElementType.Text, run.Text);
                        _dataList.Add(textData);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}

/*
 * A paged list of notification cells of one type (student, school or event), built on
 * PagingListBase. InitList records the type and copies the typed list into a list of objects for
 * the base. The base then calls UpdateCellData for each row, which creates a cell, fills it
 * through the matching controller, records it in m_List and routes its taps to onClick. SetPage
 * adds a placeholder cell when there is no data. UpdateThumbTexture refills the cells that already
 * exist.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Solnelix;
using Solnelix.Models;
using Models = Solnelix.Models;

// NotificationTableViewの変わり
public class NotiList : PagingListBase
{
	/// <summary>
	/// Cell kinds passed to CreateCell and base.InitList: EMPTY for the placeholder, DATA for
	/// filled rows.
	/// </summary>
	public enum CellType
	{
		EMPTY = 0,
		DATA = 1
	}

	private NotificationTableView.NotificationType m_Type;

	/// <summary>
	/// Receives the index of a tapped cell; when it is null, taps are ignored.
	/// </summary>
	public Action<int> onClick;

	// Use this for initialization
	private void Awake ()
	{
		Paging = true;

		UIPanel panel = GetComponent<UIPanel>();

		BoxCollider box = GetComponent<BoxCollider> ();
		// Disables a BoxCollider on this object when one exists.
		if (box != null)
			box.enabled = false;
	}

	private void Start ()
	{
	}


	void Update ()
	{
	}


	public void UpdateThumbTexture ()
	{
		if (m_List == null)
			return;

		// Cell i is refilled from data i. Null cells, null data and cells past the end of m_Data
		// are skipped, so the placeholder's null entry is never touched.
		for (var i = 0; i < m_List.Count; i++) {
			if (m_List [i] != null && i < m_Data.Count && m_Data [i] != null) {
				switch (m_Type) {
				case NotificationTableView.NotificationType.FromStudent:
					NotiStudentCellController studentCell = m_List [i].GetComponent<NotiStudentCellController> ();
					NotiStudentData studentData = m_Data [i] as NotiStudentData;
					studentCell.UpdateCellData (studentData);
					break;

				case NotificationTableView.NotificationType.FromSchool:
					NotiSchoolCellController schoolCell = m_List [i].GetComponent<NotiSchoolCellController> ();
					NotiSchoolData schoolData = m_Data [i] as NotiSchoolData;
					schoolCell.UpdateCellData (schoolData);
					break;

				case NotificationTableView.NotificationType.FromEvent:
					NotiEventCellController eventCell = m_List [i].GetComponent<NotiEventCellController>();
					EventBannerData eventData = m_Data [i] as EventBannerData;
					eventCell.UpdateCellData (eventData);
					break;
				}
			}
		}
	}

	protected override void UpdateCellData (int no, int index ,object data)
	{
		// The new cell is created under the row index as its name and is renamed below with a type
		// prefix.
		GameObject obj = CreateCell (no, index.ToString());

		switch (m_Type) {
		case NotificationTableView.NotificationType.FromStudent:
			NotiStudentCellController studentCell = obj.GetComponent<NotiStudentCellController>();
			NotiStudentData studentData = data as NotiStudentData;
			studentCell.UpdateCellData(studentData);
			// For example, index 3 becomes "student_3".
			studentCell.name = "student_" + index;
			m_List.Add (studentCell.gameObject);
			break;

		case NotificationTableView.NotificationType.FromSchool:
			var schoolCell = obj.GetComponent<NotiSchoolCellController>();
			NotiSchoolData schoolData = data as NotiSchoolData;
			schoolCell.UpdateCellData(schoolData);
			schoolCell.name = "school_" + index;
			m_List.Add (schoolCell.gameObject);
			break;

		case NotificationTableView.NotificationType.FromEvent:
			var eventCell = obj.GetComponent<NotiEventCellController>();
			eventCell.UpdateCellData (data as EventBannerData);
			eventCell.name = "evBanner_" + index;
			m_List.Add (eventCell.gameObject);
			break;

		default:
			break;
		}

		// Every cell's tap goes through OnClickItem to onClick with this row index.
		SetAction (index, obj, new UITableViewCell.OnTouchedNotification(OnClickItem));
	}

	public override void SetPage (int page)
	{
		if (m_List == null) {
			m_List = new List<GameObject> ();
		}
		// When nothing is shown and there is no data, one EMPTY cell is created. A null entry is
		// added so that m_List.Count is no longer 0, and a later SetPage does not create a second
		// placeholder.
		if (m_List.Count == 0) {
			// 表示がなかったら未投稿を表示
			if (m_Data == null || m_Data.Count == 0) {
				// 空のデータを生成
				int no = (int)CellType.EMPTY;
				GameObject empty = CreateCell (no, "empty");
				m_List.Add (null);
			}
		}
		set (page, (int)CellType.DATA);
	}


	public override void ClearPage ()
	{
		// Returns early when nothing has been created, so base.ClearPage runs only when entries
		// exist.
		if(m_List == null)
		return;

		if(m_List.Count == 0 ) 
		return;

		base.ClearPage ();
		m_List.Clear();
	}

	public void InitList(NotificationTableView.NotificationType type ,object list)
	{
		m_Type = type;


		// Student and school lists use 10. For events it is replaced by the banner count, e.g. 7
		// banners give 7.
		LineMax = 10;
		// EMPTY for student and school lists, DATA for events; this is the first argument to
		// base.InitList.
		int countOne = (int)CellType.EMPTY;

		List<object> cells = new List<object>();

		switch (type) {
		case NotificationTableView.NotificationType.FromStudent:
			// list must be a List of the type that matches the case; the as cast yields null for
			// any other type.
			List<NotiStudentData> student = list as List<NotiStudentData>;	
			foreach (NotiStudentData ad in student) {
				cells.Add (ad);
			}
			break;

		case NotificationTableView.NotificationType.FromSchool:
			List<NotiSchoolData> school = list as List<NotiSchoolData>;	
			foreach (NotiSchoolData ad in school) {
				cells.Add (ad);
			}
			break;

		case NotificationTableView.NotificationType.FromEvent:
			List<EventBannerData> event_banners = list as List<EventBannerData>;
			foreach (EventBannerData ad in event_banners) {
				cells.Add(ad);
			}
			LineMax = cells.Count;
			countOne = (int)CellType.DATA;
			break;

		default:
			break;
		}

		base.InitList (countOne, cells);
	}


	/// <summary>
	/// セルクリック時のメッセージです。
	/// </summary>
	/// <param name="index">Index.</param>
	private void OnClickItem(int index){
		if (onClick != null)
			onClick (index);
	}
}

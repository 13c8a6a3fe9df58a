/*
 * Shows either the circle's member list or its pending join requests, ten rows per page, and lets
 * rows be checked for removal and requests be approved. SetData(object) picks the mode and calls
 * ReloadMember, which fetches the full list from CircleModel, sizes the pager and draws page 0.
 * Page clicks and ReloadPage redraw one page from the cached list through SetData_Circle or
 * SetData_Request, without going back to the server. Delete and accept calls trim the cached list
 * on success, then ReloadPage redraws it. UsePageBackButton is turned off while a fetch or rebuild
 * is pending and turned back on when a page is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using UnityEngine;
using Beltelio.ServiceCore;
using Solnelix;
using Solnelix.Models;

public class CircleMemberController : NaviItemBase
{
	/// <summary>
	/// Rows per page. It is also the divisor for page counts and the number shown after the slash
	/// on the delete button label.
	/// </summary>
	const int PageListMax = 10;

	public enum eMemberMode
	{
		Circle,
		Request,
	}

	public GameObject	m_CircleMemberCellPrefab;
	public GameObject	m_CircleReqestCellPrefab;
	public UITable		m_UITable;
	public PageSet		m_PageSet;
	public GameObject	m_DeleteButton;
	public UIButton		m_EditButton;
	public GameObject	m_EmptyCell;
	public GameObject	m_EmptyRequestCell;
	/// <summary>
	/// Set from SetData's argument. It decides which list, cell prefab and server calls every other
	/// method uses.
	/// </summary>
	eMemberMode         m_MemberMode;

	UILabel            _DeleteButtonLabel;
	/// <summary>
	/// Found on first use among m_DeleteButton's children and then cached. The check uses Unity's
	/// object truth test, so a destroyed label is looked up again.
	/// </summary>
	public UILabel		DeleteButtonLabel
	{
		get
		{
			if(_DeleteButtonLabel)
				return _DeleteButtonLabel;
			else
				return _DeleteButtonLabel = m_DeleteButton.GetComponentInChildren<UILabel>();
		}
	}
	UIScrollView	_UIScrollView;
	/// <summary>
	/// Fetched on first use from the same object as m_UITable and then cached.
	/// </summary>
	public UIScrollView	m_UIScrollView
	{
		get
		{
			if(_UIScrollView)
				return _UIScrollView;
			else
				return _UIScrollView = m_UITable.GetComponent<UIScrollView>();
		}
	}

	/// <summary>
	/// Cells built for the page on screen only. ClearDatas destroys them and empties this list on
	/// every page rebuild.
	/// </summary>
	List<CircleMemberCellController>	m_CircleLists = new List<CircleMemberCellController>();
	/// <summary>
	/// Full fetched member list, sorted by grade. Pages are slices of it, and successful deletions
	/// remove entries from it locally.
	/// </summary>
	List<CircleModel.CircleMemberProfile>   m_CircleMembers = new List<CircleModel.CircleMemberProfile>();
	/// <summary>
	/// Profiles checked on the page on screen, rebuilt from the cells on every checkbox change.
	/// </summary>
	List<CircleModel.CircleMemberProfile>   m_DeleteCircleMembers = new List<CircleModel.CircleMemberProfile>();
	
	/// <summary>
	/// Request-mode counterparts of the three lists above, with the same roles.
	/// </summary>
	List<CircleRequestCellController>	m_RequestLists = new List<CircleRequestCellController>();
	List<CircleModel.CircleRequestMemberProfile>   m_RequestMembers = new List<CircleModel.CircleRequestMemberProfile>();
	List<CircleModel.CircleRequestMemberProfile>   m_DeleteRequestMembers = new List<CircleModel.CircleRequestMemberProfile>();

	public delegate void EnterEditModeHandler(bool isEditMode, Action afterAction, bool isPlayAnimate);
	/// <summary>
	/// Starts with an empty handler, so it can be raised without a null check. It carries the
	/// target edit state, a callback and whether to animate.
	/// </summary>
	public event EnterEditModeHandler EnterEditModeEvent = (a, b, c) => { };

	public delegate void CheckLimitHandler(bool isReachLimit);
	public event CheckLimitHandler CheckLimitEvent = (a) => { };
	
	/// <summary>
	/// Changed only by OnEditButtonClick. It decides whether the pager or the delete button is
	/// shown.
	/// </summary>
	bool IsEditMode = false;
	bool IsHost = false;
	void Start()
	{

	}

	/// <summary>
	/// Navigation entry point. The data must be an eMemberMode, or the cast throws. IsHost is fixed
	/// here by comparing the circle host's id with the current player's id.
	/// </summary>
	public override void SetData (object data)
	{
		m_MemberMode = (eMemberMode)data;
        
		if( m_MemberMode == eMemberMode.Circle )
		{
			CircleSceneController.Instance.ChangeTitle(SR.SceneCircleMember);
		}
		else if( m_MemberMode == eMemberMode.Request )
		{
			CircleSceneController.Instance.ChangeTitle(SR.SceneCircleRequest);
		}

		int hostId = CircleSceneController.Instance.CircleData.host_profile.PlayerInfo.Id;

		IsHost = hostId == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id;

		// Kept hidden until a page is drawn. SetData_Circle or SetData_Request then decides
		// whether it shows.
		m_EditButton.gameObject.SetActive(false);

		// Page clicks go to the int overload of SetData, which redraws from the cached list
		// without refetching.
		m_PageSet.OnClickPage += SetData;
		ReloadMember();
	}
	/// <summary>
	/// Refetches the whole list from the server and restarts at page 0. The pager and delete button
	/// stay hidden until the response arrives.
	/// </summary>
	void ReloadMember()
	{
		m_DeleteButton.SetActive(false);
		m_PageSet.gameObject.SetActive(false);

		CircleSceneController.Instance.UsePageBackButton = false;

		if( m_MemberMode == eMemberMode.Circle )
		{
			CircleModel.Instance.CircleFindOpenMembers(CircleSceneController.Instance.MyCircleId).ContinueWith((op) =>
				{
					if (op.Success)
					{
						if(op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK)
						{
							m_CircleMembers = op.Result.Member;
							// Sorts by grade, highest first. The comparer returns y minus x, so
							// Host (2) comes before SubHost (1), which comes before Member (0).
							m_CircleMembers.Sort ((x, y) => {
								return GetSortGradePower (y.Grade) - GetSortGradePower (x.Grade);
							});

							m_PageSet.gameObject.SetActive(true);
							// Page counts round up: 23 members give ceil(2.3) = 3 pages, and 0
							// members give 0.
							m_PageSet.PageMax = (Mathf.CeilToInt(m_CircleMembers.Count/(float)PageListMax));
							m_PageSet.InitPage(0, m_PageSet.PageMax);


							SetData();
						}
						else
						{
							CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, null);
						}
					}
				});
		}
		else if( m_MemberMode == eMemberMode.Request )
		{
			CircleModel.Instance.GetCircleRequestList(CircleSceneController.Instance.MyCircleId).ContinueWith((op) =>
				{
					if (op.Success)
					{
						// A not-found status is treated as an empty request list, not as an error.
						if( op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK
						   || op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_REQUEST_NG_STATUS_NOT_FOUND
						   )
						{

							// Cleared first, so a null Member leaves an empty list, which
							// SetData_Request draws as the empty placeholder.
							m_RequestMembers.Clear ();
							if(op.Result.Member != null)
							{
								m_RequestMembers = op.Result.Member;
							}

							m_PageSet.gameObject.SetActive(true);
							m_PageSet.PageMax = (Mathf.CeilToInt(m_RequestMembers.Count/(float)PageListMax));
							m_PageSet.InitPage(0, m_PageSet.PageMax);

							SetData();
						}
						else
						{
							CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, null);
						}
					}
				});
		}
	}

	/// <summary>
	/// Draws one page from the cached list in a coroutine, using the current mode.
	/// </summary>
	void SetData(int page = 0)
	{
		if( m_MemberMode == eMemberMode.Circle )
		{
			StartCoroutine(SetData_Circle(page));
		}
		else if( m_MemberMode == eMemberMode.Request )
		{
			StartCoroutine(SetData_Request(page));
		}
	}

	/// <summary>
	/// Destroys every cell of both modes after detaching its edit event and drops both selections.
	/// It then destroys any table children still left, such as the empty placeholders.
	/// </summary>
	void ClearDatas()
	{
		for (int c = m_RequestLists.Count-1; c >= 0 ; c--) 
		{
			m_RequestLists[c].RegisterEditEvent(this, false);
			m_RequestLists[c].gameObject.SetActive(false);
			GameObject.DestroyImmediate(m_RequestLists[c].gameObject);
		}
		m_DeleteRequestMembers.Clear();
		m_RequestLists.Clear();

		for (int c = m_CircleLists.Count-1; c >= 0 ; c--) 
		{
			m_CircleLists[c].RegisterEditEvent(this, false);
			m_CircleLists[c].gameObject.SetActive(false);
			GameObject.DestroyImmediate(m_CircleLists[c].gameObject);
		}
		m_DeleteCircleMembers.Clear();
		m_CircleLists.Clear();

		int childCount = m_UITable.transform.childCount;
		// Runs backwards because DestroyImmediate removes each child at once, which would shift
		// the indices still to visit.
		for (int i = childCount - 1; i >= 0 ; i--) 
		{
			GameObject.DestroyImmediate(m_UITable.transform.GetChild(i).gameObject);
		}
	}

	IEnumerator SetData_Circle(int page)
	{
		// Only the host sees the edit button, and only when the circle has more than one member,
		// since the player's own row never joins edit mode.
		if( m_CircleMembers.Count <= 1 )
		{
			if( IsHost && m_EditButton.gameObject.activeInHierarchy )
			{
				m_EditButton.gameObject.SetActive(false);
			}
		}
		else
		{
			if( IsHost && !m_EditButton.gameObject.activeInHierarchy )
			{
				m_EditButton.gameObject.SetActive(true);
			}
		}


		// An out-of-range page leaves the current cells in place and only restores the back
		// button. For example, page 3 with 25 members (3 × 10 = 30 ≥ 25) stops here.
		if(page * PageListMax >= m_CircleMembers.Count || page < 0)
		{
			CircleSceneController.Instance.UsePageBackButton = true;
			yield break;
		}

		ClearDatas();

		// First cached index of the page. Page 2 starts at 20 and covers indices 20 to 29, cut
		// short at the end of the list.
		int Start	= page * PageListMax;

		int hostId = CircleSceneController.Instance.CircleData.host_profile.PlayerInfo.Id;

		List<int> ViewIds = new List<int>();

		for (int i = 0; i < PageListMax; i++) 
		{
			int index = Start + i;	
			if(index >= m_CircleMembers.Count)
				break;
		
		    ViewIds.Add(index);
		}
		// Waits one frame after clearing before the new cells are created.
		yield return 0;

		foreach(int index in ViewIds)
		{
			GameObject				CellClone	= NGUITools.AddChild(m_UITable.gameObject, m_CircleMemberCellPrefab);
			CircleMemberCellController	cellData	= CellClone.GetComponent<CircleMemberCellController>();

			// 編集モードとボタン表示制御
			if(m_CircleMembers[index].Member.PlayerInfo.Id != ProfileModel.Instance.CurrentPlayer.BasicInfo.Id)
			{
				// Only other players' rows register for edit mode, so the current player can never
				// check their own row.
				cellData.RegisterEditEvent(this, true);
			}

			// 削除チェックが入った
			cellData.CheckBoxEvent += CellData_CheckBoxEvent;

			m_CircleLists.Add(cellData);
			cellData.Init(m_CircleMembers[index]);
		}

		m_UITable.Reposition();
		m_UIScrollView.ResetPosition();

		// Puts the new cells into non-edit state without animation. IsEditMode itself is left
		// unchanged.
		EnterEditModeEvent(false, () => { }, false);
		m_PageSet.gameObject.SetActive(!IsEditMode);
		m_DeleteButton.SetActive(IsEditMode);

		CircleSceneController.Instance.UsePageBackButton = true;
	}

	IEnumerator SetData_Request(int page)
	{

		// With no requests, shows the two placeholder cells, a zero-page pager and a visible but
		// disabled edit button, then stops.
		if( m_RequestMembers.Count <= 0 )
		{
			ClearDatas();
			NGUITools.AddChild(m_UITable.gameObject, m_EmptyCell);
			NGUITools.AddChild(m_UITable.gameObject, m_EmptyRequestCell);

			m_PageSet.InitPage(0,0);

			if( !m_EditButton.gameObject.activeInHierarchy )
			{
				m_EditButton.gameObject.SetActive(true);
			}

			m_EditButton.isEnabled = false;
			
			m_UITable.Reposition();
			m_UIScrollView.ResetPosition();

			CircleSceneController.Instance.UsePageBackButton = true;

			yield break;
		}

		if( !m_EditButton.gameObject.activeInHierarchy )
		{
			m_EditButton.gameObject.SetActive(true);
		}

		m_EditButton.isEnabled = true;


		// Same out-of-range guard as the member view.
		if(page * PageListMax >= m_RequestMembers.Count || page < 0)
		{
			CircleSceneController.Instance.UsePageBackButton = true;
			yield break;
		}

		ClearDatas();
		
		int Start	= page * PageListMax;
		
		int hostId = CircleSceneController.Instance.CircleData.host_profile.PlayerInfo.Id;
		
		List<int> ViewIds = new List<int>();
		
		for (int i = 0; i < PageListMax; i++) 
		{
			int index = Start + i;	
			if(index >= m_RequestMembers.Count)
				break;
			
			ViewIds.Add(index);
		}
		yield return 0;

		foreach(int index in ViewIds)
		{
			GameObject				CellClone	= NGUITools.AddChild(m_UITable.gameObject, m_CircleReqestCellPrefab);
			CircleRequestCellController	cellData	= CellClone.GetComponent<CircleRequestCellController>();
			
			// Unlike the member view, every request row registers for edit mode.
			cellData.RegisterEditEvent(this, true);

			// 削除チェックが入った
			cellData.CheckBoxEvent += CellData_CheckBoxEvent;
			// Approving a single request is routed to CellData_ConfirmEvent.
			cellData.ConfirmEvent += CellData_ConfirmEvent;
			
			m_RequestLists.Add(cellData);
			cellData.Init(m_RequestMembers[index]);
		}
		
		m_UITable.Reposition();
		m_UIScrollView.ResetPosition();

		EnterEditModeEvent(false, () => { }, false);
		m_PageSet.gameObject.SetActive(!IsEditMode);
		m_DeleteButton.SetActive(IsEditMode);
	
		CircleSceneController.Instance.UsePageBackButton = true;
	}
	/// <summary>
	/// Ignores its arguments and rebuilds the selection from every current cell's IsDeleteCheck, so
	/// the selection covers only the page on screen. The label then shows the count over the page
	/// size: three checked rows give 削除(3/10).
	/// </summary>
	void CellData_CheckBoxEvent (int rowIndex, bool isChecked)
	{
		int deleteCount = 0;
		
		if( m_MemberMode == eMemberMode.Circle )
		{
			m_DeleteCircleMembers = new List<CircleModel.CircleMemberProfile>(
				m_CircleLists.Where (x => x.IsDeleteCheck).Select (x => x.Profile).ToArray ());
			deleteCount = m_DeleteCircleMembers.Count;
		}
		else if( m_MemberMode == eMemberMode.Request )
		{
			m_DeleteRequestMembers = new List<CircleModel.CircleRequestMemberProfile>(
				m_RequestLists.Where (x => x.IsDeleteCheck).Select (x => x.Profile).ToArray ());
			deleteCount = m_DeleteRequestMembers.Count;
		}

		DeleteButtonLabel.text = string.Format ("削除({0}/{1})", deleteCount, PageListMax);
	}

	/// <summary>
	/// Toggles edit mode with animation, swaps the pager for the delete button, and resets the
	/// label count to 0.
	/// </summary>
	public void OnEditButtonClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		IsEditMode = !IsEditMode;

		EnterEditModeEvent(IsEditMode, () => { }, true);

		m_PageSet.gameObject.SetActive(!IsEditMode);
		m_DeleteButton.SetActive(IsEditMode);
	
		DeleteButtonLabel.text = string.Format ("削除({0}/{1})", 0, PageListMax);
	}

	public void DeleteMemberClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");

		if( m_MemberMode == eMemberMode.Circle )
		{
			DeleteMember ();
		}
		else if( m_MemberMode == eMemberMode.Request )
		{
			DeleteRequest();
		}
	}

	/// <summary>
	/// Looks up the request by id in the cached list; an unknown id does nothing. After
	/// confirmation the request is accepted on the server, and on success it is dropped from the
	/// local list and the page is redrawn.
	/// </summary>
	void CellData_ConfirmEvent (int request_id)
	{
		CircleModel.CircleRequestMemberProfile requestUserData = m_RequestMembers.Find(x => x.RequestId == request_id);

		if( requestUserData != null )
		{
			PopUp.CreateCommonPopup(SR.CircleApplicantApprovalTitle, SR.CircleApplicantApprovalMsg(requestUserData.Member.PlayerInfo.Name),
			                        () => {
				// The back button stays off while the server call is pending.
				CircleSceneController.Instance.UsePageBackButton = false;

				CircleModel.Instance.CircleAcceptRequest(CircleSceneController.Instance.CircleData.id, request_id)
					.ContinueWith((op) =>
					              {
						if (op.Success)
						{
							if(op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK)
							{
								m_RequestMembers.Remove(requestUserData);
								ReloadPage();
							}
							else if( op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_JOIN_TYPE_MISMATCH)
							{
								// A join-type mismatch gets its own prompt instead of the generic
								// error popup.
								PopUp.CreateCommonPrompt(SR.CircleErrorTitle, SR.CircleErrorApplicantProhibition, () => { }, null, false);
							}
							else
							{
								CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, null);
							}
						}
					})
					;
			}, null);
		}
	}

	/// <summary>
	/// Does nothing when no row is checked. Otherwise it asks for confirmation and sends all
	/// selected players' ids in one call.
	/// </summary>
	void DeleteMember()
	{
		if (m_DeleteCircleMembers.Count <=0)
			return;

		PopUp.CreateCommonPopup(SR.CircleMemberDeleteTitle, SR.CircleMemberDeleteMsg (m_DeleteCircleMembers.Count),
		                        () => {
			CircleSceneController.Instance.UsePageBackButton = false;
			
			CircleModel.Instance.CirecleMemberRemove(CircleSceneController.Instance.MyCircleId,
				     m_DeleteCircleMembers.Select (x => x.Member.PlayerInfo.Id).ToList ())
				.ContinueWith((op) =>
				              {
					if (op.Success)
					{
						if(op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK)
						{
							// On success, the removal is applied to the cached list as well, so
							// ReloadPage can redraw without refetching.
							for( int i =0 ; i < m_DeleteCircleMembers.Count; i++ )
							{
								m_CircleMembers.Remove(m_DeleteCircleMembers[i]);
							}
							
							m_DeleteCircleMembers.Clear();
							
							ReloadPage();
						}
						else
						{
							// On failure, the popup's close callback refetches the whole list and
							// discards the local state.
							CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, () => { ReloadMember(); });
						}
					}
				});
		}, null);
	}
	
	/// <summary>
	/// Same flow as DeleteMember, but it sends request ids instead of player ids.
	/// </summary>
	void DeleteRequest()
	{
		if (m_DeleteRequestMembers.Count <=0)
			return;

		PopUp.CreateCommonPopup(SR.CircleApplicantDeleteTitle, SR.CircleApplicantDeleteMsg (m_DeleteRequestMembers.Count),
										() => {
													CircleSceneController.Instance.UsePageBackButton = false;

													CircleModel.Instance.CirecleRecuestRemove(m_DeleteRequestMembers.Select (x => x.RequestId).ToList ())
													.ContinueWith((op) =>
															 {
														if (op.Success)
														{
															if(op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK)
															{
																for( int i=0 ; i < m_DeleteRequestMembers.Count; i++)
																{
																	m_RequestMembers.Remove(m_DeleteRequestMembers[i]);
																}
																
																m_DeleteRequestMembers.Clear();
																
																ReloadPage();
															}
															else
															{
																CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, () => { ReloadMember(); });
															}
														}
												});
										}, null);

	}

	
	/// <summary>
	/// Redraws after a local change. It leaves edit mode first, recomputes the page count, and
	/// steps back one page if the current one no longer exists. Example: 11 members on page 1, one
	/// deleted, leaves 10 members and PageMax 1, so page 1 becomes page 0.
	/// </summary>
	void ReloadPage()
	{
		if( IsEditMode )
		{
			OnEditButtonClick();
		}

		int currentPage = m_PageSet.Page;

		if( m_MemberMode == eMemberMode.Request )
		{
			m_PageSet.PageMax = Mathf.CeilToInt(m_RequestMembers.Count/(float)PageListMax);
		}
		else if( m_MemberMode == eMemberMode.Circle )
		{
			m_PageSet.PageMax = Mathf.CeilToInt(m_CircleMembers.Count/(float)PageListMax);
		}

		if(currentPage >= m_PageSet.PageMax)
		{
			currentPage = currentPage-1;
		}

		// Covers the list becoming empty: PageMax 0 turns page 0 into -1, which is clamped back to
		// 0.
		if(currentPage < 0)
		{
			currentPage = 0;
		}

		m_PageSet.InitPage(currentPage, m_PageSet.PageMax);
		SetData(currentPage);

	}

	/// <summary>
	/// Sort weight for a grade. Any grade other than SubHost or Host weighs 0, the same as Member.
	/// </summary>
	int GetSortGradePower( eMemberType grade )
	{
		if( grade == eMemberType.Member )
		{
			return 0;
		}
		else if( grade == eMemberType.SubHost )
		{
			return 1;
		}
		else if( grade == eMemberType.Host )
		{
			return 2;
		}

		return 0;
	}
}

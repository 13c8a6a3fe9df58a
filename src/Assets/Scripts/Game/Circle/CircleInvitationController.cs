/*
 * Lists circle invitations in pages of ten. CreateData hides the pager, disables back navigation,
 * loads the NG user list once, and fetches invitations. It drops invitations sent by NG users and
 * rebuilds the pager. The private SetData(int) then draws one page of CircleCellInfo cells, or the
 * empty-state cells when nothing remains. A cell's NG button reports back through NgButtonAction,
 * which either refetches everything or removes that invitation locally and redraws a valid page.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;
using System.Linq;
using Beltelio;

public class CircleInvitationController : NaviItemBase {
    const int PageListMax = 10;

    [SerializeField]
    private GameObject m_CircleCell;

    [SerializeField]
    private UITable m_TableList;

    [SerializeField]
    private GameObject m_EmptyCell;

    [SerializeField]
    private GameObject m_EmptyInvitationCell;

    public PageSet m_PageSet;

    /// <summary>
    /// Filtered list that paging indexes into. Each fetch replaces it, and NgButtonAction shrinks
    /// it.
    /// </summary>
    private List<CircleModel.InvitationCircleData> m_CircleList = new List<CircleModel.InvitationCircleData>();

    /// <summary>
    /// Cached NG user IDs. It is null until the first successful fetch; after that GetNgUserList
    /// reuses it without refetching.
    /// </summary>
    private List<int> _ngUserList;

    /// <summary>
    /// Hooks the int overload of SetData to page clicks before the first load.
    /// </summary>
    void Start() {
        CircleSceneController.Instance.ChangeTitle(Solnelix.SR.SceneCirclePersuade);
        m_PageSet.OnClickPage += SetData;
        CreateData();
    }

    /// <summary>
    /// Navigation data is ignored, because the screen loads itself from Start.
    /// </summary>
    public override void SetData(object data) {
    
    }

    /// <summary>
    /// Every exit turns back navigation on again. An empty list clears the table and adds both
    /// empty cells. An out-of-range page returns and leaves the current cells. Otherwise page p
    /// shows indices p*10 to p*10+9, so with 23 invitations page 2 shows indices 20 to 22.
    /// </summary>
    private void SetData(int page = 0) {
        if (m_CircleList == null || m_CircleList.Count <= 0) {
            ClearList();
            NGUITools.AddChild(m_TableList.gameObject, m_EmptyCell);
            NGUITools.AddChild(m_TableList.gameObject, m_EmptyInvitationCell);
            m_TableList.Reposition();
            m_TableList.GetComponent<UIScrollView>().ResetPosition();
            CircleSceneController.Instance.UsePageBackButton = true;
            return;
        }


        if (page * PageListMax >= m_CircleList.Count || page < 0) {
            CircleSceneController.Instance.UsePageBackButton = true;
            return;
        }

        ClearList();
        int start = page * PageListMax;
        for (int i = 0; i < PageListMax; i++) {
            int index = start + i;
            if (index >= m_CircleList.Count) {
                break;
            }

            var cell = NGUITools.AddChild(m_TableList.gameObject, m_CircleCell);
            CircleCellInfo cellinfo = cell.GetComponent<CircleCellInfo>();
            cellinfo.Setup(m_CircleList[index].InvitationCircleData2CircleCellData());
            // Each new cell reports its NG button result to NgButtonAction.
            cellinfo.NgButtonAction += NgButtonAction;
        }
        m_TableList.Reposition();
        m_TableList.GetComponent<UIScrollView>().ResetPosition();
        CircleSceneController.Instance.UsePageBackButton = true;
    }

    /// <summary>
    /// An id of -1 requests a full reload. Any other id is removed from the list, PageMax is
    /// recomputed as ceil(count/10), and the page steps back if it no longer exists. For example,
    /// with 11 invitations on page 1, removing one leaves 10, PageMax becomes 1, and page 1 becomes
    /// 0. Removing the last invitation gives page -1, which is clamped to 0 and draws the empty
    /// cells.
    /// </summary>
    void NgButtonAction(int InvitationId) {
        if (InvitationId == -1) {
            //再検索
            ReSearchButton();
            return;
        }

        //招待拒否成功
        int page = m_PageSet.Page;
        m_CircleList.RemoveAll(x => x.InvitationID == InvitationId);
        m_PageSet.PageMax = Mathf.CeilToInt((float)m_CircleList.Count / PageListMax);
        if (page >= m_PageSet.PageMax) {
            page--;
        }
        if (page < 0) {
            page = 0;
        }
        m_PageSet.InitPage(page, m_PageSet.PageMax);
        SetData(page);

    }

    public void ReSearchButton() {
        CreateData();
    }

    void CreateData() {
        m_PageSet.gameObject.SetActive(false);
        CircleSceneController.Instance.UsePageBackButton = false;
        GetNgUserList(() => {
            CircleModel.Instance.CircleInviteList().ContinueWith(op => {
                if (!op.Success) {
                    CircleSceneController.Instance.UsePageBackButton = true;
                    return;
                }

                // NOT_FOUND is handled like OK but with an empty list, so the empty cells appear
                // instead of an error popup.
                if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK
                    || op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_INVITATION_NG_STATUS_NOT_FOUND) {
                    if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_INVITATION_NG_STATUS_NOT_FOUND) {
                        m_CircleList = new List<CircleModel.InvitationCircleData>();
                    } else {
                        m_CircleList = op.Result.InvitationList.Where(x => {
                            // Drops any invitation whose sender's player ID is in the NG list.
                            return !_ngUserList.Exists(y => y == x.SendUser.PlayerInfo.Id);
                        }).ToList();
                    }

                    m_PageSet.gameObject.SetActive(true);
                    m_PageSet.PageMax = Mathf.CeilToInt((float)m_CircleList.Count / PageListMax);
                    m_PageSet.InitPage(0, m_PageSet.PageMax);
                    SetData();
                } else {
                    CircleSceneController.Instance.UsePageBackButton = true;
                    CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, null);
                }
            });
        });
    }

    /// <summary>
    /// Walks the children from the last index down, deactivating each one before destroying it
    /// immediately.
    /// </summary>
    void ClearList() {
        var count = m_TableList.transform.childCount;
        for (int i = count - 1; i >= 0; i--) {
            var child = m_TableList.transform.GetChild(i).gameObject;
            child.SetActive(false);
            DestroyImmediate(child);
        }
    }

    /// <summary>
    /// Calls back at once when the list is cached; otherwise it fetches first. On failure the
    /// callback never runs, so back navigation is turned on here and the pager stays hidden.
    /// </summary>
    void GetNgUserList(System.Action callback) {
        if (_ngUserList != null) {
            if(callback != null) {
                callback();
            }
            return;
        }

        NGListModel.Instance.GetNGUserIDList().OnCompleted(result => {
            if (!result.Success) {
                CircleSceneController.Instance.UsePageBackButton = true;
                return;
            }
            _ngUserList = result.Result.NgIDs;
            if(callback != null) {
                callback();
            }
        });
    }
 
}

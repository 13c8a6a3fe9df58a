/*
 * Lets the player pick an appeal mark from a grid and saves it as the profile's mark. The popup
 * grows open with a tween and only then activates MarksTableView. That view's Start loads every
 * mark with a non-negative ID, flags the current one and lays the marks out four per row, and each
 * row's MarksCellController feeds its MarkController children. A click on an owned, unselected
 * mark reaches MarksTableView.OnMarkClick, which moves the single IsSelected flag, refreshes the
 * rows and shows the mark through the popup's static Instance and its MarkInfoController. OnNoTap
 * then sends the ID held by MarkInfoController to the profile model and the profile edit scene,
 * and closes.
 */
using UnityEngine;
using System;
using System.Linq;
using Holoville.HOTween;
using Beltelio.UI;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;
using Newtonsoft.Json;

/// <summary>
/// 外観アイテム選択ポップアップController
/// </summary>
namespace ZendeTra
{
    public class AppearanceMarkPopup : PopupBase
    {
        protected Action m_YesCallback;
        protected bool m_IsYesCallback = false;

        [SerializeField]
        protected GameObject m_Base;

        [SerializeField]
        protected Camera m_Camera;

        [SerializeField]
        MarksTableView _marksTableViewController;

        /// <summary>
        /// Read by MarksTableView through Instance to show a clicked mark, and by OnNoTap to get
        /// the ID to save.
        /// </summary>
        public MarkInfoController MarkInfoController;

        /// <summary>
        /// The list handed to OnSet, used to show the current mark and to look up the chosen mark
        /// on close. MarksTableView builds its own list from GetAvailableMarks instead.
        /// </summary>
        List<MarkData> _markList;

        /// <summary>
        /// Set in Initialize, so MarksTableView.OnMarkClick always reaches the most recently
        /// initialized popup.
        /// </summary>
        public static AppearanceMarkPopup Instance { get; private set; }

        public override void Config(int baseCameraDepth, Vector3 position)
        {
            m_Camera.depth += baseCameraDepth;
            transform.localPosition = position;
        }

        public override void OnSet(object data)
        {
            // Saves the back key state and turns the key off while the popup is open. The shrink
            // tween in OnNoTap restores it.
            m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;           
            GlobalUIController.Instance.EnableBackKey = false;

            // Expects data to be a List<MarkData>, because the FindIndex below needs a non-null
            // list.
            _markList = data as List<MarkData>;

            var nowID = ProfileModel.Instance.CurrentPlayer.BasicInfo.AppeaMarkID;
            // If the profile's current mark is not in the list, the info panel is left in its
            // prefab state.
            var currData = _markList.FindIndex(obj => obj.MarkID == nowID);
            if (currData >= 0)
            {                
                MarkInfoController.UpdateInfo(_markList[currData]);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            Instance = this;
        }

        void Start()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_window_pop",1);
            m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
            HOTween.To(m_Base.transform, 0.3f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseOutBack)
                .OnComplete(() =>
                    {
                        // The table view becomes active only after the open tween finishes, so its
                        // Start, which loads and lays out the marks, runs once the panel is full
                        // size.
                        _marksTableViewController.gameObject.SetActive(true);
                    }));
        }

        public void OnNoTap()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel",1);
            // This is the last mark shown in the info panel: the current mark from OnSet, or the
            // last clicked mark. It is 0 if neither ever filled the panel.
            var id = MarkInfoController.GetMarkID();
            // The returned value is not used, so the scene update and the close tween go ahead at
            // once.
            ProfileModel.Instance.ChangeAppealMarkAsync(id);
            // Find returns null when the ID is not in _markList, and that null is passed on to the
            // scene as is.
            var data = _markList.Find(obj => obj.MarkID == id);
            ProfileEditSceneController.Instance.UpdateMark(data);

            HOTween.To(m_Base.transform, 0.3f, new TweenParms()
                .Prop("localScale", Vector3.zero)
                .Ease(EaseType.EaseInBack)
                .OnComplete(() => 
                    { 
                        Close(CloseType.Cancel);
                        // Restores the back key only after the popup has closed.
                        GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
                    }));
        }
    }
}

/// <summary>
/// Draws one mark slot in a grid row: the mark icon plus an overlay for the selected mark. It
/// raises OnClickMarkEvent when a clickable mark is tapped.
/// </summary>
public class MarkController : MonoBehaviour
{
    [SerializeField]
    UISprite _markIcon;

    [SerializeField]
    UISprite _selectedMark;

    MarkData _mData;

    public event OnClickMarkHandle OnClickMarkEvent;

    /// <summary>
    /// Redraws from _mData. Empty slots and unowned marks (is_have 0) hide both sprites. Owned
    /// marks show the icon from the AppealMark_L atlas named "appeal_" plus the ID, so mark 7
    /// becomes "appeal_7", and the overlay follows IsSelected.
    /// </summary>
    public void UpdateMark()
    {
        if (_mData == null)
        {
            _markIcon.gameObject.SetActive(false);
            _selectedMark.gameObject.SetActive(false);
        }
        else if (_mData.is_have == 0)
        {
            _markIcon.gameObject.SetActive(false);
            _selectedMark.gameObject.SetActive(false);
        }
        else
        {
            _markIcon.gameObject.SetActive(true);
            _markIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
            _markIcon.spriteName = "appeal_" + _mData.MarkID.ToString();
            _selectedMark.gameObject.SetActive(_mData.IsSelected);
        }
    }

    /// <summary>
    /// Stores the mark, or null for an empty slot, then redraws through the method above.
    /// </summary>
    public void UpdateMark(MarkData mData)
    {
        _mData = mData;
        UpdateMark();
    }

    /// <summary>
    /// Ignores empty, already selected and unowned slots. Only a switch to another owned mark
    /// raises the event.
    /// </summary>
    void OnClick()
    {
        if (_mData == null) return;
        if (_mData.IsSelected) return;
        if (_mData.is_have == 0) return;
        Debug.Log("I was touched!!");
        if (OnClickMarkEvent != null)
        {
            OnClickMarkEvent(_mData);
        }
    }

    void OnDestroy()
    {
        //Unload Atlas
        _markIcon.atlas = null;
    }

    public delegate void OnClickMarkHandle(MarkData mData);
}

/// <summary>
/// Mark master record. Only Id, name and caption take part in JSON. IsSelected, is_have, is_new and
/// story_id are runtime state set by FixUserData and the selection UI.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class MarkData : Beltelio.Data.IUnique<int>
{
    public MarkData(int markID, string markName, string markInfo)
    {
        this.Id = markID;
        this.MarkName = markName;
        this.MarkInfo = markInfo;
    }

    [JsonProperty("id")]
    public int Id
    {
        get;
        private set;
    }
    /// <summary>
    /// Alias of Id, used by the UI code and the queries below.
    /// </summary>
    public int MarkID
    {
        get { return Id; }
    }

    [JsonProperty("name")]
    public string MarkName
    {
        get;
        private set;
    }

    [JsonProperty("caption")]
    public string MarkInfo
    {
        get;
        private set;
    }

    public bool IsSelected
    {
        get;
        set;
    }

    /// <summary>
    /// 1 when the user owns the mark and 0 otherwise, as set by FixUserData. A value of 0 hides the
    /// slot and blocks clicks on it.
    /// </summary>
    public int is_have { get; set; }

    public int is_new { get; set; }
    public int story_id { get; set; }

    /// <summary>
    /// Queries GameDb for marks with an ID of 0 or more, in ascending ID order. MarksTableView lays
    /// the grid out in this order.
    /// </summary>
    public static List<MarkData> GetAvailableMarks()
    {
        var availableMarks = Beltelio.Data.GameDb.From<MarkData>()
            .Where(m => m.MarkID >= 0)
            .OrderBy(m => m.MarkID);
        return availableMarks.ToList();
    }

    /// <summary>
    /// Merges the user's owned list into the records returned by GetAvailableMarks. With no
    /// matching entry, is_have, is_new and story_id are reset to 0. With a match, is_have becomes
    /// 1, story_id is copied, and is_new is copied only if it is currently 0, so a set flag is
    /// kept. For example, an entry {3, is_new 1, story 5} sets mark 3 to 1/1/5 and zeroes every
    /// other mark. A null list changes nothing.
    /// </summary>
    public static void FixUserData(List<UserAppealMark> mark_list)
    {
        if (mark_list == null)
        {
            return;
        }
        List<MarkData> mst_mark = MarkData.GetAvailableMarks();
        for(int i=0; i<mst_mark.Count; i++)
        {
            UserAppealMark a = mark_list.Find(m => m.appeal_mark_id == mst_mark[i].Id);
            if (a==null)
            {
                mst_mark[i].is_have = 0;
                mst_mark[i].is_new = 0;
                mst_mark[i].story_id = 0;
            }else
            {
                mst_mark[i].is_have = 1;
                if (mst_mark[i].is_new==0)
                {
                    mst_mark[i].is_new = a.is_new;
                }
                mst_mark[i].story_id = a.story_id;
            }
        }
    }

    /// <summary>
    /// Clears the is_new flag on the record whose ID matches mark_id.
    /// </summary>
    public static void SetUsed(int mark_id)
    {
        var results = Beltelio.Data.GameDb.From<MarkData>()
            .Where(m => m.MarkID == mark_id);
        if (results==null){
            return ;
        }
        MarkData dt = results.Single();
        if (dt==null)
        {
            return ;
        }
        dt.is_new = 0;
    }
    
}
/// <summary>
/// One owned-mark entry from user data, matched to MarkData.Id by FixUserData.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class UserAppealMark
{
    [JsonProperty("appeal_mark_id")]
    public int appeal_mark_id;

    [JsonProperty("is_new")]
    public int is_new;

    [JsonProperty("story_id")]
    public int story_id;
}

/// <summary>
/// Detail panel for one mark: icon, name and caption. It also holds the ID that AppearanceMarkPopup
/// saves on close.
/// </summary>
public class MarkInfoController : MonoBehaviour
{
    [SerializeField]
    UISprite _markIcon;

    [SerializeField]
    UILabel _markNameLabel;

    [SerializeField]
    UILabel _markInfoLabel;

    int _markID;

    /// <summary>
    /// Null clears both labels and sets the ID to 0. The icon is still set, to "appeal_0".
    /// </summary>
    public void UpdateInfo(MarkData mData)
    {
        if (mData == null)
        {
            _markID = 0;
            _markNameLabel.text = string.Empty;
            _markInfoLabel.text = string.Empty;
        }
        else
        {
            _markID = mData.MarkID;
            _markNameLabel.text = mData.MarkName;
            _markInfoLabel.text = mData.MarkInfo;
        }

        _markIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
        _markIcon.spriteName = "appeal_" + _markID.ToString();
    }

    /// <summary>
    /// Returns the ID of the last mark shown, or 0 if the panel was never filled or was cleared.
    /// </summary>
    public int GetMarkID()
    {
        return _markID;
    }

    void OnDestroy()
    {
        //Unload Atlas
        _markIcon.atlas = null;
    }
}

/// <summary>
/// One table row: fills the MarkController children of its grid from a slice of marks.
/// </summary>
public class MarksCellController : MonoBehaviour
{
    [SerializeField]
    UIGrid _marksGrid;

    /// <summary>
    /// Redraws the children with the data they already hold, for example after IsSelected changes.
    /// </summary>
    public void UpdateCell()
    {
        foreach (var t in _marksGrid.GetChildList())
        {
            t.GetComponent<MarkController>().UpdateMark();
        }
    }

    /// <summary>
    /// Assigns marks to grid children by position. Children past the end of the list get null and
    /// hide, so with 2 marks and 4 children, children 2 and 3 are empty.
    /// </summary>
    public void UpdateCell(List<MarkData> markDataList)
    {

        for (int i = 0, imax = _marksGrid.GetChildList().Count; i < imax; i++)
        {
            Transform t = _marksGrid.GetChildList()[i];

            MarkData mData = null;
            if (i < markDataList.Count)
            {
                mData = markDataList[i];
            }
            t.GetComponent<MarkController>().UpdateMark(mData);
        }
    }

    /// <summary>
    /// Subscribes the handler on every child. MarksTableView calls this once per new cell, so each
    /// child has one subscription.
    /// </summary>
    public void RegisterEvent(MarkController.OnClickMarkHandle OnClickEvent)
    {
        foreach (var t in _marksGrid.GetChildList())
        {
            var mark = t.GetComponent<MarkController>();
            mark.OnClickMarkEvent += OnClickEvent;
        }
    }
}

/// <summary>
/// Table view data source that lays the marks out four per row and keeps exactly one mark marked as
/// selected.
/// </summary>
public class MarksTableView : MonoBehaviour, IUITableViewDataSource
{
    [SerializeField]
    UITableView _tableView;

    [SerializeField]
    GameObject _prefabTableViewCell;


    List<MarkData> _markDataList;

    public delegate void SelectionChangedHandler(MarkData mData);

    public event SelectionChangedHandler SelectionChangedEvent;

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        // Only a newly attached cell gets the click handler. A dequeued cell already has it, and
        // subscribing again would fire OnMarkClick twice.
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier("MarksCellIndentifier");
        if (cell == null)
        {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "MarksCellIndentifier");
            cell.GetComponent<MarksCellController>().RegisterEvent(OnMarkClick);
        }

        // Takes up to four marks starting at rowIndex * 4. With 10 marks, row 2 gives count 2 and
        // GetRange(8, 2), while row 0 gives count 10, which is clamped to 4.
        int count = _markDataList.Count - rowIndex * 4;
        var DisplayData = _markDataList.GetRange(rowIndex * 4, count < 4 ? count : 4);

        cell.GetComponent<MarksCellController>().UpdateCell(DisplayData);

        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        // Row count is the number of marks divided by four, rounded up: 10 marks give 3 rows, and
        // 0 marks give 0 rows.
        return Mathf.CeilToInt(_markDataList.Count / 4f);
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        return 131f;
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
    {
        //Killed cell
    }

    /// <summary>
    /// Refreshes an existing cell with the same four-per-row slice used when the cell was created.
    /// </summary>
    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
    {
        if (cell == null) { return; }

        int count = _markDataList.Count - rowIndex * 4;
        var DisplayData = _markDataList.GetRange(rowIndex * 4, count < 4 ? count : 4);

        if (DisplayData == null) { return; }

        cell.GetComponent<MarksCellController>().UpdateCell(DisplayData);

    }

    void Start()
    {
        // Flags the profile's current mark so the grid opens with its overlay shown. The current
        // ID comes from SystemManager, not ProfileModel.
        _markDataList = MarkData.GetAvailableMarks();
        var nowID = SystemManager.Instance.CurrentProfileBasicInfo.AppeaMarkID;
        var currData = _markDataList.FindIndex(obj => obj.MarkID == nowID);
        if (currData >= 0)
        {
            _markDataList[currData].IsSelected = true;
        }
        // The data source must be set before ReloadData asks it for rows.
        _tableView.DataSource = this;
        _tableView.ReloadData();
    }

    /// <summary>
    /// Clears every flag before setting the clicked one, so at most one mark is selected. It then
    /// refreshes the rows and shows the mark in the popup's info panel.
    /// </summary>
    void OnMarkClick(MarkData mData)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select",1);
        if (!mData.IsSelected)
        {
            foreach (var m in _markDataList)
            {
                m.IsSelected = false;
            }
            mData.IsSelected = true;
            _tableView.UpdateData();
            global::ZendeTra.AppearanceMarkPopup.Instance.MarkInfoController.UpdateInfo(mData);
        }
    }
}

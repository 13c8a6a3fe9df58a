/*
 * Turns a horizontally scrolling NGUI panel into a rotating ring of mission items. Each frame
 * Update reads the panel's offset, works out the current page and rotates this object to match it.
 * Pages start at _minPageIndex (-1) and map to child index page - _minPageIndex, so page -1 is
 * child 0. Arrow paging, JumpToPage and the starting index all go through NextOrPrevPage. It locks
 * further paging and disables item colliders until the spring settles and OnStoppedMoving unlocks
 * them. Matching notices are polled each frame once InitListMinigame has run, and polling stops
 * after Dispose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solnelix.Models;

public class CircleMissionController : MonoBehaviour 
{
	[SerializeField]
	private GameObject _centerMissionObject;
	[SerializeField]
	private UIPanel _sliderPanel;
	[SerializeField]
	private GameObject _dialogGameObject;

	[SerializeField]
	private UIButton _leftArrow;
	[SerializeField]
	private UIButton _rightArrow;

    /// <summary>
    /// Set while a spring move is running; NextOrPrevPage ignores calls until OnStoppedMoving
    /// clears it.
    /// </summary>
    private bool _isLockPrevNextButton = false;
    /// <summary>
    /// True from the first dragging frame in Update until the scroll view stops moving.
    /// </summary>
    public bool _isDrag = false;
    /// <summary>
    /// Page under the center, recomputed from the panel position on every Update.
    /// </summary>
    private int _currPageIndex = 0;
    private int _minPageIndex = 0;
    /// <summary>
    /// Highest page the right arrow may reach; Init sets it to childCount - 2 so it lands on the
    /// last child.
    /// </summary>
    private int _maxPageIndex = 0;
    /// <summary>
    /// Page seen on the previous Update; used to detect page changes and to dim the page being
    /// left.
    /// </summary>
    private int _lastPageIndex = 0;
    /// <summary>
    /// Resting Y of the dialog, captured in Init; DialogJumpByPage adds its lift to it.
    /// </summary>
    private float _dialogBasePositionY = 0;
    private float _lastPositionX = 0;

    private Action<int> _onClickMinigame;
    private Action<int> _onMinigameMoveToCenter;

    private List<ClassData> _lstClassData;
    
    [HideInInspector]
    public int ClassDataNum;

    public void InitListMinigame(int initClassIndex, List<ClassData> lstClass, Action<int> onClickMinigame, Action<int> onMinigameMoveToCenter)
    {
        _lstClassData = lstClass;
        _onClickMinigame = onClickMinigame;
        _onMinigameMoveToCenter = onMinigameMoveToCenter;
        ClassDataNum = lstClass.Count;

        // The move is relative to the current page, so it assumes the panel is on page 0; index n
        // lands on page n - 1 (child n). Example: 3 moves next by 2 to page 2, and 1 needs no
        // move. The move is dropped if a spring move still holds the lock.
        switch(initClassIndex)
        {
        case 0:
            NextOrPrevPage(false, 1, 10.0f);
            break;
        case 1:
            break;
        case 2:
            NextOrPrevPage(true, 1, 10.0f);
            break;
        case 3:
            NextOrPrevPage(true, 2, 10.0f);
            break;
        case 4:
            NextOrPrevPage(true, 3, 10.0f);
            break;
        case 5:
            NextOrPrevPage(true, 4, 10.0f);
            break;
        default:
            NextOrPrevPage(true, initClassIndex-1, 10.0f);
            break;
        }

        // While the tutorial is running, both arrows and dragging are turned off so the starting
        // page stays put.
        bool isEnabled = true;
        if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
            isEnabled = false;
        
        if (_leftArrow != null)
            _leftArrow.isEnabled = isEnabled;

        if (_rightArrow != null)
            _rightArrow.isEnabled = isEnabled;

        var uiscroll = _sliderPanel.GetComponent<UIScrollView>();

        if (uiscroll != null)
            uiscroll.enabled = isEnabled;

        // One cached flag per class, all false at first, so CheckNotice calls SetNotice only when
        // a type first reports matching.
        _isMatching = new List<bool>();
        for (int i = 0; i < _lstClassData.Count; i++)
        {
            _isMatching.Add(false);
        }
        _isChecking = true;
    }

    public void Init()
    {
        // Hook the scroll view's stop event so that a finished drag unlocks paging and re-enables
        // colliders.
        _sliderPanel.gameObject.GetComponent<UIScrollView>().onStoppedMoving = new UIScrollView.OnDragNotification(OnStoppedMoving);
        
        _isLockPrevNextButton = false;
        _isDrag = false;
        var size = this.gameObject.transform.childCount;
        // Children are pages -1 to childCount - 2; for example, 7 children give pages -1 to 5.
        _minPageIndex = -1;
        _maxPageIndex = size - 2;
        _currPageIndex = 0;
        // Covers only the first ClassDataNum children, so it does nothing if ClassDataNum is still
        // 0.
        SetMinigameEnable(true);
        // Page 0 is child 1, which stays lit; every other child is dimmed to 0.6.
        MakeAllMissionDark(_currPageIndex - _minPageIndex);
        _dialogBasePositionY = _dialogGameObject.transform.localPosition.y;
    }

	private void Update()
    {
        var scrollView = _sliderPanel.GetComponent<UIScrollView>();
        // Colliders go off during a drag so the release isn't taken as a tap; OnStoppedMoving
        // turns them back on.
        if (scrollView != null && scrollView.isDragging)
        {
            SetMinigameEnable(false);
            _isDrag = true;
        }
        // Panel x goes negative as pages advance; view width 600 and x = -650 give round(1.08) =
        // page 1.
        _currPageIndex = Mathf.RoundToInt(_sliderPanel.transform.localPosition.x * -1 / _sliderPanel.GetViewSize().x);

        // Split the clip offset into whole pages and a remainder. C# % keeps the dividend's sign,
        // and Ceil for negatives or Floor for positives truncates toward zero, so both parts share
        // that sign.
        var modOfPanel = _sliderPanel.clipOffset.x % _sliderPanel.GetViewSize().x;
        var countOfPanel = 0;

        if (_sliderPanel.clipOffset.x < 0)
        {
            countOfPanel = Mathf.CeilToInt(_sliderPanel.clipOffset.x / _sliderPanel.GetViewSize().x);
        }
        else
        {
            countOfPanel = Mathf.FloorToInt(_sliderPanel.clipOffset.x / _sliderPanel.GetViewSize().x);
        }

        // Each page spans the angle of a chord one view wide on a circle whose radius is the
        // center item's local Y: 2·asin(width/2 / radius). Width 600 and radius 600 give 2·30° =
        // 60° per page. The ratio must stay within [-1, 1] for Asin to return a number.
        float containsPage = _sliderPanel.GetViewSize().x / 2.0f / _centerMissionObject.transform.localPosition.y;
        double ninetyDegreePercent = 2 * Math.Asin(containsPage) * 180.0f / Math.PI; // (RADIAN)TO(Degree)
        float rotByPage = (float)(ninetyDegreePercent * countOfPanel);

        // The leftover offset becomes an angle the same way and is added to the whole-page
        // rotation.
        float modPercent = modOfPanel / 2.0f / _centerMissionObject.transform.localPosition.y;
        double leftPercent = 2 * Math.Asin(modPercent) * 180.0f / Math.PI; // (RADIAN)TO(Degree)

        var eulerAngle = this.gameObject.transform.localEulerAngles;
        eulerAngle.z = (float)(leftPercent + rotByPage);
        this.gameObject.transform.localEulerAngles = eulerAngle;

        // Runs before _lastPageIndex is updated, so on the frame a page changes it still sees the
        // old page and dims it.
        MissionItemChangeSlowly(_currPageIndex);
        if (_lastPageIndex != _currPageIndex)
        {
            PageChanged(_lastPageIndex, _currPageIndex);
            _lastPageIndex = _currPageIndex;
        }

        DialogJumpByPage(_currPageIndex);
        CheckNotice();
	}

    /// <summary>
    /// Lifts the dialog by a tenth of the panel's distance from the current page's snap point. For
    /// example, 200 units off lifts it 20, and it returns to base once snapped.
    /// </summary>
    private void DialogJumpByPage(int currPageIndex)
    {
        var toMovePosition = -1 * currPageIndex * _sliderPanel.GetViewSize().x;
        var currPosition = _sliderPanel.transform.localPosition.x;
        var overPosition = currPosition - toMovePosition;
        var moveY = 0.1f * Math.Abs(overPosition);

        var posOfDialog = _dialogGameObject.transform.localPosition;
        posOfDialog.y = moveY + _dialogBasePositionY;
        _dialogGameObject.transform.localPosition = posOfDialog;
    }

    private void MissionItemChangeSlowly(int currPageIndex)
    {
        var toMovePosition = -1 * currPageIndex * _sliderPanel.GetViewSize().x;
        var currPosition = _sliderPanel.transform.localPosition.x;
        var overPosition = currPosition - toMovePosition;

        // Scaled so that half a view width off gives 0.6, the full dim level: width 600 and offset
        // 300 give 1.2/600·300 = 0.6, and a snapped panel gives 0.
        var toBlack = (2.0f * (0.6f / _sliderPanel.GetViewSize().x)) * Math.Abs(overPosition);
        
        // On a change frame the page being left is fully dimmed. Otherwise it is the current page,
        // set to 0 here (turning its scale tween on) and then recolored by toBlack below.
        if (currPageIndex != _lastPageIndex)
        {
            var lastMissionObj = GetMissionObjectByPageIndex(_lastPageIndex);
            lastMissionObj.GetComponent<MissionStateController>().SetDisableByPercentSlowly(0.6f);
        }
        else
        {
            var lastMissionObj = GetMissionObjectByPageIndex(_lastPageIndex);
            lastMissionObj.GetComponent<MissionStateController>().SetDisableByPercentSlowly(0.0f);
        }
        
        var currMissionObj = GetMissionObjectByPageIndex(currPageIndex);
        currMissionObj.GetComponent<MissionStateController>().SetDisableByPercentSlowly(toBlack);
    }

    /// <summary>
    /// Dims every child to 0.6 except the one at child index notInclude.
    /// </summary>
    private void MakeAllMissionDark(int notInclude)
    {
        var childCount = this.gameObject.transform.childCount;
        for(int i = 0; i < childCount; i++)
        {
            if (i == notInclude)
                continue;

            var go = this.gameObject.transform.GetChild(i).gameObject;
            go.GetComponent<MissionStateController>().SetDisableByPercentSlowly(0.6f);
        }
    }

    private void PageChanged(int from, int to)
    {
        if (_onMinigameMoveToCenter != null)
        {
            // Reports the new page as a child index, page - _minPageIndex.
            _onMinigameMoveToCenter(to - _minPageIndex);
        }
    }

    /// <summary>
    /// Clears the paging lock and drag flag and turns item colliders back on. It is reached from
    /// the scroll view's stop event, a finished spring or an app resume.
    /// </summary>
    private void OnStoppedMoving()
    {
        _isLockPrevNextButton = false;
        _isDrag = false;
        SetMinigameEnable(true);
        Debug.LogWarning("OnStoppedMoving()");
    }

    /// <summary>
    /// Maps a game type to a fixed page and moves there with a stiffer spring (100) than the
    /// arrows' 10; types not listed do nothing.
    /// </summary>
    public void JumpToPage(MiniGameType gameType)
    {
        Debug.Log("Jump to" + gameType.ToString());
        float spring = 100.0f;
        switch (gameType)
        {
        case MiniGameType.TruckRunner:
            MoveToPage(0, spring);
            break;
        case MiniGameType.MagicalWord:
            MoveToPage(-1, spring);
            break;
        case MiniGameType.ChainSlot:
            MoveToPage(1, spring);
            break;
        case MiniGameType.DAIFUGO:
            MoveToPage(2, spring);
            break;
        case MiniGameType.BINGO:
            MoveToPage(3, spring);
            break;
        case MiniGameType.PACMAN:
            MoveToPage(4, spring);
            break;
        case MiniGameType.YOKAI:
            MoveToPage(5, spring);
            break;

        default:
            break;
        }
    }

    private void MoveToPage(int pageIndex, float spring)
    {
        // Moves by the page difference; from page 0 to page 3 moves next by 3, and the same page
        // does nothing.
        int delta = pageIndex - _currPageIndex;
        if (delta != 0)
            NextOrPrevPage(delta > 0, Math.Abs(delta), spring);
    }

    /// <summary>
    /// Springs the panel by rotateFactor view widths, with next moving x negative. Example: x 0,
    /// width 600, next by 2 gives a target of -1200, which Update reads as page 2.
    /// </summary>
    private void NextOrPrevPage(bool isJumpToNext, int rotateFactor = 1, float spring = 10.0f)
    {
        if (_isLockPrevNextButton)
            return;

        _isLockPrevNextButton = true;
        SetMinigameEnable(false);
        var centerOfPanelY = _sliderPanel.transform.localPosition.y;
        var toMoveDeltaX = _sliderPanel.gameObject.transform.localPosition.x + (isJumpToNext ? -1 * rotateFactor : rotateFactor) * _sliderPanel.GetViewSize().x;
        Vector3 pos = new Vector3(toMoveDeltaX, centerOfPanelY);

        var sp = SpringPanel.Begin(_sliderPanel.gameObject, pos, spring);
        // When the spring arrives, the nearest child is snapped to center and paging is unlocked.
        sp.onFinished = new SpringPanel.OnFinished(OnStoppedMovingAndRecenterCircle);
    }

    private void OnStoppedMovingAndRecenterCircle()
    {
        _sliderPanel.gameObject.GetComponent<UICenterOnChild>().Recenter();
        OnStoppedMoving();
    }

    private GameObject GetMissionObjectByPageIndex(int pageIndex)
    {
        // Child of this ring object, not of the slider panel.
        var parentIndex = pageIndex - _minPageIndex;
        return this.gameObject.transform.GetChild(parentIndex).gameObject;
    }

    private GameObject GetMissionButtonByPageIndex(int pageIndex)
    {
        var childIndex = pageIndex - _minPageIndex;
        // Same index mapping, but into the slider panel's children.
        return _sliderPanel.gameObject.transform.GetChild(childIndex).gameObject;
    }

    /*
     * Private Method : Using only this Controller
     */
    private void SetMinigameEnable(bool enable)
    {
        for (int i = 0; i < ClassDataNum; i++)
        {
            // Page i + _minPageIndex maps back to child i, so this covers children 0 to
            // ClassDataNum - 1.
            var go = GetMissionObjectByPageIndex(i + _minPageIndex);
            var boxCollider = go.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                boxCollider.enabled = enable;
            }
        }
    }

    /*
     * External Assess Method
     */
    public void LeftButtonClicked()
    {
        // Paging stops at _minPageIndex here and at _maxPageIndex in RightButtonClicked.
        if (_currPageIndex <= _minPageIndex)
            return;

        NextOrPrevPage(false);
    }

    public void RightButtonClicked()
    {
        if (_currPageIndex >= _maxPageIndex)
            return;

        NextOrPrevPage(true);
    }

    public void OnClickMinigameItem()
    {
        var currMinigameObj = GetMissionObjectByPageIndex(_currPageIndex);
        var center = _sliderPanel.GetComponent<UICenterOnChild>();
        if (center != null)
        {
            Debug.Log(currMinigameObj.name + ".OnClickMinigameItem()");
            center.CenterOn(currMinigameObj.transform);
        }

        // This check only logs; the callback below runs whether or not the ring is moving.
        if (_isDrag || _isLockPrevNextButton)
        {
            Debug.LogWarning("Can't OnClickMinigameItem... Moving!");
        }

        // Passed as a child index, so page 2 is reported as 3.
        _onClickMinigame (_currPageIndex - _minPageIndex);
    }

	public void OnApplicationPause(bool b)
	{
		Debug.LogWarning( "CircleMissionController OnApplicationPause : " + b );
		// On resume (b false), snaps to the nearest child and clears the lock and drag flag.
		if(!b)
		{
			OnStoppedMovingAndRecenterCircle();
		}
	}

	public void OnApplicationFocus(bool b)
	{
		
	}

    void OnDestroy()
    {
        // Drops the callbacks so nothing keeps references to them after this object is destroyed.
        _onClickMinigame = null;
        _onMinigameMoveToCenter = null;
    }
	
	#region Matching Notice
	/// <summary>
	/// Runs every frame from Update. It asks the matching controller about each class's game type
	/// and updates a notice only when the answer differs from the cached flag.
	/// </summary>
	private void CheckNotice()
	{
		if (false == _isChecking)
		{
			return;
		}
		
		if (null == _lstClassData)
		{
			return;
		}		
		
		for (int index = 0; index < _lstClassData.Count; index++)
		{
            // Class index i reads child i, the same child SetMinigameEnable uses for that class.
            var go = this.gameObject.transform.GetChild(index).gameObject;
            var missionStateController = go.GetComponent<MissionStateController>();
			
			if (null == missionStateController)
			{
				continue;
			}
			
			bool isMatching = ZendeTra.MissionSceneController.Instance.Matching.IsMatchingType(_lstClassData[index].MiniGameType);
			
			if (isMatching != _isMatching[index])
			{
				missionStateController.SetNotice(isMatching);
				_isMatching[index] = isMatching;
			}
		}
	}
	
	/// <summary>
	/// Last reported matching state per class index, sized in InitListMinigame.
	/// </summary>
	List<bool> _isMatching;
	/// <summary>
	/// Set by InitListMinigame and cleared by Dispose; CheckNotice returns at once while it is
	/// false.
	/// </summary>
	bool _isChecking;

	public void Dispose()
	{
		_isChecking = false;
	}
	#endregion
}

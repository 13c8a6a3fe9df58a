using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// フレンド系テーブルの基底：テーブルのデータソースとタッチ、編集モード、アバター写真の作成。
/// 派生クラスは *Control を上書きする。
/// </summary>
public class FriendTableViewBasicController : MonoBehaviour, IUITableViewDataSource, IUITableViewTouchable
{
    [SerializeField]
    protected UITableView _tableView;

    [SerializeField]
    protected GameObject _prefabTableViewCell;

    [SerializeField]
    protected GameObject _prefabEmptyTableViewCell;

    [SerializeField]
    protected GameObject _prefabEmptyImgTableViewCell;

    protected bool _isTableViewEditMode;

    protected List<string> m_ThumbName;

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        if (m_ThumbName != null && m_ThumbName.Count > 0 && LiveThumbTexture.Instance != null)
        {
            LiveThumbTexture.Instance.Cancel(m_ThumbName);
        }
    }

    public virtual void SetIsVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    protected virtual void OnEditButtonClick(bool isEditMode, bool isPlayAnimate)
    {
        _isTableViewEditMode = isEditMode;
    }

    /// <summary>
    /// 一覧の先頭 count 人のアバター写真を作り、できあがったら onFinished を呼ぶ
    /// </summary>
    protected void AsyncGenerateAvatarPhotos<TCell, TData>(int count, int total, IEnumerable<TData> list, Action onFinished)
        where TCell : FriendCellBaseController
        where TData : FriendDataBasic
    {
        StartCoroutine(GenerateAvatarPhotos(list.Take(Math.Min(count, total)).ToList(), onFinished));
    }

    private IEnumerator GenerateAvatarPhotos<TData>(List<TData> list, Action onFinished) where TData : FriendDataBasic
    {
        foreach (var data in list)
        {
            string thumbName = data.PlayerID.ToString();
            if (data.friendProfile == null || LiveThumbTexture.Instance.Load(thumbName) != null)
            {
                continue;
            }
            LiveThumbTexture.Instance.CreateForFriendList(thumbName, data.friendProfile.Appearance, true);
            if (m_ThumbName == null)
            {
                m_ThumbName = new List<string>();
            }
            m_ThumbName.Add(thumbName);
        }
        while (LiveThumbTexture.Instance.IsRunning())
        {
            yield return null;
        }
        if (onFinished != null)
        {
            onFinished();
        }
    }

    #region virtual controls
    protected virtual UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        return null;
    }

    protected virtual int NumberOfRowsInTableViewControl(UITableView tableView)
    {
        return 0;
    }

    protected virtual float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
    {
        return 130f;
    }

    protected virtual void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
    {
    }

    protected virtual void UpdateCellControl(UITableViewCell cell, int rowIndex)
    {
    }

    protected virtual void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
    }
    #endregion

    #region IUITableViewDataSource / IUITableViewTouchable
    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        return CellForRowAtIndexInTableViewControl(tableView, rowIndex);
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        return NumberOfRowsInTableViewControl(tableView);
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        return HeightForRowInTableViewControl(tableView, rowIndex);
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
    {
        CellForRowWillBeKilledControl(tableView, rowIndex);
    }

    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
    {
        UpdateCellControl(cell, rowIndex);
    }

    void IUITableViewTouchable.DidSelectedRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        DidSelectedRowAtIndexInTableViewControl(tableView, rowIndex);
    }
    #endregion
}

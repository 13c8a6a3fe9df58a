/*
 * Serves as the data source of a UITableView that lists daily missions. ReloadData converts each
 * DailyMission into a TaskInfoData, registers this object with the table and asks the table to
 * reload. The table then calls back for the row count, a fixed 120 row height and cells, each
 * filled by its TaskCellController. The callbacks read _taskInfoDataList, so ReloadData has to run
 * before the table asks for rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Beltelio;
using Solnelix.Models;

public class TaskTableView : MonoBehaviour, IUITableViewDataSource
{
    [SerializeField]
    UITableView _tableView;

    [SerializeField]
    private GameObject _prefabTableViewCell;

    /// <summary>
    /// Stays null until ReloadData runs, so a row-count call made before then dereferences null.
    /// </summary>
    private List<TaskInfoData> _taskInfoDataList = null;

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        // A cell queued for reuse under this identifier is taken first, and a new one is built
        // from the prefab only when none is free. The prefab must carry a TaskCellController,
        // because the GetComponent result is used without a check.
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier("TaskCellIndentifier");
        if (cell == null) {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "TaskCellIndentifier");
        }

        TaskInfoData info = _taskInfoDataList[rowIndex];
        cell.GetComponent<TaskCellController>().UpdateCellData(info);

        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        return _taskInfoDataList.Count;
    }


    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        return 120.0f; // TaskCell の高さ
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex) { }
    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex) { }

    public void ReloadData(List<DailyMission> dailyMissons)
    {
        // Each call builds a fresh list, so rows from an earlier call never remain.
        _taskInfoDataList = new List<TaskInfoData>();
        _tableView.DataSource = this;

        foreach (var mission in dailyMissons) {
            // Any DailyMissionType other than the three listed keeps this Mission value.
            var type = TaskInfoData.TaskType.Mission; // 既定値
            switch (mission.Type) {
                case DailyMissionType.Gift:
                    type = TaskInfoData.TaskType.Present;
                    break;
                case DailyMissionType.Mission:
                    type = TaskInfoData.TaskType.Mission;
                    break;
                case DailyMissionType.Yell:
                    type = TaskInfoData.TaskType.Yell;
                    break;
            }

            // Amount becomes RewardPoint, which the cell reads as a count or as an equipment ID
            // depending on ClearRewardType.
            var taskInfoData = new TaskInfoData(type,
                                                mission.CurrentClearCount,
                                                mission.TargetClearCount,
                                                mission.Amount,
                                                mission.ClearRewardType);
            _taskInfoDataList.Add(taskInfoData);
        }

        _tableView.ReloadData();
    }

    public void SetIsVisible(bool isVisible)
    {
        this.transform.gameObject.SetActive(isVisible);
    }
}

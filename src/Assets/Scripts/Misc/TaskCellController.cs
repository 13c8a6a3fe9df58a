/*
 * Fills one row of a task board from a TaskInfoData. The controller picks how the reward is shown
 * from its type, then sets the task icon and the description text. It draws progress as completed
 * over total, and once the task is complete it swaps the reward readout for a done mark.
 * TaskInfoData is built by a caller from raw counts and a TaskType. It exposes them read-only and
 * derives the row's text and icon name from that type.
 */
using UnityEngine;
using Beltelio.Data;

/// <summary>
/// 何かする毎にもらえるゴールドのボード表示用のモジュール
/// </summary>
public class TaskCellController : MonoBehaviour
{
    [SerializeField]
    private UISprite _taskIconSprite;

    [SerializeField]
    private UILabel _descriptionLabel;

    [SerializeField]
    private UIProgressBar _progressBar;

    [SerializeField]
    private UILabel _numeratorLabel;

    [SerializeField]
    private UILabel _denominatorLabel;

    [SerializeField]
    private UISprite _rewardIconSprite;

    [SerializeField]
    private UILabel _rewardPointLabel;

    [SerializeField]
    private Transform _rewardTransform;

    [SerializeField]
    private Transform _doneTransform;

    [SerializeField]
    private EquipmentIconController _equipment;

    [SerializeField]
    private Transform _equipmentTransform;

    public void UpdateCellData(TaskInfoData taskInfoData)
    {
        // A reward type outside these four branches leaves both reward transforms, the reward
        // sprite and the equipment icon as an earlier call left them.
        if (taskInfoData.RewardType == Solnelix.Models.GameItemType.Coin) {
            _rewardTransform.gameObject.SetActive(true);
            _equipmentTransform.gameObject.SetActive(false);

            _rewardIconSprite.spriteName = "icon_coinbig";
        }
        else if (taskInfoData.RewardType == Solnelix.Models.GameItemType.FriendPoint) {
            _rewardTransform.gameObject.SetActive(true);
            _equipmentTransform.gameObject.SetActive(false);

            _rewardIconSprite.spriteName = "icon_waipoint_small";
        }
        else if (taskInfoData.RewardType == Solnelix.Models.GameItemType.Diamond) {
            _rewardTransform.gameObject.SetActive(true);
            _equipmentTransform.gameObject.SetActive(false);

            _rewardIconSprite.spriteName = "diamond";
            _rewardIconSprite.MakePixelPerfect();
        }
        else if (taskInfoData.RewardType == Solnelix.Models.GameItemType.Equipment) {
            _rewardTransform.gameObject.SetActive(false);
            _equipmentTransform.gameObject.SetActive(true);

            // For equipment rewards RewardPoint is an equipment ID used as the lookup key, not an
            // amount.
            var equipmentData = Beltelio.Data.GameDb.From<Solnelix.Models.EquipmentData>().Get(taskInfoData.RewardPoint);
            _equipment.Set(equipmentData);
        }

        // 左側の、種類ごとの thumbnail
        _taskIconSprite.spriteName = taskInfoData.TaskIconSpriteName;
        _taskIconSprite.MakePixelPerfect();

        // 本文
        _descriptionLabel.text = taskInfoData.Description;

        // bar と数字たち
        var numerator = taskInfoData.CompletedNumber;
        var denominator = taskInfoData.TotalNumber;
        // For example, 3 completed of 5 gives a bar value of 0.6; the cast keeps the int division
        // from truncating to 0.
        _progressBar.value = (float)numerator / denominator;

        _numeratorLabel.text = numerator.ToString();
        _denominatorLabel.text = string.Format("/ {0}", denominator);

        _rewardTransform.gameObject.SetActive(numerator < denominator && taskInfoData.RewardType != Solnelix.Models.GameItemType.Equipment);

        // 達成済みのチェック表示
        _doneTransform.gameObject.SetActive(numerator >= denominator);

        // 何ゴールドもらえるか、は rewarding なときだけ表示
        if (_rewardTransform.gameObject.activeSelf) {
            _rewardPointLabel.text = taskInfoData.RewardPoint.ToString();
        }
    }
}

/// <summary>
/// TaskCellController から利用する、1行のデータ構造
/// </summary>
public class TaskInfoData
{
    public TaskInfoData(TaskType type, int completed, int total, int reward, Solnelix.Models.GameItemType itemType)
    {
        CompletedNumber = completed;
        TotalNumber = total;
        Type = type;
        RewardPoint = reward;
        RewardType = itemType;
    }

    public int CompletedNumber { get; private set; }
    public int TotalNumber { get; private set; }
    public TaskType Type { get; private set; }
    public int RewardPoint { get; private set; } // 例: コインなら何枚もらえるか、装備なら装備のID
    public Solnelix.Models.GameItemType RewardType { get; private set; }

    /// <summary>
    /// Text comes from the localized string for the TaskType with TotalNumber as its count. A Type
    /// outside the three cases yields an empty string.
    /// </summary>
    public string Description
    {
        get {
            string template = string.Empty;
            switch (Type) {
                case TaskType.Mission:
                    template = Solnelix.SR.DailyBoardTaskMission(TotalNumber);
                    break;

                case TaskType.Yell:
                    template = Solnelix.SR.DailyBoardTaskYell(TotalNumber);
                    break;

                case TaskType.Present:
                    template = Solnelix.SR.DailyBoardTaskPresent(TotalNumber);
                    break;
            }

            return template;
        }
    }

    /// <summary>
    /// Maps each TaskType to a fixed sprite name; any other value gives an empty name.
    /// </summary>
    public string TaskIconSpriteName
    {
        get {
            string iconName = string.Empty;

            switch (Type) {
                case TaskType.Mission:
                    iconName = "icon_norm_01";
                    break;

                case TaskType.Yell:
                    iconName = "icon_norm_02";
                    break;

                case TaskType.Present:
                    iconName = "icon_norm_03";
                    break;
            }

            return iconName;
        }
    }
    public enum TaskType
    {
        Mission,
        Yell,
        Present,
    }
}

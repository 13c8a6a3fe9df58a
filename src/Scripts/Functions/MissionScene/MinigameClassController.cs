using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;

/// <summary>
/// ミッション画面で選んだ授業（ミニゲーム）のミッション一覧と詳細。スタミナを確かめてマッチングを始める。
/// </summary>
public class MinigameClassController : MonoBehaviour
{
    [SerializeField] private GameObject m_Root = null;
    [SerializeField] private UILabel m_ClassName = null;
    [SerializeField] private MissionListController m_MissionList = null;
    [SerializeField] private GameObject m_DetailObject = null;
    [SerializeField] private UILabel m_DetailName = null;
    [SerializeField] private UILabel m_DetailStamina = null;
    [SerializeField] private PasswordPopupController m_PasswordPopup = null;

    private ClassData m_Class;
    private MissionData m_SelectedMission;

    /// <summary>ミッションを選んで詳細を表示している</summary>
    public bool IsSelected { get; set; }

    public void Init()
    {
        IsSelected = false;
        m_Root.SetActive(false);
        m_DetailObject.SetActive(false);
        if (m_PasswordPopup != null)
        {
            m_PasswordPopup.Hide();
        }
    }

    public void ShowClass(ClassData classData)
    {
        m_Class = classData;
        IsSelected = false;
        m_SelectedMission = null;
        m_ClassName.text = classData.Name;
        m_DetailObject.SetActive(false);
        m_Root.SetActive(true);
        m_MissionList.Show(classData.GetAvailableMissions().ToList());
    }

    public void Disable()
    {
        IsSelected = false;
        m_DetailObject.SetActive(false);
        m_Root.SetActive(false);
    }

    /// <summary>スタミナが変わったとき（回復アイテム使用後など）の表示更新</summary>
    public void DispUpdate()
    {
        if (m_SelectedMission != null)
        {
            UpdateStaminaLabel();
        }
    }

    public void MissionGoToDetail(MissonItemController item)
    {
        m_SelectedMission = item.GetData();
        m_DetailName.text = m_SelectedMission.Name;
        UpdateStaminaLabel();
        m_MissionList.Disable();
        item.SetVisibleOnly();

        Transform trans = m_DetailObject.transform;
        trans.localScale = new Vector3(1f, 0f, 1f);
        m_DetailObject.SetActive(true);
        HOTween.To(trans, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
    }

    /// <summary>詳細から一覧へ戻る</summary>
    public void OnDetailBackTap()
    {
        if (!IsSelected) { return; }
        m_DetailObject.SetActive(false);
        m_SelectedMission = null;
        IsSelected = false;
        m_MissionList.Back();
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
    }

    /// <summary>授業を閉じてミッション選択（円）へ戻る</summary>
    public void OnCloseTap()
    {
        Disable();
        ZendeTra.MissionSceneController.Instance.ShowExplain(true);
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
    }

    public void OnStartTap()
    {
        StartMission(null);
    }

    private void StartMission(string password)
    {
        if (m_SelectedMission == null) { return; }

        if (ProfileModel.Instance.CurrentPlayer.BasicInfo.CurrentStamina < m_SelectedMission.RequiredStamina)
        {
            PopUp.CreateStaminaNotEnoughPopup(() => ZendeTra.MissionSceneController.Instance.RefreshStamina());
            return;
        }

        SoundManager.Instance.PlaySE("Sound/SE/se_btn_decide");
        m_DetailObject.SetActive(false);
        ZendeTra.MissionSceneController.Instance.StartMatching(m_SelectedMission, password);
    }

    private void UpdateStaminaLabel()
    {
        m_DetailStamina.text = m_SelectedMission.RequiredStamina.ToString();
    }
}

using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;

/// <summary>
/// 進化結果ポップアップ（進化前と進化後の装備を表示する）
/// </summary>
public class EvolResultPopup : MonoBehaviour
{
    [SerializeField] private GameObject m_Base;
    [SerializeField] private ClosetItemDisplayController m_Source;
    [SerializeField] private ClosetItemDisplayController m_Destination;
    [SerializeField] private EvolResultText m_ResultText;

    private Equipment m_SourceEquipment;
    private Equipment m_DestinationEquipment;

    public bool IsShow { get; private set; }

    public void Init()
    {
        IsShow = false;
        m_ResultText.Init();
        gameObject.SetActive(false);
    }

    public void SetSource(Equipment equipment)
    {
        m_SourceEquipment = equipment;
    }

    public void SetDestination(Equipment equipment)
    {
        m_DestinationEquipment = equipment;
    }

    public void Show()
    {
        IsShow = true;
        gameObject.SetActive(true);
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
        m_Source.SetInfor(m_SourceEquipment);
        m_Destination.SetInfor(m_DestinationEquipment);
        m_ResultText.Show(m_DestinationEquipment != null ? m_DestinationEquipment.Data.Rarity : 0, false);

        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    public void OnCloseTap()
    {
        if (!IsShow)
        {
            return;
        }
        IsShow = false;
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)
            .OnComplete(() => gameObject.SetActive(false)));
    }
}

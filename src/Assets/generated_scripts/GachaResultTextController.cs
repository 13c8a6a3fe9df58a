using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ガチャ結果のレア度の文字（ノーマル～スーパーウルトラレア）
/// </summary>
public class GachaResultTextController : MonoBehaviour
{
    [SerializeField] UISprite m_Text;

    public void SetResult(CapsuleType capsule)
    {
        m_Text.spriteName = string.Format("txt_gacha_result_{0:00}", (int)capsule);
        m_Text.MakePixelPerfect();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_Text.transform.localScale = Vector3.one * 3;
        HOTween.To(m_Text.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// ガチャのカプセル（10連のサブカプセル用の軽い版。GachaCapsuleController の基底）
/// </summary>
public class GachaCapsuleLiteController : MonoBehaviour
{
    private const string BOUND_ANIM = "CapsuleBoundAnim";
    private const string SUB_SHINE_ANIM = "CapsuleSubShineAnim";
    private const float DROP_TIME = 0.3f;

    [SerializeField]
    protected UISprite m_Sprite;

    [SerializeField]
    protected Animation m_Anim;

    /// <summary>
    /// 表示・非表示
    /// </summary>
    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// サブカプセルとしてレア度の色にする
    /// </summary>
    public void SubMode(CapsuleType capsule)
    {
        int level = 1;
        switch (capsule)
        {
            case CapsuleType.HighRare:
                level = 2;
                break;
            case CapsuleType.SuperRare:
                level = 3;
                break;
            case CapsuleType.UltraRare:
            case CapsuleType.SuperUltraRare:
                level = 4;
                break;
        }
        m_Sprite.spriteName = string.Format("get_capsule_{0}", level);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 上から指定位置へ落とす
    /// </summary>
    public void Drop(Vector3 position)
    {
        gameObject.SetActive(true);
        transform.localPosition = position + new Vector3(0f, 600f, 0f);
        StartCoroutine(IDrop(position));
    }

    private IEnumerator IDrop(Vector3 position)
    {
        HOTween.To(transform, DROP_TIME, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInQuad));
        yield return new WaitForSeconds(DROP_TIME);
        PlayBoundAnim();
    }

    /// <summary>
    /// 着地のバウンド
    /// </summary>
    public void PlayBoundAnim()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_gacha_04", 1.0f, false);
        }
        m_Anim.Play(BOUND_ANIM);
    }

    /// <summary>
    /// ひかりアニメーション開始
    /// </summary>
    public void StartShineAnim()
    {
        m_Anim.Play(SUB_SHINE_ANIM);
    }
}

/*
 * Animates the spinning gacha capsule, using the sprite, animation and bounce clip from its base
 * class. A level from 0 to 3 picks a rotation period from a table, starts the particle light, and
 * from level 1 up swaps the capsule sprite. Other calls play the open and shine clips, tween scale
 * and speed with HOTween and reparent the capsule, while MoveToResultDish slides it to the dish,
 * then stops the spin, hides the light and plays the bounce.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GachaCapsuleController : GachaCapsuleLiteController
{
    private const string OPEN_ANIM = "CapsuleOpenAnim";
    private const string SHINE_ANIM = "CapsuleShineAnim";
    private const string SHINE_ANIM_2 = "CapsuleShine2Anim";

    /// <summary>
    /// Tween durations in seconds per speed level, indexed 0 to 3; a shorter duration spins faster,
    /// so level must stay in that range.
    /// </summary>
    private float[] DEFINE_SPEED = new float[] { 0.3f, 0.2f, 0.15f, 0.1f };

    //カプセルの回転
    [SerializeField]
    private TweenRotation m_Rotation = null;

    [SerializeField]
    private ParticleSystem m_Particle = null;

    private void OnEnable()
    {
        m_Particle.Stop();
    }

    /// <summary>
    /// スピードを変更する
    /// </summary>
    /// <param name="level"></param>
    public void ChangeSpeed(int level)
    {
        ShowLightEffect(level);

        m_Rotation.enabled = true;
        m_Rotation.duration = DEFINE_SPEED[level];

        // Level 2 shows get_capsule_3, while level 0 keeps the current sprite.
        if (level > 0)
            m_Sprite.spriteName = string.Format("get_capsule_{0}", level + 1);
    }

    /// <summary>
    /// 通常速度に戻る
    /// </summary>
    /// <param name="time">戻るのにかかる時間</param>
    public void ReturnToBaseSpeed(float time)
    {
        // Eases back to the level 1 period of 0.2 seconds over the given time.
        HOTween.To(m_Rotation, time, new TweenParms().Prop("duration", DEFINE_SPEED[1]));
    }

    /// <summary>
    /// 親を変更する
    /// </summary>
    /// <param name="parent"></param>
    public void ChangeParent(Transform parent)
    {
        // 現在位置がずれるため、一時的に無効にして変更する。
        m_Sprite.enabled = false;
        Transform me = this.gameObject.transform;
        me.parent = parent;
        Vector3 p = me.localPosition;
        // Only x is reset, centering the capsule horizontally in its new parent.
        p.x = 0f;
        me.localPosition = p;
        m_Sprite.enabled = true;
    }

    /// <summary>
    /// 開くアニメーション開始
    /// </summary>
    public void StartOpenAnim()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_gacha_06", 1.0f, false);
        }
        m_Anim.Play(OPEN_ANIM);
    }

    /// <summary>
    /// ひかりアニメーション開始
    /// </summary>
    public void StartShineAnim(bool isMulti = false)
    {
        var anmName = isMulti ? SHINE_ANIM_2 : SHINE_ANIM;

        m_Anim.Play(anmName);
    }

    /// <summary>
    /// 光のエフェクト非表示
    /// </summary>
    public void HideLightEffect()
    {
        m_Particle.Stop();
    }

    /// <summary>
    /// 光のエフェクト表示
    /// </summary>
    public void ShowLightEffect(int level)
    {
        m_Particle.Play();
    }

    /// <summary>
    /// 深さを変える
    /// </summary>
    /// <param name="depth"></param>
    public void ChangeDepth(int depth)
    {
        m_Sprite.depth = depth;
    }

    /// <summary>
    /// ズームする
    /// </summary>
    /// <param name="delta">変動値</param>
    public void Zoom(float delta, float time)
    {
        var me = m_Sprite.transform;
        var s = me.localScale;
        // Adds to the current scale, so a scale of 1 with delta 0.5 tweens to 1.5.
        s.x += delta;
        s.y += delta;

        HOTween.To(me, time, new TweenParms().Prop("localScale", s)
            .Ease(EaseType.Linear));
    }

    /// <summary>
    /// 結果深皿の位置まで移動する
    /// </summary>
    public void MoveToResultDish(float time)
    {
        StartCoroutine(IMoveToResultDish(time));
    }

    private IEnumerator IMoveToResultDish(float time)
    {
        HOTween.To(this.transform, time, new TweenParms().Prop("localPosition", new Vector3(0f, -280f, 0f))
            .Ease(EaseType.EaseOutQuad));

        // Waits as long as the move tween so the spin stops only after the capsule lands.
        yield return new WaitForSeconds(time);
        m_Rotation.enabled = false;
        m_Rotation.transform.localEulerAngles = Vector3.zero;

        HideLightEffect();
        PlayBoundAnim();
    }
}

/*
 * Holds three sprites for a material icon's use effect: a frame glow, a centre glow and a copy of
 * the icon. ShineFrame and ShineCenter each enable a glow from alpha 0 and return its 0.2 s
 * fade-in tweener so callers can sequence it. Hide disables the icon copy and tweens its alpha,
 * and Reset turns both glows off and restores the icon.
 */
using UnityEngine;


/// <summary>
/// 素材投入後の輝きコントローラ
/// </summary>
public class ShineIconController : MonoBehaviour
{
	/// <summary>
	/// 枠光スプライト
	/// </summary>
	[SerializeField]
	private UISprite m_ShineFrame;

	/// <summary>
	/// 中央光スプライト
	/// </summary>
	[SerializeField]
	private UISprite m_Shine;

    /// <summary>
    /// 素材アイコンスプライト
    /// </summary>
    [SerializeField]
    private UISprite m_Normal;

	/// <summary>
	/// 演出終了処理
	/// </summary>
	public void Reset()
    {
		this.m_ShineFrame.enabled = false;
		this.m_Shine.enabled = false;
        this.m_Normal.enabled = true;
        this.m_Normal.alpha = 1.0f;
	}

	/// <summary>
	/// 削除演出
	/// </summary>
	/// <param name="time">時間</param>
	/// <param name="ease">イージング</param>
	public void Hide(float time, Holoville.HOTween.EaseType ease)
	{
        this.m_Normal.enabled = false;

        Holoville.HOTween.HOTween.To(
			this.m_Normal,
			time,
			new Holoville.HOTween.TweenParms()
			.Prop("alpha", 0.5f)
			.Ease(ease));
	}

    /// <summary>
    /// Copies only the atlas and sprite name, so a tint set on the source, such as the grey of a
    /// not-ready slot, is not carried over.
    /// </summary>
    public void ApplyMaterialIcon(UISprite sprite)
    {
        this.m_Normal.atlas = sprite.atlas;
        this.m_Normal.spriteName = sprite.spriteName;
    }

	/// <summary>
	/// 枠光演出
	/// </summary>
	/// <returns>枠光演出アニメーション</returns>
	public Holoville.HOTween.Tweener ShineFrame()
	{
		// Zeroing alpha before enabling keeps the glow from showing at a stale alpha before the
		// tween starts.
		this.m_ShineFrame.alpha = 0.0f;
		this.m_ShineFrame.enabled = true;

		return Holoville.HOTween.HOTween.To(
			this.m_ShineFrame,
			0.2f,
			new Holoville.HOTween.TweenParms()
			.Prop("alpha", 1));
	}

	/// <summary>
	/// 中央光演出
	/// </summary>
	/// <returns>中央光演出アニメーション</returns>
	public Holoville.HOTween.Tweener ShineCenter()
	{
		this.m_Shine.alpha = 0.0f;
		this.m_Shine.enabled = true;

		return Holoville.HOTween.HOTween.To(
			this.m_Shine,
			0.2f,
			new Holoville.HOTween.TweenParms()
			.Prop("alpha", 1));
	}
}

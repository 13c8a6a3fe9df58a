/*
 * Drives the ItemScrollScript layers each frame once m_flg is set, moving only the layers whose
 * scrolling is on. SetSpeed works out every layer's speed from one base value.
 */
using UnityEngine;

/// <summary>
/// 背景を制御
/// </summary>
public class TruckQuizScrollBGController : MonoBehaviour
{
    /// <summary>
    /// スクロールスピード
    /// </summary>
    public const float MID_VIEW_SPEED_RATE = 0.04f;
    public const float FOREGROUND_SPEED_RATE = 1.0f;
    public const float FAR_VIEW_SPEED_RATE = 0.02f;

    public const float CORRECT_SPEED_UP = 5f;

    public bool m_flg = false;

    public ItemScrollScript[] layerScroll;

	void Update ()
	{
        if(!m_flg)
        {
            return;
        }

        if (layerScroll != null && layerScroll.Length != 0)
        {
            for (int i = 0; i < layerScroll.Length; ++i)
		    {
		        ItemScrollScript scroll = layerScroll[i];
                if (scroll.IsStartScroll)
                {
		            scroll.UpdatePosition();
                }
            }
		}
	}

    /// <summary>
    /// 全レイヤーのスクロールのオン／オフ設定
    /// </summary>
    public void SetAllScroll(bool isScroll)
    {
        for (int i = 0; i < layerScroll.Length; i++)
        {
            layerScroll[i].SetScrollState(isScroll);
        }
    }

    /// <summary>
    /// 現在の速度
    /// </summary>
    public float GetSpeed(BackgroundScrollType typeBackground)
    {
        // The enum is cast to an index, so BackgroundScrollType values must follow the array
        // order.
        return layerScroll[(int)typeBackground].GetSpeed();
    }

    /// <summary>
    /// 移動速度設定
    /// </summary>
    public void SetSpeed(float speed)
    {
        // Layer speeds are set by fixed index: 2 gets the base speed, 0 gets 0.02×, 1 gets 1.0×
        // and 3 gets 0.04×. A base of 10 gives 10, 0.2, 10 and 0.4.
        layerScroll[2].SetSpeed(speed);
        layerScroll[0].SetSpeed(speed * FAR_VIEW_SPEED_RATE);
        layerScroll[1].SetSpeed(speed * FOREGROUND_SPEED_RATE);
        layerScroll[3].SetSpeed(speed * MID_VIEW_SPEED_RATE);
    }
}

/*
 * Scrolls a row of background pieces left on each UpdatePosition call while scrolling is on, and
 * moves any piece that passes leftPoint to the far end so the row loops.
 */
using UnityEngine;

/// <summary>
/// パース背景用スクロールクラス
/// </summary>
/// <remarks>
/// 背景オブジェクトの親オブジェクトにスクリプトを直接アタッチ
/// </remarks>
public class ItemScrollScript : MonoBehaviour
{
    [SerializeField]
    private GameObject[] lstObject;
    private float m_Speed;

    public bool IsStartScroll { get; private set; }

    public float bkgrWidth;
    public Transform leftPoint;

    void Start()
    {
        IsStartScroll = false;
    }

    public float GetSpeed()
    {
        return m_Speed;
    }

    /// <summary>
    /// 背景スクロールのスピードを設定するメソッド
    /// </summary>
    public void SetSpeed(float speed)
    {
        m_Speed = speed;
    }

    /// <summary>
    /// スクロールのオン／オフ設定
    /// </summary>
    public void SetScrollState(bool isScroll)
    {
        IsStartScroll = isScroll;
    }

    /// <summary>
    /// 位置のアップデート
    /// </summary>
    public void UpdatePosition()
    {
        if (IsStartScroll == false)
        {
            return;
        }

        for (int i_cnt = 0; i_cnt < lstObject.Length; i_cnt++)
        {
            GameObject obj = lstObject[i_cnt];
            Vector3 pos = obj.transform.localPosition;

            // 座標を移動
            pos.x -= m_Speed;

            // A piece wraps once its right edge (centre plus half of bkgrWidth) reaches leftPoint.
            if (pos.x + (bkgrWidth * 0.5f) <= leftPoint.localPosition.x)
            {
                int n = 0;

                if (i_cnt == 0)
                {
                    n = lstObject.Length - 1;
                }
                else
                {
                    n = i_cnt - 1;
                }

                // It is placed one width past the previous element, and element 0 wraps to the
                // last. That last element has not moved yet in this call, so m_Speed is taken off
                // to keep the spacing; for later elements the previous one has already moved.
                pos.x = lstObject[n].transform.localPosition.x + bkgrWidth - (i_cnt == 0 ? m_Speed : 0f);
            }

            obj.transform.localPosition = pos;
        }
    }
}

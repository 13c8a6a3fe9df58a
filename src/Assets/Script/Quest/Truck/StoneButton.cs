/*
 * Drives a round sticker button with three state objects: pressing switches between normal and
 * pressed, and a click switches to clicked, turns off the BoxCollider and then calls
 * OnButtonClick. ReturnToNormal restores the normal look and turns the collider back on. The
 * optional label moves down while the button is pressed or clicked. The cached collider is looked
 * up again wherever it is used and still null, so those methods work even when Awake has not
 * filled it.
 */
using UnityEngine;
using System;

/// <summary>
/// 丸シールUI
/// </summary>
public class StoneButton : MonoBehaviour
{
    // テキスト表示位置
    private const int m_TextPositionWhenPress = -20;
    private const int m_TextPositionWhenNormal = 1;

    // シールの各状態オブジェクト
    [SerializeField]
    private GameObject m_Normal;
    [SerializeField]
    private GameObject m_Pressed;
    [SerializeField]
    private GameObject m_Clicked;

    public UILabel ButtonText; // 表示用テキスト

    // ボタンを押した時にやりたい処理を、外から渡すデリゲート
    public Action OnButtonClick;

    // 当たり判定用
    private BoxCollider m_BoxCollider;

    void Awake()
    {
        if (m_BoxCollider == null)
        {
            m_BoxCollider = GetComponent<BoxCollider>();
        }
    }

    void Start()
    {
        // 最初は素の状態
        ReturnToNormal();
    }

    /// <summary>
    /// ボタンを押した状態にする関数
    /// </summary>
    public void OnPress(bool isPress)
    {
        if (isPress)
        {
            m_Normal.SetActive(false);
            m_Pressed.SetActive(true);
            m_Clicked.SetActive(false);

            if (ButtonText != null)
            {
                SetTextPosition(true);
            }
        }
        else
        {
            // 基本の状態に戻す
            ReturnToNormal();
        }
    }

    /// <summary>
    /// ボタンの基本状態(素の状態)に戻す
    /// </summary>
    public void ReturnToNormal()
    {
        // The collider is turned on here through GetComponent, not through the cached
        // m_BoxCollider field.
        m_Normal.SetActive(true);
        m_Pressed.SetActive(false);
        m_Clicked.SetActive(false);

        // ボタンをクリック出来る状態にする
        GetComponent<BoxCollider>().enabled = true;

        if (ButtonText != null)
        {
            SetTextPosition(false);
        }
    }

    /// <summary>
    /// ボタンを押した先のアクションを呼び出す処理
    /// </summary>
    public void OnClick()
    {
        // The collider is turned off before the callback runs, so further clicks are ignored until
        // ReturnToNormal or AllowClick(true).
        SetClickState();

        if (OnButtonClick != null)
        {
            OnButtonClick();
        }
    }

    /// <summary>
    /// ボタンを押した状態にする
    /// </summary>
    public void SetClickState()
    {
        m_Normal.SetActive(false);
        m_Pressed.SetActive(false);
        m_Clicked.SetActive(true);

        AllowClick(false);

        if (ButtonText != null)
        {
            SetTextPosition(true);
        }
    }

    /// <summary>
    /// ボタンの当たり判定のサイズを設定する
    /// </summary>
    public void SetBoxColliderSize(float width, float height)
    {
        if (m_BoxCollider == null)
        {
            m_BoxCollider = GetComponent<BoxCollider>();
        }

        // Depth is fixed at 1, and only width and height come from the caller.
        m_BoxCollider.size = new Vector3(width, height, 1);
    }

    // テキスト表示位置の調整
    private void SetTextPosition(Boolean isPress)
    {
        Vector3 textPos = ButtonText.transform.localPosition;
        // Pressed or clicked puts the label at y = -20 and normal puts it at y = 1, while x and z
        // stay as they are.
        textPos.y = isPress ? m_TextPositionWhenPress : m_TextPositionWhenNormal;
        ButtonText.transform.localPosition = textPos;
    }

    /// <summary>
    /// クリックを許可するかどうか？
    /// </summary>
    public void AllowClick(Boolean isAllow)
    {
        if (m_BoxCollider == null)
        {
            m_BoxCollider = GetComponent<BoxCollider>();
        }
        m_BoxCollider.enabled = isAllow;
    }
}

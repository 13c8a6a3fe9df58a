/*
 * Fills one detail cell of the prize list with button text, stock count, description, URL button
 * and exchange-code button, and forwards button clicks to the callbacks assigned by its owner.
 * SetData decides which objects are visible and moves the description's offset base by its line
 * count. It repositions both grids and clears m_CheckLength, so the next Update calls CheckLength
 * once. That deferred check turns description scrolling on only when the text overflows.
 */
using System;
using UnityEngine;
using Solnelix;

/// <summary>
/// 景品一覧のセル
/// 詳細表示
/// </summary>
public class CouponCellDetail : MonoBehaviour
{
    [SerializeField]
    UIGrid m_TextGrid;
    [SerializeField]
    UIGrid m_ButtonGrid;

    [SerializeField]
    GameObject m_EnableObj;      //有効なボタンOBJ
    [SerializeField]
    GameObject m_DisableObj;     //無効なボタンOBJ

    [SerializeField]
    UILabel m_EnableLabel;  //有効な時の文字
    [SerializeField]
    UILabel m_DisableLabel; //無効な時の文字

    [SerializeField]
    UIScrollView m_TextScroll;  //説明文のスクロール
    [SerializeField]
    UILabel m_Detail;           //説明文

    [SerializeField]
    float m_OffsetStart = -10;  //開始値
    [SerializeField]
    float m_OffsetY = -22;      //1行に付きのオフセット
    [SerializeField]
    float m_OffsetLimit = -142; //ずれ始める限界

    /// <summary>
    /// False means CheckLength is still pending; SetData clears it so the check runs on the frame
    /// after new text is set, not inside SetData.
    /// </summary>
    bool m_CheckLength;         //bounds初期化のための苦肉の策

    [SerializeField]
    GameObject m_StockObj;      //在庫OBJ
    [SerializeField]
    UILabel m_Stock;            //在庫数

    [SerializeField]
    Transform m_OffsetBase;     //説明スクロールのオフセット

    [SerializeField]
    UIButton m_OKButton;
    
    [SerializeField]
    UIButton m_URLButton;       //URLボタン
    /// <summary>
    /// Holds the url from the last SetData; OnClickURL passes it to onClickURL.
    /// </summary>
    string m_URL;               //URL
    [SerializeField]
    UILabel m_URLLabel1;
    [SerializeField]
    UILabel m_URLLabel2;


    [SerializeField]
    UIButton m_CodeButton;      // 交換コードボタン
    [SerializeField]
    UILabel  m_CodeLabel;       // 交換コードラベル
    string   m_Code;

    public System.Action onClick;
    public System.Action<string> onClickURL;
    public System.Action onClickCode;

    void Start()
    {
    }

    void Update()
    {
        if (!m_CheckLength)
        {
            CheckLength();
        }
    }

    /// <summary>
    /// セットデータ
    /// </summary>
    /// <param name="have">制限の表示</param>
    /// <param name="enable">有効or無効</param>
    /// <param name="button">使う/交換するの文字表示</param>
    /// <param name="detail">説明文</param>
    /// <param name="num">在庫数</param>
    /// <param name="url">サイトURL</param>
    public void SetData(bool have, bool enable, string button, string detail, int num, string url, string code, bool site)
    {
        m_EnableLabel.text = button;

        //在庫0でも無制限か処理するのでそのために"-1"を引数で普通に渡す
        if (have == true || num == -1)
        {
            // The stock display is hidden when have is true or when num is -1, the value used for
            // unlimited stock.
            m_StockObj.SetActive(false);
        }
        else
        {
            m_StockObj.SetActive(true);
        }

        if (enable)
        {
            m_EnableObj.SetActive(true);
            m_DisableObj.SetActive(false);
        }
        else
        {
            m_EnableObj.SetActive(false);
            m_DisableObj.SetActive(true);
        }

        if(m_Detail != null)
        {
            m_Detail.text = detail;
        }
        // Reset so that Update runs CheckLength again for the new description.
        m_CheckLength = false;
        m_Stock.text = num.ToString();


        m_URL = url;
        // Hidden by default and shown again only when url has two or more characters.
        m_URLButton.gameObject.SetActive(false);
        if (m_URL == null || m_URL == "" || m_URL.Length <= 1)
        {
            
        }
        else
        {
            m_URLButton.gameObject.SetActive(true);
            // Otherwise m_URLLabel1 keeps whatever text it already had, possibly from an earlier
            // SetData call.
            if(have == true && site)
            {
                m_URLLabel1.text = SR.CouponButtonDetail;
            }
        }

        m_URLLabel2.text = SR.CouponButtonOutside;

        // 交換コード
        m_Code = code;
        // An empty or one-character code shows the OK button; a longer code shows the code button
        // in its place.
        if (m_Code == null || m_Code == "" || m_Code.Length <= 1)
        {
            m_OKButton.gameObject.SetActive(true);
            m_CodeButton.gameObject.SetActive(false);
        } else
        {
            m_OKButton.gameObject.SetActive(false);
            m_CodeButton.gameObject.SetActive(true);
            m_CodeLabel.text = SR.CouponButtonViewCode;
        }

        // Runs before the grids reposition, after m_Detail.text has been set.
        SetOffset();

        m_TextGrid.Reposition();
        // Besides the immediate Reposition, the flag asks each grid to lay out again on its own
        // update.
        m_TextGrid.repositionNow = true;
        m_ButtonGrid.Reposition();
        m_ButtonGrid.repositionNow = true;
    }

    public void EnableOKButton(bool enable)
    {
        m_OKButton.isEnabled = enable;
    }

    public void OnClickOK()
    {
        if (onClick != null)
        {
            onClick();
        }
    }

    public void OnClickURL()
    {
        if (onClickURL != null)
        {
            onClickURL(m_URL);
        }
    }

    public void OnClickCode()
    {
        if (onClickCode != null)
        {
            onClickCode();
        }
    }

    /// <summary>
    /// サイズ取得バグを回避したり
    /// </summary>
    void SetOffset()
    {
        if (m_Detail == null)
            return;

        // The line count is the label height divided by the font size, rounded. Example: height 66
        // with font size 22 gives 3 lines, so pos.y = -10 + (-22 × 2) = -54. Eight lines would
        // give -164, which is clamped to -142.
        int orgsize = m_Detail.fontSize;
        float size = m_Detail.localSize.y / orgsize;
        int line = Mathf.RoundToInt(size);

        Vector3 pos = m_OffsetBase.localPosition;
        pos.y = m_OffsetStart;
        if (line > 1)
        {
            pos.y += m_OffsetY * (line - 1);
        }

        // The sign of m_OffsetLimit sets the clamp direction. A limit of zero turns off both
        // clamps.
        if (m_OffsetLimit < 0.0f && pos.y < m_OffsetLimit)
        {
            pos.y = m_OffsetLimit;
        }

        if (m_OffsetLimit > 0.0f && pos.y > m_OffsetLimit)
        {
            pos.y = m_OffsetLimit;
        }

        m_OffsetBase.localPosition = pos;
    }

    void CheckLength()
    {
        if (m_TextScroll != null)
        {
            // When the text fits, the scroll view, its vertical scrollbar and the description's
            // BoxCollider are all turned off, so the text cannot be dragged.
            bool move = m_TextScroll.shouldMoveVertically;
            m_TextScroll.enabled = move;
            m_TextScroll.verticalScrollBar.gameObject.SetActive(move);

            var collider = m_Detail.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = move;
            }
        }

        // Set after a single pass, so the check does not run again until SetData clears the flag.
        m_CheckLength = true;
    }
}

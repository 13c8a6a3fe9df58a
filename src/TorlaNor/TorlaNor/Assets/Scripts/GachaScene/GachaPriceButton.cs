using UnityEngine;
using System;
using Solnelix.Models;

/// <summary>
/// ガチャを回すボタン（価格と回数を表示し、押されたらガチャの種類と割引を渡す）
/// </summary>
public class GachaPriceButton : MonoBehaviour
{
    //ガチャ名（1回・10連など）
    [SerializeField]
    private UILabel m_Name = null;
    //価格
    [SerializeField]
    private UILabel m_Price = null;
    //支払いアイテムのアイコン
    [SerializeField]
    private UISprite m_CostIcon = null;

    private GachaTypeItemController m_Item;
    private GachaOptionData m_Option;
    private int m_IsDiscount;
    private Action<GachaTypeItemController, GachaOptionData, int> m_Action;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="a_Item">筐体</param>
    /// <param name="a_Option">ガチャの種類</param>
    /// <param name="a_IsDiscount">割引（1日限定価格）かどうか</param>
    /// <param name="a_Action">押された時の処理</param>
    public void Init(GachaTypeItemController a_Item, GachaOptionData a_Option, int a_IsDiscount, Action<GachaTypeItemController, GachaOptionData, int> a_Action)
    {
        m_Item = a_Item;
        m_Option = a_Option;
        m_IsDiscount = a_IsDiscount;
        m_Action = a_Action;

        m_Name.text = a_Option.Name;
        m_Price.text = a_Option.Cost(a_IsDiscount).ToString();
        ItemTypeData.SetItemIcon(m_CostIcon, a_Option.CostType);
    }

    public void OnClick()
    {
        if (m_Action == null)
        {
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
        m_Action(m_Item, m_Option, m_IsDiscount);
    }
}

/*
 * Fills one block of gacha buttons for a single cost type: a balloon with the player's holding of
 * that currency, then one price button per option under its own grid. A positive toll value picks
 * the discount button prefab and passes that value to each button; otherwise the regular prefab
 * gets 0. After all buttons exist, ReGrid places them on one line.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

/// <summary>
/// ガチャスクロールビューに並ぶものの集合体の生成クラス
/// </summary>
public class GachaButtonUIBloakController : MonoBehaviour
{
    //所持アイテム
    [SerializeField]
    private GachaHaveBalloon m_MyItem = null;

    //ボタン群を配置するグリッド
    [SerializeField]
    private UIGrid m_Grid = null;

    //ガチャ回すボタン群
    private List<GachaPriceButton> m_ButtonList;

    //支払いの種別
    private GameItemType m_CostType;       

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="a_CostType">支払いの種別</param>
    /// <param name="a_IsToll">決済の種別</param>
    /// <param name="a_Item">ガチャの種別</param>
    /// <param name="a_Options">ボタンの項目</param>
    /// <param name="a_Button_Prefub">ボタンのプレファブ</param>
    public void Init(GameItemType a_CostType, int a_IsToll, GachaTypeItemController a_Item, List<GachaOptionData> a_Options, GameObject a_Button_Prefub, GameObject a_ButtonDiscount_Prefub, System.Action<GachaTypeItemController, GachaOptionData, int> a_Action)
    {
        m_CostType = a_CostType;
        m_ButtonList = new List<GachaPriceButton>( a_Options.Count );

        // The pay flag comes from the cost type together with the toll value and decides what the
        // balloon counts.
        m_MyItem.Set(m_CostType, GachaOptionData.IsPay(m_CostType, a_IsToll));
        for (int o = 0; o < a_Options.Count; ++o)
        {
            GameObject newObj;
            int isToll = 0;
            if(a_IsToll > 0)
            {
                newObj = NGUITools.AddChild(m_Grid.gameObject, a_ButtonDiscount_Prefub);
                isToll = a_IsToll;
            }
            else
            {
                newObj = NGUITools.AddChild(m_Grid.gameObject, a_Button_Prefub);
                
            }
            GachaPriceButton uitry = newObj.GetComponent<GachaPriceButton>();
            uitry.Init(a_Item, a_Options[o], isToll, a_Action);
            m_ButtonList.Add( uitry );
        }

        ReGrid();
    }

    #region Grid関係メソッド

    /// <summary>
    /// 大ボタン群を参照しグリッドを組み直します
    /// </summary>
    [ContextMenu("グリッド読み直し")]
    public void ReGrid()
    {
        // Setting the line length to the button count keeps every button in one row, so three
        // options give one row of three.
        m_Grid.GetComponent<UIGrid>().maxPerLine = m_ButtonList.Count;
        m_Grid.GetComponent<UIGrid>().Reposition();
    }

    #endregion
}

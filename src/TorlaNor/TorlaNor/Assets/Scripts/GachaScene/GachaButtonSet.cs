/*
 * Builds the row of gacha button blocks for one selected gacha type. Set_Chassis clears the old
 * blocks, copies the type's options and groups them by filter into up to three blocks: discounted
 * diamond options, all diamond options, and friend-point options, skipping any group that is
 * empty. Each block is a prefab child of the grid, set up with its cost type, a toll value of 1
 * for the discount block and 0 otherwise, both button prefabs and the press callback. ReGrid then
 * puts every block on one line and resets the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Solnelix.Models;

/// <summary>
/// ガチャボタンセットコントローラー
/// </summary>
public class GachaButtonSet : MonoBehaviour
{
    //ボタンの土台
    public GachaTypeItemController m_ActiveChassis { get; private set; }

    //ガチャ延長要素を生成する親
    [SerializeField]
    private GameObject m_UIBloak_Prefub = null;
    //ガチャボタン要素
    [SerializeField]
    private GameObject m_Button_Prefub = null;
    //ガチャボタン要素
    [SerializeField]
    private GameObject m_ButtonDiscount_Prefub = null;
    //UI設置用グリッド
    [SerializeField]
    private UIGrid m_UIBloakGrid = null;

    //ガチャボタンのコトローラリスト
    private List<GachaButtonUIBloakController> m_UIBloak;

    //スクロール
    [SerializeField]
    private UIScrollView m_Scroll = null;
        
    /// <summary>
    /// GachaItemからボタンを生成
    /// </summary>
    public void Set_Chassis(GachaTypeItemController a_Chassis, Action<GachaTypeItemController, GachaOptionData, int> a_Action)
    {
        Clear();
        
        m_ActiveChassis = a_Chassis;
        // A null or empty option list returns with the chassis stored and the old blocks already
        // gone.
        if (m_ActiveChassis.m_OptionData == null)
        {
            return;
        }
        if( m_ActiveChassis.m_OptionData.Count == 0 )
        {
            return;
        }

        var _GachaData = new List<GachaOptionData>( m_ActiveChassis.m_OptionData.Count );
        for ( int i = 0; i < m_ActiveChassis.m_OptionData.Count; ++i )
        {
            _GachaData.Add( m_ActiveChassis.m_OptionData[ i ] );
        }

        List<GachaOptionData> tempbloak = _GachaData.FindAll(g_data => g_data.IsDiscount == 1 && g_data.CostType == GameItemType.Diamond);
        if (tempbloak.Count > 0)
        {
            GameObject newObj = NGUITools.AddChild(m_UIBloakGrid.gameObject, m_UIBloak_Prefub);
            GachaButtonUIBloakController uiblok = newObj.GetComponent<GachaButtonUIBloakController>();
            uiblok.Init(GameItemType.Diamond, 1, m_ActiveChassis, tempbloak, m_Button_Prefub, m_ButtonDiscount_Prefub, a_Action);
            m_UIBloak.Add(uiblok);
        }
        // Emptying the list here is fine because Init only reads it during the call.
        tempbloak.Clear();

        // This filter also matches discounted diamond options, so those show in both blocks; one
        // discounted diamond, one normal diamond and one friend-point option give three blocks
        // holding one, two and one buttons.
        tempbloak = _GachaData.FindAll(g_data => g_data.CostType == GameItemType.Diamond);
        if (tempbloak.Count > 0)
        {
            GameObject newObj = NGUITools.AddChild(m_UIBloakGrid.gameObject, m_UIBloak_Prefub);
            GachaButtonUIBloakController uiblok = newObj.GetComponent<GachaButtonUIBloakController>();
            uiblok.Init(GameItemType.Diamond, 0, m_ActiveChassis, tempbloak, m_Button_Prefub, m_ButtonDiscount_Prefub, a_Action);
            m_UIBloak.Add(uiblok);
        }
        tempbloak.Clear();

        tempbloak = _GachaData.FindAll(g_data => g_data.CostType == GameItemType.FriendPoint);
        if (tempbloak.Count > 0)
        {
            GameObject newObj = NGUITools.AddChild(m_UIBloakGrid.gameObject, m_UIBloak_Prefub);
            GachaButtonUIBloakController uiblok = newObj.GetComponent<GachaButtonUIBloakController>();
            uiblok.Init(GameItemType.FriendPoint, 0, m_ActiveChassis, tempbloak, m_Button_Prefub, m_ButtonDiscount_Prefub, a_Action);
            m_UIBloak.Add(uiblok);
        }
        tempbloak.Clear();

        ReGrid();        
    }

    /// <summary>
    /// 大ボタン群を参照しグリッドを組み直します
    /// </summary>
    [ContextMenu("グリッド読み直し")]
    public void ReGrid()
    {
        // Setting the line length to the block count keeps all blocks side by side in a single
        // row.
        m_UIBloakGrid.GetComponent<UIGrid>().maxPerLine = m_UIBloak.Count;
        m_UIBloakGrid.GetComponent<UIGrid>().Reposition();
        m_Scroll.ResetPosition();
    }

    /// <summary>
    /// ガチャボタンセットの有効無効を設定
    /// </summary>
    public void Set_ButtonEnabled(bool a_Enable)
    {
        gameObject.SetActive(a_Enable);
        if (a_Enable) m_Scroll.ResetPosition();
    }

    /// <summary>
    /// ボタン群をクリアする
    /// </summary>
    public void Clear()
    {
        if (m_UIBloak == null || m_ActiveChassis == null)
        {
            // Before any chassis has been set this only creates the list; afterwards each block's
            // GameObject is destroyed and the list emptied.
            m_UIBloak = new List<GachaButtonUIBloakController>();
        }
        else if ( m_UIBloak.Count != 0)
        {
            for(int i = 0 ; i < m_UIBloak.Count; ++i)
            {
                NGUITools.Destroy( m_UIBloak[ i ].gameObject );
            }
            m_UIBloak.Clear();
        }
    }
}

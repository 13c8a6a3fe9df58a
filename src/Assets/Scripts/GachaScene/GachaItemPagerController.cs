/*
 * Keeps a row of page dots, one NGUI child per page made from a prefab, and marks the current
 * page. AddPage adds a dot, RePosition lays the row out through the UIGrid, and SetPager gives the
 * chosen dot the highlighted sprite and every other dot the plain one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaItemPagerController : MonoBehaviour
{
    //動的に生成するたまの親
    [SerializeField]
    private GameObject m_PagerPrefab = null;

    //オブジェクト管理用リスト
    private List<UISprite> m_Pagers;

    /// <summary>
    /// ページを増やす。（球を増やす）
    /// </summary>
    public void AddPage()
    {
        if(m_Pagers == null)
        {
            m_Pagers = new List<UISprite>();
        }

       GameObject bm = NGUITools.AddChild(gameObject, m_PagerPrefab);
       m_Pagers.Add(bm.GetComponent<UISprite>());
    }

    /// <summary>
    /// 玉を再度配置する。
    /// </summary>
    public void RePosition()
    {
        GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// ページ表示を更新する。
    /// </summary>
    /// <param name="index">インデックス</param>
    public void SetPager(int index)
    {
        if (m_Pagers == null)
        {
            return;
        }
        // Ignores indices outside 0 to Count-1, and calls made before any AddPage; with 3 dots,
        // index 3 or -1 changes nothing.
        if(m_Pagers.Count <= index)
        {//存在しないインデックス指定を拒否
            return;
        }
        if(0 > index)
        {
            return;
        }

        for(int i = 0; i < m_Pagers.Count; ++i)
        {
            m_Pagers[i].depth = 10;

            if (i == index)
            {
				m_Pagers[i].spriteName = "banner_page2";
            }
            else
            {
				m_Pagers[i].spriteName = "banner_page1";
            }
        }
    }
}

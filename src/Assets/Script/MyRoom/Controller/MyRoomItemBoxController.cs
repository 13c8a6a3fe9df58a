/*
 * Builds and pages the item box grid of owned furniture. ResetType filters the data controller's
 * furniture by the category in m_Select and runs CreateList. CreateList clears old pages, sorts by
 * the option in m_SortPopup, lays items out eight per page, restores the page saved in m_Select
 * and re-enables the scene buttons. The current page is held as the scroll bar value and converted
 * by Set_NowPageNum and Get_NowPageNum, which the arrow callbacks and ScrollChange use.
 * m_ItemFurniture keeps the created item components so that one item or all of them can be
 * refreshed.
 */
using UnityEngine;

using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

using Solnelix;
using Solnelix.Models;

public class MyRoomItemBoxController : BaseListController
{
    [SerializeField]
    protected MyRoomMainCateGory m_Select;

    /// <summary>
    /// ソートの窯
    /// </summary>
    public MyRoomItemBoxSortPopup m_SortPopup;

    [SerializeField]
    private ArrowController m_arrow = null;

    [SerializeField]
    private GameObject _itemEmpty = null;

    [SerializeField]
    private UILabel m_HaveNum = null;

    private MyRoomSceneController m_Scene = null;
    private MyRoomRoomController m_Room = null;
    private MyRoomSoldBox m_SoldBox = null;
    private MyRoomDataController m_DataCtrl = null;

    /// <summary>
    /// ボックス内のアイテム
    /// </summary>
    public List<MyRoomItemFurniture> m_ItemFurniture;


    /// <summary>
    /// 1ページに8つ
    /// </summary>
    private int m_ItemPerPage = 8;



    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(MyRoomSceneController a_Scene, MyRoomDataController a_DataCtrl, MyRoomRoomController a_Room, MyRoomSoldBox a_SoldBox)
    {
        m_DataCtrl = a_DataCtrl;
        m_Scene = a_Scene;
        m_Room = a_Room;
        m_SoldBox = a_SoldBox;

        // Must exist before CreateList, DestroyPage or AddItemToPage run, since they use it
        // without a null check.
        m_ItemFurniture = new List<MyRoomItemFurniture>();

        m_SortPopup.Init(this);
        m_Select.Init(this, a_Scene);

        if (m_arrow != null)
        {
            m_arrow.onClickPrev = OnClickPrev;
            m_arrow.onClickNext = OnClickNext;
            // The arrows start at page 0 of 1 until a list is built.
            m_arrow.SetValue(0, 1, false);
        }
    }

    private IEnumerator CreateList(object param, int itemPerPage)
    {
        // Shows the total owned count against the profile capacity, not the filtered count.
        m_HaveNum.text = m_DataCtrl.m_MyFurniture.Count + "/" + SystemManager.Instance.CurrentProfile.BasicInfo.FurnitureCapacity;

        //先に今登録されてるページは消しちゃいます
        DestroyPage();

        // A null list leaves the box with no pages.
        if (param == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.01f);

        List<MyFurnitureData> items = param as List<MyFurnitureData>;

        //ここでソートする。
        switch (m_SortPopup.m_SortOrder)
        {
            case FurnitureSortOptions.ID:
                items.Sort(Sort_ID);
                break;

            case FurnitureSortOptions.PLACED:
                items.Sort(Sort_PLACED);
                break;

            case FurnitureSortOptions.PRICE:
                items.Sort(Sort_PRICE);
                break;

            case FurnitureSortOptions.RARITY:
                items.Sort(Sort_RARITY);
                break;

        }


        // The page count rounds up: 17 items at 8 per page gives 2 with remainder 1, so 3 pages.
        int total = items.Count;
        PageCount = total / itemPerPage;
        if (total % itemPerPage != 0) PageCount++;

        for (int pageCounter = 0; pageCounter < PageCount; pageCounter++)
        {
            GameObject page = NGUITools.AddChild(m_ScrollView, m_PagePrefab);
            page.name = "Page_" + (pageCounter + 1);

            for (int i = 0; i < itemPerPage; i++)
            {
                if (0 < total)
                {
                    //--- 1つずつ減らしちゃう
                    total--;
                    // Items are taken from the end of the sorted list, so the first slot of page 1
                    // holds the last sorted record and the grid shows the reverse of the sort
                    // order.
                    AddItemToPage(page, items[total]);
                }
                else
                {
                    //--- 空洞
                    NGUITools.AddChild(page, _itemEmpty);
                }
            }

            //----ページにできた分整列をします。
            page.GetComponent<UIGrid>().Reposition();
            // Pages sit 640 units apart along x, one per horizontal slot for the centring scroll
            // view.
            page.transform.localPosition = new Vector3(640 * pageCounter, 0, 0);
            // Yields once per page so that building a long list is spread over frames.
            yield return 0;
        }

        //--- ゲームしてなかったページ保存してればそこにうつるよ
        int l_Page = m_Select.GetPage();

        Debug.Log( "保存されたページ" + l_Page + "現在のページの最大値" + (this.PageCount-1) );

        // Clamps a saved page that no longer exists: saved page 4 with 3 pages becomes 2, and with
        // no pages it becomes 0. The clamped value is saved back to m_Select.
        if (this.PageCount - 1 < l_Page)
        {
            l_Page = this.PageCount - 1;
            if (l_Page < 0)
            {
                l_Page = 0;
            }
            m_Select.SetPage(l_Page);

            Debug.Log("保存されたページ" + m_Select.GetPage());

        }


        // Sets the scroll bar first because the pager and arrow calls read the page back from it.
        this.Set_NowPageNum(l_Page);

        //ページ送りを初期化してあげます。
        this.m_PagerController.Begin(
            this.Get_MaxPageNum(),
            this.Get_NowPageNum() );

        //--- 矢印戻す
        this.OnChange( this.Get_NowPageNum(), this.Get_MaxPageNum() );

        yield return new WaitForSeconds(0.15f);

        m_ScrollView.GetComponent<UICenterOnChild>().Recenter();
        LoadingLite.Hide();
        m_Scene.m_BottonFlg = true;
    }

    protected override void AddItemToPage(GameObject page, object data)
    {
        // Each created item is registered in m_ItemFurniture so DestroyPage and SetItemState can
        // reach it.
        var newItem = NGUITools.AddChild(page, m_ItemPrefab);
        MyRoomItemFurniture m_Furniture = newItem.GetComponent<MyRoomItemFurniture>();
        m_Furniture.Init(
            m_Scene,
            m_Room,
            this,
            m_SoldBox,
            (MyFurnitureData)data,
            m_DataCtrl
            );
        this.m_ItemFurniture.Add(m_Furniture);
    }

    private void DestroyPage()
    {
        for (int i = 0; i < m_ItemFurniture.Count; i++)
        {
            NGUITools.Destroy(m_ItemFurniture[i].gameObject);
        }
        m_ItemFurniture.Clear();

        // Removes each page's children and then the page itself. Because the loops always inspect
        // child 0, they end only if each destroy detaches the object from its parent at once.
        while( m_ScrollView.transform.childCount > 0)
        {
            while (m_ScrollView.transform.GetChild(0).childCount > 0)
            {
                NGUITools.Destroy(m_ScrollView.transform.GetChild(0).GetChild(0).gameObject);
            }

            NGUITools.Destroy(m_ScrollView.transform.GetChild(0).gameObject);
        }

        PageCount = 0;


    }

    public IEnumerator ResetType()
    {
        LoadingLite.Show();
        yield return new WaitForSeconds(0.01f);

        // Buttons stay disabled until CreateList re-enables them.
        m_Scene.m_BottonFlg = false;     
        DestroyPage();


        List<MyFurnitureData> l_MyFurniture = null;

        // A negative m_Mode shows every non-null record. A negative m_SubMode filters by main type
        // only; otherwise both types must match.
        if ( m_Select.m_Mode <0 )
        {
            l_MyFurniture = m_DataCtrl.m_MyFurniture.FindAll( d => d != null );
        }
        else if ( m_Select.m_SubMode < 0 )
        {
            l_MyFurniture = m_DataCtrl.m_MyFurniture.FindAll( d => d.Data.Type_Main == m_Select.m_Mode );
        }
        else
        {
            l_MyFurniture = m_DataCtrl.m_MyFurniture.FindAll( d => d.Data.Type_Main == m_Select.m_Mode && d.Data.Type_Sub== m_Select.m_SubMode );
        }

        // Waits for the whole build, so ResetType finishes only after the pages exist.
        yield return StartCoroutine( this.CreateList( l_MyFurniture, this.m_ItemPerPage ) );


    }


    /// <summary>
    /// 今見ているページを設定する
    /// </summary>
    private void Set_NowPageNum(int l_set)
    {
        // A negative page sets the bar to 0, and a page above the page count sets it to that
        // count. Both return without moving the scroll view.
        if (l_set < 0)
        {
            this.m_ScrollBar.value = 0;
            return;
        }
        else if (l_set > this.Get_MaxPageNum())
        {
            this.m_ScrollBar.value = this.Get_MaxPageNum();
            return;
        }


        // Maps a page into the bar's 0..1 range: page 1 of 3 pages gives 1 / 2 = 0.5. With one
        // page or none, the value stays 1.
        float newValue = 1.0f;
        if (this.Get_MaxPageNum() > 1)
        {
            newValue = ((float)l_set) / (Get_MaxPageNum() - 1);
        }

        this.m_ScrollBar.value = newValue;
        UIScrollView scrollView = this.m_ScrollView.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.UpdatePosition();
            // Runs the drag-finished listeners for page changes made here as well as for user
            // drags.
            scrollView.onDragFinished.Invoke();
        }
    }

    /// <summary>
    /// ソート中
    /// </summary>
    int Sort_ID(MyFurnitureData a, MyFurnitureData b)
    {
        // Returns 0 if either record is null. Without DES, the higher Id sorts first, and DES
        // reverses that; the rarity and price comparers follow the same pattern.
        int ret = 0;

        if (a == null)
        {
            return ret;
        }
        if (b == null)
        {
            return ret;
        }

        if (a.Data.Id > b.Data.Id)
        {
            ret = -1;
        }
        if (a.Data.Id < b.Data.Id)
        {
            ret = 1;
        }

        if (m_SortPopup.m_AscDesOrder == FurnitureSortOptions.DES)
        {
            ret = ret * -1;
        }

        return ret;
    }
    int Sort_PLACED(MyFurnitureData a, MyFurnitureData b)
    {
        int ret = 0;

        if (a == null)
        {
            return ret;
        }
        if (b == null)
        {
            return ret;
        }

        // Unlike the other comparers, the base order here puts the lower Placed_Id first.
        if (a.Placed_Id < b.Placed_Id)
        {
            ret = -1;
        }
        if (a.Placed_Id > b.Placed_Id)
        {
            ret = 1;
        }

        if (m_SortPopup.m_AscDesOrder == FurnitureSortOptions.DES)
        {
            ret = ret * -1;
        }

        return ret;
    }
    int Sort_RARITY(MyFurnitureData a, MyFurnitureData b)
    {
        int ret = 0;

        if (a == null)
        {
            return ret;
        }
        if (b == null)
        {
            return ret;
        }

        if (a.Data.Rarity > b.Data.Rarity)
        {
            ret = -1;
        }
        if (a.Data.Rarity < b.Data.Rarity)
        {
            ret = 1;
        }

        if (m_SortPopup.m_AscDesOrder == FurnitureSortOptions.DES)
        {
            ret = ret * -1;
        }

        return ret;
    }
    int Sort_PRICE(MyFurnitureData a, MyFurnitureData b)
    {
        int ret = 0;

        if (a == null)
        {
            return ret;
        }
        if (b == null)
        {
            return ret;
        }

        if (a.Data.Price > b.Data.Price)
        {
            ret = -1;
        }
        if (a.Data.Price < b.Data.Price)
        {
            ret = 1;
        }

        if (m_SortPopup.m_AscDesOrder == FurnitureSortOptions.DES)
        {
            ret = ret * -1;
        }

        return ret;
    }



    #region 矢印
    /// <summary>
    /// ページの最大数
    /// </summary>
    private int Get_MaxPageNum()
    {
        // Counts the scroll view's children, so the result reflects the pages currently built.
        return this.m_ScrollView.transform.childCount;
    }

    /// <summary>
    /// スクロールバーから今見ているページを割り出す
    /// </summary>
    private int Get_NowPageNum()
    {
        // Inverse of Set_NowPageNum: value 0.5 with 3 pages gives round(0.5 * 2) = 1. With one
        // page the result is always 0.
        return Mathf.RoundToInt(this.m_ScrollBar.value * (this.Get_MaxPageNum() - 1));
    }

    private void OnChange(int current, int max)
    {
        if (m_arrow != null)
        {
            m_arrow.SetValue(current, max, false);
        }
    }

    public void OnClickPrev()
    {
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
        // On page 0 this passes -1, which Set_NowPageNum turns into bar value 0.
        this.Set_NowPageNum( this.Get_NowPageNum() - 1);
    }
    public void OnClickNext()
    {
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
        this.Set_NowPageNum(this.Get_NowPageNum() + 1);
    }
    #endregion

    public void Scroll( bool l_flg )
    {
        // Switches dragging and snap-to-page together.
        this.m_ScrollView.GetComponent<UIScrollView>().enabled = l_flg;
        this.m_ScrollView.GetComponent<UICenterOnChild>().enabled = l_flg;
    }

    public void ScrollChange()
    {
        // Saves the page in m_Select so the next CreateList restores it, then syncs the pager and
        // the arrows.
        int l_page = this.Get_NowPageNum();
        this.m_Select.SetPage( l_page );
        this.m_PagerController.Set( l_page );

        this.OnChange(l_page, this.Get_MaxPageNum());
    }

    /// <summary>
    /// ソートポップアップ表示
    /// </summary>
    public void ShowSortPopup()
    {
        // m_BottonFlg blocks opening while the list is rebuilding, and it is set back to true once
        // Show returns.
        if (!m_Scene.m_BottonFlg) return;

        m_Scene.m_BottonFlg = false;

        m_SortPopup.Show();

        m_Scene.m_BottonFlg = true;
    }

    /// <summary>
    /// 特定のアイテムのみ表示を更新する
    /// </summary>
    public void SetItemState(int a_Id)
    {
        if (m_ItemFurniture == null) return;

        // Refreshes only the first item whose record Id matches; an unknown Id does nothing.
        var l_ItemFurniture = m_ItemFurniture.Find(f => f.m_MyData.Id == a_Id);

        if (l_ItemFurniture == null) return;

        l_ItemFurniture.SetState();
    }
    /// <summary>
    /// アイテムの表示を更新する
    /// </summary>
    public void SetItemStateAll()
    {
        if (m_ItemFurniture == null) return;
        // Refreshes every item currently on the pages.
        for (int i = 0; i < m_ItemFurniture.Count; i++)
        {
            m_ItemFurniture[i].SetState();
        }
    }
}

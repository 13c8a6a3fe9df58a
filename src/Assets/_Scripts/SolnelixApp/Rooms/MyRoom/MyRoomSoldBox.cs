/*
 * Manages the sale bag, a grid of up to MAX_SOLD_OUT_ITEM furniture cells picked from the item
 * box, together with running coin and medal totals. ModifiedSoldOut adds or removes a cell and
 * keeps the item box's selection numbers matched to grid order. SaleButtonClicked opens the
 * rare-item popup when any bag item has rarity 3 or more, and otherwise opens the sale popup.
 * Confirming leads to OnSellClick, which sells the items one by one through ApiSold, after which
 * SoldEnd updates the scene. The scene's m_BottonFlg is shared with the popups and cells as a lock
 * against overlapping taps. Init must run before any other call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

public class MyRoomSoldBox : MonoBehaviour
{
	// 売却バッグ内のアイテムの最大値
	public const int MAX_SOLD_OUT_ITEM = 10;

    [SerializeField]
    private GameObject[] m_BackButton;
    [SerializeField]
    private UIGrid _soldOutItemGrid;
    [SerializeField]
    private GameObject m_SoldItem;
    [SerializeField]
    private UIButton _saleButton;
    [SerializeField]
    private UIButton _soldButton;
    [SerializeField]
    private MyRoomSoldPopup m_SoldPopup;
	[SerializeField]
	private MyRoomSold3RarePopup m_Sold3RarePopup;
    public SoldMoneyController SoldCoinController;
	public SoldMoneyController SoldMedalController;
    
    
    /// <summary>
    /// インスペクタ上で設定してはいけないオブジェクト
    /// </summary>
    private MyRoomItemBoxController m_ItemBox;
	/// <summary>
	/// The owned-furniture list passed to Init; sale data is looked up here by Id.
	/// </summary>
	private List<MyFurnitureData> m_MyFurniture;
	[SerializeField]
	private GameObject _tipsObject;
	[HideInInspector]
	public MyRoomSceneController m_Scene;

    /// <summary>
    /// 売却バッグ内のアイテム数
    /// </summary>
    public int NumberOfSoldItem
    {
        get
        {
            // A null child list counts as an empty bag.
            if (_soldOutItemGrid.GetChildList() == null)
                return 0;
            return _soldOutItemGrid.GetChildList().Count;
        }
    }
	
	/**
	* 売却リスト（家具データ）取得
	*/
	public List<MyFurnitureData> Get_SellingList_MyFurniture()
    {
		List<MyFurnitureData> l_result=new List<MyFurnitureData>( );

		foreach (var item in _soldOutItemGrid.GetComponentsInChildren<MyRoomSoldItemFurniture>(true))
		{
			// Skips furniture whose Placed_Id is above zero, so the result can be shorter than the
			// number of cells; the order follows the grid's children.
			var data = m_MyFurniture.Find(f => f.Id == item.Id && f.Placed_Id<=0);
			if (data != null)
				l_result.Add(data);
		}

		return l_result;
	}
	
	/**
	* 売却リスト取得
	*/
	public List<GameObject> Get_SellingList_GameObject()
	{
		List<GameObject> l_result=new List<GameObject>( );
		foreach (var item in _soldOutItemGrid.GetComponentsInChildren<MyRoomSoldItemFurniture>(true))
		{
			l_result.Add(item.gameObject);
		}
		return l_result;
	}
	
	/**
	* 売却リスト内の位置取得
	*/
	public int Get_SellingListId(int id)
	{
		int l_num=0;
		// Gives the zero-based position in grid child order, or -1 when no cell has the id.
		foreach (var item in _soldOutItemGrid.GetComponentsInChildren<MyRoomSoldItemFurniture>(true))
		{
			if (item.Id == id)
				return l_num;
			l_num++;
		}
		return -1;
	}


    
    
    /// <summary>
    /// 初期化
    /// </summary>
	public void Init(MyRoomSceneController a_Scene, List<MyFurnitureData> a_MyFurniture, MyRoomItemBoxController a_ItemBox)
    {
        // Set false so that a later IShow(true) is not skipped by its equality check.
        IsShow = false;

		m_Scene = a_Scene;
        this.m_MyFurniture = a_MyFurniture;
        this.m_ItemBox = a_ItemBox;
        CheckMoneyArrowAndButtonStatus();

        SoldCoinController.ResetCoin();
		SoldMedalController.ResetCoin();

		m_SoldPopup.Init(this);
		m_Sold3RarePopup.Init(this);

        gameObject.SetActive(false);
    }

    public void ModifiedSoldOut(ModifiedType mType, int a_MyID)
    {
        MyRoomItemFurniture l_foundCell = m_ItemBox.m_ItemFurniture.Find(f => f.m_MyData.Id == a_MyID);
        MyFurnitureData l_MyFurnitureData = m_MyFurniture.Find(f => f.Id == a_MyID);
        int l_totalMoney = 0;
		int l_totalMedal = 0;

        switch (mType)
        {
            case ModifiedType.Add:
                // Ids with no item box cell are ignored.
                if (l_foundCell == null)
                    return;
                l_totalMoney = l_MyFurnitureData.Data.Price;
				l_totalMedal = l_MyFurnitureData.Data.Medal;
                // With the bag full this returns before the totals are applied, so the coin and
                // medal counts stay unchanged.
                if (_soldOutItemGrid.transform.childCount >= MAX_SOLD_OUT_ITEM)
                    return;
                var addObj = NGUITools.AddChild(_soldOutItemGrid.gameObject, m_SoldItem);
                addObj.GetComponent<MyRoomSoldItemFurniture>().SetItemData(this, l_foundCell);
                _soldOutItemGrid.AddChild(addObj.transform);
                // The selection number is the new cell's zero-based index, so the third item added
                // gets 2.
                l_foundCell.SetSelectedNumber(_soldOutItemGrid.transform.childCount - 1, true);
				
				Debug.Log("Add"+l_foundCell.m_MyData.Id);
                break;
            case ModifiedType.Remove:
                // Negative totals take the item's price and medal value back off the running
                // counts.
                l_totalMoney = -l_MyFurnitureData.Data.Price;
				l_totalMedal = -l_MyFurnitureData.Data.Medal;
                var l_cellsInSoldOutGrid = _soldOutItemGrid.GetComponentsInChildren<MyRoomSoldItemFurniture>(true);
                MyRoomSoldItemFurniture l_foundSoldItem = l_cellsInSoldOutGrid.FirstOrDefault(e => e.Id == l_MyFurnitureData.Id);
                if (l_foundSoldItem == null) return;
                
                _soldOutItemGrid.RemoveChild(l_foundSoldItem.gameObject.transform);
                NGUITools.Destroy(l_foundSoldItem.gameObject);
				Debug.Log("Remove"+ l_MyFurnitureData.Id);
				
                // The item box cell, if it still exists, loses its selection mark.
                if (l_foundCell != null)
                    l_foundCell.SetSelectedNumber(-1, false);

                // Renumbers the cells left in the grid. Removing B from A, B, C gives A 0 and C 1.
                for (int i = 0; i < _soldOutItemGrid.transform.childCount; i++)
                {
                    var l_SoldItem = _soldOutItemGrid.GetChild(i).GetComponent<MyRoomSoldItemFurniture>();
					Debug.Log("Update"+l_SoldItem.Id);
                    var l_ItemCell = m_ItemBox.m_ItemFurniture.Find(f => f.m_MyData.Id == l_SoldItem.Id);
                    if (l_ItemCell == null) continue;
                    l_ItemCell.SetSelectedNumber(i, true);
                }
                break;
        }
        // Refreshes the sell button and tips before the totals change.
        CheckMoneyArrowAndButtonStatus();
        SoldCoinController.AddCoin(l_totalMoney);
		SoldMedalController.AddCoin(l_totalMedal);
    }
    public void SaleButtonClicked()
    {
		// Taps are ignored while another action holds the scene's button lock.
		if(!m_Scene.m_BottonFlg)
			return;
		m_Scene.m_BottonFlg=false;

		var l_data = Get_SellingList_MyFurniture();
		var l_3rare = new List<MyFurnitureData>();
		foreach(var data in l_data)
		{
			if(data.Data.Rarity>=3)
				l_3rare.Add(data);
		}
		if (l_3rare.Count>0)
			m_Sold3RarePopup.Show();
		else
        	m_SoldPopup.Show();

		// Releases the lock at once; from here on each popup guards itself with its own m_flg.
		m_Scene.m_BottonFlg = true;
    }
	
	/// <summary>
	/// Called by the rare-item popup once its confirm has closed it.
	/// </summary>
	public void OnConfirmClick()
	{
		Debug.Log("OnConfirmClick");
		m_SoldPopup.Show();
	}

	public void OnSellClick()
	{
		if(!m_Scene.m_BottonFlg)
			return;
		m_Scene.m_BottonFlg=false;

		// Both lists are read before the cells are destroyed, because Get_SellingList_MyFurniture
		// finds its items through the grid's children.
		var l_SellingList_GameObject = Get_SellingList_GameObject();
		var l_sellItem= Get_SellingList_MyFurniture();
        if (l_SellingList_GameObject == null)
        {
            Debug.Log("売る家具がありません");
            return;
        }
        if (l_SellingList_GameObject.Count == 0)
        {
            Debug.Log("売る家具がありません");
            return;
        }
		Debug.Log("OnSellClick"+l_SellingList_GameObject.Count+"個の家具を売る"+l_sellItem+"個の家具を売る");
        for (int i = 0; i < l_SellingList_GameObject.Count; i++)
        {
            NGUITools.Destroy(l_SellingList_GameObject[i]);
        }
        l_SellingList_GameObject.Clear();
		
		Debug.Log("OnSellClick"+l_SellingList_GameObject.Count+"個の家具を売る"+l_sellItem+"個の家具を売る");

		// Starts the sequential sale at index 0. Count is at least 1 here, and the list may be
		// shorter when placed furniture was skipped.
		ApiSold(0, l_sellItem);

        // The prompt appears right away, without waiting for the sale calls to finish.
        if (GlobalUIController.Instance != null)
            PopUp.CreateCommonPrompt(SR.ClosetSoldConfirmTitle, SR.ClosetSoldConfirmMsg);
		
		m_Scene.m_BottonFlg = true;
		
	}
	/// <summary>
	/// Sells one item, then on completion calls itself with the next index. For three items the
	/// calls run at 0, 1 and 2, followed by SoldEnd. A null result goes to Sold_Err and ends the
	/// chain.
	/// </summary>
	private void ApiSold(int a_index, List<MyFurnitureData> a_SoldList)
	{
		FurnitureModel.Instance.SellFurniture(a_SoldList[a_index])
		.ContinueWith(api =>
			{
				return;
			})
		.OnCompleted(api =>
			{
				if (api!=null)
				{
					++a_index;
					if (a_index < a_SoldList.Count)
						ApiSold(a_index, a_SoldList);
					else
						SoldEnd(a_SoldList);
				}
				else
				{
					Sold_Err();
				}
			});
	}

	/**
	* 売却終了
	*/
	public void SoldEnd(List<MyFurnitureData> l_Sold)
	{
		Debug.Log("SoldEnd"+l_Sold.Count+"個の家具を売る");
		// Passes the whole sold list to the scene, resets the totals, refreshes the global coin
		// display and restarts the item box through its ResetType coroutine.
		m_Scene.Sold(l_Sold);

        CheckMoneyArrowAndButtonStatus();
        SoldCoinController.ResetCoin();
		SoldMedalController.ResetCoin();
		if (GlobalUIController.Instance != null)
			GlobalUIController.Instance.UpdateCoin();
		StartCoroutine(m_ItemBox.ResetType());
	}
	
	/**
	* 売却 エラー
	*/
    private void Sold_Err()
    {
        // Tapping the error prompt clears the shared texture, forces a garbage collection and
        // navigates to the top scene.
        PopUp.CreateCommonPrompt("売却に失敗しました", "売却に失敗しました。\n一旦、時間を置いてもう一度試してみてください。", () => {
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
			ShareTexture.Instance.Clean();
			System.GC.Collect();
            NavigationHelper.Instance.Navigate(typeof(ZendeTra.TopSceneController), null, null, 0.5f, true);
        });
    }

    /// <summary>
    /// 矢印とボタン
    /// </summary>
     private void CheckMoneyArrowAndButtonStatus()
    {
        // An empty bag greys out and disables the sell button and shows the tips object.
        if (_soldOutItemGrid.GetChildList().Count <= 0)
        {
            _soldButton.defaultColor = Color.gray;
            _soldButton.enabled = false;
			_tipsObject.SetActive(true);
        }
        else
        {
            _soldButton.ResetDefaultColor();
            _soldButton.enabled = true;
			_tipsObject.SetActive(false);
        }
    }

    #region Display_UI

    /// <summary>
    /// Closetパネルがスクリーンで覆われること
    /// </summary>
    public bool IsShow { get; private set; }

    public void OnCloseTap()
    {
        if (!IsShow) return;
		if(!m_Scene.m_BottonFlg)
			return;
		m_Scene.m_BottonFlg=false;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		
		// With no return scene, the bag is emptied and the panel slides away; otherwise the app
		// navigates to the stored return scene.
		if (m_Scene.m_MyRoomSceneData.m_ReturnScene == null)
		{
			ClearSelectedItems();
			StartCoroutine(IShow(false));
		}
		else
		{
			NavigationHelper.Instance.Navigate(m_Scene.m_MyRoomSceneData.m_ReturnScene, m_Scene.m_MyRoomSceneData.m_Obj, null, 0.5f, false);
		}
    }
    private void ClearSelectedItems()
    {
		var l_myFurniture = Get_SellingList_MyFurniture();
		if (l_myFurniture == null)
			return;
		if (l_myFurniture.Count <= 0)
			return;
		// Each item is removed through ModifiedSoldOut, so the item box cells lose their selection
		// numbers and the totals are reduced one item at a time.
		for (int i=l_myFurniture.Count-1;i>=0;i--)
		{
			ModifiedSoldOut(MyRoomSoldBox.ModifiedType.Remove, l_myFurniture[i].Id);
		}
		
        SoldCoinController.ResetCoin();
		SoldMedalController.ResetCoin();
        _soldOutItemGrid.repositionNow = true;
    }
    public IEnumerator IShow(bool isShow)
    {
        // A request for the current state does nothing.
        if (IsShow == isShow) yield break;

        IsShow = isShow;
		
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_window_slide");

		if (m_Scene.m_MyRoomSceneData.m_ReturnScene == null)
		{
			m_BackButton[0].SetActive(true);
			m_BackButton[1].SetActive(false);
		}
		else
		{
			m_BackButton[0].SetActive(false);
			m_BackButton[1].SetActive(true);
		}

		Vector3 l_pos=Vector3.zero;

        if (IsShow)
        {
            gameObject.SetActive(true);

            // The sale button stays disabled while the panel is shown.
            _saleButton.defaultColor = Color.gray;
            _saleButton.enabled = false;

			// Shown slides the panel to y 568, and hidden slides it to y 1085, over 0.4 seconds.
			l_pos = new Vector3(0, 568, 0);
        }
        else
        {
            _saleButton.ResetDefaultColor();
            _saleButton.enabled = true;

			l_pos =  new Vector3(0, 1085, 0);
        }
		
		const float l_time=0.4f;

		HOTween.To(gameObject.transform, l_time,
			new TweenParms().Prop("localPosition", l_pos).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(l_time/2.0f);

		// Halfway through the slide, the lock is opened only around OnMakeoverButton and then
		// closed again until the slide ends.
		m_Scene.m_BottonFlg=true;

		if(!IsShow)
		{
            m_Scene.OnMakeoverButton();
		} 

		m_Scene.m_BottonFlg=false;

		yield return new WaitForSeconds(l_time/2.0f);
		if(!IsShow)
		{
            // The panel is deactivated only after the slide-out has finished.
            gameObject.SetActive(false);
		}

		m_Scene.m_BottonFlg=true;
    }
    public enum ModifiedType
    {
        Add,
        Remove
    }

    #endregion
}

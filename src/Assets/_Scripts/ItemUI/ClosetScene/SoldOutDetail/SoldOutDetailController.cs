/*
 * Keeps the owned equipment picked for sale as children of a grid, with running money and medal
 * totals held in two SoldMoneyController instances, and runs the sell flow through confirmation
 * popups. Items enter and leave the grid through ModifiedSoldOut, which raises
 * SoldOutItemChangedEvent so other views can mark them. A completed sale goes through Sold, which
 * empties the grid and raises SoldOutEvent. While a sell popup is open, _isShowSellPopup blocks
 * edits and closing, and the panel slides between local y 0 (shown) and y 600 (hidden).
 */
using UnityEngine;
using Solnelix.Models;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Beltelio;

public class SoldOutDetailController : MonoBehaviour, IEquipmentsChange
{
    /// <summary>
    /// Set in Awake; SelectedItemController reaches this panel through it.
    /// </summary>
    public static SoldOutDetailController Instance { get; private set; }
    public event SoldOutItemChangedHandler SoldOutItemChangedEvent;
    public event SoldOutHandler SoldOutEvent;
    public event SoldOutDetailShowHandler SoldOutDetailShowEvent;
    public const int MAX_SOLD_OUT_ITEM = 10;
    public enum ModifiedType
    {
        Add,
        Remove
    }

    [HideInInspector] public bool IsShow { get; private set; }
    [HideInInspector] public int CurrentSelectedIndex { get; private set; }
    [HideInInspector] public int NumberOfSoldItem
    {
        get{
            if(_soldOutItemGrid.GetChildList() != null)
            {
                return _soldOutItemGrid.GetChildList().Count;
            }
            return 0;
        }
    }

    [SerializeField] private UIGrid _soldOutItemGrid;
    [SerializeField] private GameObject _selectedItem;
    [SerializeField] private GameObject _alertConfirmObject;
    [SerializeField] private GameObject _alertDoneObject;

    [SerializeField] private UISprite _moneyArrowSprite;
    [SerializeField] private UIButton _saleButton;
    [SerializeField] private UIButton _soldButton;

    [SerializeField]
    private ClosetTabController _tabController;

    /// <summary>
    /// Running total of the Price values of the selected items.
    /// </summary>
    public SoldMoneyController SoldMonyController;
    /// <summary>
    /// Running total of the Medal values of the selected items.
    /// </summary>
    public SoldMoneyController SoldCoinController;

    [SerializeField]
    private GameObject _tipsObject;

	/// <summary>
	/// These interface members have empty bodies, so changes reported through IEquipmentsChange
	/// leave the sale list as it is.
	/// </summary>
	void IEquipmentsChange.AddEquipment(int equipmentID)
	{
	}

	void IEquipmentsChange.DeleteEquipment(int equipmentID)
	{
	}

	void IEquipmentsChange.AddEquipments(List<int> equipmentIDs)
	{
	}

	void IEquipmentsChange.DeleteEquipments(List<int> equipmentIDs)
	{
	}

    /// <summary>
    /// _fixPopup is only read in this class and stays true. That makes _isShowSellPopup a lock from
    /// the moment a sell popup opens until it is cancelled or the sale completes.
    /// </summary>
    private bool _fixPopup = true;
    private bool _isShowSellPopup = false;
	
	void Awake()
	{
		Instance = this;
	}

    void Start()
    {
        CurrentSelectedIndex = 0;
        CheckMoneyArrowAndButtonStatus();
        SoldMonyController.ResetCoin();
        SoldCoinController.ResetCoin();
        ClosetItemDetailController.Instance.ProtectStatusChangedEvent += ProtectStatusChanged;
    }
    
    /// <summary>
    /// Any protect change on an equipment in the sale list, whichever value isProtect carries,
    /// takes that entry out, so its price and medal are subtracted.
    /// </summary>
    void ProtectStatusChanged (int equipmentID, bool isProtect)
    {
        var selectedItem = _soldOutItemGrid.GetComponentsInChildren<SelectedItemController>(true).FirstOrDefault(e => e.Equip.Id == equipmentID);

        if (selectedItem != null)
        {
            ModifiedSoldOut(ModifiedType.Remove, selectedItem.Equip.Id);
        }
    }

    /// <summary>
    /// An empty grid shows arrow 02, grays and disables the sold button and its label, and shows
    /// the tips object. A non-empty grid reverses each of these and tints the label pale yellow.
    /// </summary>
    private void CheckMoneyArrowAndButtonStatus()
    {
        if(_soldOutItemGrid.GetChildList().Count <= 0)
        {
            _moneyArrowSprite.spriteName = "arrow_itemsell_02";

            _soldButton.defaultColor = Color.gray;
            _soldButton.enabled = false;
            _soldButton.gameObject.GetComponentInChildren<UILabel> ().color = Color.gray;

            _tipsObject.SetActive(true);
        }
        else
        {
            _moneyArrowSprite.spriteName = "arrow_itemsell_01";

            _soldButton.ResetDefaultColor();
            _soldButton.enabled = true;
            Color col = new Color (0.99f, 0.93f, 0.74f, 1.0f);
            _soldButton.gameObject.GetComponentInChildren<UILabel> ().color = col;

            _tipsObject.SetActive(false);
        }
    }

    /// <summary>
    /// The equipment must be in the current player's list, or nothing changes. Totals move by the
    /// signed price and medal: removing an item with Price 500 and Medal 2 adds -500 and -2.
    /// </summary>
    public void ModifiedSoldOut(ModifiedType mType, int equipmentID)
    {
        // Ignored while a sell popup is open, so the list the popup shows cannot change under it.
        if(_fixPopup && _isShowSellPopup)
        {
            return;
        }

        var equipment = ProfileModel.Instance.CurrentPlayer.Equipments.FirstOrDefault(e => e.Id == equipmentID);

        if(equipment == null)
        {
            Debug.Log("Warnning!!!!!! Wrong Equipment ID");
            return;
        }

        int money = (mType == ModifiedType.Add ? equipment.Data.Price : -1 * equipment.Data.Price);
        int coin = (mType == ModifiedType.Add ? equipment.Data.Medal : -1 * equipment.Data.Medal);

        switch(mType)
        {
            case ModifiedType.Add:
                // Goes up on each add and down on each remove, and is reset to 0 whenever the grid
                // is emptied, so it follows the entry count rather than a position.
                CurrentSelectedIndex++;
                var go = NGUITools.AddChild(_soldOutItemGrid.gameObject, _selectedItem);
                var item = go.GetComponent<SelectedItemController>();
                item.SetItemWithEquipment(equipment);
                _soldOutItemGrid.AddChild(go.transform);

                if(SoldOutItemChangedEvent != null)
                {
                    SoldOutItemChangedEvent(true, equipment.Id);
                }
                break;
            case ModifiedType.Remove:
                CurrentSelectedIndex--;
                // Finds the entry by equipment id, including inactive children; if an id appears
                // twice, only the first entry is removed.
                var find = _soldOutItemGrid.GetComponentsInChildren<SelectedItemController>(true).FirstOrDefault(e => e.Equip.Id == equipmentID);

                _soldOutItemGrid.RemoveChild(find.transform);
                NGUITools.Destroy(find.gameObject);

                if(SoldOutItemChangedEvent != null)
                {
                    SoldOutItemChangedEvent(false, equipment.Id);
                }
                break;
        }

        CheckMoneyArrowAndButtonStatus();

        // サーバー側へ処理をしない
        SoldMonyController.AddCoin(money);
        SoldCoinController.AddCoin(coin);
    }

    /// <summary>
    /// If any selected item has Rarity 3 or more, an alert listing only those items comes first,
    /// and its confirm leads to OnConfirmClick. Otherwise the multi-sell popup opens at once with
    /// every selected item.
    /// </summary>
    public void SaleButtonClicked()
    {
        if( _fixPopup )
        {
            if( _isShowSellPopup ) return;
            _isShowSellPopup = true;
        }
        // Lazy query; each Count, Where and ToList below runs it again over the grid.
        var sellingEquipments =  _soldOutItemGrid.GetComponentsInChildren<SelectedItemController>(true).Select(soldEquipment => soldEquipment.Equip);

        if( sellingEquipments.Count( x => x.Data.Rarity >= 3) > 0 )
        {
            List<Equipment> highRarityEquipments = sellingEquipments.Where( sellingEquipment => sellingEquipment.Data.Rarity >= 3).ToList();
            PopUp.CreateClosetSellAlertPopup(highRarityEquipments,OnConfirmClick, OnCancel);
        }
        else
        {
           PopUp.CreateClosetSellMultiPopup(sellingEquipments.ToList(), OnSellClick, OnCancel );
        }
    }

    void OnSellClick()
    {
        var list = EquipmentsToBeSelling();
        if(list == null) 
        {
            _isShowSellPopup = false;
            Debug.Log("Warnning!!!! There is no item to sell.........");
            return;
        }

        // Sends the whole current list. The continuation releases the popup lock, empties the grid
        // through Sold and shows the completion prompt.
        ItemModel.Instance.SellEquipments(list)
                          .ContinueWith(_ => { 

                            _isShowSellPopup = false;
                            Sold();
                            PopUp.CreateCommonPrompt(Solnelix.SR.ClosetSoldConfirmTitle, Solnelix.SR.ClosetSoldConfirmMsg, null, null, false);
                            });
    }

    void OnConfirmClick()
    {
        // Rereads the grid, so the second popup offers every selected item, not only the
        // high-rarity ones.
        var list = EquipmentsToBeSelling();
        PopUp.CreateClosetSellMultiPopup(list, OnSellClick, OnCancel );
    }

    void OnCancel()
    {
        // Both popups share this cancel path. It only releases the lock and keeps the selection
        // and totals.
        _isShowSellPopup = false;
    }

    /// <summary>
    /// Destroys every entry without going through ModifiedSoldOut, so no SoldOutItemChangedEvent is
    /// raised and the totals are reset rather than subtracted. Listeners learn of the sale from
    /// SoldOutEvent, and then the global coin display and the current closet tab list are
    /// refreshed.
    /// </summary>
    public void Sold()
    {
        List<Transform> gridItems = _soldOutItemGrid.GetChildList();

        foreach(var child in gridItems)
        {
            NGUITools.Destroy(child.gameObject);
        }
        gridItems.Clear();

        CurrentSelectedIndex = 0;

        if(SoldOutEvent != null)
        {
            SoldOutEvent();
        }

        CheckMoneyArrowAndButtonStatus();
        SoldMonyController.ResetCoin();
        SoldCoinController.ResetCoin();

        GlobalUIController.Instance.UpdateCoin();
        _tabController.CurrentList.Show(true);
    }

    public List<Equipment> EquipmentsToBeSelling()
    {
        return _soldOutItemGrid.GetComponentsInChildren<SelectedItemController>(true).Select(soldEquipment => soldEquipment.Equip).ToList();
    }

    void ClearSelectedItems()
    {
        int count = _soldOutItemGrid.GetChildList().Count;
        // Counts down from the last index because the child list is fetched again on each pass and
        // shrinks after every removal. Each removal goes through ModifiedSoldOut and raises its
        // remove event.
        for(int i = count - 1; i >= 0; --i)
        {
            GameObject go = _soldOutItemGrid.GetChildList()[i].gameObject;
            SelectedItemController item = go.GetComponent<SelectedItemController>();

            ModifiedSoldOut(ModifiedType.Remove, item.Equip.Id);
        }

        SoldMonyController.ResetCoin();
        SoldCoinController.ResetCoin();
        _soldOutItemGrid.repositionNow = true;
    }

    public void OnCloseTap()
    {
        // Closing is refused while a sell popup is open.
        if(_fixPopup && _isShowSellPopup)
        {
            return;
        }
        Show(false, false);
        ClearSelectedItems();
    }

    /// <summary>
    /// immediate snaps the panel into place and skips SoldOutDetailShowEvent; otherwise the move is
    /// a 0.4 second tween. Showing disables _saleButton and hiding enables it again. The global
    /// left group changes only when the closet item detail panel is not showing.
    /// </summary>
    public void Show(bool isShow, bool immediate = false)
    {
        IsShow = isShow;
            
        SoundManager.Instance.PlaySE("Sound/SE/se_window_slide", 1, false);

        // 初めて開けるときItemGridをClearしない。
        if(!immediate && SoldOutDetailShowEvent != null)
        {
            SoldOutDetailShowEvent();
        }

        if(isShow)
        {
            _saleButton.defaultColor = Color.gray;
            _saleButton.enabled = false;

            if(immediate)
            {
                gameObject.transform.localPosition = Vector3.zero;
            }
            else
            {
                HOTween.To(gameObject.transform, 0.4f, 
                           new TweenParms().Prop("localPosition", Vector3.zero)
                                           .Ease(EaseType.EaseOutBack));
            }
        }
        else
        {
            _saleButton.ResetDefaultColor();
            _saleButton.enabled = true;

            if(immediate)
            {
                gameObject.transform.localPosition = new Vector3(0f, 600, 0);
            }
            else
            {
                HOTween.To(gameObject.transform, 0.4f, 
                           new TweenParms().Prop("localPosition", new Vector3(0f, 600, 0))
                                           .Ease(EaseType.EaseInBack));
            }
        }

        if(IsShow && !ClosetItemDetailController.Instance.IsShow)
        {
            GlobalUIController.Instance.HideLeftGroup(false);
        }
        
        if(!IsShow && !ClosetItemDetailController.Instance.IsShow)
        {
            GlobalUIController.Instance.ShowLeftGroup(false);
        }
    }
    
    
    public delegate void SoldOutItemChangedHandler(bool isAdd, int equipmentID);
    public delegate void SoldOutHandler();
    public delegate void SoldOutDetailShowHandler();
}

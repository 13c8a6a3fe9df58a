/*
 * Shows the detail panel for one furniture exchange item. UpdateCellData fills the labels, rarity
 * star and price for the item's currency, then starts LoadPrefab to place a copy of the furniture
 * prefab into a preview slot. Wall and floor items go into the wall/floor panel and everything
 * else into the general furniture slot. ClearObject empties every slot and restores the defaults
 * around each load. Tapping buy raises BuyEvent with the id kept from the last update. Update
 * watches the floor/wall toggle, and while its tween plays a coroutine holds both scroll bars at
 * fixed positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView
{
    public class RoomItemDetailController : GoodCellController
    {
        public event BuyHandler BuyEvent;

        [SerializeField]
        private UILabel _consumptionLabel = null;
        [SerializeField]
        private UILabel _mainCategoryLabel = null;
        [SerializeField]
        private UILabel _subCategoryLabel = null;
        [SerializeField]
        private UILabel _haveCountLabel = null;
        [SerializeField]
        private UISprite _raritySprite = null;
        
        [SerializeField]
        private GameObject _roomFurnitureTransform = null;
        [SerializeField]
        private GameObject _roomFurniture = null;

        [SerializeField]
        private GameObject _roomItemWallTransform = null;

        [SerializeField]
        private GameObject _roomItemFloorTransform = null;

        [SerializeField]
        private GameObject _roomItemFloorWall = null;
        [SerializeField]
        private GameObject _roomItemWallDefault = null;
        [SerializeField]
        private GameObject _roomItemFloorDefault = null;
        
        [SerializeField]
        private UISprite _moneySprite = null;
        
        [SerializeField]
        private UIToggle _itemFloorWallToggle;
        [SerializeField]
        private UIPlayTween _uiPlayTween = null;
        [SerializeField]
        private UIScrollBar _uiVerticalScrollBar = null;
        /// <summary>
        /// Vertical scroll bar value, from 0 to 1, that is held while the toggle tween runs.
        /// </summary>
        [SerializeField]
        private float _verticalCenterPosition = 0.35f;
        [SerializeField]
        private UIScrollBar _uiHorizontalScrollBar = null;
        [SerializeField]
        private float _horizontalCenterPosition = 0.5f;
        [SerializeField]
        private UIScrollView _uIScrollView = null;

        /// <summary>
        /// Id of the item last passed to UpdateCellData, which OnBuyClick sends with BuyEvent.
        /// </summary>
        private int _itemId;

        /// <summary>
        /// The running preview load, kept so that a newer update can stop it.
        /// </summary>
        private IEnumerator _loadEnumerator = null;

        /// <summary>
        /// Toggle value from the previous frame, used by Update to detect the change from off to
        /// on.
        /// </summary>
        private bool CheckAnim = false;
        
        protected override void Start()
        {
            // Empties the preview slots so that nothing shows before the first update.
            ClearObject();

            _msgLabel_0.text = string.Empty;
            _msgLabel_1.text = string.Empty;
            _haveCountLabel.text = "0";
            _mainCategoryLabel.text = string.Empty;
            _subCategoryLabel.text = string.Empty;
            _raritySprite.spriteName = string.Empty;
            _moneySprite.spriteName = "icon_coin";
            _moneyNumberLabel.text = "0";
            base.Start();
        }

        public void UpdateCellData(RoomItemChangeData cItemData)
        {
            base.UpdateCellData(cItemData);

            _itemId             = cItemData.FurnitureData.ItemFurnitureData.Id;
            _haveCountLabel.text= cItemData.HaveCount.ToString();
            _mainCategoryLabel.text = FurnitureData.MainCategory(cItemData.FurnitureData.ItemFurnitureData.Type_Main);
            _subCategoryLabel.text = FurnitureData.SubCategory(cItemData.FurnitureData.ItemFurnitureData.Type_Main, cItemData.FurnitureData.ItemFurnitureData.Type_Sub);
            // A rarity of 3, for example, selects the sprite icon_star_03.
            _raritySprite.spriteName = "icon_star_0" + cItemData.FurnitureData.ItemFurnitureData.Rarity.ToString();

            // The price comes from the field that matches the currency the exchange needs. Any
            // other value hides the currency icon and shows 0.
            switch (cItemData.FurnitureData.ExchangeData.NeedItem)
            {
                case ShopItemExchangeTypeEnum.Coin:
                    _moneySprite.spriteName = "icon_coin";
                    _moneyNumberLabel.text = cItemData.FurnitureData.ItemFurnitureData.Coin.ToString();
                    break;
                case ShopItemExchangeTypeEnum.Diamond:
                    _moneySprite.spriteName = "icon_dia";
                    _moneyNumberLabel.text = cItemData.FurnitureData.ItemFurnitureData.Diamond.ToString();
                    break;
                case ShopItemExchangeTypeEnum.Medal:
                    _moneySprite.spriteName = "icon_medal";
                    _moneyNumberLabel.text = cItemData.FurnitureData.ItemFurnitureData.Medal.ToString();
                    break;
                default:
                    _moneySprite.gameObject.SetActive(false);
                    _moneyNumberLabel.text = "0";
                    break;
            }

            // Stopping the previous load first keeps an earlier, slower load from attaching its
            // prefab after the panel has moved on to a new item.
            if (_loadEnumerator != null)
            {
                StopCoroutine(_loadEnumerator);
                _loadEnumerator = null;
            }
            _loadEnumerator = LoadPrefab(cItemData.FurnitureData.ItemFurnitureData);
            StartCoroutine(_loadEnumerator);
        }

        IEnumerator LoadPrefab(FurnitureData furnitureData)
        {
			// Clearing at once removes the previous item while the new one loads.
			ClearObject();
            // The id is zero-padded to five digits; id 42 gives furniture_00042.
            string path = "Textures/MyRoom/Prefab/Furniture/furniture_" + furnitureData.Id.ToString("00000");
            SLoadObj load = ResourceManager.Instance.LoadRequestStr(path, string.Empty, EResDataType.ASSET_BUNDLE, false);
            // If no request object comes back, the slots stay cleared and nothing is shown.
            if (load != null)
            {
                while (!load.isLoaded)
                {
                    // Polls once per frame until the asset bundle finishes loading.
                    yield return 0;
                }

                // Clears again right before attaching, resetting the panel states that the
                // placement below then adjusts.
                ClearObject();

                GameObject prefabObj = Instantiate(load.obj) as GameObject;
                if (prefabObj != null)
                {
                    Transform setPositionTransform = _roomFurnitureTransform.transform;
                    // Main type 0 with sub type 0 counts as wall and sub type 1 as floor. These
                    // replace the default wall or floor in the wall/floor panel; every other item
                    // goes into the furniture slot.
                    bool isWall = furnitureData.Type_Main == 0 && furnitureData.Type_Sub == 0;
                    bool isFloor = furnitureData.Type_Main == 0 && furnitureData.Type_Sub == 1;
                    if (isWall || isFloor)
                    {
                        _roomFurniture.SetActive(false);
                        _roomItemFloorWall.SetActive(true);
                        if (isWall)
                        {
                            setPositionTransform = _roomItemWallTransform.transform;
                            _roomItemWallDefault.SetActive(false);
                        }
                        else
                        {
                            setPositionTransform = _roomItemFloorTransform.transform;
                            _roomItemFloorDefault.SetActive(false);
                        }
                    }
                    else
                    {
                        _roomFurniture.SetActive(true);
                        _roomItemFloorWall.SetActive(false);
                    }
                    prefabObj.transform.SetParent(setPositionTransform);
                    prefabObj.transform.localPosition = Vector3.zero;
                    prefabObj.transform.localScale = Vector3.one;

                    // Main type 0 with sub type 2 or 3 sits 145 units below the slot origin. Main
                    // type 2 with sub type 6 is shown at 80% scale.
                    if (furnitureData.Type_Main == 0 && (furnitureData.Type_Sub == 2 || furnitureData.Type_Sub == 3))
                    {
                        prefabObj.transform.localPosition = new Vector3(0, -145, 0);
                    }
                    if (furnitureData.Type_Main == 2 && furnitureData.Type_Sub == 6)
                    {
                        prefabObj.transform.localScale = Vector3.one * 0.8f;
                    }
					// DestroyImmediate removes this component in the same frame, before its Start
					// or Update could run on the preview copy.
					MyRoomAllOnFurnitureBase myRoomAllBase = prefabObj.GetComponent<MyRoomAllOnFurnitureBase>();
					if(myRoomAllBase != null)
					{
						DestroyImmediate(myRoomAllBase);
					}

					// The loaded resource is released once the instance exists.
					ResourceManager.Instance.Release(load.resourceId);
                    // After one frame, if the wall/floor panel is showing and the toggle is on,
                    // the toggle is switched off and the tween is played in reverse.
                    yield return 0;
                    if (_roomItemFloorWall.activeInHierarchy)
                    {
                        if (_itemFloorWallToggle.value)
                        {
                            _itemFloorWallToggle.value = false;
                            _uiPlayTween.Play(false);
                        }
                    }
                }
            }
            // Reached on every finishing path, so UpdateCellData sees no running load afterwards.
            _loadEnumerator = null;
        }

        void ClearObject()
        {
            // Destroy takes effect at the end of the frame, so destroyed children can still be
            // found under these slots until then.
            foreach (Transform tra in _roomFurnitureTransform.transform)
            {
                Destroy(tra.gameObject);
            }
            foreach (Transform tra in _roomItemWallTransform.transform)
            {
                Destroy(tra.gameObject);
            }
            foreach (Transform tra in _roomItemFloorTransform.transform)
            {
                Destroy(tra.gameObject);
            }

            // Puts back the default wall and floor and hides both preview panels.
            _roomItemWallDefault.SetActive(true);
            _roomItemFloorDefault.SetActive(true);
            _roomFurniture.SetActive(false);
            _roomItemFloorWall.SetActive(false);
        }

        protected override void OnBuyClick(GameObject go)
        {
            // Replaces the base buy handling: only BuyEvent is raised, with the stored item id,
            // and nothing happens when there are no subscribers.
            if (BuyEvent != null) BuyEvent(_itemId);
        }
        
        public void SetBuyButton(bool active)
        {
            // Switches the buy button's enabled state without hiding it.
            _buyButton.isEnabled = active;
        }

        void Update()
        {
            if (_itemFloorWallToggle.value)
            {
                // The coroutine starts only on the frame the toggle turns on; for example, off,
                // on, on starts it once.
                if (!CheckAnim)
                {
                    // Starting it by name lets the name-based StopCoroutine in the one-shot
                    // onFinished delegate stop it when the tween ends.
                    StartCoroutine("UpdateScrool");
                    EventDelegate.Add(_uiPlayTween.onFinished, () => { StopCoroutine("UpdateScrool"); }, true);
                }
            }
            CheckAnim = _itemFloorWallToggle.value;
        }

        IEnumerator UpdateScrool()
        {
            while (true)
            {
                // Each frame both bars are set to their configured positions and the scroll view
                // is re-synced, for as long as the coroutine runs.
                _uiVerticalScrollBar.value = _verticalCenterPosition;
                _uiVerticalScrollBar.ForceUpdate();
                _uiHorizontalScrollBar.value = _horizontalCenterPosition;
                _uiHorizontalScrollBar.ForceUpdate();
                _uIScrollView.UpdateScrollbars();
                yield return 0;
            }
        }
    }
}

/*
 * Builds a row of popup icons from prefabs and fills each one from loosely typed data. SetData
 * picks a prefab per slot through ConvPrefabIndex, instantiates it under m_Parent and hands it to
 * a per-kind helper. Each helper accepts several shapes of object: a list indexed by slot, a
 * single value, or a PopupIconData list. Most helpers return without changes when the shape or
 * index does not match. Mix mode reads a PopupIconData list so each slot can be a different kind,
 * and only then are icons made tappable for an item detail popup; SetDetails attaches the same tap
 * behaviour to icons that already exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Beltelio;
using Beltelio.Data;
using Solnelix.Models;
using Teldanor;
using ZendeTra;

public class NewCommonPopupIcons : MonoBehaviour {

    /// <summary>
    /// ConvPrefabIndex casts these values to int to pick a prefab from m_Prefabs, so inserting or
    /// reordering members changes which prefab each type uses.
    /// </summary>
    public enum IconType
    {
        Coupon,             // コンテンツのクーポン
        PlayerBanner,       // プレイヤーバナー
        Equipment,          // 装備替え
        ShopItem,           // ショップアイテム
        ReviewBanner,       // 感想画面のバナー
        CampaignAlert,      // キャンペーン・アナウンス
        CampaignAnnounce,   // アナウンス
        RoomItem,           // 家具などルームアイテム
        Item,               // その他アイテム
        Mix,                // 上記のものを混ぜる
        None,
        Warning,            // 注意 (PopUp.CreateNewCommonPopup)
        Cloud,              // 雲 (PopUp.CreateCampaignAlertPopup)
    }

    public class EquipData
    {
        public BodyPart parts;
        public int id;

        public EquipData(int equipmentID)
        {
            // The category is the id divided by 100000: 312345 gives 3 and so BodyTop, while a
            // category outside 2 to 6 leaves parts at its default value.
            int Category = equipmentID / 100000;
            switch (Category) {
            case 2:  
                parts = BodyPart.Hat;
                break;
            case 3:
                parts = BodyPart.BodyTop;
                break;
            case 4:
                parts = BodyPart.BodyBottom;
                break;
            case 5:
                parts = BodyPart.Hair;
                break;
            case 6:
                parts = BodyPart.Face;
                break;
            }

            id = equipmentID;
        }
    }

    /// <summary>
    /// アイコン表示でアイコン下に数を表示するからデータ格納するクラス
    /// </summary>
    public class DataSet
    {
        public GameItemType Type;
        public int Id;
        public int Amount;

        public DataSet(GameItemType type, int id, int count)
        {
            Type = type;
            Id = id;
            Amount = count;
        }
    }

    /// <summary>
    /// Instantiated icons become children of this object, and SetDetails and ReleaseAtlas walk
    /// those children by index.
    /// </summary>
    [SerializeField] protected GameObject m_Parent;
    /// <summary>
    /// Indexed by ConvPrefabIndex, so it needs a prefab at every index that method can return for
    /// the types in use.
    /// </summary>
    [SerializeField] protected UIPrefabReference m_Prefabs;
    /// <summary>
    /// Zero means the scale comes from Utilities.GetNumberDependingScale for the icon count; any
    /// other value is applied uniformly on all axes.
    /// </summary>
    [SerializeField] protected float m_Scale;

    // 使用するアトラスの情報
    protected UIAtlas m_Coupon;
    /// <summary>
    /// Default atlas for item icons, loaded in Awake and cleared by ReleaseAtlas; m_Coupon, by
    /// contrast, is set only when SetData is given a Coupon atlas.
    /// </summary>
    protected UIAtlas m_Item;

    // Use this for initialization
    private void Awake()
    {
        m_Item = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
    }

	private void Start()
    {
	}

	private void Update()
    {
	}

    /// <summary>
    /// クーポン
    /// </summary>
    protected void SetCoupon(GameObject go, int index, object obj, UIAtlas atlas)
    {
        if (go == null)
        {
            return;
        }

        // idx is the position in whichever list ends up being read: the slot index for a string
        // list, or 0 once a single entry is taken from PopupIconData.
        int idx = index;

        List<String> dat = obj as List<string>;
        if (dat == null)
        {
            // Fallback shape: a PopupIconData list whose entry at the slot index carries the
            // sprite name in Obj; that name is wrapped in a one-item list.
            List<PopupIconData> literal = obj as List<PopupIconData>;
            if (literal == null)
            {
                return;
            }

            if (index >= literal.Count)
            {
                return;
            }

            string name = literal[index].Obj as string;
            if (name == null)
            {
                return;
            }

            dat = new List<string>();
            dat.Add(name);
            idx = 0;
        }

        if (idx >= dat.Count)
        {
            return;
        }

        SpriteController ctr = go.GetComponent<SpriteController>();

        ctr.SetIcon(dat[idx], atlas);
    }

    /// <summary>
    /// アバター
    /// </summary>
    protected void SetAvatar(GameObject go, int index, object obj)
    {
        if (go == null)
        {
            return;
        }

        int idx = index;

        // Accepts a FriendDataBasic list indexed by slot, or a PopupIconData list whose entry's
        // Obj is a FriendDataBasic; anything else leaves the banner unset.
        List<FriendDataBasic> dat = obj as List<FriendDataBasic>;
        if (dat == null)
        {
            List<PopupIconData> literal = obj as List<PopupIconData>;
            if (literal == null)
            {
                return;
            }

            if (index >= literal.Count)
            {
                return;
            }

            FriendDataBasic friend = literal[index].Obj as FriendDataBasic;
            if (friend == null)
            {
                return;
            }

            dat = new List<FriendDataBasic>();
            dat.Add(friend);
            idx = 0;
        }

        if (idx >= dat.Count)
        {
            return;
        }

        PlayerBannerController ctr = go.GetComponent<PlayerBannerController>();

        ctr.UpdatePlayerBanner(dat[idx]);
    }

    /// <summary>
    /// 装備画像
    /// </summary>
    protected void SetEquipment(GameObject go, int index, object obj)
    {
        if (go == null)
        {
            return;
        }

        int idx = index;

        // Accepted shapes, tried in order: an EquipData list indexed by slot, one int id used for
        // every slot, an int list indexed by slot, then a PopupIconData list whose Obj is an
        // EquipData or an int id.
        List<EquipData> dat = obj as List<EquipData>;
        if (dat == null)
        {
            EquipData data = null;

            int? idx0 = obj as int?;
            if (idx0 != null)
            {
                data = new EquipData(idx0.Value);
            }
            else
            {
                List<int> dat2 = obj as List<int>;
                // An int list that is too short falls through to the PopupIconData cast, which
                // fails, so the slot is left empty.
                if (dat2 != null && index < dat2.Count)
                {
                    data = new EquipData(dat2[index]);
                }
                else
                {
                    List<PopupIconData> literal = obj as List<PopupIconData>;
                    if (literal == null)
                    {
                        return;
                    }

                    if (index >= literal.Count)
                    {
                        return;
                    }

                    data = literal[index].Obj as EquipData;
                    if (data == null)
                    {
                        idx0 = literal[index].Obj as int?;
                        if (idx0 == null)
                        {
                            return;
                        }

                        data = new EquipData(idx0.Value);
                    }
                }
            }

            if (data == null)
            {
                return;
            }

            dat = new List<EquipData>();
            dat.Add(data);
            idx = 0;
        }

        if (idx >= dat.Count)
        {
            return;
        }

        // A CAItemController shows the part in avatar form, reading face and hair from
        // AvatarPartsData and the other parts from EquipmentData. Otherwise an
        // EquipmentIconController gets the EquipmentData, and a prefab with neither is left as is.
        CAItemController caItem = go.GetComponent<CAItemController>();
        if (caItem != null)
        {
            // アバター形式の表示
            switch (dat[idx].parts)
            {
            case BodyPart.Face:
                caItem.SetItem(GameDb.From<AvatarPartsData>().Get<AvatarPartsData, int>(dat[idx].id), CAItemType.Face);
                break;
            case BodyPart.Hair:
                caItem.SetItem(GameDb.From<AvatarPartsData>().Get<AvatarPartsData, int>(dat[idx].id), CAItemType.Hair);
                break;
            case BodyPart.BodyTop:
                caItem.SetItem(GameDb.From<EquipmentData>().Get<EquipmentData, int>(dat[idx].id), CAItemType.Top);
                break;
            case BodyPart.BodyBottom:
                caItem.SetItem(GameDb.From<EquipmentData>().Get<EquipmentData, int>(dat[idx].id), CAItemType.Bottom);
                break;
            case BodyPart.Hat:
                caItem.SetItem(GameDb.From<EquipmentData>().Get<EquipmentData, int>(dat[idx].id), CAItemType.Hair);
                break;
            }
        }
        else
        {
            // アイコン表示が可能か
            EquipmentIconController ctr = go.GetComponent<EquipmentIconController>();
            if (ctr != null)
            {
                ctr.Set(GameDb.From<EquipmentData>().Get<EquipmentData, int>(dat[idx].id));
            }
        }
    }

    /// <summary>
    /// アイテム(家具やパーティグッズなど)
    /// </summary>
    protected virtual void SetItem(GameObject go, int index, object obj, UIAtlas atlas, int amount)
    {
        if (go == null)
        {
            return;
        }
        // Only a string list of sprite names is used here, and index selects the name for this
        // slot.
        List<String> dat = obj as List<string>;
        if (dat == null)
        {
            return;
        }

        if (index >= dat.Count)
        {
            return;
        }
        // A GameItemIconController also receives the amount, which is -1 outside Mix mode;
        // otherwise a SpriteController is assumed and gets just the name and atlas.
        GameItemIconController ctr = go.GetComponent<GameItemIconController>();
        if (ctr == null) {
            SpriteController sCtr = go.GetComponent<SpriteController>();
            sCtr.SetIcon(dat[index], atlas);
        } else {
            ctr.SetData(dat[index], atlas, amount);
        }
        Debug.LogWarning(dat[index]);
    }

    /// <summary>
    /// Nintendo版で使用される
    /// </summary>
    protected void SetBanner(GameObject go, int index, object obj)
    {
        if (go == null)
        {
            return;
        }

        // バナーはテクスチャで渡される
        Texture texture = null;

        // Textures come either from a dictionary keyed by slot index, where missing slots are
        // allowed, or from a list indexed by slot; when neither yields one, SetTexture receives
        // null.
        Dictionary<int, Texture> dat = obj as Dictionary<int, Texture>;
        if (dat == null)
        {
            List<Texture> literal = obj as List<Texture>;
            if (literal != null)
            {
                if (index < literal.Count)
                {
                    texture = literal[index];
                }
            }
        }
        else
        {
            if (dat.ContainsKey(index))
            {
                texture = dat[index];
            }
        }

        NewCommonPopupBanner banner = go.GetComponent<NewCommonPopupBanner>();

        banner.SetTexture(texture);
    }

    /// <summary>
    /// キャンペーン等の表示
    /// </summary>
    protected void SetCampaign(GameObject go, int index, object obj, Dictionary<string, UIAtlas> atlas)
    {
        if (go == null)
        {
            return;
        }

        // obj must be a dictionary with a Campaign key holding an AnnounceData list or a single
        // AnnounceData; the indexer throws if the key is absent.
        Dictionary<string, object> dat = obj as Dictionary<string, object>;
        if (dat == null)
        {
            return;
        }

        int idx = index;

        List<AnnounceData> literal = dat["Campaign"] as List<AnnounceData>;
        if (literal == null)
        {
            AnnounceData wk = dat["Campaign"] as AnnounceData;
            if (wk == null)
            {
                return;
            }

            literal = new List<AnnounceData>();
            literal.Add(wk);
            idx = 0;
        }

        if (idx >= literal.Count)
        {
            return;
        }

        AnnounceCell banner = go.GetComponent<AnnounceCell>();

        // The cell receives the original slot index even when a single AnnounceData was collapsed
        // to idx 0.
        banner.SetData(index, literal[idx], atlas);
    }

    protected void SetFurniture(GameObject go, int index, object obj)
    {
        if (go == null)
        {
            return;
        }

        int idx = index;

        // Same shapes as SetEquipment, except that an int list is tried before a single int. Ids
        // are looked up in GameDb, and a short list or a null lookup result ends with nothing set.
        List<FurnitureData> dat = obj as List<FurnitureData>;
        if (dat == null)
        {
            FurnitureData data = null;
            List<int> dat2 = obj as List<int>;
            if (dat2 != null && index < dat2.Count)
            {
                data = GameDb.From<FurnitureData>().Get<FurnitureData, int>(dat2[index]);
            }
            else
            {
                int? idx0 = obj as int?;
                if (idx0 != null)
                {
                    data = GameDb.From<FurnitureData>().Get<FurnitureData, int>(idx0.Value);
                }
                else
                {
                    List<PopupIconData> literal = obj as List<PopupIconData>;
                    if (literal == null)
                    {
                        return;
                    }

                    if (index >= literal.Count)
                    {
                        return;
                    }

                    data = literal[index].Obj as FurnitureData;
                    if (data == null)
                    {
                        idx0 = literal[index].Obj as int?;
                        if (idx0 == null)
                        {
                            return;
                        }

                        data = GameDb.From<FurnitureData>().Get<FurnitureData, int>(idx0.Value);
                    }
                }
            }

            if (data == null)
            {
                return;
            }

            dat = new List<FurnitureData>();
            dat.Add(data);
            idx = 0;
        }

        if (idx >= dat.Count)
        {
            return;
        }

        MyRoomFurnitureIcon ctr = go.GetComponent<MyRoomFurnitureIcon>();
        if (ctr != null)
        {
            ctr.Set(dat[idx], false);
        }
    }

    /// <summary>
    /// Identity mapping by default, so Equipment gives 2; a subclass can override it to point types
    /// at other prefabs.
    /// </summary>
    protected virtual int ConvPrefabIndex(IconType type)
    {
        return (int)type;
    }

    /// <summary>
    /// 上記の分割業務を行う
    /// </summary>
    public void SetData(IconType type, int max, object obj)
    {
        // max is the icon count for every type except Mix, where it is replaced by the length of
        // the PopupIconData list.
        int num = max;
        // obj is either the raw data or a dictionary wrapping it; the Atlas, Banner, IconData and
        // IconName keys are read from the dictionary when present.
        Dictionary<string, object> dat = obj as Dictionary<string, object>;

        // Atlas設定
        Dictionary<string, UIAtlas> atlas = null;
        if (dat != null && dat.ContainsKey("Atlas"))
        {
            atlas = dat["Atlas"] as Dictionary<string, UIAtlas>;
        }

        // バナー設定
        Dictionary<int, Texture> banners = null;
        if (dat != null && dat.ContainsKey("Banner"))
        {
            banners = dat["Banner"] as Dictionary<int, Texture>;
        }

        // Mixの時だけ使用する
        List<PopupIconData> iconData = null;
        if (type == IconType.Mix)
        {
            if (dat != null)
            {
                // In Mix mode a dictionary must contain IconData, since it is read through the
                // indexer; without a usable list nothing is created.
                iconData = dat["IconData"] as List<PopupIconData>;
            }
            else
            {
                iconData = obj as List<PopupIconData>;
            }

            if (iconData == null)
            {
                return;
            }
            num = iconData.Count;
        }

        // 全部をリストで送るからobjectで判断する
        int prefabIndex = ConvPrefabIndex(type);
        // Outside Mix, icon stays the requested type for every slot; in Mix it changes per entry.
        IconType icon = type;
        List<String> resourceKey = null;
        for (int i = 0; i < num; ++i)
        {
            // -1 is the amount passed on when no per-entry amount exists.
            int amount = -1;
            UIAtlas keyAtlas = null;

            if (type == IconType.Mix)
            {
                prefabIndex = ConvPrefabIndex(iconData[i].Icon);
                amount      = iconData[i].Amount;
                icon        = iconData[i].Icon;

                // 指定IDごとのキーのLISTに格納
                if (resourceKey == null)
                {
                    resourceKey = new List<string>();
                }
                // The list grows by one entry per slot, so at slot i it holds i+1 names and the
                // helpers read the newest one at index i.
                resourceKey.Add(iconData[i].IconName);
            }
            else if (type != IconType.CampaignAnnounce)
            {
                if (dat == null)
                {
                    // The key list is re-read on each pass but does not change between slots. A
                    // bare string becomes a one-item list, so only slot 0 finds a name and later
                    // slots are left unset.
                    resourceKey = obj as List<string>;
                }
                else
                {
                    resourceKey = dat.ContainsKey("IconName") ? dat["IconName"] as List<string> : null;
                }

                if (resourceKey == null)
                {
                    string wk = obj as string;
                    if (wk != null)
                    {
                        if (resourceKey == null)
                        {
                            resourceKey = new List<string>();
                        }
                        resourceKey.Add(wk);
                    }
                }
            }

            // prefabIndex is the requested type's index, or in Mix the entry's own; for example, a
            // Mix entry of type RoomItem uses m_Prefabs[7].
            GameObject ico = GameObject.Instantiate(m_Prefabs[prefabIndex]) as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale relative to
            // m_Parent.
            ico.transform.SetParent(m_Parent.transform, false);
            if (m_Scale == 0.0f)
            {
                ico.transform.localScale = Utilities.GetNumberDependingScale(num);
            }
            else
            {
                ico.transform.localScale = new Vector3(m_Scale, m_Scale, m_Scale);
            }
            ico.name = "icon_" + i.ToString();
            switch (icon)
            {
            case IconType.Coupon:
                // A supplied Coupon atlas is kept in m_Coupon, so later calls without one reuse it
                // until ReleaseAtlas clears it.
                if (atlas != null)
                {
                    if (atlas.ContainsKey("Coupon"))
                    {
                        m_Coupon    = atlas["Coupon"];
                    }
                }

                SetCoupon(ico, i, resourceKey, m_Coupon);
                keyAtlas = m_Coupon;
                break;
            case IconType.PlayerBanner:
                // In Mix mode the whole PopupIconData list is passed so that each helper can pick
                // its own entry by slot.
                SetAvatar(ico, i, iconData != null ? iconData : obj);
                break;
            case IconType.Equipment:
                if (iconData != null)
                {
                    SetEquipment(ico, i, iconData);
                }
                else
                {
                    SetEquipment(ico, i, obj);
                }
                break;
            case IconType.ShopItem:
                SetItem(ico, i, resourceKey, null, amount);
                break;
            case IconType.ReviewBanner:
                if (banners == null)
                {
                    SetBanner(ico, i, obj);
                }
                else
                {
                    SetBanner(ico, i, banners);
                }
                break;
            case IconType.CampaignAnnounce:
                // Campaign data always comes from obj itself and never from IconName, which is why
                // the key list is not built for this type.
                SetCampaign(ico, i, obj, atlas);
                break;
            case IconType.RoomItem:
                if (iconData != null)
                {
                    SetFurniture(ico, i, iconData);
                }
                else
                {
                    SetFurniture(ico, i, obj);
                }
                break;
            // Covers Item and every other type without its own case. The atlas is picked in this
            // order: an Item atlas from the dictionary, then a PaintPiece atlas for that item id
            // in Mix mode, then m_Item.
            default:
                if (atlas != null && atlas.ContainsKey("Item"))
                {
                    keyAtlas = atlas["Item"];
                }
                else if (iconData != null && iconData[i].ItemType == Solnelix.Models.GameItemType.PaintPiece)
                {
                    keyAtlas = PieceController.GetAtlas(iconData[i].ItemID);
                }
                else
                {
                    keyAtlas = m_Item;
                }
                SetItem(ico, i, resourceKey, keyAtlas, amount);
                break;
            }

            // Tap-to-detail is attached only in Mix mode, since iconData is null otherwise, and
            // only to prefabs with a UIButton; keyAtlas is null for types other than Coupon and
            // the default case.
            UIButton ep = ico.GetComponent<UIButton>();
            if (ep != null && iconData != null)
            {
                NewCommonPopupIconDetail detail = NGUITools.AddMissingComponent<NewCommonPopupIconDetail>(ico);
                detail.SetData(ep, iconData[i], keyAtlas);
            }
        }

        // None hides the whole strip, and every other type shows it.
        switch (type)
        {
        case IconType.Coupon:
        case IconType.PlayerBanner:
        case IconType.Equipment:
            this.gameObject.SetActive(true);
            break;
        case IconType.None:
            this.gameObject.SetActive(false);
            break;
        default:
            this.gameObject.SetActive(true);
            break;
        }

        // Both layout components are told to reposition so the new children are laid out.
        UIGrid grid = this.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
            grid.repositionNow = true;
        }

        UITable table = this.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
            table.repositionNow = true;
        }

        return;
    }

    /// <summary>
    /// ゲームアイテム画像表示(現在はMyRoom.cs)
    /// </summary>
    public void SetDetails(DataSet[] data)
    {
        if (data == null)
        {
            return;
        }

        // Pairs existing children with data entries by index, up to the shorter of the two;
        // children without a UIButton are skipped.
        int max = m_Parent.transform.childCount;
        for (int i = 0; i < max; ++i)
        {
            if (i >= data.Length)
            {
                break;
            }

            GameObject go = m_Parent.transform.GetChild(i).gameObject;
            UIButton ep = go.GetComponent<UIButton>();
            if (ep != null)
            {
                // The icon name and atlas are derived from the item type and id here, and the
                // amount passed on is -1.
                string name = GameItemIconController.GetIconName(data[i].Type, data[i].Id);
                UIAtlas atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(data[i].Type));
                PopupIconData icon = new PopupIconData(i, data[i].Type, data[i].Id, name, -1);
                NewCommonPopupIconDetail detail = NGUITools.AddMissingComponent<NewCommonPopupIconDetail>(go);
                detail.SetData(ep, icon, atlas);
            }
        }
    }

    public void ReleaseAtlas()
    {
        // Only children with a SpriteController release anything.
        int max = m_Parent.transform.childCount;
        for (int i = 0; i < max; ++i)
        {
            Transform child = m_Parent.transform.GetChild(i);
            SpriteController ctr = child.GetComponent<SpriteController>();
            if (ctr != null)
            {
                ctr.ReleaseAtlas();
            }
        }

        m_Coupon = null;
        // m_Item is loaded only in Awake, so after this, default-item icons get a null atlas
        // unless an Item atlas is passed to SetData.
        m_Item = null;
    }

    /// <summary>
    /// Equipment and RoomItem get their own icon types, and YCoupon and Lottery both map to Coupon;
    /// every other item type falls back to Item.
    /// </summary>
    public static IconType ConvTypeToIcon(GameItemType type)
    {
        IconType ico = IconType.Item;
        switch (type)
        {
        case GameItemType.Equipment:
            ico = IconType.Equipment;
            break;
        case GameItemType.YCoupon:
        case GameItemType.Lottery:
            ico = IconType.Coupon;
            break;
        case GameItemType.RoomItem:
            ico = IconType.RoomItem;
            break;
        default:
            ico = IconType.Item;
            break;
        }

        return ico;
    }
}

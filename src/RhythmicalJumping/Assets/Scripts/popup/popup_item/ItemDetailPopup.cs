/*
 * Fills an item detail panel from a MyItemData. A switch on the item type chooses the name, count,
 * description, icon sprite name, type-mark sprite, type name and badge colour, and all of them are
 * applied to the widgets together at the end. Materials may arrive as owned instances, which carry
 * an Amount, or as plain data definitions, which show no count. Recovery items take their count
 * from the current player's profile. The icon atlas always comes from the MyItemData.
 */
using UnityEngine;

namespace ZendeTra
{
    public class ItemDetailPopup : CommonPopupController
    {
        [SerializeField]
        private UISprite m_IconSprite;

        [SerializeField]
        private UILabel m_ItemNumberLabel;

        [SerializeField]
        private UISprite m_ItemTypeBG;

        [SerializeField]
        private UISprite m_ItemTypeMarkSprite;

        [SerializeField]
        private UILabel m_ItemTypeNameLabel;

        [SerializeField]
        private UILabel m_ItemNameLabel;

        [SerializeField]
        private UILabel m_ItemDescriptionLabel;

        [SerializeField]
        private Transform m_HaveNumberTrans;

        public override void OnSet(object data)
        {
            Init();

            // The payload must be a MyItemData. Any other type gives null, and the next line then
            // throws.
            MyItemData myItemData = data as MyItemData;
            UIAtlas atlas = myItemData.IconAtlas;
            string spriteName = string.Empty;
            string itemName = string.Empty;
            string itemNumber = string.Empty;
            string sprite = string.Empty;
            string itemTypeName = string.Empty;
            Color itemTypeColor = Color.white;
            string typeSpriteName = string.Empty;
            string description = string.Empty;
            // Every value starts as an empty string or white, so any case that sets nothing
            // renders blank labels and a white badge.
            UISpriteData sprtiedata = null;
            switch (myItemData.ItemType)
            {
                case global::Solnelix.Models.GameItemType.CraftMaterial:
                    // An owned CraftMaterial supplies its name, description and Id through Data,
                    // and its count from Amount. A plain CraftMaterialData shows no count. If the
                    // item is neither type, all values stay empty.
                    var material = myItemData.Item as global::Solnelix.Models.CraftMaterial;
                    if (material == null)
                    {
                        var data2 = myItemData.Item as global::Solnelix.Models.CraftMaterialData;
                        if (data2 != null)
                        {
                            itemName = data2.Name;
                            itemNumber = string.Empty;
                            description = data2.Description;
                            spriteName = Define.GameItemPowerupIconName(data2.Id);
                        }
                    }
                    else
                    {
                        itemName = material.Data.Name;
                        itemNumber = material.Amount.ToString();
                        description = material.Data.Description;
                        spriteName = Define.GameItemPowerupIconName(material.Data.Id);
                    }
                    // Power-up and evolution materials share this type-mark sprite and are told
                    // apart by type name and colour.
                    sprite = "icon_item_powerup";
                    itemTypeName = global::Solnelix.SR.ItemTypeNamePowerup;
                    // Colour channels are 0–255 values divided by 255 to fit Unity's 0–1 range;
                    // for example, 239/255 is about 0.937.
                    itemTypeColor = new Color(239 / 255f, 120 / 255f, 67 / 255f);
                    break;
                case global::Solnelix.Models.GameItemType.EvolutionMaterial:
                    var evoMaterial = myItemData.Item as global::Solnelix.Models.EvolutionMaterial;
                    // The item is expected to be an EvolutionMaterial or an EvolutionMaterialData.
                    // The data path is taken whenever it is not an EvolutionMaterial.
                    if (evoMaterial == null)
                    {
                        var data3 = myItemData.Item as global::Solnelix.Models.EvolutionMaterialData;
                        itemName = data3.Name;
                        itemNumber = string.Empty;
                        description = data3.Description;
                        spriteName = Define.GameItemEvolutionIconName(data3.Id);
                    }
                    else
                    {
                        itemName = evoMaterial.Data.Name;
                        itemNumber = evoMaterial.Amount.ToString();
                        description = evoMaterial.Data.Description;
                        spriteName = Define.GameItemEvolutionIconName(evoMaterial.Data.Id);
                    }
                    sprite = "icon_item_powerup";
                    itemTypeName = global::Solnelix.SR.ItemTypeNameEvolution;
                    itemTypeColor = new Color(71 / 255f, 195 / 255f, 231 / 255f);
                    break;
                // Both recovery items share this orange badge and type name. Their text and icon
                // names are fixed, not looked up from the item.
                case global::Solnelix.Models.GameItemType.SkillRecovertyItem:
                    itemTypeColor = new Color(249 / 255f, 176 / 255f, 35 / 255f);
                    itemTypeName = global::Solnelix.SR.ItemTypeNameHeath;
                    itemName = global::Solnelix.SR.ItemSkillRecoveryName;
                    sprite = "icon_item_healing";
                    description = global::Solnelix.SR.ItemSkillRecoveryDetailInfo;
                    spriteName = "icon_item_game_02";
                    // The count shown is the player's skill potion total, not an amount held by
                    // the item itself.
                    itemNumber = (global::Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount).ToString();
                    break;
                case global::Solnelix.Models.GameItemType.StaminaRecoveryItem:
                    itemTypeColor = new Color(249 / 255f, 176 / 255f, 35 / 255f);
                    itemTypeName = global::Solnelix.SR.ItemTypeNameHeath;
                    itemName = global::Solnelix.SR.ItemStaminaRecoveryName;
                    sprite = "icon_item_healing";
                    description = string.Empty;
                    spriteName = "icon_item_game_01";
                    // The stamina item shows the player's current stamina as its number and has no
                    // description.
                    itemNumber = (global::Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.CurrentStamina).ToString();
                    break;
                // Unknown types log an error and fall through with the empty defaults, so the
                // widgets below are still overwritten.
                default:
                    Debug.LogError("Error: Incorrect GameItemType for view item detail.");
                    break;
            }

            // Whether the owned-count row shows depends only on the caller's flag, not on whether
            // a count was found.
            m_HaveNumberTrans.gameObject.SetActive(myItemData.IsNeedHaveNumber);
            m_IconSprite.atlas = atlas;
            // When the atlas has no sprite with this name, for example the empty name left by the
            // default case, the previous sprite name is kept.
            sprtiedata = m_IconSprite.atlas.GetSprite(spriteName);
            if (sprtiedata != null)
            {
                m_IconSprite.spriteName = sprtiedata.name;
            }
            m_ItemNumberLabel.text = itemNumber;
            m_ItemNameLabel.text = itemName;
            m_ItemTypeBG.color = itemTypeColor;
            m_ItemTypeMarkSprite.spriteName = sprite;
            m_ItemTypeNameLabel.text = itemTypeName;
            m_ItemDescriptionLabel.text = description;
        }
    }
}

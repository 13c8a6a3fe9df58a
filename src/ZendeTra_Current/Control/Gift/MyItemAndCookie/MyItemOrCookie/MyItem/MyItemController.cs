/*
 * Shows one owned item in a gift grid and handles taps on it. UpdateGiftData picks the sprite and
 * count by item type. Crafting and evolution materials take both from the item object, while skill
 * potions and stamina read counts from the current player's profile and use fixed sprite names.
 * OnClick works out which page is open from whichever page singleton exists. It then opens an item
 * detail popup, or, from the send-gift page, a confirm popup that sends the item to the other
 * player.
 */
using Beltelio;
using Beltelio.Data;
using UnityEngine;
using Solnelix;
using ZendeTra;
using Solnelix.Models;

public class MyItemController : BasicGiftController
{
    private MyItemData _myItemData;

    public override void UpdateGiftData(BasicGiftData basicData)
    {
        base.UpdateGiftData(basicData);

        // The as-cast yields null for any argument that is not MyItemData, so callers must pass
        // MyItemData.
        _myItemData = basicData as MyItemData;

        _iconSprite.color = Color.white;
        _iconSprite.atlas = _myItemData.IconAtlas;
        if(_myItemData.ItemType == GameItemType.CraftMaterial)
        {
            CraftMaterial craftMaterial = _myItemData.Item as CraftMaterial;
            _numberLabel.text = craftMaterial.Amount.ToString();
            
            string spriteName = Define.GameItemPowerupIconName(craftMaterial.Data.Id);
            // The sprite name is applied only if the atlas contains it; otherwise the previous
            // sprite stays.
            UISpriteData spriteData = _iconSprite.atlas.GetSprite(spriteName);
            if(spriteData != null)
            {
                _iconSprite.spriteName = spriteData.name;
            }

        }
        else if(_myItemData.ItemType == GameItemType.EvolutionMaterial)
        {
            EvolutionMaterial evolutionMaterial = _myItemData.Item as EvolutionMaterial;
            _numberLabel.text = evolutionMaterial.Amount.ToString();


            string spriteName = Define.GameItemEvolutionIconName(evolutionMaterial.Data.Id);

            UISpriteData spriteData = _iconSprite.atlas.GetSprite(spriteName);
            if (spriteData != null)
            {
                _iconSprite.spriteName = spriteData.name;
            }
        }
        else if(_myItemData.ItemType == GameItemType.SkillRecovertyItem)
        {
            _numberLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount.ToString();
            _iconSprite.spriteName = "icon_item_game_02";
        }
        else if (_myItemData.ItemType == GameItemType.StaminaRecoveryItem)
        {
            _numberLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.CurrentStamina.ToString();
            _iconSprite.spriteName = "icon_item_game_01";
        }
        else
        {
            // Any other type logs an error and keeps the colour and atlas set above.
            Debug.LogError("Error Item Type");
        }
    }

    protected override void OnClick()
    {
        BasicGiftData.EnteranceType enteranceType = BasicGiftData.EnteranceType.FromMyItem;

        // The page singletons are checked in the order MyItemAndPiecePage, SendGiftPage,
        // WantedItemPopup, and the first one present decides. With none present, FromMyItem
        // applies.
        if(MyItemAndPiecePage.Instance != null)
        {
            enteranceType = MyItemAndPiecePage.Instance.EnteranceType;
        }
        else if(SendGiftPage.Instance != null)
        {
            enteranceType = SendGiftPage.Instance.EnteranceType;
        }
        else if(WantedItemPopup.Instance != null)
        {
            enteranceType = WantedItemPopup.Instance.EnteranceType;
        }

        if (enteranceType == BasicGiftData.EnteranceType.FromMyItem)
        {
            // amount stays 0 for any other type, so no popup opens.
            int amount = 0;
            switch(_myItemData.ItemType)
            {
            case GameItemType.CraftMaterial:
                amount = (_myItemData.Item as CraftMaterial).Amount;
                break;
            case GameItemType.EvolutionMaterial:
                amount = (_myItemData.Item as EvolutionMaterial).Amount;
                break;
            case GameItemType.SkillRecovertyItem:
                amount = ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount;
                break;
            case GameItemType.StaminaRecoveryItem:
                amount = ProfileModel.Instance.CurrentPlayer.BasicInfo.CurrentStamina;
                break;
            }
            // An item with a count of zero opens no detail popup.
            if(amount > 0)
            {
                PopUp.CreateItemDetailPopup(_myItemData);
            }
        }
        else if (enteranceType == BasicGiftData.EnteranceType.FromSendGiftPage)
        {
            // FromWantedItem matches neither branch, so the tap does nothing there.
            SendGiftInfo giftInfo = new SendGiftInfo(_myItemData.ItemType, _myItemData.Item, SendGiftPage.Instance.OtherProfile, SendGiftPage.Instance.OtherAppearance)
            {
                OKAction =
                delegate
                {
                    // The other player's profile is checked again at the moment OK is pressed.
                    if(SendGiftPage.Instance.OtherProfile != null)
                    {
                        // Only materials send an item reference; potions and stamina send null
                        // along with their type.
                        IUnique<int> missionItem = null;
                        switch (_myItemData.ItemType)
                        {
                            case GameItemType.CraftMaterial:
                                missionItem = (_myItemData.Item as CraftMaterial).Data;
                                break;
                            case GameItemType.EvolutionMaterial:
                                missionItem = (_myItemData.Item as EvolutionMaterial).Data;
                                break;
                            case GameItemType.SkillRecovertyItem:
                                break;
                            case GameItemType.StaminaRecoveryItem:
                                break;
                            default:
                                break;
                        }

                        // The navigation shield goes up before the send and is lowered in
                        // OnCompleted whatever the result.
                        GlobalUIController.Instance.EnableNaviShield(true);
                        GiftModel.Instance
                            .SendGiftAsync(SendGiftPage.Instance.OtherProfile, _myItemData.ItemType, missionItem)
                            .ContinueWith(result =>
                        {
                            // After a successful send, the page reloads its items and a prompt
                            // names the recipient.
                            SendGiftPage.Instance.ReloadDataOfItem();
                            PopUp.CreateCommonPrompt(SR.GiftPopupSendTitle, SR.GiftPopupSendMsg(SendGiftPage.Instance.OtherProfile.Name), null, "OK");
                        })
                           .OnCompleted(result => GlobalUIController.Instance.EnableNaviShield(false));
                    }
                },
                CancelAction = delegate { }
            };
            PopUp.CreateSendGiftConfirmPopup(giftInfo);
        }
    }
}

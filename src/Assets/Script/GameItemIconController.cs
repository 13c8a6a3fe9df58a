/*
 * Item icon with an optional count plate. SetData by type and id resolves a sprite name and atlas
 * from the item type and forwards them to SetData by name, which sets the sprite through
 * SpriteController.SetIcon, mirrors the name as the button's normal sprite, and shows the plate
 * only for a non-negative count. Start and Update are overridden empty without calling the base
 * versions, so the base class's start and per-frame code does not run.
 */
using UnityEngine;
using Solnelix.Models;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameItemIconController : SpriteController
{
    [SerializeField]
    protected GameObject m_Plate;

    [SerializeField]
    protected UILabel m_Count;

    protected override void Start()
    {
         
    }

    protected override void Update()
    {
        
    }

    public void SetData(string name, UIAtlas atlas, int num)
    {
        SetIcon(name, atlas);

        UIButton button = GetComponent<UIButton>();
        if (button != null)
        {
            button.normalSprite = name;
        }

        if (m_Plate != null)
        {
            // A negative count hides the plate; zero shows "0".
            if (num < 0)
            {
                m_Plate.gameObject.SetActive(false);
            }
            else
            {
                m_Plate.gameObject.SetActive(true);

                if (m_Count != null)
                {
                    m_Count.text = num.ToString();
                }
            }
        }
    }

    public void SetData(GameItemType type, int id, int num)
    {
        SetData(
            GetIconName(type, id),
            GetIconAtlas(type, id),
            num);
    }

    public static string GetIconName(GameItemType type, int id)
    {
        string itemName = string.Empty;

        switch (type)
        {
            // These types return an empty name; equipment pieces still get an atlas from
            // GetIconAtlas.
            case GameItemType.Equipment:
            case GameItemType.EquipmentPiece:
            case GameItemType.AvatarParts:
                break;

            case GameItemType.EnhancedItem:
                itemName = Define.GameItemPowerupIconName(id);
                break;

            case GameItemType.EvolvedItem:
                itemName = Define.GameItemEvolutionIconName(id);
                break;

            default:
                // All remaining types use the coin sprite name for that type.
                itemName = ChangeItemCellController.ItemCoinSpriteName(type);
                break;
        }

        return itemName;
    }

    public static UIAtlas GetIconAtlas(GameItemType type, int id)
    {
        UIAtlas atlas = null;

        switch(type)
        {
            // Pieces use a per-id atlas; equipment and avatar parts return null, and every other
            // type looks up its atlas by name.
            case GameItemType.EquipmentPiece:
            {
                atlas = PieceController.GetAtlas(id);
            }
            break;

            case GameItemType.Equipment:
            case GameItemType.AvatarParts:
            break;

            default:
            {
                var atlasName = Utilities.GetGameItemIconAtlas(type);
                atlas = GlobalUIController.Instance.GetAtlas(atlasName);
            }
            break;
        }

        return atlas;
    }
}

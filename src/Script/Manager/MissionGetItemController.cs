/*
 * Shows the non-currency rewards of a mission result as a grid of item boxes that open with
 * animations. MissionGetItemBoardController.Init spawns one MissionGetItemController per reward
 * from a prefab. It lays them out five per row and two rows per page, and hides items past the
 * first ten. Show fades the board in, opens the first page and returns an estimate of how long
 * that takes. NextPage swaps out the first ten items, enlarges the background and opens the rest.
 * Each item controller picks its icon and detail data from the reward type and plays the matching
 * open animation.
 */
using System.Collections;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Beltelio;
using Solnelix;
using Solnelix.Models;

public class MissionGetItemBoardController : MonoBehaviour
{
	private const float DELAY_TIME = 0.2f;
	private const float LEFT = -200;
	private const float TOP = 45;
	private const int MAX_COL = 5;
    private const int CELL_WIDTH = 100;
    private const int CELL_HEIGHT = 90;
    /// <summary>
    /// Holds the spawned item controllers in reward order; indices 0 to 9 form the first page.
    /// </summary>
    private System.Collections.Generic.List<MissionGetItemController> m_GetItems;

	private UIWidget m_Widget;

	[SerializeField]
	private GameObject m_ItemPrefab;

	[SerializeField]
	private GameObject m_Base;

	[SerializeField]
	private UISprite m_Background;

	[SerializeField]
	private Transform m_Icon;

	public bool NeedNewPage { get; private set; }

	public void Init(MissionResult result)
	{
		if (m_GetItems == null)
			m_GetItems = new System.Collections.Generic.List<MissionGetItemController>();
		else
		{
			// Items from an earlier Init are destroyed, so calling Init again rebuilds the board
			// from scratch.
			foreach (var old in m_GetItems)
			{
				if (old != null)
					Destroy(old.gameObject);
			}
			m_GetItems.Clear();
		}

		if (m_Widget == null)
		{
			m_Widget = GetComponent<UIWidget>();
		}

		m_Widget.alpha = 0;

		// Resets the background, icon and base to the single-page layout that INextPage later
		// changes.
		m_Background.height = 236;

		m_Icon.localPosition = new Vector3(-251, -63, 0);

		m_Base.transform.localPosition = new Vector3(0, -172, 0);

		// Coins and friend points are left out of the grid.
		var gItems = result.RewardItems.Where(
			reward =>
				reward.ItemType != GameItemType.Coin &&
		        reward.ItemType != GameItemType.FriendPoint).ToList();

		// With no remaining items the board is left empty and at alpha 0.
		if (gItems.Count == 0)
			return;

		// More than ten items need a second page, e.g. 12 items set this and leave items 10 and 11
		// inactive until NextPage.
		NeedNewPage = gItems.Count > 10;

		var x = LEFT;
		var y = TOP;

		for (var i = 0; i < gItems.Count; ++i)
		{
			var item = NGUITools.AddChild(m_Base, m_ItemPrefab);
			var c = item.GetComponent<MissionGetItemController>();
			c.SetData(gItems[i]);

			if (i > 9)
				item.SetActive(false);

			item.transform.localPosition = new Vector3(x, y, 1);

			m_GetItems.Add(c);

			// Grid trace: items 0 to 4 sit at x -200, -100, 0, 100, 200 on y 45, and after item 4
			// the row drops 90 to y -45. After item 9, y returns to 45, so item 10 starts the
			// second page at the top left. Later rows keep stepping down by 90.
			if ((i + 1) % MAX_COL == 0)
			{
				x = LEFT;
				if (i == 9)
					y = TOP;
				else
					y -= CELL_HEIGHT;
			}
			else
				x += CELL_WIDTH;
		}
	}

	public void NextPage()
	{
		StartCoroutine(INextPage());
	}

	public float Show()
	{
		// Only the first page is animated when paging is needed.
		var size = NeedNewPage ? 10 : m_GetItems.Count;

		// Equals IShowAnim's 0.5 s lead plus 0.2 s per item, with 0.1 s extra, e.g. 10 items give
		// 0.5 + 3.0 - 0.9 = 2.6 s and 3 items give 1.2 s.
		var time = 0.5f + size * 0.3f - (size - 1) * 0.1f;

		StartCoroutine(IShowAnim(size));

		return time;
	}

	private IEnumerator INextPage()
	{
		// Indexes the first ten items directly, so it needs at least ten, which holds when
		// NeedNewPage is true.
		for (var i = 0; i < 10; ++i)
		{
			m_GetItems[i].Hide();
		}

		// Waits past the 0.3 s fade-out in each item's Hide before deactivating the first page.
		yield return new WaitForSeconds(0.4f);

		for (var i = 0; i < 10; ++i)
		{
			m_GetItems[i].gameObject.SetActive(false);
		}

		// Grows the background for the taller second page and moves the icon up with it over the
		// same 0.3 s.
		HOTween.To(m_Background, 0.3f, new TweenParms().Prop("height", 454));
		HOTween.To(m_Icon, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-251, 154, 0)));

		yield return new WaitForSeconds(0.3f);

		// Moves the grid base from y -172 to 46 once the background has finished growing.
		m_Base.transform.localPosition = new Vector3(0, 46, 0);

		for (var i = 10; i < m_GetItems.Count; ++i)
		{
			// Show only fades in each box icon; Open below then plays each item's opening
			// animation 0.05 s apart.
			m_GetItems[i].Show();
		}

		yield return new WaitForSeconds(0.3f);

		for (var i = 10; i < m_GetItems.Count; ++i)
		{
			m_GetItems[i].Open();
			yield return new WaitForSeconds(0.05f);
		}
	}

	private IEnumerator IShowAnim(int count)
	{
		HOTween.To(m_Widget, 0.3f, new TweenParms().Prop("alpha", 1));

		yield return new WaitForSeconds(0.5f);

		for (var i = 0; i < count; ++i)
		{
			m_GetItems[i].Open();
			yield return new WaitForSeconds(DELAY_TIME);
		} 
	}
}

public class MissionGetItemController : MonoBehaviour
{
	private const float ANIM_TIME = 0.3f;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private EquipmentIconController m_EquipmentIconController;

	[SerializeField]
	private MyRoomFurnitureIcon m_FurnitureIconController;

	[SerializeField]
	private GameObject m_New;

	[SerializeField]
	private UISprite m_BoxIcon;

	[SerializeField]
	private UnityEngine.Animation m_Anim;

    private GameItemType m_GameItemType;
    private MyItemData m_myItemData;

	public void SetData(Reward data)
	{
		// The atlas is reset to the game item atlas first because the PaintPiece case replaces it.
		m_GameItemType = data.ItemType;
		m_IconSprite.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
		// Types that set m_myItemData get a detail popup on click and a type-specific open
		// animation; Coin, FriendPoint and unlisted types only set a sprite.
		switch (data.ItemType)
		{
		case GameItemType.Equipment:
			{
				var equipment = data.GetItemAs<Equipment>();
				if (equipment != null)
				{
					// Equipment and room items draw through their own icon controllers rather than
					// m_IconSprite, which is why Hide fades those widgets instead.
					m_EquipmentIconController.Set(equipment.Data);
					m_myItemData = new MyItemData(
						equipment, 
                        GameItemType.Equipment, false);
				}
			}
			break;

		case GameItemType.CraftMaterial:
			{
				var craftMaterial = data.GetItemAs<CraftMaterial>();
				if (craftMaterial != null)
				{
					m_IconSprite.spriteName = Define.GameItemPowerupIconName(data.GetItemAs<CraftMaterial>().Data.Id);
					m_myItemData = new MyItemData(
                        craftMaterial, 
                        GameItemType.CraftMaterial, false);
				}
			}
			break;

		case GameItemType.EvolutionMaterial:
			{
				var evolutionMaterial = data.GetItemAs<EvolutionMaterial>();
				if (evolutionMaterial != null)
				{
					m_IconSprite.spriteName = Define.GameItemEvolutionIconName(data.GetItemAs<EvolutionMaterial>().Data.Id);
                    m_myItemData = new MyItemData(
                        evolutionMaterial, 
                        GameItemType.EvolutionMaterial, false);
				}
			}
			break;

		case GameItemType.Coin:
			m_IconSprite.spriteName = "_icon_item_game_coin";
			break;

        case GameItemType.Diamond:
            m_IconSprite.spriteName = "_icon_item_game_dia";
            m_myItemData = new MyItemData(
                null,
                GameItemType.Diamond, false);
            break;
			
		case GameItemType.SkillRecovertyItem:
			m_IconSprite.spriteName = "icon_item_game_02";
            m_myItemData = new MyItemData(
                null,
                GameItemType.SkillRecovertyItem, false);
			break;

		case GameItemType.StaminaRecoveryItem:
			m_IconSprite.spriteName = "icon_item_game_01";
            m_myItemData = new MyItemData(
                null,
                GameItemType.StaminaRecoveryItem, false);
			break;

		case GameItemType.EquipmentCapacity:
			m_IconSprite.spriteName = "icon_item_game_03";
            m_myItemData = new MyItemData(
                null,
                GameItemType.EquipmentCapacity, false);
			break;

		case GameItemType.FriendPoint:
			m_IconSprite.spriteName = "icon_waipoint";
			break;

		case GameItemType.PaintPiece:
			{
				var piece = data.GetItemAs<PaintPieceData>();
				if (piece != null)
				{
					// Paint pieces use a per-paint atlas chosen from the paint Id.
					m_IconSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(piece.PaintData.Id));
					m_IconSprite.spriteName = Define.GamePaintPieceIconName(piece.PaintData.Id, piece.Id);
					m_myItemData = new MyItemData(
						piece, 
						GameItemType.PaintPiece, false);
				}
			}
			break;
		case GameItemType.RoomItem:
			{
				var furniture = data.GetItemAs<FurnitureData>();
				if (furniture != null)
				{
					m_FurnitureIconController.Set(furniture, false);
					m_myItemData = new MyItemData(
						furniture,
						GameItemType.RoomItem, false);
				}
			}
			break;
			
		case GameItemType.RoomItemCapacity:
			m_IconSprite.spriteName = "icon_item_game_04";
			m_myItemData = new MyItemData(
				null,
				GameItemType.RoomItemCapacity, false);
			break;
		default:
			// Unlisted types show a placeholder mark.
			m_IconSprite.spriteName = "x_mark";
			break;
		}
		m_New.SetActive (false);
	}

    public void OnItemClick()
    {
        // Items without detail data do nothing when clicked.
        if (m_myItemData == null)
        {
        } 
        else
        {
            PopUp.CreateDetailPopup(m_myItemData);
        }
    }

	public void Open()
	{
        // Without detail data the generic box animation plays.
        if (m_myItemData == null)
        {
            m_Anim.Play("OpenBoxAnim");
            return;
        }
        switch (m_myItemData.ItemType)
		{
		case GameItemType.Equipment:
			m_Anim.Play("OpenEquipAnim");
			break;
		case GameItemType.RoomItem:
			m_Anim.Play("OpenFurnitureAnim");
			break;
		default:
			m_Anim.Play("OpenBoxAnim");
			break;
		}
	}

	public void Hide()
	{
		m_New.SetActive(false);
		object obj;

		// Picks the widget that actually shows the icon, matching the one SetData filled for the
		// type.
		if (m_myItemData != null)
		{
	        switch (m_myItemData.ItemType)
			{
			case GameItemType.Equipment:
				obj = m_EquipmentIconController.gameObject.GetComponent<UIWidget>();
				break;
			case GameItemType.RoomItem:
				obj = m_FurnitureIconController.gameObject.GetComponent<UIWidget>();
				break;
			default:
				obj = m_IconSprite;
				break;
			}
		}
		else
		{
			obj = m_IconSprite;
		}
			
		// After the fade-out the whole item is deactivated.
		HOTween.To(obj, ANIM_TIME, new TweenParms().Prop("alpha", 0).OnComplete(() => gameObject.SetActive(false)));
	}

	public void Show()
	{
		// The box icon starts transparent and fades in over ANIM_TIME.
		m_BoxIcon.alpha = 0;

		gameObject.SetActive(true);

		HOTween.To(m_BoxIcon, ANIM_TIME, new TweenParms().Prop("alpha", 1));
	}
	
	private void OnDestroy()
	{
		// Drops the atlas reference when the item is destroyed.
		m_IconSprite.atlas = null;
	}
}

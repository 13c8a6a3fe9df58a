/*
 * Displays one material slot: an icon chosen by material type, and a count label. SetData stores
 * the data and applies both icon and count. Copy makes a single-unit copy of another slot's
 * material, hides the count, and returns the slot to its Awake position at full alpha. The methods
 * are virtual, and UseItemAnim does nothing in this class.
 */
using UnityEngine;
using Solnelix.Models;
using Beltelio.Data;

/// <summary>
/// 素材アイテム操作管理クラス
/// </summary>
public class MaterialItemController : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_CountLabel = null;

	[SerializeField]
	protected UISprite m_MaterialIcon = null;

	[SerializeField]
	protected EquipmentIconController m_EquipmentIconController = null;

	[SerializeField]
	protected Transform m_EquipmentIconTrans = null;

	/// <summary>
	/// アイテムデータ
	/// </summary>
	public MaterialItemData Data { get; protected set; }

	private Vector3 m_BasePosition;

	void Awake()
	{
		// The position recorded at Awake is where Copy moves the slot back to.
		m_BasePosition = transform.localPosition;
	}

	/// <summary>
	/// アイテム情報更新
	/// </summary>
	/// <param name="source"></param>
	public virtual void Copy(MaterialItemController source)
	{
		// A new data object is built rather than sharing the source's; Amount is set to 1 and
		// SubType keeps its default.
		Data = new MaterialItemData
		{
			Id = source.Data.Id,
			Type = source.Data.Type,
			Amount = 1,
		};
		ApplyMaterialId();

		m_CountLabel.gameObject.SetActive(false);
		transform.localPosition = m_BasePosition;
		m_MaterialIcon.alpha = 1;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Init()
	{
		if (m_MaterialIcon.enabled == true)
		{
			m_MaterialIcon.enabled = false;
		}
	}

	/// <summary>
	/// アイテムを使用するアニメーション
	/// </summary>
	public virtual void UseItemAnim()
	{
	}

	/// <summary>
	/// アイテム表示（アイコン）
	/// </summary>
	protected virtual void SetData(MaterialItemData data)
	{
		Data = data;

		ApplyMaterialId();
		ApplyMaterialHave();
	}

	/// <summary>
	/// アイテム表示（アイコン）
	/// </summary>
	protected virtual void ApplyMaterialId()
	{
		// When the equipment icon holder exists, equipment materials show it and hide the sprite;
		// other types do the reverse.
		if (m_EquipmentIconTrans != null)
		{
			if (Data.Type == MaterialItemType.Equipment)
			{
				m_EquipmentIconTrans.gameObject.SetActive(true);
				m_MaterialIcon.gameObject.SetActive(false);
			}
			else
			{
				m_EquipmentIconTrans.gameObject.SetActive(false);
				m_MaterialIcon.gameObject.SetActive(true);
			}
		}

		switch (Data.Type)
		{
			// 割符
			case MaterialItemType.Craft:
			{
				// Craft and Evol both take a sprite from the game-item atlas and differ only in
				// the name looked up by id.
				var atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
				var spriteName = Define.GameItemPowerupIconName(Data.Id);

				m_MaterialIcon.atlas = atlas;
				m_MaterialIcon.spriteName = spriteName;

				break;
			}

			// 進化
			case MaterialItemType.Evol:
			{
				var atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
				var spriteName = Define.GameItemEvolutionIconName(Data.Id);

				m_MaterialIcon.atlas = atlas;
				m_MaterialIcon.spriteName = spriteName;

				break;
			}

			// 装備
			case MaterialItemType.Equipment:
			{
				// Equipment data is looked up by the material id; without the holder, nothing is
				// drawn for equipment.
				if (m_EquipmentIconTrans != null)
				{
					var equipmentData = GameDb.From<EquipmentData>().Get(Data.Id);
					m_EquipmentIconController.Set(equipmentData);
				}

				break;
			}
		}

		// The sprite component is enabled for every type, even when its object was just
		// deactivated above.
		m_MaterialIcon.enabled = true;
	}

	/// <summary>
	/// アイテム表示（数）
	/// </summary>
	protected virtual void ApplyMaterialHave()
	{
		// An amount of 0 or below leaves the label's active state as it was, but the number is
		// still written.
		if (Data.Amount > 0)
		{
			m_CountLabel.gameObject.SetActive(true);
		}

		m_CountLabel.text = Data.Amount.ToString();
	}
}

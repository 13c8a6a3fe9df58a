/*
 * One entry in the sale grid. It holds the equipment it shows, and a tap plays a sound and removes
 * that equipment from the sale list through SoldOutDetailController.
 */
using UnityEngine;

using Solnelix.Models;

public class SelectedItemController : MonoBehaviour 
{
	[UnityEngine.SerializeField]
	private EquipmentIconController _equipmentIconController;

	[HideInInspector]
	public Equipment Equip { get; private set; }

	public void OnClick()
	{
		SoundManager.Instance.PlaySE ("Sound/SE/se_select", 1f, false);
        SoldOutDetailController.Instance.ModifiedSoldOut(SoldOutDetailController.ModifiedType.Remove, Equip.Id);
	}

	public void SetItemWithEquipment(Equipment equipment)
	{
		Equip = equipment;
		_equipmentIconController.Set(equipment.Data);
	}
}

/*
 * Plain data for one material: id, type, equipment subtype and amount.
 */
using UnityEngine;
using Solnelix.Models;

public class MaterialItemData
{
	public int Id;
	public MaterialItemType Type;
	public EquipmentType SubType;
	public int Amount;
}

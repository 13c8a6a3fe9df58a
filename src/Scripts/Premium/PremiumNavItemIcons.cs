/*
 * An icon set for the premium page that maps each icon type to an index into its prefab list.
 */
using UnityEngine;

//=========================================================
public class PremiumNavItemIcons : NewCommonPopupIcons
{
	/// <summary>
	/// ItemIconPrefabsの並びで宣言
	/// </summary>
	private enum Prefab
	{
		Equipment = 0,
		Furniture = 1,
		GameItem  = 2,
	}
	//-----------------------------------------------------
	protected override int ConvPrefabIndex(IconType type)
	{
		// Equipment maps to 0 and RoomItem to 1. Item, or any other type such as Mix, falls back
		// to the GameItem default of 2.
		Prefab index = Prefab.GameItem;
		switch(type)
		{
			case IconType.Equipment:
				{
					index = Prefab.Equipment;
					break;
				}
			case IconType.RoomItem:
				{
					index = Prefab.Furniture;
					break;
				}
			case IconType.Item:
				{
					index = Prefab.GameItem;
					break;
				}
		}
		return (int)index;
	}
}

/*
 * Fills one item section cell. It picks the section background, icon sprite and title for the
 * given item type, then lets the base class build MyItemController entries from the list.
 */
using System.Collections.Generic;
using UnityEngine;

using Solnelix.Models;
using ZendeTra;

public class ViewMyItemCellController : BasicGiftCellController{

		#region SerializeField
		[SerializeField] private UILabel _sectionLabel;
		[SerializeField] private UISprite _sectionSprite;
		[SerializeField] private UISprite _sectionIconSprite;
		#endregion
		public void UpdateCellData(List<MyItemData> _mItemDataList,GameItemType gameType,bool isTouchable)
		{

			switch (gameType) {
				case GameItemType.CraftMaterial:
					//パワーアップ
					_sectionSprite.spriteName ="bg_rabel_valuables";
					_sectionIconSprite.spriteName ="icon_item_powerup";
					_sectionLabel.text =Solnelix.SR.ItemTypeNamePowerup;
					break;
				case GameItemType.EvolutionMaterial:
					_sectionSprite.spriteName ="bg_rabel_powerup";
					_sectionIconSprite.spriteName ="icon_item_powerup";
					_sectionLabel.text =Solnelix.SR.ItemTypeNameEvolution;
					break;
				case GameItemType.SkillRecovertyItem:
					_sectionSprite.spriteName ="bg_rabel_healing";
					_sectionIconSprite.spriteName ="icon_item_healing";
					_sectionLabel.text =Solnelix.SR.ItemTypeNameHeath;
					break;
				// Other types get the healing sprites but leave the title label untouched, so a
				// reused cell keeps its previous text.
				default:
					
					_sectionSprite.spriteName ="bg_rabel_healing";
					_sectionIconSprite.spriteName ="icon_item_healing";
					break;
			}

			// Resizes the icon to its sprite's native size after the sprite name changes.
			_sectionIconSprite.MakePixelPerfect ();
			UpdateCellData<MyItemData,MyItemController>(_mItemDataList,isTouchable);
		}
}

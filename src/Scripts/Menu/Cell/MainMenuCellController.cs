/*
 * Menu cell that sets the title through the base class and also sets its icon sprite from the
 * item's IconName.
 */
using UnityEngine;

public class MainMenuCellController : BaseMenuCellController {
    #region Inspector
    [SerializeField]
    private UISprite _iconSprite = null;
    #endregion 
    public override void UpdateCellData(MenuListItemData mData)
    {
        base.UpdateCellData(mData);
        _iconSprite.spriteName=mData.IconName;
    }

}

/*
 * Base for menu cells that sets the title label, either from a list item's Title or from a plain
 * string.
 */
using UnityEngine;

public class BaseMenuCellController : MonoBehaviour {
    [SerializeField]
    private UILabel _titleLabel;
    
     public virtual void UpdateCellData(MenuListItemData mData)
     {
         _titleLabel.text=mData.Title;
     }
    
    public  virtual void UpdateCellData(string title)
    {
         _titleLabel.text=title;
    }
}

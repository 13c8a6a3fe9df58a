/*
 * Shows a title and a body text, and exposes the body label's current height as a float for
 * callers.
 */
using UnityEngine;

public class LongTextCellController : MonoBehaviour {
    #region Inspector
    [SerializeField]
    private UILabel _titleLabel = null;

    [SerializeField]
    private UILabel _textLabel = null;
    #endregion 

    public void UpdateCellData(string title,string text)
    {
       _titleLabel.text=title;
       _textLabel.text = text;
    }

    public float TextHeight()
    {
        return _textLabel.height;
    }

}

/*
 * Makes a popup icon tappable so that a tap opens the item detail popup for its PopupIconData.
 */
using UnityEngine;

public class NewCommonPopupIconDetail : MonoBehaviour
{
    protected PopupIconData m_IconData;
    protected UIAtlas m_Atlas;

    public void SetData(UIButton btn, PopupIconData data, UIAtlas atlas)
    {
        m_IconData = data;
        m_Atlas = atlas;
        if (btn != null)
        {
            EventDelegate.Add(
                btn.onClick,
                new EventDelegate.Callback(() =>
                    {
                        // Reads the fields at tap time, so a later SetData on this component
                        // changes what an earlier listener shows.
                        OnClickIcon(m_IconData, m_Atlas);
                    }));
        }
        return;
    }

    private void OnClickIcon(PopupIconData data, UIAtlas atlas)
    {
        // 下にアイテム詳細ポップアップを表示する
        Debug.Log("NewCommonPopupIconDetail:OnClickIcon");
        PopUp.CreateDetailPopup(data.ItemType, data.ItemID, atlas, false);
    }
}

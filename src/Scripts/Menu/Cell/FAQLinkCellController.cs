/*
 * Shows a FAQ link's text, records the cell height as the label height plus 20, and centres the
 * label vertically within that height.
 */
using UnityEngine;

public class FAQLinkCellController : MonoBehaviour {
    [SerializeField]
    private UILabel _linkLabel = null;	

    public void UpdateCellData(FAQLinkData lData)
    {
       _linkLabel.text = lData.Text;
        lData.Height = _linkLabel.height + 20;
        Vector3 pos = _linkLabel.transform.localPosition;
        pos.y = -lData.Height / 2;
        _linkLabel.transform.localPosition = pos;
    }
}

using UnityEngine;

public class FAQTextCellController : MonoBehaviour {
    [SerializeField]
    private UILabel _textLabel = null;

    public void UpdateCellData(FAQTextData tData)
    {
        _textLabel.text = tData.Text;
        tData.Height = _textLabel.height + 20;
        Vector3 pos = _textLabel.transform.localPosition;
        pos.y = -tData.Height / 2;
        _textLabel.transform.localPosition = pos;
    }
}

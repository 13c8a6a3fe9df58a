using UnityEngine;
using System;

public class NotiButtonCellController : MonoBehaviour
{
    [SerializeField]
    private UILabel _buttonLabel = null;

    public event Action ButtonClickEvent;

    private NotiButtonData _data;

    public void UpdateCellData(NotiButtonData bData)
    {
        _data = bData;
        _buttonLabel.text = bData.Text;
        bData.Height = _buttonLabel.height + 40;
    }

    public void OnButtonClick()
    {
        if (_data == null)
        {
            return;
        }
        ExecURL(_data.LinkURL, ButtonClickEvent);
    }

    /// <summary>
    /// Follows a notification link: a number is a screen transfer id (GlobalUIController.ToNextScene), anything else a web page.
    /// </summary>
    public static void ExecURL(string uri, Action onExec)
    {
        int transfer;
        if (int.TryParse(uri, out transfer))
        {
            GlobalUIController.Instance.ToNextScene(transfer, null);
        }
        else
        {
            GlobalUIController.Instance.ToNextScene(1000, uri);
        }
        if (onExec != null)
        {
            onExec();
        }
    }
}

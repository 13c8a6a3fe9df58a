/*
 * Shows the current player's name as the nickname input's placeholder, and re-reads it from the
 * profile model when the change-name popup's callback runs.
 */
using UnityEngine;

public class NicknameCellController : MonoBehaviour
{

    #region Inspector
    [SerializeField]
    private UIInput _nicknameInput = null;
    #endregion

    public void UpdateCellData()
    {
        _nicknameInput.defaultText = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.Name;
    }

    public void OnChangeClick()
    {
        PopUp.CreateChangeNamePopup(() => {
            UpdateCellData();
        });
    }

}

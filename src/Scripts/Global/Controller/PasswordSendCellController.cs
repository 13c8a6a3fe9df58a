/*
 * Fetches the player's transfer ID and password asynchronously into two input fields, then lets
 * the player copy both as one formatted message to the clipboard or pass them to a mail composer.
 * The menu page mask is raised before the fetch and cleared in the completion callback, so input
 * is blocked while the request is pending.
 */
using UnityEngine;
using Solnelix.Models;
using Beltelio;

public class PasswordSendCellController : MonoBehaviour
{
    [SerializeField]
    private UIInput _userIDInput;
    [SerializeField]
    private UIInput _pwdInput;

    public void UpdateCellData()
    {
        ZendeTra.MenuPage.Instance.IsMask = true;
        AuthenticationModel.Instance.GetTransferPasswordAsync()
            .ContinueWith(result => 
            {
                // Item1 of the result tuple is the numeric user ID, which is turned into text for
                // the input; Item2 is the password.
                int id = result.Result.Item1;
                string password = result.Result.Item2;
                _userIDInput.value = id.ToString();
                _pwdInput.value = password;
            }).OnCompleted(result =>
            {
                ZendeTra.MenuPage.Instance.IsMask = false;
            });
    }

    public void OnCopyClick()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

        Utilities.CopyToClipboard(Solnelix.SR.MenuDataTransferPwdPublishMailMsg(_userIDInput.value, _pwdInput.value));
    }

    public void OnMailClick()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

        string address = string.Empty;
        string title = Solnelix.SR.MenuDataTransferPwdPublishMailTitle;
        string body = Solnelix.SR.MenuDataTransferPwdPublishMailMsg(_userIDInput.value, _pwdInput.value);

        Utilities.CreateMail(address, title, body);
    }
}

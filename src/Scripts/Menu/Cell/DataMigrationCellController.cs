/*
 * Signs the player in with a transfer ID and password typed into the cell. A non-numeric ID shows
 * an input-error prompt and sends nothing. Otherwise the menu mask blocks input during sign-in. On
 * success a prompt appears, and its confirm action flags the avatar atlas for rebuilding, hides
 * the top and bottom UI groups and navigates to the title scene.
 */
using UnityEngine;
using Solnelix.Models;

public class DataMigrationCellController : MonoBehaviour {
    #region Inspector
    [SerializeField]
    private UIInput _userIDInput = null;

    [SerializeField]
    private UIInput _pwdInput = null;
    #endregion
   
    public void OnSendClick()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

        int id;
        if (int.TryParse(_userIDInput.value, out id))
        {
            ZendeTra.MenuPage.Instance.IsMask = true;
            AuthenticationModel.Instance.TransferSignInAsync(id, _pwdInput.value)
                .ContinueWith(result =>
                {
                    PopUp.CreateCommonPrompt(Solnelix.SR.MenuDataTransferPopupSuccessTitle,
                        Solnelix.SR.MenuDataTransferPopupSuccessMsg, () =>
                        {
                            LiveTexture.Instance.IsNeedUpdateAvatarAtlas = true;
                            GlobalUIController.Instance.HideBottomGroup(true);
                            GlobalUIController.Instance.HideTopGroup(true);
                            NavigationHelper.Instance.Navigate(typeof(ZendeTra.TitleSceneController), null, true);
                        });
                })
                .OnCompleted(result =>
                {
                    // This sits in the completion callback so the mask raised before the request
                    // is cleared after the continuation has run.
                    ZendeTra.MenuPage.Instance.IsMask = false;
                });
        }
        else
        {
            PopUp.CreateCommonPrompt(Solnelix.SR.MenuDataTransferInputErrorTitle,
                        Solnelix.SR.MenuDataTransferInputErrorMsg);
        }
    }
}

/*
 * Backs the circle settings page. Start decides once whether the player hosts the circle held in
 * CircleData, greys the option button for non-hosts, and the scene title is updated on the first
 * Update after each enable. Hosts open the input page in edit mode. Leaving asks for confirmation,
 * calls the server, clears circle chat and refreshes the profile before rebuilding the scene's
 * navigation, with the back button locked the whole time.
 */
using UnityEngine;
using Solnelix.Models;

public class CircleSettingController : MonoBehaviour
{
    public UIButton m_CircleOption;

    bool IsHost;

    private bool ReloadFlag;

    void Start ()
    {
        IsHost = CircleSceneController.Instance.CircleData.host_profile.PlayerInfo.Id == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id;
        if (!IsHost)
        {
            // Only the colours change and the button stays clickable; for non-hosts
            // OnEditCircleOption shows the no-permission prompt.
            m_CircleOption.defaultColor = m_CircleOption.hover = m_CircleOption.pressed = m_CircleOption.disabledColor;
        }
    }


    void OnEnable()
    {
        // Handled in Update, so the title changes on the next frame after every reactivation, not
        // only on the first show.
        ReloadFlag = true;
    }
    void Update()
    {
        if(ReloadFlag)
        {
            ReloadFlag = false;
            CircleSceneController.Instance.ChangeTitle(Solnelix.SR.SceneCircleOption);
        }
    }

	public void OnEditCircleOption()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        if (IsHost)
        {
            CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Input, new CircleInputController.InputParam()
            {
                InputMode = CircleInputController.eInputMode.Edit,
            });
        }
        else
        {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorOptionChangeNotPower);
        }
    }


    public void OnCircleLeave()
    {

        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        CircleSceneController.Instance.UsePageBackButton = false;
        // Every branch sets UsePageBackButton back to true: cancel, server failure, error status,
        // and success after the refresh.
        PopUp.CreateCommonPopup(Solnelix.SR.CircleLeaveTitle, Solnelix.SR.CircleLeaveMsg, () =>
        {
            CircleModel.Instance.LeaveCircle(CircleSceneController.Instance.MyCircleId).ContinueWith((op) =>
            {
                if (op.Success)
                {
                    if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
                    {
                        ChatController.Instance.CircleChatClear();
                        PopUp.CreateCommonPrompt(Solnelix.SR.CircleLeaveSuccessTitle, Solnelix.SR.CircleLeaveSuccessMsg, () =>
                        {
                            ProfileModel.Instance.RefreshAsync().OnCompleted(_ =>
                            {
                                // プレイヤー情報を更新が完了してから戻す
                                CircleSceneController.Instance.UsePageBackButton = true;
                                CircleSceneController.Instance.ReloadNavgation();
                            });
                        });
                    }
                    else
                    {
                        CircleSceneController.Instance.UsePageBackButton = true;
                        // No close action is passed, so nothing follows the prompt except a
                        // possible profile refresh.
                        CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate);
                        
                    }
                }
                else
                {
                    CircleSceneController.Instance.UsePageBackButton = true;
                }
            });

        }, () =>
        {
            CircleSceneController.Instance.UsePageBackButton = true;
        });


    }



    public void OnCircleSearch()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Input, CircleInputController.eInputMode.Search);
    }
}

/*
 * Drives one circle form screen in three modes chosen by the InputParam passed to SetData:
 * searching for a circle, creating one, and editing the current one. SetData hides the rows a mode
 * doesn't use, fills defaults or the current circle's values, and relabels the OK button.
 * OnOKClick then dispatches on the stored mode. Each Start path reads the form into a data object,
 * validates it with error prompts, and then either navigates to the search page or asks for
 * confirmation and calls CircleModel. The page back button stays disabled from the confirmation
 * popup until the request or the cancel path finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio;
using UnityEngine;
using Solnelix.Models;
public class CircleInputController : NaviItemBase {

    /// <summary>
    /// Prefilled as the comment in create mode, and substituted whenever a create or edit submits
    /// an empty comment.
    /// </summary>
    const string DEFAULT_COMMENT = "メンバー募集中！ 一緒にwaiwaiしよう！";

    /// <summary>
    /// Serialized holder of the form rows. Each Transform is a row whose child UIInput,
    /// CircleInputTextCount, UILabel or edit component is looked up each time it is used.
    /// </summary>
    [System.Serializable]
    class InputDataClass {
        public Transform KeyWord;
        public Transform ID;
        public Transform CircleName;
        public Transform CircleComment;
        public Transform Note;
        public Transform PolicyEdit;
        public Transform RequestEdit;
        public Transform OKButton;
    }

    public enum eInputMode {
        Search,
        Create,
        Edit
    }

    /// <summary>
    /// Passed to SetData as an object. AutoSearch and InputCircleCode only take effect in Search
    /// mode, where Start runs the search without a tap.
    /// </summary>
    public class InputParam {
        public eInputMode InputMode;
        public bool AutoSearch;
        public string InputCircleCode;
    }

    [SerializeField]
    private UITable m_TableList;

    [SerializeField]
    private InputDataClass m_InputDatas;

    /// <summary>
    /// Copy of the mode from InputParam, kept so OnOKClick can pick the submit path.
    /// </summary>
    private eInputMode m_InputMode;

    private InputParam m_InputParam;

    /// <summary>
    /// Waits one frame at a time while the scene's native animation runs, then optionally
    /// auto-searches. It reads m_InputParam, so SetData must have run before this coroutine reaches
    /// that check, or it throws on null.
    /// </summary>
    IEnumerator Start() {
        
        while (CircleSceneController.Instance.IsNativeAnimation) {
            yield return 0;
        }

        if (m_InputParam.AutoSearch && m_InputParam.InputMode == eInputMode.Search) {
            // The code goes into the ID field, so StartSerch takes its ID branch and validates the
            // length as if it were typed.
            m_InputDatas.ID.GetComponentInChildren<UIInput>().value = m_InputParam.InputCircleCode;
            StartSerch();
        }
        yield return 0;
    }


    /// <summary>
    /// Casts data to InputParam, so any other type throws InvalidCastException. Each case hides its
    /// unused rows and sets the selectors' None and No options. Each case ends with Reposition so
    /// the table closes the gaps left by hidden rows.
    /// </summary>
    public override void SetData(object data) {
        m_InputParam = (InputParam)data;
        eInputMode mode = m_InputParam.InputMode;
        Debug.Log(mode.ToString());
        m_InputMode = mode;
        switch (mode) {
            case eInputMode.Search:
                CircleSceneController.Instance.ChangeTitle(Solnelix.SR.SceneCircleSearch);

                m_InputDatas.CircleName.gameObject.SetActive(false);
                m_InputDatas.CircleComment.gameObject.SetActive(false);
                m_InputDatas.Note.gameObject.SetActive(false);

                // Search turns on the None choice for both selectors and turns off the request's
                // No choice; create and edit set these flags the other way round.
                m_InputDatas.PolicyEdit.GetComponent<CirclePolicyEdit>().UseNoneSelect = true;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().UseNoSelect = false;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().UseNoneSelect = true;

                m_InputDatas.OKButton.GetComponentInChildren<UILabel>().text = Solnelix.SR.CircleSearchButton;

                m_TableList.Reposition();

                break;
            case eInputMode.Create:
                CircleSceneController.Instance.ChangeTitle(Solnelix.SR.SceneCircleCreate);

                m_InputDatas.KeyWord.gameObject.SetActive(false);
                m_InputDatas.ID.gameObject.SetActive(false);

                // Create starts with the default comment, the Waiwai policy and the Auto request
                // instead of blank selections.
                m_InputDatas.CircleComment.GetComponentInChildren<UIInput>().value = DEFAULT_COMMENT;

                m_InputDatas.PolicyEdit.GetComponent<CirclePolicyEdit>().UseNoneSelect = false;
                m_InputDatas.PolicyEdit.GetComponent<CirclePolicyEdit>().PolicyType = eCirclePolicyType.Waiwai;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().UseNoSelect = true;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().UseNoneSelect = false;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().RequestType = eCircleRequestType.Auto;

                m_InputDatas.OKButton.GetComponentInChildren<UILabel>().text = Solnelix.SR.CircleCreateButton;

                m_TableList.Reposition();
                break;
            case eInputMode.Edit:
                CircleSceneController.Instance.ChangeTitle(Solnelix.SR.SceneCircleOptionChange);

                m_InputDatas.KeyWord.gameObject.SetActive(false);
                m_InputDatas.ID.gameObject.SetActive(false);

                m_InputDatas.PolicyEdit.GetComponent<CirclePolicyEdit>().UseNoneSelect = false;

                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().UseNoSelect = true;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().UseNoneSelect = false;

                // Edit prefills from the scene's current CircleData. The numeric policy and
                // join_type are cast directly to the enums, so their stored numbers must match the
                // enum values.
                m_InputDatas.CircleName.GetComponentInChildren<UIInput>().value = CircleSceneController.Instance.CircleData.name;
                m_InputDatas.CircleComment.GetComponentInChildren<UIInput>().value = CircleSceneController.Instance.CircleData.comment;
                m_InputDatas.PolicyEdit.GetComponent<CirclePolicyEdit>().PolicyType = (eCirclePolicyType)CircleSceneController.Instance.CircleData.policy;
                m_InputDatas.RequestEdit.GetComponent<CircleRequestEdit>().RequestType = (eCircleRequestType)CircleSceneController.Instance.CircleData.join_type;

                m_InputDatas.OKButton.GetComponentInChildren<UILabel>().text = Solnelix.SR.CircleEditConfirmButton;
                
                m_TableList.Reposition();
                break;
        }
    }


    public void OnOKClick() {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        switch (m_InputMode) {
            case eInputMode.Search:
                StartSerch();
                break;
            case eInputMode.Create:
                StartCreate();
                break;
            case eInputMode.Edit:
                StartCircleUpdate();
                break;
        }
    }

    /// <summary>
    /// With no ID, the keyword must be within its counter's limit and the request may not be No.
    /// With an ID, the ID must be within its counter and exactly 9 characters long, so an
    /// 8-character ID fails. The ID branch checks no policy or request. Valid data is handed to the
    /// Search navigation page.
    /// </summary>
    void StartSerch() {
        CircleSceneController.CircleSearchData data = GetSearchData();

        if (string.IsNullOrEmpty(data.id)) {
            if (m_InputDatas.KeyWord.GetComponentInChildren<CircleInputTextCount>().IsMaxCount) {
                PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorKeyWordLength, null);
                return;
            }
            if (data.Request == eCircleRequestType.No) {
                PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleOptionRequestMsg, null);
                return;
            }
        } else {
            if (m_InputDatas.ID.GetComponentInChildren<CircleInputTextCount>().IsMaxCount
                || data.id.Length != 9) {
                PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorCircleIdLength, null);
                return;
            }
        }

        CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Search, data);
    }

    /// <summary>
    /// A blank comment gets the default first, so only the name can be missing. Then neither field
    /// may be over its counter limit, neither may contain an NG word, and policy and request must
    /// not be None. Each failure shows one prompt and stops.
    /// </summary>
    void StartCreate() {
        CircleSceneController.CircleCreateData data = GetCreateData();

        if (string.IsNullOrEmpty(data.comment)) {
            data.comment = DEFAULT_COMMENT;
        }

        if (string.IsNullOrEmpty(data.name)) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorCreateLack, null);
            return;
        }
        if (m_InputDatas.CircleName.GetComponentInChildren<CircleInputTextCount>().IsMaxCount
            || m_InputDatas.CircleComment.GetComponentInChildren<CircleInputTextCount>().IsMaxCount) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorEditLength, null);
            return;
        }
        if (NGWordData.Check(data.name) || NGWordData.Check(data.comment)) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorCreateNgword, null);
            return;
        }
        if (data.Policy == eCirclePolicyType.None) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleOptionPolicyMsg, null);
            return;
        }
        if (data.Request == eCircleRequestType.None) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleOptionRequestMsg, null);
            return;
        }
        // Back navigation stays off from here. Every path below turns it on again: request
        // failure, error status, cancel, or on success only after the profile refresh completes.
        CircleSceneController.Instance.UsePageBackButton = false;
        PopUp.CreateCommonPopup(Solnelix.SR.CircleCreateTitle, Solnelix.SR.CircleCreateMsg, () => {
            CircleModel.Instance.CreateCircleAsync(data).ContinueWith(_ => { }).OnCompleted(op => {
                if (!op.Success) {
                    CircleSceneController.Instance.UsePageBackButton = true;
                    return;
                }
                if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK) {
                    // The success prompt's callback refreshes the player profile and only then
                    // reloads the navigation.
                    PopUp.CreateCommonPrompt(Solnelix.SR.CircleCreateSuccessTitle, Solnelix.SR.CircleCreateSuccessMsg, () => {
                        ProfileModel.Instance.RefreshAsync().OnCompleted(_ => {
                            CircleSceneController.Instance.UsePageBackButton = true;
                            CircleSceneController.Instance.ReloadNavgation();
                        });
                    });
                } else {
                    CircleSceneController.Instance.UsePageBackButton = true;
                    // Non-OK statuses go to the shared error popup along with the returned
                    // LimitDate.
                    CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, null);
                }
            });
        }, () => {
            CircleSceneController.Instance.UsePageBackButton = true;
        });
    }

    /// <summary>
    /// Prepares the edit data the same way as StartCreate, but a blank name is not rejected here.
    /// It then checks the counters, the name against NG words, and policy and request.
    /// </summary>
    void StartCircleUpdate() {
        CircleSceneController.CircleCreateData data = GetCreateData();

        if (string.IsNullOrEmpty(data.comment)) {
            data.comment = DEFAULT_COMMENT;
        }

        if (m_InputDatas.CircleName.GetComponentInChildren<CircleInputTextCount>().IsMaxCount
            || m_InputDatas.CircleComment.GetComponentInChildren<CircleInputTextCount>().IsMaxCount) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorEditLength, null);
            return;
        }
        if (NGWordData.Check(data.name)) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleErrorCreateNgword, null);
            return;
        }
        if (data.Policy == eCirclePolicyType.None) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleOptionPolicyMsg, null);
            return;
        }
        if (data.Request == eCircleRequestType.None) {
            PopUp.CreateCommonPrompt(Solnelix.SR.CircleErrorTitle, Solnelix.SR.CircleOptionRequestMsg, null);
            return;
        }
        CircleSceneController.Instance.UsePageBackButton = false;
        PopUp.CreateCommonPopup(Solnelix.SR.CircleEditConfirmTitle, Solnelix.SR.CircleEditConfirmMsg, () => {

            // After confirmation, each field equal to the circle's current value is cleared to
            // empty or None, so only changed fields are sent. For example, changing just the
            // policy sends an empty name, an empty comment and a None request.
            CircleCellInfo.CircleCellData data2 = CircleSceneController.Instance.CircleData.CircleCellInfoData2CircleCellData();
            if (data2.CircleName == data.name) {
                data.name = string.Empty;
            }
            if (data2.CircleComment == data.comment) {
                data.comment = string.Empty;
            }
            if (data2.CirclePolicy == data.Policy) {
                data.Policy = eCirclePolicyType.None;
            }
            if (data2.CircleRequest == data.Request) {
                data.Request = eCircleRequestType.None;
            }
            // If nothing changed, the success prompt is shown without a server call.
            if (string.IsNullOrEmpty(data.name) && string.IsNullOrEmpty(data.comment)
                && data.Policy == eCirclePolicyType.None && data.Request == eCircleRequestType.None) {
                CircleSceneController.Instance.UsePageBackButton = true;
                CircleUpdateComplite();
                return;
            }

           CircleModel.Instance.UpdateCircle(data, CircleSceneController.Instance.CircleData.id).ContinueWith(_ => { }).OnCompleted(op => {
               // Back navigation returns as soon as the request completes, before any prompt
               // appears.
               CircleSceneController.Instance.UsePageBackButton = true;
               if (!op.Success) {
                   return;
               }
               if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK) {
                   CircleUpdateComplite();
               } else {
                   CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, null);
               }
            });

        }, () => {
            CircleSceneController.Instance.UsePageBackButton = true;
        });
    }

    /// <summary>
    /// Shared success ending for edits; it reloads the navigation from the prompt's callback.
    /// </summary>
    void CircleUpdateComplite() {
        PopUp.CreateCommonPrompt(Solnelix.SR.CircleEditSuccessTitle, Solnelix.SR.CircleEditSuccessMsg, () => {
            CircleSceneController.Instance.ReloadNavgation();
        });
    }

    /// <summary>
    /// Snapshot of the search rows. Both keyword and ID are read, but StartSerch takes the ID
    /// branch whenever the ID is non-empty.
    /// </summary>
    CircleSceneController.CircleSearchData GetSearchData() {
        return new CircleSceneController.CircleSearchData() {
            keyword = m_InputDatas.KeyWord.GetComponentInChildren<UIInput>().value,
            id = m_InputDatas.ID.GetComponentInChildren<UIInput>().value,
            Policy = m_InputDatas.PolicyEdit.GetComponentInChildren<CirclePolicyEdit>().PolicyType,
            Request = m_InputDatas.RequestEdit.GetComponentInChildren<CircleRequestEdit>().RequestType,
        };
    }

    /// <summary>
    /// Snapshot of the name, comment, policy and request rows, used for both create and edit. The
    /// callers then modify the returned object.
    /// </summary>
    CircleSceneController.CircleCreateData GetCreateData() {
        return new CircleSceneController.CircleCreateData() {
            name = m_InputDatas.CircleName.GetComponentInChildren<UIInput>().value,
            comment = m_InputDatas.CircleComment.GetComponentInChildren<UIInput>().value,
            Policy = m_InputDatas.PolicyEdit.GetComponentInChildren<CirclePolicyEdit>().PolicyType,
            Request = m_InputDatas.RequestEdit.GetComponentInChildren<CircleRequestEdit>().RequestType,
        };
    }

}

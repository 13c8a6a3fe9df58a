/*
 * Lets the player pick a room security level from a list of toggles, where a toggle's index in the
 * list is the security value. Init stores the room data and marks the toggle at its current
 * security as initially on. Each toggle change calls SetSecurityOrder, which records a pending
 * value. OnDoButton writes the pending value into the room data and sends it to the server, while
 * OnBackButton discards it and resets the toggles. The do and back buttons are disabled while the
 * panel tweens, and the scene's m_BottonFlg blocks input during each action.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Beltelio;
using UnityEngine;
using Solnelix.Models;

public class MyRoomOptionPopup : MonoBehaviour
{
    [SerializeField]
    private UIButton m_DoButton;

    [SerializeField]
    private UIButton m_BackButton;

    [SerializeField]
    private GameObject m_Mask;

    [SerializeField]
    private List<UIToggle> m_SecurityToggle;

    private MyRoomSceneController m_Scene;
    private bool m_flg = false;
    private MyRoomData m_RoomData;
    /// <summary>
    /// Pending choice; copied into m_RoomData.Security only by OnDoButton.
    /// </summary>
    private int m_NewSecurity;

    public void Init(MyRoomSceneController a_Scene, MyRoomData a_RoomData)
    {
        this.m_Scene = a_Scene;
        this.m_RoomData = a_RoomData;
        this.ButtonActive(false);


        this.m_NewSecurity = this.m_RoomData.Security;
        // Security must be a valid index into m_SecurityToggle or this indexer throws;
        // startsActive only affects the toggle's initial state.
        this.m_SecurityToggle[this.m_RoomData.Security].startsActive = true;
        this.gameObject.transform.localScale = Vector3.one * 0.5f;
    }

    public void Show()
    {
        if (this.m_flg == true)
        {
            return;
        }
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f);
        }
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f);
        }
        this.m_flg = true;
        this.gameObject.transform.localScale = Vector3.one * 0.5f;
        this.gameObject.SetActive(true);
        this.m_Mask.SetActive(true);
        this.ButtonActive(false);
        this.gameObject.transform.localScale = Vector3.one * 0.5f;
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(delegate
        {
            this.ButtonActive(true);
        }));
    }

    public void Hide()
    {
        if (this.m_flg == false)
        {
            return;
        }
        this.m_flg = false;
        this.ButtonActive(false);
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(delegate
        {
            this.m_Mask.SetActive(false);
            this.gameObject.SetActive(false);
            // When ZendeTra.TorlaNorPage.Instance exists, the scene also switches to browse mode
            // before the input lock is lifted.
            if (ZendeTra.TorlaNorPage.Instance == null)
            {
                this.m_Scene.m_BottonFlg = true;
            }
			else 
			{
            	this.m_Scene.SetupBrowseMode();
            	this.m_Scene.m_BottonFlg = true;
			}
        }));
    }

    public void SetSecurityOrder()
    {
        if (this.m_Scene.m_BottonFlg == false)
        {
            // While input is locked, a toggle change is undone: if the pending value is 1 and the
            // player taps toggle 2, only toggle 1 is turned back on.
            this.CancelToggle(this.m_SecurityToggle, this.m_NewSecurity);
            return;
        }

        this.m_Scene.m_BottonFlg = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02", 1f);
        }
        this.m_NewSecurity = this.Get_SelectedToggle(this.m_SecurityToggle);
        this.m_Scene.m_BottonFlg = true;
    }

    private void CancelToggle(List<UIToggle> toggles, int a_index)
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            toggles[i].value = (i == a_index);
        }
    }

    private int Get_SelectedToggle(List<UIToggle> toggles)
    {
        // Returns the first toggle that is on, or 0 when none is on.
        foreach (UIToggle ui in toggles)
        {
            if (ui.value == true)
            {
                return toggles.IndexOf(ui);
            }
        }
        return 0;
    }

    private void Set_SelectedToggle(List<UIToggle> toggles, int a_Id)
    {
        // Ids outside the list leave every toggle unchanged.
        if (a_Id < 0 || a_Id >= toggles.Count)
        {
            return;
        }
        foreach (UIToggle ui in toggles)
        {
            ui.value = false;
        }
        toggles[a_Id].value = true;
    }

    private void ButtonActive(bool a_flg)
    {
        this.m_DoButton.enabled = a_flg;
        this.m_BackButton.enabled = a_flg;
    }

    public void OnDoButton()
    {
        if (this.m_flg == false)
        {
            return;
        }
        if (this.m_Scene.m_BottonFlg == false)
        {
            return;
        }
        this.m_Scene.m_BottonFlg = false;
        // The local data changes even when the request below is not sent.
        this.m_RoomData.Security = this.m_NewSecurity;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f);
        }

        if (GlobalUIController.Instance != null)
        {
            // The request goes out only when GlobalUIController.Instance exists, and only its
            // status is logged; Hide is called without waiting for the reply.
            FurnitureModel.Instance.Set_RoomOption(this.m_RoomData).ContinueWith(delegate(Operation<CampaignSendResult> api)
            {
                Debug.Log("ルームデータ設定" + (api.Result.status == 0));
            });
        }
        Hide();
    }

    public void OnBackButton()
    {
        if (this.m_flg == false)
        {
            return;
        }
        if (this.m_Scene.m_BottonFlg == false)
        {
            return;
        }
        this.m_Scene.m_BottonFlg = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f);
        }

        // Both the pending value and the toggles go back to the saved security before the panel
        // closes.
        this.m_NewSecurity = this.m_RoomData.Security;
        this.Set_SelectedToggle(this.m_SecurityToggle, this.m_RoomData.Security);
        Hide();
    }
}

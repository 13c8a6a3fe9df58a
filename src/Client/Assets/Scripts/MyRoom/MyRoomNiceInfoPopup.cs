/*
 * Shows a popup summarizing the player's received, sent and still-sendable-today like counts, and
 * lets them open the like history or go to the ranking scene. Init copies the server's history
 * entries, requests a friend-list thumbnail for each, turns the history button's collider off when
 * there are none, and fills the labels. Show and Hide tween the panel's scale in and out, with
 * m_flg recording whether it is open. Each action clears the scene's shared m_BottonFlg while it
 * runs and sets it again afterwards, so other taps are ignored in the meantime. Init must run
 * first, because until then Show and OnHistroy return at once.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.Models;

public class MyRoomNiceInfoPopup : MonoBehaviour
{
    [SerializeField] private GameObject m_Mask;
	[SerializeField] private UILabel m_RecvTotalLike;
    [SerializeField] private UILabel m_SendTotalLike;
    [SerializeField] private UILabel m_CanSendDayLike;
    [SerializeField] private UIButton m_History;
    [SerializeField] private UIButton m_Rank;

    private MyRoomSceneController m_Scene;
    /// <summary>
    /// True from the start of Show until Hide begins; keeps Show from replaying its tween and keeps
    /// Hide and CancelButtonClick from acting while the popup is closed.
    /// </summary>
    private bool m_flg = false;

    private List<FurnitureModel.NiceHistoryResult> m_NiceHistory;

	public void Init(MyRoomSceneController a_Scene, FurnitureModel.NiceListResult a_Data)
	{
		this.m_Scene = a_Scene;
        this.m_NiceHistory = new List<FurnitureModel.NiceHistoryResult>();
        for (int i = 0; i < a_Data.History.Length; i++)
        {
            this.m_NiceHistory.Add(a_Data.History[i]);
            // Each entry's user code is the thumbnail key, so entries from the same user request
            // the same key.
            LiveThumbTexture.Instance.CreateForFriendList(a_Data.History[i].PlayerInfo.UserCode.ToString(), a_Data.History[i].Appearance, false);
        }
        // With no entries the collider is off, so the history button receives no taps; OnHistroy
        // also plays the cancel sound and returns on an empty list.
        if (this.m_NiceHistory.Count == 0)
        {
            this.m_History.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            this.m_History.GetComponent<BoxCollider>().enabled = true;
        }

        // The counts arrive as strings, and int.Parse throws if one is not integer text.
        Set_Label(this.m_SendTotalLike, int.Parse(a_Data.SendTotalLike));
        Set_Label(this.m_RecvTotalLike, int.Parse(a_Data.RecvTotalLike));
        Set_Label(this.m_CanSendDayLike, int.Parse(a_Data.CanSendDayLike));
        this.gameObject.transform.localScale = Vector3.one * 0.5f;
	}

    public void Reset_RecvTotalLike(int a_Num)
    {
        Set_Label(this.m_RecvTotalLike, a_Num);
    }

    private void Set_Label(UILabel a_Label, int a_Num)
    {
        // Values are capped at eight digits, so 123456789 shows as "99999999"; negative values are
        // not raised.
        if (a_Num > 99999999)
        {
            a_Num = 99999999;
        }
        a_Label.text = a_Num.ToString("0");

    }

    public void Show()
    {
        if (this.m_Scene == null)
        {
            return;
        }
        if (this.m_NiceHistory == null)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f);
            }
            return;
        }
        if (this.m_flg == true)
        {
            return;
        }
        if (this.m_Scene.m_BottonFlg == false)
        {
            return;
        }
        // Other scene buttons stay blocked until the open tween's completion callback sets the
        // flag again.
        this.m_Scene.m_BottonFlg = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f);
        }
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f);
        }
        this.m_flg = true;
        // Each opening starts from half size and eases to full size over 0.3 seconds.
        this.gameObject.transform.localScale = Vector3.one * 0.5f;
        this.gameObject.SetActive(true);
        this.m_Mask.SetActive(true);
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(delegate
        {
            this.m_Scene.m_BottonFlg = true;
        }));
    }

    public void Hide()
    {
        if (this.m_flg == false)
        {
            return;
        }
        this.m_flg = false;
        // The mask and the object stay active until the shrink finishes, and the scene flag is
        // restored only then.
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(delegate
        {
            this.m_Mask.SetActive(false);
            this.m_Scene.m_BottonFlg = true;
            this.gameObject.SetActive(false);
        }));
    }

    public void OnHistroy()
    {
        if (this.m_Scene == null)
        {
            return;
        }
        if (this.m_NiceHistory == null)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f);
            }
            return;
        }
        if (this.m_NiceHistory.Count == 0)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f);
            }
            return;
        }
        if (this.m_Scene.m_BottonFlg == false)
        {
            return;
        }
        this.m_Scene.m_BottonFlg = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f);
        }
        // The flag is restored right after the history popup is created, without waiting for it to
        // close.
        PopUp.CreateMyRoomNicePopup(this.m_NiceHistory, null);
        this.m_Scene.m_BottonFlg = true;
    }

    public void OnRank()
    {
        if (this.m_Scene == null)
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
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f);
        }
        // Navigation passes the current profile's basic info, and its callback turns on the global
        // navi shield.
        NavigationHelper.Instance.Navigate(typeof(RankingSceneController), new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo), delegate
        {
            GlobalUIController.Instance.EnableNaviShield(true);
        }, 0.5f, false);
        this.m_Scene.m_BottonFlg = true;
    }

    public void CancelButtonClick()
    {
        if (this.m_Scene == null)
        {
            return;
        }
        if (this.m_flg == false)
        {
            return;
        }
        if (this.m_Scene.m_BottonFlg == false)
        {
            return;
        }
        // The flag is cleared here, and the completion of Hide's tween sets it again.
        this.m_Scene.m_BottonFlg = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f);
        }
        this.Hide();
    }
}

/*
 * Shows a modal message popup with a title, a message and an icon that appears only for
 * friend-point items, then runs a stored callback once it has closed. Show saves the callback and
 * its int array, hides the global bottom bar and turns off the back key. Hide shrinks the panel,
 * and when the tween finishes it deactivates the panel, invokes the callback with the saved data
 * and restores the global UI. m_flg ignores a second Show while the popup is open and a Hide while
 * it is closed.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.Models;

public class MyRoomNicePopup : MonoBehaviour
{
    [SerializeField] private GameObject m_Mask;
    [SerializeField] private UILabel m_Title;
    [SerializeField] private UILabel m_Messeage;
    [SerializeField] private UISprite m_Icon;

    private bool m_flg = false;

    private Action<int[]> m_Action;
    private int[] m_ActionData;

    public void Show(GameItemType a_Type, string a_Title, string a_Messeage, Action<int[]> a_Action, int[] a_ActionData)
    {
        if (this.m_flg == true)
        {
            return;
        }
        // These are overwritten only when Show gets past the open check, so a second Show leaves
        // the first call's callback in place.
        this.m_Action = a_Action;
        this.m_ActionData = a_ActionData;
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
        m_Icon.gameObject.SetActive(a_Type == GameItemType.FriendPoint);
        this.m_Mask.SetActive(true);
        this.m_Title.text = a_Title;
        this.m_Messeage.text = a_Messeage;
        if (GlobalUIController.Instance != null)
        {
            GlobalUIController.Instance.HideBottomGroup(true);
            GlobalUIController.Instance.EnableBackKey = false;
        }
        this.gameObject.transform.localScale = Vector3.one * 0.5f;
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(delegate
        {
        }));
    }

    public void Hide()
    {
        if (this.m_flg == false)
        {
            return;
        }
        this.m_flg = false;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f);
        }
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(delegate
        {
            this.m_Mask.SetActive(false);
            this.gameObject.SetActive(false);
            if (this.m_Action != null)
            {
                // The saved data array is passed on as it is and may be null.
                this.m_Action(this.m_ActionData);
            }
            if (GlobalUIController.Instance != null)
            {
                GlobalUIController.Instance.Show(false);
                GlobalUIController.Instance.ShowBottomGroup(false);
                GlobalUIController.Instance.Show(true);
                GlobalUIController.Instance.EnableBackKey = true;
            }
        }));
    }
}

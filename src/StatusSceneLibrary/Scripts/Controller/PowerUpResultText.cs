/*
 * Shows the power-up result caption: two fixed sprites plus zero, one or two extra sprites chosen
 * by the result. SetResult sets up the extra sprites and records the order in which sprites pop
 * in. Show resets scale and alpha and can optionally pop the sprites in one after another. Hide
 * shrinks and fades the whole caption, and Start hides the object and creates the list that
 * SetResult fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class PowerUpResultText : MonoBehaviour {
    
    public const float SHOW_TIME = 0.5f;
    public const float HIDE_TIME = 0.3f;

    [SerializeField]
    private UIGrid m_Grid;

    [SerializeField]
    private UIWidget m_Widget;

    [SerializeField]
    private UISprite m_Sei;

    [SerializeField]
    private UISprite m_Ko;

    [SerializeField]
    private UISprite m_Plus1;

    [SerializeField]
    private UISprite m_Plus2;

    /// <summary>
    /// Sprites to pop in, in order: the extra sprites first, then m_Sei and m_Ko.
    /// </summary>
    private List<UISprite> m_Active;

    void Start () {
        if(gameObject.activeSelf) {
            gameObject.SetActive(false);
        }

        m_Active = new List<UISprite>();
    }

    public void SetResult (ItemUpResult result) {
        m_Active.Clear();
        
        // Result values without a case leave the extra sprites as an earlier call set them, and
        // they are not added to m_Active.
        switch (result) {
        case ItemUpResult.Success:
            m_Plus1.gameObject.SetActive(false);
            m_Plus2.gameObject.SetActive(false);
            break;

        case ItemUpResult.BigSuccess:
            m_Plus1.gameObject.SetActive(true);
            m_Plus1.spriteName = "txt_result04";
            m_Plus1.MakePixelPerfect();
            m_Plus2.gameObject.SetActive(false);
            m_Active.Add(m_Plus1);
            break;

        case ItemUpResult.DBigSuccess:
            m_Plus1.gameObject.SetActive(true);
            m_Plus2.gameObject.SetActive(true);
            m_Plus1.spriteName = "txt_result04";
            m_Plus1.MakePixelPerfect();
            m_Plus2.spriteName = "txt_result04";
            m_Plus2.MakePixelPerfect();
            m_Active.Add(m_Plus1);
            m_Active.Add(m_Plus2);
            break;

        case ItemUpResult.SuperSuccess:
            m_Plus1.gameObject.SetActive(true);
            m_Plus1.spriteName = "txt_result05";
            m_Plus1.MakePixelPerfect();
            m_Plus2.gameObject.SetActive(false);
            m_Active.Add(m_Plus1);
            break;
        }

        m_Active.Add(m_Sei);
        m_Active.Add(m_Ko);
    }

    #region functions

    /// <summary>
    /// Restores full alpha and scale, undoing Hide. When immediate is true, everything appears at
    /// once.
    /// </summary>
    public void Show (bool immediate = true) {
        gameObject.SetActive(true);
        if (m_Grid != null) m_Grid.Reposition();

        m_Widget.alpha = 1f;
        gameObject.transform.localScale = Vector3.one;

        if (!immediate) {
            StartCoroutine(IShowAnim());
        }
    }

    public void Hide () {
        // Only tweens scale and alpha: the object stays active until Show or other code changes
        // it.
        HOTween.To(gameObject.transform, HIDE_TIME, new TweenParms().Prop("localScale", Vector3.one*0.5f));
        HOTween.To(m_Widget, HIDE_TIME, new TweenParms().Prop("alpha", 0));
    }

    IEnumerator IShowAnim () {
        for (int i = 0; i < m_Active.Count; i ++) {
            m_Active[i].alpha = 0f;
        }

        // Each sprite appears at four times its size and settles over SHOW_TIME, and the next
        // starts SHOW_TIME/2 later. With only m_Sei and m_Ko, the second starts at 0.25 s and both
        // have settled by 0.75 s.
        for (int i = 0; i < m_Active.Count; i ++) {
            m_Active[i].alpha = 1f;
            Transform trans = m_Active[i].transform;
            trans.localScale = Vector3.one*4;
            HOTween.To(trans, SHOW_TIME, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

            yield return new WaitForSeconds(SHOW_TIME/2f);
        }
    }

    #endregion
}

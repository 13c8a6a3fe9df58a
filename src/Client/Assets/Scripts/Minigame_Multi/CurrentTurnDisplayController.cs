/*
 * Shows whose turn it is and a countdown during a multiplayer quiz. SetTurn colours the name and
 * countdown backgrounds by the answerer's index, picks the self or friend label and resets the
 * count to the phase limit. Show opens the panel by widening the backgrounds and fading in the
 * labels; only after it will UpdateCountDownFromServer show server ticks and play countdown
 * sounds. Hide clears that gate and plays the animation in reverse.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Solnelix.MiniGames;

/// <summary>
/// クイズ演出におけるターン表示
/// </summary>
public class CurrentTurnDisplayController : MonoBehaviour
{
    /// <summary>
    /// Widths the background sprites are tweened to on opening; closing tweens them back to 0.
    /// </summary>
    const int BG_VISIBLE_WIDTH = 325;
    const int CBG_VISIBLE_WIDTH = 122;
    [SerializeField] private UILabel m_TurnName;
    [SerializeField] private UILabel m_CountDownTime;
    [SerializeField] UISprite[] m_TurnNameBG;
    [SerializeField] UISprite m_CountDownBG;

    /// <summary>
    /// Last second shown and the phase limit in whole seconds; SetTurn sets both.
    /// </summary>
    int CurrentCountDown;
    int CurrentCountDownMax;

    /// <summary>
    /// Set by Show and cleared by Hide; ticks that arrive while it is false are dropped.
    /// </summary>
    bool m_ShowFlg;

    public void SetTurn(GameData data, string a_SelfSelect)
    {
        // Sprite names are 1-based: answerer index 0 gives bg_yourturn01 and bg_choicetime01.
        int playerIndex = data.AnswererIndex + 1; 
        for (int i = 0; i < m_TurnNameBG.Length; ++i)
        {
            m_TurnNameBG[i].spriteName = string.Format("bg_yourturn0{0}", playerIndex);
        }

        m_CountDownBG.spriteName = string.Format("bg_choicetime0{0}", playerIndex);

        if (data.IsCurrentPlayersTurn)
        {
            m_TurnName.text = a_SelfSelect;
        }
        else
        {
            m_TurnName.text = string.Format(Solnelix.SR.MinigameFriendSelect, data.Answerer.Avatar.Name);
        }

        // Truncates the limit to whole seconds, e.g. 29.7 s becomes 29.
        CurrentCountDownMax = (int)data.PhaseTimeLimit.TotalSeconds;
        CurrentCountDown = CurrentCountDownMax;
        m_CountDownTime.text = string.Format(Solnelix.SR.MinigameTimeCountdown, CurrentCountDown);
        m_CountDownTime.gameObject.SetActive(true); 
        // Stops any retained final-seconds sound left over from the previous turn.
        SoundManager.Instance.StopSERetain("Sound/SE/se_countdown2");
    }

    public void UpdateCountDownFromServer(int current)
    {
        if ( !m_ShowFlg) return; 

        // A tick equal to the full limit only stops the retained sound and leaves CurrentCountDown
        // unchanged.
        if (CurrentCountDownMax == current)
        {
            SoundManager.Instance.StopSERetain("Sound/SE/se_countdown2");
            return;
        }
        m_CountDownTime.gameObject.SetActive(true); 

        m_CountDownTime.text = string.Format(Solnelix.SR.MinigameTimeCountdown, current);


        if (current == 0)
        {
            SoundManager.Instance.StopSERetain("Sound/SE/se_countdown2");
        }
        // Comparing with CurrentCountDown keeps a repeated tick from replaying a sound. A tick of
        // 5 plays the final-seconds effect, 6 to 10 play the normal tick, and values above 10 or
        // below 5 play nothing.
        if ( 5 == current && CurrentCountDown != current )
        {
            if ( null != SoundManager.Instance){
                SoundManager.Instance.PlaySE("Sound/SE/se_countdown2");
            }
        }
        else if (current > 5 && current <= 10 && CurrentCountDown != current)
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_countdown");
            }
        }
        CurrentCountDown = current;
    }

    public void Show(bool isAutoCounting = true, bool immediate = false)
    {
        // An immediate show skips the width and fade tweens, so the widgets keep whatever widths
        // and alphas they already have.
        if(immediate)
        {
            m_ShowFlg = true; 
            gameObject.SetActive(true);
            return;
        }
        m_ShowFlg = true; 
        // Only the first two name backgrounds are collapsed and animated here, while SetTurn
        // recolours all of them.
        m_TurnNameBG[0].width = 0;
        m_TurnNameBG[1].width = 0;
        m_TurnName.alpha = 0f;
        m_CountDownTime.alpha = 0f;

        gameObject.SetActive(true);
        StartCoroutine(IShow());
    }

	IEnumerator IShow () {
        HOTween.To(m_TurnNameBG[0], 0.1f, new TweenParms()
            .Prop("width", BG_VISIBLE_WIDTH)
            .Ease(EaseType.EaseInQuad));
        HOTween.To(m_TurnNameBG[1], 0.1f, new TweenParms()
            .Prop("width", BG_VISIBLE_WIDTH)
            .Ease(EaseType.EaseInQuad));
        HOTween.To(m_CountDownBG,0.1f, new TweenParms()
            .Prop("width", CBG_VISIBLE_WIDTH)
            .Ease(EaseType.EaseInQuad));

        // The labels fade in only after the 0.1 s widening of the backgrounds.
        yield return new WaitForSeconds(0.1f);
        HOTween.To(m_TurnName, 0.15f, new TweenParms()
                .Prop("alpha", 1));                
        HOTween.To(m_CountDownTime, 0.15f, new TweenParms()
                .Prop("alpha", 1));
	}

    public void Hide(bool immediate = false)
    {
        // An inactive panel returns here, before m_ShowFlg is cleared.
        if(!gameObject.activeSelf)
        {
            return;
        }
        m_ShowFlg = false; 
        // The countdown label disappears at once, ahead of the fade tween below.
        m_CountDownTime.gameObject.SetActive(false); 
        if (immediate)
        {
            gameObject.SetActive(false);
            return;
        }

        StartCoroutine(IHide());
    }

    IEnumerator IHide()
    {
        HOTween.To(m_TurnName, 0.15f, new TweenParms().Prop("alpha", 0));
        HOTween.To(m_CountDownTime, 0.15f, new TweenParms().Prop("alpha", 0));
        yield return new WaitForSeconds(0.15f);

        HOTween.To(m_TurnNameBG[0],0.1f, new TweenParms()
            .Prop("width", 0)
            .Ease(EaseType.EaseInQuad));
        HOTween.To(m_TurnNameBG[1],0.1f, new TweenParms()
            .Prop("width", 0)
            .Ease(EaseType.EaseInQuad));
        HOTween.To(m_CountDownBG,0.1f, new TweenParms()
            .Prop("width", 0)
            .Ease(EaseType.EaseInQuad));

        yield return new WaitForSeconds(0.1f);
        // Deactivates once both stages finish, 0.25 s in total.
        gameObject.SetActive(false);
    }
}

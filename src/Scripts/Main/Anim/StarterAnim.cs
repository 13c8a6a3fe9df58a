/*
 * Plays a one-shot intro that reveals which player starts a multiplayer mini game. Start hides the
 * icon and fades the labels, shield and banners to zero. PlayAnim stores the define, activates the
 * object and runs the IPlayAnim coroutine. The coroutine fills the avatar slots through the
 * define, flickers random avatars, settles on the given player index, colours and slides in the
 * banner, then squashes the object and destroys its own GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class StarterAnim : MonoBehaviour
 {
   [SerializeField]
  private GameObject m_Icon;

   [SerializeField]
   private UITexture[] m_Avatar;

   [SerializeField]
   private UILabel m_PlayerName;

   [SerializeField]
   private UILabel m_StaticLabel;

   [SerializeField]
   private UISprite m_Shield;

   [SerializeField]
   private UISprite m_LeftBackground;

   [SerializeField]
   private UISprite m_RightBackground;

   private MiniGameMultiDefine m_Define;

   /// <summary>
   /// Starting state: the icon is hidden and the banners, labels and shield are fully transparent.
   /// </summary>
   private void Start() {
      m_Icon.gameObject.SetActive(false);
      m_RightBackground.alpha = 0f;
      m_LeftBackground.alpha = 0f;
      m_PlayerName.alpha = 0f;
      m_StaticLabel.alpha = 0f;
      m_Shield.alpha = 0f;
   }

   /// <summary>
   /// a_GlobalRountId indexes both a_Players and m_Avatar, so it must be below both lengths;
   /// m_Avatar also needs at least a_Players.Count entries for the fill loop.
   /// </summary>
   public void PlayAnim(MiniGameMultiDefine a_Define, IList<Solnelix.MiniGames.GamePlayer> a_Players, int a_GlobalRountId) {
      m_Define = a_Define;
      gameObject.SetActive(true);
      StartCoroutine(IPlayAnim(a_Players, a_GlobalRountId));
   }

   private IEnumerator IPlayAnim(IList<Solnelix.MiniGames.GamePlayer> a_Players, int a_GlobalRountId) {
     m_PlayerName.text = a_Players[a_GlobalRountId].Avatar.Name;
     for (var i = 0; i < a_Players.Count; ++i) {
       m_Define.Set_PlayerIcon(m_Avatar[i], i);
     }
     m_Icon.gameObject.SetActive(true);
     m_Avatar[0].gameObject.SetActive(true);
     if (SoundManager.Instance != null) {
       SoundManager.Instance.PlaySE("Sound/SE/se_gacha_01");
     }
     // Shield fades to half opacity while the icon's own animation plays.
     HOTween.To(m_Shield, 0.2f, new TweenParms().Prop("alpha" , 0.5f));
     m_Icon.GetComponent<Animation>().Play();
     yield return new WaitForSeconds(0.5f);
     // Pulses the icon to 1.2x scale; six yoyo loops of 0.2 s last 1.2 s, overlapping the flicker
     // below.
     HOTween.To(m_Icon.transform, 0.2f, new TweenParms()
       .Prop("localScale", Vector3.one * 1.2f)
       .Loops (6, LoopType.Yoyo)
        .Ease (EaseType.EaseInOutQuad));

     // Ten flicker steps of 0.05 s (about 0.5 s): every avatar is hidden, then one random slot is
     // shown, with a sound on even steps, five sounds in all.
     for (int i = 0; i < 10; i++) {
       for (int k = 0; k < m_Avatar.Length; k++) {
         m_Avatar[k].gameObject.SetActive(false);
       }
       // Random.Range with int arguments excludes the upper bound, so this picks 0 to 3 and needs
       // m_Avatar to have at least four entries.
       int l_rund = UnityEngine.Random.Range(0, 4);
       m_Avatar[l_rund].gameObject.SetActive(true);
       if ((SoundManager.Instance != null) && (i % 2 == 0)) {
         SoundManager.Instance.PlaySE("Sound/SE/se_select_move");
       }
       yield return new WaitForSeconds(0.05f);
     }

     for (int k = 0; k < m_Avatar.Length; k++) {
       m_Avatar[k].gameObject.SetActive(false);
     }
     m_Avatar[a_GlobalRountId].gameObject.SetActive(true);
     if (SoundManager.Instance != null) {
       SoundManager.Instance.PlaySE("Sound/SE/se_gacha_01");
     }
     // Banner colour follows the player index 0 to 3; any other index keeps the current sprite
     // names.
     switch(a_GlobalRountId) {
     case 0:
       m_LeftBackground.spriteName = "mgm_startplayer_red";
       m_RightBackground.spriteName = "mgm_startplayer_red";
       break;
     case 1:
       m_LeftBackground.spriteName = "mgm_startplayer_blue";
       m_RightBackground.spriteName = "mgm_startplayer_blue";
       break;
     case 2:
       m_LeftBackground.spriteName = "mgm_startplayer_purple";
       m_RightBackground.spriteName = "mgm_startplayer_purple";
       break;
     case 3:
       m_LeftBackground.spriteName = "mgm_startplayer_green";
       m_RightBackground.spriteName = "mgm_startplayer_green";
       break;
     }

     // Widths reset to zero so both banners grow to 330 over 0.2 s while fading in; the shield
     // disappears at once.
     m_LeftBackground.width = 0;
     m_RightBackground.width = 0;
     m_Shield.alpha = 0f;
     HOTween.To(m_LeftBackground, 0.2f, new TweenParms().Prop("width" , 330));
     HOTween.To(m_RightBackground, 0.2f, new TweenParms().Prop("width", 330));
     HOTween.To(m_LeftBackground, 0.1f, new TweenParms().Prop("alpha" , 1));
     HOTween.To(m_RightBackground, 0.1f, new TweenParms().Prop("alpha" , 1));
     // Icon slides to x = -200 and tilts 15 degrees, overshooting slightly with EaseOutBack.
     HOTween.To(m_Icon.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-200f, 0f, 0f)).Ease(EaseType.EaseOutBack));
     HOTween.To(m_Icon.transform, 0.3f, new TweenParms().Prop("localEulerAngles", new Vector3(0f, 0f, 15f)).Ease(EaseType.EaseOutBack));
     HOTween.To(m_PlayerName, 0.3f, new TweenParms().Prop("alpha", 1));
     // The static label fades in 0.15 s after the name starts.
     HOTween.To(m_StaticLabel, 0.1f, new TweenParms().Prop("alpha", 1)
       .Delay (0.15f));
     if (SoundManager.Instance != null) {
       SoundManager.Instance.PlaySE("Sound/SE/se_gacha_06");
     }
     // Holds the result for 1.2 s, then squashes the whole object vertically while the labels and
     // banners fade out over 0.3 s.
     yield return new WaitForSeconds(1.2f);
     HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)).Ease(EaseType.EaseInBack));
     m_Icon.SetActive(false);

     HOTween.To(m_PlayerName, 0.3f, new TweenParms().Prop("alpha", 0));
     HOTween.To(m_StaticLabel, 0.3f, new TweenParms().Prop("alpha", 0));
     HOTween.To(m_RightBackground, 0.3f, new TweenParms().Prop("alpha", 0));
     HOTween.To(m_LeftBackground, 0.3f, new TweenParms().Prop("alpha", 0));
     yield return new WaitForSeconds(0.3f);
     // Waits out the 0.3 s tweens before destroying, so each instance plays only once.
     Destroy(gameObject);
   }
}

/*
 * Plays a one-shot intro on its own GameObject. It darkens a shield and cycles avatar textures by
 * wiping one of two stacked UITextures off the other. The remaining avatar then settles beside a
 * name label that widens in, and finally the object collapses, fades and destroys itself. Start
 * hides every widget, so nothing shows until PlayAnim activates the object and runs IPlayAnim.
 * Because the object is destroyed at the end, it can play only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.MiniGames;

public class DaifugoStarterAnim : MonoBehaviour
{
	//-----
	// Property
	[SerializeField]
	private UITexture m_Avatar1;

	[SerializeField]
	private UITexture m_Avatar2;

	[SerializeField]
	private Animation m_AppearAnim;

	[SerializeField]
	private UISprite m_LeftBackground;

	[SerializeField]
	private UISprite m_RightBackground;

	[SerializeField]
	private UILabel m_PlayerName;

	[SerializeField]
	private UILabel m_StaticLabel;

	[SerializeField]
	private UISprite m_Shield;

	//====================
	void Start()
	{
		// Both avatars start 130 square and fully transparent, with Avatar1 at the higher depth.
		this.m_Avatar1.width = 130;
		this.m_Avatar1.height = 130;
		this.m_Avatar2.width = 130;
		this.m_Avatar2.height = 130;
		this.m_Avatar1.alpha = 0f;
		this.m_Avatar2.alpha = 0f;
		this.m_Avatar1.depth = 1;
		this.m_Avatar2.depth = 0;
		this.m_RightBackground.alpha = 0f;
		this.m_LeftBackground.alpha = 0f;
		this.m_PlayerName.alpha = 0f;
		this.m_StaticLabel.alpha = 0f;
		this.m_Shield.alpha = 0f;
	}

	//====================
	public void PlayAnim()
	{
		gameObject.SetActive(true);
		StartCoroutine(IPlayAnim());
	}

	//====================
	private IEnumerator IPlayAnim()
	{
		DaifugoData data = ZendeTra.DaifugoSceneController.Instance.m_RecvData;

		// The label shows the name of seat 0's avatar.
		this.m_PlayerName.text = data.Players[0].Avatar.Name;
		// ResizeFreely lets each label take its text's full width, and that width is read back
		// further down as the tween target.
		this.m_PlayerName.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.m_StaticLabel.UpdateAnchors();
		this.m_StaticLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

		List<Texture> textures = new List<Texture>();
		List<int> order = new List<int>();

		HOTween.To(this.m_Shield, 0.2f, new TweenParms().Prop("alpha", 0.5f));

		m_AppearAnim.Play();

		yield return new WaitForSeconds(0.5f);

		this.m_Avatar2.alpha = 1f;
		// Pulses the whole object to 1.2 scale; 6 yoyo loops of 0.2 s last 1.2 s.
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Loops(6, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
		// Each entry swaps the two avatars' roles. The back avatar takes the next texture at full
		// fill and drops to depth 0, and the front one wipes to fillAmount 0 over 0.1 s in a
		// randomly chosen direction. Each step waits 0.1 s, and the last waits 0.2 s.
		for (int i = 0; i < order.Count; i++)
		{
			if (i % 2 == 0)
			{
				m_Avatar2.mainTexture = textures[ order[i] ];
				m_Avatar2.fillAmount = 1;
				
				m_Avatar1.depth = 1;
				m_Avatar2.depth = 0;

				m_Avatar1.invert = UnityEngine.Random.Range(0, 2) % 2 == 0;

				HOTween.To(m_Avatar1, 0.1f, new TweenParms().Prop("fillAmount", 0).Ease(EaseType.EaseOutBack));
			}
			else
			{
				m_Avatar1.mainTexture = textures[ order[i] ];
				m_Avatar1.fillAmount = 1;

				m_Avatar2.depth = 1;
				m_Avatar1.depth = 0;

				m_Avatar2.invert = UnityEngine.Random.Range(0, 2) % 2 == 0;

				HOTween.To(m_Avatar2, 0.1f, new TweenParms().Prop("fillAmount", 0).Ease(EaseType.EaseOutBack));
			}

			if ((i + 1) == order.Count)
			{
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		// Avatar1 takes Avatar2's texture at full fill and Avatar2 is hidden, leaving a single
		// avatar for the move below.
		m_Avatar1.fillAmount = 1f;
		m_Avatar1.mainTexture = m_Avatar2.mainTexture;
		m_Avatar2.gameObject.SetActive(false);
		// Both backgrounds open from width 0 to 330 over 0.2 s while fading in over 0.1 s.
		m_LeftBackground.width = 0;
		m_RightBackground.width = 0;
		m_Shield.alpha = 0f;

		HOTween.To(m_LeftBackground, 0.2f, new TweenParms().Prop("width", 330));
		HOTween.To(m_RightBackground, 0.2f, new TweenParms().Prop("width", 330));
		HOTween.To(m_LeftBackground, 0.1f, new TweenParms().Prop("alpha", 1));
		HOTween.To(m_RightBackground, 0.1f, new TweenParms().Prop("alpha", 1));
		// Raised to depth 10 while it moves to x -170, tilts 15 degrees and shrinks to 100 square
		// over 0.3 s.
		m_Avatar1.depth = 10;
		HOTween.To(m_Avatar1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-170, 0, 0)).Ease(EaseType.EaseOutBack));
		HOTween.To(m_Avatar1.transform, 0.3f, new TweenParms().Prop("localEulerAngles", new Vector3(0f, 0f, 15f)).Ease(EaseType.EaseOutBack));
		HOTween.To(m_Avatar1, 0.3f, new TweenParms().Prop("width", 100).Ease(EaseType.EaseOutBack));
		HOTween.To(m_Avatar1, 0.3f, new TweenParms().Prop("height", 100).Ease(EaseType.EaseOutBack));

		// Saves each label's resized width, then clamps the label, sets its width to 0 and tweens
		// it back to that width so the text is revealed. The static label starts 0.15 s later.
		int nameWidth = m_PlayerName.width;
		m_PlayerName.overflowMethod = UILabel.Overflow.ClampContent;
		m_PlayerName.pivot = UIWidget.Pivot.Left;
		m_PlayerName.width = 0;
		int labelWidth = m_StaticLabel.width;
		m_StaticLabel.overflowMethod = UILabel.Overflow.ClampContent;
		m_StaticLabel.width = 0;
		HOTween.To(m_PlayerName, 0.3f, new TweenParms().Prop("width", nameWidth).Ease(EaseType.EaseOutQuad));
		HOTween.To(m_PlayerName, 0.3f, new TweenParms().Prop("alpha", 1));
		HOTween.To(m_StaticLabel, 0.1f, new TweenParms().Prop("width", labelWidth).Ease(EaseType.EaseOutQuad).Delay(0.15f));
		HOTween.To(m_StaticLabel, 0.1f, new TweenParms().Prop("alpha", 1).Delay(0.15f));

		// Holds the finished card for 1.2 s, then squashes the object's height to 0 and fades
		// every widget over 0.3 s before destroying the object.
		yield return new WaitForSeconds(1.2f);

		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)).Ease(EaseType.EaseInBack));
		HOTween.To(m_Avatar1, 0.3f, new TweenParms().Prop("alpha", 0));
		HOTween.To(m_PlayerName, 0.3f, new TweenParms().Prop("alpha", 0));
		HOTween.To(m_StaticLabel, 0.3f, new TweenParms().Prop("alpha", 0));
		HOTween.To(m_RightBackground, 0.3f, new TweenParms().Prop("alpha", 0));
		HOTween.To(m_LeftBackground, 0.3f, new TweenParms().Prop("alpha", 0));

		yield return new WaitForSeconds(0.3f);

		Destroy(gameObject);
	}
}

/*
 * Runs the table effects from coroutines: evolution, 11-back, 8-cut, tied suit mark, alert and
 * pass displays. Callers yield on the Play, Popup and In methods. EndTable and EndRound start the
 * matching out animations without waiting for them. flg caches the last evolution state received
 * from the scene controller, so the evolution effect plays only when that state changes, and
 * EndRound clears it.
 */
using System.Collections;
using UnityEngine;
using ZendeTra;

public class DaifugoEffectController : MonoBehaviour
{
	[SerializeField]
	private DaifugoEvolEffect m_EvolEffect;

	[SerializeField]
	private EvolutionWarningEffect m_EvolWarning;

	[SerializeField]
	private DaifugoBulletEffect m_11BackEffect;

	[SerializeField]
	private DaifugoBulletEffect m_8CutEffect;

	[SerializeField]
	private GameObject m_TiedMark;

	[SerializeField]
	private UISprite[] m_Mark;

	[SerializeField]
	private GameObject m_Alert;

	[SerializeField]
	private GameObject m_Pass;

	private bool flg;

	/// <summary>
	/// Starts both out animations side by side and waits only 0.5 s. Each one returns at once when
	/// its effect is not showing.
	/// </summary>
	public IEnumerator EndTable()
	{
		StartCoroutine(Popout_TiedMark());

		StartCoroutine(Stop11BackEffect());

		yield return new WaitForSeconds(0.5f);
	}

	public void EndRound()
	{
		StartCoroutine(AlertOutEffect());
		StopEvolutionEffect();
	}

	/// <summary>
	/// Shows the tied mark and sets every mark sprite from a_Type. NotUse and Joker blank the
	/// sprites, each of the four suits picks its sprite name, and any other value leaves the
	/// previous names in place.
	/// </summary>
	public IEnumerator Popup_TiedMark(int a_Type)
	{
		// Stops any clip still playing on the mark, such as its out clip, before the in clip
		// starts.
		this.m_TiedMark.GetComponent<Animation>().Stop();
		this.m_TiedMark.SetActive(true);

		yield return new WaitForSeconds(0.01f);

		for (int i = 0; i < this.m_Mark.Length; i++)
		{
			switch (a_Type)
			{
				case (int)CardType.NotUse:
				case (int)CardType.Joker:
					this.m_Mark[i].spriteName = string.Empty;
					break;
				case (int)CardType.Spades:
					this.m_Mark[i].spriteName = "spead";
					break;
				case (int)CardType.Hearts:
					this.m_Mark[i].spriteName = "heart";
					break;
				case (int)CardType.Diamonds:
					this.m_Mark[i].spriteName = "dia";
					break;
				case (int)CardType.Clovers:
					this.m_Mark[i].spriteName = "clover";
					break;
			}
		}

		this.m_TiedMark.GetComponent<Animation>().Play("DaifugoSkillTiedMarkIn");

		yield return new WaitForSeconds(0.1f);

		while (this.m_TiedMark.GetComponent<Animation>().IsPlaying("DaifugoSkillTiedMarkIn"))
		{
			yield return new WaitForSeconds(0.1f);
		}
	}

	private IEnumerator Popout_TiedMark()
	{
		// Returns at once when the mark is not active, for example when it was never popped up or
		// is already hidden.
		if (!m_TiedMark.activeSelf)
		{
			yield break;
		}

		this.m_TiedMark.GetComponent<Animation>().Play("DaifugoSkillTiedMarkOut");

		while (this.m_TiedMark.GetComponent<Animation>().IsPlaying("DaifugoSkillTiedMarkOut"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.m_TiedMark.GetComponent<Animation>().Stop();
		this.m_TiedMark.SetActive(false);
	}

	/// <summary>
	/// Plays only when the received Special_Evolution differs from flg. Example: false to true
	/// plays the effect and then starts the warning; true to false plays it and then stops the
	/// warning.
	/// </summary>
	public IEnumerator PlayEvolutionEffect()
	{
		if (DaifugoSceneController.Instance.m_RecvData.Special_Evolution == flg)
		{
			yield break;
		}

		flg = DaifugoSceneController.Instance.m_RecvData.Special_Evolution;

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_pat", 1f, false);
		}

		yield return StartCoroutine(m_EvolEffect.ShowEffect());

		if (flg)
		{
			m_EvolWarning.StartEffect();
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			m_EvolWarning.StopEffect();
		}
	}

	/// <summary>
	/// Resetting flg to false means a Special_Evolution still set in the next round counts as a
	/// change and replays the effect.
	/// </summary>
	private void StopEvolutionEffect()
	{
		if (!flg)
		{
			return;
		}

		m_EvolWarning.StopEffect();
		flg = false;
	}

	public IEnumerator Play11BackEffect()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_pat", 1f, false);
		}

		yield return StartCoroutine(m_11BackEffect.ShowIconEffect());
	}

	private IEnumerator Stop11BackEffect()
	{
		yield return StartCoroutine(m_11BackEffect.ShowIconOutEffect());
	}

	public IEnumerator Play8CutEffect()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_pat", 1f, false);
		}

		yield return StartCoroutine(m_8CutEffect.ShowEffect());
	}

	public IEnumerator AlertInEffect()
	{
		// Skips when the alert is already shown, so repeated calls do not replay the in clip.
		// AlertOutEffect makes the opposite check.
		if (m_Alert.activeInHierarchy)
		{
			yield break;
		}

		this.m_Alert.SetActive(true);
		this.m_Alert.GetComponent<Animation>().Play("AlertIn");

		while (this.m_Alert.GetComponent<Animation>().IsPlaying("AlertIn"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.5f);
	}

	public IEnumerator AlertOutEffect()
	{
		if (!m_Alert.activeInHierarchy)
		{
			yield break;
		}

		this.m_Alert.GetComponent<Animation>().Play("AlertOut");

		while (this.m_Alert.GetComponent<Animation>().IsPlaying("AlertOut"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.m_Alert.SetActive(false);
	}

	/// <summary>
	/// Uses the pass object's own Animation but the same clip names as the alert, and holds the
	/// pass display for 1 s between in and out.
	/// </summary>
	public IEnumerator PassEffect()
	{
		this.m_Pass.SetActive(true);
		this.m_Pass.GetComponent<Animation>().Play("AlertIn");

		while (this.m_Pass.GetComponent<Animation>().IsPlaying("AlertIn"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(1f);

		this.m_Pass.GetComponent<Animation>().Play("AlertOut");

		while (this.m_Pass.GetComponent<Animation>().IsPlaying("AlertOut"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.m_Pass.SetActive(false);
	}
}

/*
 * Animates an experience gauge from the cached mastery level and experience to the current mission
 * class's mastery. Init must run first: it stores the full gauge width, the target mastery and the
 * starting fill. ShowChange starts a coroutine that either tweens the fill directly or plays one
 * full fill per gained level. IsRunning stays true until the final tween completes, so callers
 * poll it to know when the gauge has settled.
 */
using UnityEngine;

using System.Collections;

using Holoville.HOTween;

using Solnelix.Models;

public class MissionExpProgressController : MonoBehaviour {
	[SerializeField] private UISprite m_Foreground;
	[SerializeField] private UILabel m_Level;
	[SerializeField] private UILabel m_NextLevelExp;
	public bool IsRunning { get; private set; }

	private int m_ForegroundWidth;
	private int m_Total;
	private MiniGameMastery m_CurrentMastery;
	/// <summary>
	/// Fill fraction of the gauge; it is written only through CurrentPercent so the sprite and
	/// label follow every change, including each tween step.
	/// </summary>
	private float m_CurrentPercent;

	public float CurrentPercent {
		get { return m_CurrentPercent; }
		// Values above 1 are clamped to a full bar, but negative values are not clamped.
		set {
			m_CurrentPercent = value;
			if (m_CurrentPercent > 1f) {
				m_CurrentPercent = 1f;
			}
			UpdateGauge();
		}
	}
	
	/// <summary>
	/// Reads the starting state from the cache and the target from the current mission, so both
	/// must already be set; the gauge width captured here is the 100% width.
	/// </summary>
	public void Init() {
		CacheMiniGameMastery cache = SystemManager.Instance.CacheMastery;
		m_CurrentMastery = SystemManager.Instance.CurrentMission.Class.Mastery;
		m_ForegroundWidth = m_Foreground.width;

		m_Level.text = cache.Level.ToString();
		int currentExp = cache.Exp;
		m_Total = cache.NextLevelExp;
		
		CurrentPercent = ((float)currentExp) / m_Total;
	}

	public void ShowChange() {
		IsRunning = true;
		StartCoroutine(IShowChange());
	}
	
	/// <summary>
	/// Level gain is the target level minus the cached level, for example 5 - 3 = 2.
	/// </summary>
	private IEnumerator IShowChange() {
		CacheMiniGameMastery cacheMastery = SystemManager.Instance.CacheMastery;
		int deltaLevel = m_CurrentMastery.MasteryLevel - cacheMastery.Level;
		
		if (deltaLevel == 0) {
			float newPercent = ((float)m_CurrentMastery.CurrentExperience) / m_CurrentMastery.NextLevelExperience;
			// The tween duration equals the fill distance, so 0.4 to 0.7 takes 0.3 seconds.
			float time = newPercent - CurrentPercent;
			HOTween.To(this, time,
				new TweenParms().Prop("CurrentPercent", newPercent).OnComplete(() => {
					IsRunning = false;
				}));
			m_NextLevelExp.enabled = true;
		} else {
			// The remaining-EXP label is hidden while levels roll over, because m_Total still
			// holds the old level's requirement.
			m_NextLevelExp.enabled = false;
			int level = cacheMastery.Level + 1;

			HOTween.To(this, 0.2f, new TweenParms().Prop("CurrentPercent", 1));
			yield return new WaitForSeconds(0.2f);

			m_Level.text = level.ToString();

			// For cached level 3 and target 5, the first fill shows 4, one loop pass shows 5, and
			// the final partial fill then runs.
			int gap = deltaLevel - 1;
			for (int i = 0; i < gap; i++) {
				CurrentPercent = 0;
				HOTween.To(this, 0.3f, new TweenParms().Prop("CurrentPercent", 1));
				yield return new WaitForSeconds(0.3f);

				m_Level.text = (++level).ToString();
			}

			m_NextLevelExp.enabled = true;
			CurrentPercent = 0;
			float newPercent = ((float)m_CurrentMastery.CurrentExperience) / m_CurrentMastery.NextLevelExperience;
			float time = newPercent - CurrentPercent;
			// m_Total is switched to the new level's requirement before the label reappears on the
			// next gauge update.
			m_Total = m_CurrentMastery.NextLevelExperience;
			HOTween.To(this, time,
			           new TweenParms().Prop("CurrentPercent", newPercent).OnComplete(() => {
				IsRunning = false;
			}));
		}
	}
	
	private void UpdateGauge() {
		m_Foreground.width = (int)(m_ForegroundWidth * m_CurrentPercent);
		if (m_NextLevelExp.enabled) {
			// Remaining EXP is the total times the unfilled part, for example 200 * (1 - 0.25) =
			// 150.
			m_NextLevelExp.text = string.Format("次のレベルまであと{0}EXP", (int)(m_Total * (1f - CurrentPercent)));
		}
	}
}

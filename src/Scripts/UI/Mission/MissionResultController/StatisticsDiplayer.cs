/*
 * Shows one result statistic as a number that counts up in the inherited label, fades in with a
 * group of widgets, and can end with a bonus reveal. Setting CurrentValue rewrites the label, and
 * setting Alpha rewrites every widget's alpha. HOTween tweens drive these properties by name, so
 * the screen updates each frame. Init clears the label and hides the widgets before Show slides
 * the object up and fades them in.
 */
using UnityEngine;

public class StatisticsDiplayer : SlimStatisticsDisplayer
{
	#region UnityEditor Field
	[SerializeField]
	private UIWidget[] m_Widgets = null;

	[SerializeField]
	private UILabel m_PercentLabel = null;
	[SerializeField]
	private GameObject m_PercentPopup = null;
	[SerializeField]
	private UILabel m_PlusScoreLabel = null;
	#endregion

	#region Private Field
	private int m_CurrentValue = 0;
	private float m_Alpha = 0.0f;
	#endregion

	#region Public Method
	/// <summary>
	/// HOTween finds this property through the string "CurrentValue" in the tweens below, so its
	/// name must stay as it is.
	/// </summary>
	public int CurrentValue
	{
		get
		{
			return m_CurrentValue;
		}
		set
		{
			m_CurrentValue = value;
			OnSet();
		}
	}

	public float Alpha
	{
		get
		{
			return m_Alpha;
		}

		set
		{
			m_Alpha = value;
			SetAlpha();
		}
	}

	
	public void Init()
	{
		m_Label.text = string.Empty;
		Alpha = 0.0f;
	}

	public void IncrementalSet(int value, float time)
	{
		// Each step of the tween writes an int through the CurrentValue setter, so the label
		// counts up from its current value to value.
		Holoville.HOTween.HOTween.To(this, time, new Holoville.HOTween.TweenParms()
			.Prop("CurrentValue", value)
			.Ease(Holoville.HOTween.EaseType.EaseOutSine));
	}

	public void IncrementalSetWithBonus(int baseValue, int bonusValue, int percent, float time)
	{
		m_PercentLabel.text = percent.ToString();
		m_PlusScoreLabel.text = string.Format("+{0}", bonusValue);
		
		// Both popups stay hidden while the base value counts up, then appear from zero scale.
		m_PlusScoreLabel.gameObject.SetActive(false);
		m_PercentPopup.gameObject.SetActive(false);

		// The count takes 0.5 s less than time. With time 2.3 the count runs for 1.8 s. The plus
		// label then grows after a further 0.3 s, and the percent popup after 0.4 s, each over 0.3
		// s.
		Holoville.HOTween.HOTween.To(this, time - 0.5f, new Holoville.HOTween.TweenParms()
			.Prop("CurrentValue", baseValue)
			.Ease(Holoville.HOTween.EaseType.EaseOutSine)
			.OnComplete(()=>
			{
				m_PlusScoreLabel.transform.localScale = Vector3.zero;
				m_PlusScoreLabel.gameObject.SetActive(true);
				Holoville.HOTween.HOTween.To(m_PlusScoreLabel.transform, 0.3f, new Holoville.HOTween.TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(Holoville.HOTween.EaseType.EaseOutBack)
					.Delay(0.3f));

				m_PercentPopup.transform.localScale = Vector3.zero;
				m_PercentPopup.gameObject.SetActive(true);
				Holoville.HOTween.HOTween.To(m_PercentPopup.transform, 0.3f, new Holoville.HOTween.TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(Holoville.HOTween.EaseType.EaseOutBack)
					.Delay(0.4f));
			}));
	}

	public void Show(float time)
	{
		var trans = transform;
        Vector3 localPosition = trans.localPosition;
        // The object snaps to y = -40 and tweens to y = 0, whatever its y was before.
        localPosition.y = -40.0f;
        trans.localPosition = localPosition;
        localPosition.y += 40.0f;
        Holoville.HOTween.HOTween.To(trans, time, new Holoville.HOTween.TweenParms()
			.Prop("localPosition", localPosition)
			.Ease(Holoville.HOTween.EaseType.EaseOutQuad));

		// The fade goes up to 1. It only shows as a fade-in because Init first set Alpha to 0.
		Holoville.HOTween.HOTween.To(this, time, new Holoville.HOTween.TweenParms()
			.Prop("Alpha", 1));
	}
	#endregion

	#region Private Method
	private void OnSet()
	{
		m_Label.text = m_CurrentValue.ToString();
	}

	private void SetAlpha()
	{
		for (int i = 0, count = m_Widgets.Length; i < count; ++i)
			m_Widgets[i].alpha = m_Alpha;
	}
	#endregion
}

/*
 * Runs a filter popup with a dimming shield and three option groups. Init hides both and sets up
 * the groups, and Show resets the groups and scales the popup in from half size. OnOkTap fades and
 * shrinks it away, then deactivates it and restores the panel alpha so the next Show starts
 * visible.
 */
using UnityEngine;

public class FilterPopupController : MonoBehaviour
{
	[SerializeField]
	UISprite m_Shield;
	[SerializeField]
	UIPanel m_Panel;

	[SerializeField]
	CheckBoxGroup m_MinigameGrp;
	[SerializeField]
	CheckBoxGroup m_ClearGrp;
	[SerializeField]
	RadioBoxGroup m_DifficultyGrp;

	public void Init()
	{
		if (m_Shield.gameObject.activeSelf)
		{
			m_Shield.gameObject.SetActive(false);
		}

		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}

		m_MinigameGrp.Init();
		m_ClearGrp.Init();
		m_DifficultyGrp.Init();
	}

	public void Show()
	{
		m_MinigameGrp.Reset();
		m_ClearGrp.Reset();
		m_DifficultyGrp.Reset();

	    // The shield starts at alpha 0 here; OnOkTap leaves it at 0.4 when hiding it.
	    m_Shield.alpha = 0;
	    m_Shield.gameObject.SetActive(true);
		gameObject.SetActive(true);

	    var tr = transform;
		tr.localScale = Vector3.one * 0.5f;
	    // Grows from 0.5 to full size over 0.4 s with EaseOutBack, which briefly overshoots.
	    Holoville.HOTween.HOTween.To(tr, 0.4f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));
    }

    public void OnOkTap()
    {
	    m_Shield.gameObject.SetActive(false);
		m_Shield.alpha = 0.4f;

		// The panel fades and the popup shrinks to zero together over 0.2 s.
		Holoville.HOTween.HOTween.To(m_Panel, 0.2f, new Holoville.HOTween.TweenParms().Prop("alpha", 0));
		Holoville.HOTween.HOTween.To(transform, 0.2f,
		                             new Holoville.HOTween.TweenParms()
		                             .Prop("localScale", Vector3.zero)
		                             .Ease(Holoville.HOTween.EaseType.EaseInQuad)
		                             .OnComplete(() =>
	    {
			gameObject.SetActive(false);
		    // Alpha is restored after deactivating, because Show doesn't reset the panel alpha
		    // itself.
		    m_Panel.alpha = 1;
	    }
		));
	}
}

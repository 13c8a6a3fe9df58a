/*
 * Displays a quota's progress as "current / max" text and a filled sprite, and fades itself out on
 * request.
 */
using UnityEngine;

using HOTween = Holoville.HOTween.HOTween;
using TweenParms = Holoville.HOTween.TweenParms;
using EaseType = Holoville.HOTween.EaseType;

public class QuotaProgressController : MonoBehaviour {
	[SerializeField] private UILabel m_Current;
	[SerializeField] private UISprite m_Foreground;
	[SerializeField] private UISprite m_Background;
	
	public void Init(int current, int max) {
		m_Current.text = string.Format("{0} / {1}", current, max);
		// The fill is the ratio of current to max, so 2 of 4 gives 0.5.
		m_Foreground.fillAmount = ((float)current)/max;
	}
	
	public void Hide() {
		HOTween.To(m_Background, 0.2f,
			new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutQuad).OnComplete(() => {
				// Only the background is faded; the label and foreground disappear when the whole
				// object is deactivated.
				gameObject.SetActive(false);
			}));
	}
}

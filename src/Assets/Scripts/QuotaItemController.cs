/*
 * Shows one quota row with its title, progress bar, bonus EXP and an optional stamp object. Init
 * sets the row's values and whether it counts as finished. ShowItem slides and fades the row in.
 * The finish animation hides the progress bar, moves the title and plays the row's own Animation.
 * The bonus card controller reads the stamp position and then hides the stamp.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using HOTween = Holoville.HOTween.HOTween;
using TweenParms = Holoville.HOTween.TweenParms;
using EaseType = Holoville.HOTween.EaseType;

using Solnelix.Models;

public class QuotaItemController : MonoBehaviour {

	[SerializeField] private UISprite m_Background;
	[SerializeField] private UILabel m_Title;
	[SerializeField] private QuotaProgressController m_Progress;
	[SerializeField] private UILabel m_BonusExp;
	[SerializeField] private GameObject m_GoodStamp;

	public bool IsFinish { get; private set; }

	public int Exp { get; private set; }

	public void Init(string title, int bonusExp, int current, int max, bool forceComplete) {
		m_Title.text = title;
		Exp = bonusExp;
		// A forced completion draws a full bar regardless of the actual progress.
		if (forceComplete) {
			m_Progress.Init(max, max);
			IsFinish = true;
		} else {
			m_Progress.Init(current, max);
			IsFinish = (current == max);
		}
		m_BonusExp.text = bonusExp.ToString();
		
		// Rows with a stamp object start hidden along with that stamp, so callers must activate
		// them, either through ShowItem or directly.
		if (m_GoodStamp != null) {
			m_GoodStamp.SetActive(false);
			gameObject.SetActive(false);
		}
	}

	public void Init(NormaData data, bool forceComplete = false) {
		// Progress is 0 when no progress record exists, and the target is ParameterB unless it is
		// 0, in which case ParameterA is used.
		Init(data.Description, data.Experience, data.CurrentProgress != null ? data.CurrentProgress.CurrentValue : 0, data.ParameterB == 0 ? data.ParameterA : data.ParameterB, forceComplete);
	}

	//class intro at intro of quota
	public void ShowItem() {
		Transform trans = transform;
		Vector3 position = trans.localPosition;
		// The row is dropped 50 units and then tweened back to its original position while the
		// background fades in.
		position.y -= 50;
		trans.localPosition = position;
		position.y += 50;
		m_Background.alpha = 0f;
		gameObject.SetActive(true);
		HOTween.To(trans, 0.3f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseOutQuad));
		HOTween.To(m_Background, 0.3f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutQuad));
	}

	public void ShowFinishAnim() {
		StartCoroutine(IFinishShowAnim());
	}

	public void HideStamp() {
		m_GoodStamp.SetActive(false);
	}

	/// <summary>
	/// position of good stamp
	/// </summary>
	/// <returns></returns>
	public Vector3 GetStampPosition() {
		return m_GoodStamp.transform.position;
	}

	private IEnumerator IFinishShowAnim() {
		m_Progress.Hide();

		Vector3 position = m_Title.transform.localPosition;
		// The title is tweened to y 0 after the progress bar starts fading.
		position.y = 0;
		HOTween.To(m_Title.transform, 0.2f,
			new TweenParms().Prop("localPosition", position));
		yield return new WaitForSeconds(0.3f);

		GetComponent<Animation>().Play();
	}
	
}

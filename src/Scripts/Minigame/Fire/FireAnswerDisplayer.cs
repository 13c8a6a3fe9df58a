using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 回答時に炎群の上に表示される回答の表示クラス。
/// </summary>
public class FireAnswerDisplayer : MonoBehaviour
{
	#region public constractions

	/// <summary>
	/// アニメーション時間。
	/// </summary>
	private const float ANIM_DURATION     = 0.5f;  // アニメーション時間

	/// <summary>
	/// 表示時間。
	/// </summary>
	private const float DISPLAY_DURATION  = 3.0f;  // 表示時間

	#endregion
	#region serialize fields

	/// <summary>
	/// 回答、説明が表示されるラベル。
	/// </summary>
	[SerializeField] UILabel m_Label;             // 回答表示ラベル

	#endregion
	#region other fields

	/// <summary>
	/// 自分のTransform。これをアニメーションさせる。
	/// </summary>
	private Transform m_Trans;                    // 自分のTransform
	
	/// <summary>
	/// 枠内の位置。
	/// </summary>
	private Vector3 INSIDE = new Vector3(187, -296, 0);
	
	/// <summary>
	/// 枠外の位置。
	/// </summary>
	private Vector3 OUTSIDE = new Vector3(700, -296, 0);
	
	#endregion
	#region unity events

	/// <summary>
	/// Ini。
	/// </summary>
	void Start()
	{
		m_Trans = transform;
		m_Trans.localPosition = OUTSIDE;
	}
	
	#endregion
	#region public methods

	/// <summary>
	/// 表示する。
	/// </summary>
	/// <param name="answer">表示するの回答。</param>
	/// <param name="description">表示する説明。</param>
	public void Show(string answer, string description)
	{
		// A null or empty description shows the answer alone; otherwise answer "A" with
		// description "B" gives "A【B】".
		if(description != null && description.Length > 0){
			m_Label.text = string.Format("{0}【{1}】", answer, description);
		} else {
			m_Label.text = answer;
		}
		
		// Snap off-frame first so each Show slides in from the right.
		m_Trans.localPosition = OUTSIDE;
		
		// Both tweens are queued at once. The slide-in ends at 0.5 s, the slide-out starts at 3.0
		// s, so the answer rests inside for 2.5 s.
		HOTween.To(m_Trans, ANIM_DURATION, new TweenParms().Prop("localPosition", INSIDE).Ease(EaseType.EaseOutBack));
		HOTween.To(m_Trans, ANIM_DURATION, new TweenParms().Prop("localPosition", OUTSIDE).Ease(EaseType.EaseOutBack).Delay(DISPLAY_DURATION));
	}
	
	/// <summary>
	/// すぐに隠す。
	/// </summary>
	public void Hide()
	{
		// m_Trans is set in Start, so Show and Hide must not run before Start.
		HOTween.To(m_Trans, ANIM_DURATION, new TweenParms().Prop("localPosition", OUTSIDE).Ease(EaseType.EaseOutBack));
	}

	#endregion
}

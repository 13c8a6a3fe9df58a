/*
 * Animates one quiz-type item during selection. Show starts the item at scale 3 with a raised
 * background depth and shrinks it to 1 over 0.5 seconds, lowering depths after 0.3 seconds. Hide
 * and Drop fade the widgets and narrow the background from 300 to 155, and Drop also tilts the
 * item and drops it 300 units. SlideIn undoes those changes and slides the item in from 700 units
 * left of its base position, which Init records, so Init must come before Drop and SlideIn.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// クイズ系統選択状態で表示されるアイテムの制御クラス。
/// </summary>
public class FireQuestionTypeItemController : MinigameQuestionTypeItemBase
{
	#region serialize fields

	/// <summary>
	/// 炎につける番号。つまり難易度。
	/// </summary>
	[SerializeField] UILabel  m_LetterNumber; // 難易度
	
	/// <summary>
	/// 共用される背景。
	/// </summary>
	[SerializeField] UISprite m_Background;   // 共用される

	#endregion
	#region other fields

	/// <summary>
	/// 基準の位置。
	/// </summary>
	private UnityEngine.Vector3 m_BackupPosition;
	
	/// <summary>
	/// 大きいときのスケール。
	/// </summary>
	readonly Vector3 BIG_SCALE = new Vector3(3, 3, 3);

	#endregion
	#region public methods

	/// <summary>
	/// 初期化を行う。
	/// </summary>
	/// <param name="a_index">自身の配列のインデックス。</param>
	/// <param name="a_callback">自分がタップされたときに呼ばれるコールバック。</param>
	public override void Init(int a_index, Action<int> a_callback)
	{
		base.Init(a_index, a_callback);
		// Records the position after base.Init; Drop falls from this point and SlideIn returns to
		// it.
		m_BackupPosition = m_Transform.localPosition;
	}

	/// <summary>
	/// データを設定する。
	/// </summary>
	/// <param name="a_data">設定するデータ。</param>
	public override void SetData(Solnelix.MiniGames.QuizTypeData a_data)
	{
		m_Genre.text = a_data.QuizTypeName;
		m_Level.text = "Lv" + a_data.RewardCount.ToString();
		// Keeps only the low 16 bits of Difficulty for the number shown on the flame.
		m_LetterNumber.text = (a_data.Difficulty & 0xFFFF).ToString();
		
		// Restores full alpha and width in case an earlier Hide or Drop faded and narrowed this
		// item.
		for (int i = 0; i < m_Widgets.Length; ++i) {
			m_Widgets[i].alpha = 1.0f;
		}
		
		m_Background.width = 300;
		
		
		base.SetData(a_data);
	}

	/// <summary>
	/// 表示する。
	/// </summary>
	public override void Show()
	{
		base.Show();
		
		// The background goes up by 10 here and comes back down by 10 in IShow, ending at its
		// prior depth, while the widgets are only lowered in IShow.
		m_Background.depth += 10;
		m_Transform.localScale = BIG_SCALE;
		gameObject.SetActive(true);
		StartCoroutine(IShow());
	}

	/// <summary>
	/// 隠す。
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		for (int i = 0; i < m_Widgets.Length; ++i) {
			// Widgets fade over 0.3 seconds while the background starts narrowing after a 0.2
			// second delay.
			HOTween.To(m_Widgets[i], 0.3f, new TweenParms().Prop("alpha", 0));
		}
		
		HOTween.To(m_Background, 0.3f, new TweenParms().Prop("width", 155).Ease(EaseType.EaseInBack).Delay(0.2f));
	}

	/// <summary>
	/// 落下させる。
	/// スロットを消しながらの落下を制御する。
	/// </summary>
	public void Drop()
	{
		for (int i = 0; i < m_Widgets.Length; ++i) {
			HOTween.To(m_Widgets[i], 0.3f, new TweenParms().Prop("alpha", 0));
		}
		
		HOTween.To(m_Background, 0.3f, new TweenParms().Prop("width", 155).Ease(EaseType.EaseInBack).Delay(0.2f));
		
		HOTween.To(m_Transform, 0.4f,
		           new TweenParms().Prop("localEulerAngles", new Vector3(0, 0, UnityEngine.Random.Range(-60, 60))).Delay(0.5f));
		HOTween.To(m_Transform, 0.4f,
		           new TweenParms().Prop("localPosition", new Vector3(m_BackupPosition.x, m_BackupPosition.y - 300, m_BackupPosition.z)).Ease(EaseType.EaseInQuad).Delay(0.5f));
	}

	/// <summary>
	/// 指定の時間を経過してからスライドインさせる。
	/// </summary>
	/// <param name="delay">遅延。</param>
	public void SlideIn(float delay)
	{
		m_Background.width = 300;
		for (int i = 0; i < m_Widgets.Length; ++i) {
			m_Widgets[i].alpha = 1.0f;
		}
		
		gameObject.SetActive(true);
		
		// Clears any tilt left by Drop, then starts 700 units left of the base position.
		m_Transform.localEulerAngles = Vector3.zero;
		m_Transform.localPosition = new Vector3(m_BackupPosition.x - 700, m_BackupPosition.y, m_BackupPosition.z);
		HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_BackupPosition).Ease(EaseType.EaseOutQuart).Delay(delay));
	}

	/**
	 * @brief 押下された
	 */
	public override void OnTap()
	{
		// Without a callback the tap does nothing, and the scale tween is skipped too.
		if(m_OnTap != null){
			m_OnTap(m_Index);
			HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad));
		}
	}

	#endregion
	#region private methods

	private IEnumerator IShow()
	{
		SoundManager.Instance.PlaySERetain("Sound/SE/se_quiz_panel", 1f, false);
		
		HOTween.To(m_Transform, 0.5f,
		           new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutBack));
		
		// The depth change happens 0.3 seconds into the 0.5 second shrink.
		yield return new WaitForSeconds(0.3f);
		
		for (int i = 0; i < m_Widgets.Length; ++i) {
			m_Widgets[i].depth -= 10;
		}
		
		m_Background.depth -= 10;
	}

	#endregion
}

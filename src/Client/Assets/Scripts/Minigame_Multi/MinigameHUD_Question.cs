/*
 * Drives the question board and its time bar. Init records the board's placed position as the show
 * position. ShowQuestion and HideQuestion then tween between that position and an off-screen y of
 * 1050, setting or clearing m_TimeFlg, which gates SetPhaseTime and UpdatePhaseTime. SetPhaseTime
 * fixes the limit and fills the bar; UpdatePhaseTime then drains the bar each second and plays
 * countdown sounds.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ミニゲーム中の質問表示
/// </summary>
public class MinigameHUD_Question : MonoBehaviour {
	[SerializeField]
	private Transform		m_QuestionBoard;			// 質問ボード
	[SerializeField]
	private UILabel			m_QuestionLabel;			// 質問テキスト
	[SerializeField]
	private UILabel			m_SuccessRateLabel;			// 正答率テキスト
	[SerializeField]
    private UILabel         m_QuestionIndexLabel;       // 問題進捗状況
    private bool            m_TimeFlg;                  // 問題スキップ中かフラグ

	private Vector3			m_ShowPos;					// 表示位置



	[SerializeField]
	private UIProgressBar	m_PhaseTime;				// 進行状況
	private int				m_MaxSecond;				// 制限時間
	private int				m_NowSecond;				// 現在の時間


	// Use this for initialization
	public void Init () {
		// Must run before any hide so that the scene position, not the hidden one, is kept.
		m_ShowPos = m_QuestionBoard.transform.localPosition;

		HideQuestion(); 
		m_PhaseTime.value = 1f;
		m_TimeFlg = false;
	}

    /// <summary>
    /// 問題文、正解率の表示
    /// </summary>
    /// <param name="question">問題文</param>
    /// <param name="answer">正解率</param>
	public void SetQuestion(string question, int index, string rate){
		m_QuestionLabel.text = question;
        // The index is appended without padding, e.g. 3 is appended as 3.
        m_QuestionIndexLabel.text = "問題" + index.ToString("0");
        if ( rate != null){
			m_SuccessRateLabel.text = rate;
		} else {
            m_SuccessRateLabel.gameObject.SetActive(false);
        }
	}


    /// <summary>
    /// 問題文表示
    /// </summary>
	public void ShowQuestion(){
        m_TimeFlg = true;
        HOTween.To(m_QuestionBoard, 0.3f, new TweenParms()
            .Prop("localPosition", m_ShowPos)
            .Ease(EaseType.EaseOutSine));
	}


    /// <summary>
    /// 問題隠す
    /// </summary>
	public void HideQuestion(){
        m_TimeFlg = false;
        HOTween.To(m_QuestionBoard, 0.3f, new TweenParms()
            .Prop("localPosition", new Vector3(0,1050,0))
            .Ease(EaseType.EaseInSine));
	}

    /// <summary>
    /// 問題スキップフラグ
    /// </summary>
    public void TimeFlg(bool a_flg)
    {
        m_TimeFlg = a_flg;
    }

	/// <summary>
	/// フェーズ時間を設定
	/// </summary>
	public void SetPhaseTime(int totalSecond){
        if (!m_TimeFlg) return; 
		// A zero limit is ignored and the previous maximum is kept.
		if(totalSecond == 0) return;
		m_MaxSecond = totalSecond;

		m_NowSecond = m_MaxSecond;
		m_PhaseTime.value = 1f;
	}


	/// <summary>
	/// フェーズタイム更新
	/// </summary>
    public void UpdatePhaseTime(int a_Second){
        if (!m_TimeFlg) return; 
		if(m_MaxSecond == 0) return;
        if (a_Second > m_MaxSecond) return; 
		// Ticks more than 2 s away from the last accepted one are dropped, e.g. with 20 shown, 17
		// or 23 is ignored but 18 or 22 is accepted.
		if (m_NowSecond -2 > a_Second ) return; // 前回から差開いてたら更新しない
		if (m_NowSecond +2 < a_Second ) return; // 前回から差開いてたら更新しない

        // A sound plays once per changed second: the final-seconds effect at 5 and below, the
        // normal tick from 6 to 10.
        if (a_Second <= 5 && m_NowSecond != a_Second)
        {
            if ( null != SoundManager.Instance)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_countdown2");
            }
        }
        else if (a_Second <= 10 && m_NowSecond != a_Second )
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_countdown");
            }
        }

		m_NowSecond = a_Second;
		if (m_NowSecond == 0)
		{
			m_PhaseTime.value = 0f;
		}
		else
		{
			// The bar shows the fraction of time left, e.g. 15 of 30 s gives 0.5.
			m_PhaseTime.value = (float)m_NowSecond/ m_MaxSecond;
		}
	}
}

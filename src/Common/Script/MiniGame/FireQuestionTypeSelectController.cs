/*
 * Runs the quiz-type choice panel. Init wires each item's click back to OnSelectItem and parks the
 * panel below the screen. The Show coroutine fills the items, sets the answerer label and shield,
 * slides the panel up and reveals items one by one. A tapped item turns the shield on and sends
 * its index to MagicalFireSceneController, and the Select coroutine later hides the other items
 * and slides the panel away. OnTurnShieldClick flashes the current answerer's name.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;
using Solnelix.MiniGames;
using Solnelix;

/// <summary>問題タイプ選択コントローラ</summary>
public class FireQuestionTypeSelectController : IBaseQuestionTypeSelectController
{
	[SerializeField] FireQuestionTypeItemController[] m_Items;
	[SerializeField] UILabel m_CurrentAnswererName;
	[SerializeField] UISprite m_TurnShieldSprite;
    [SerializeField] private CurrentTurnDisplayController m_TurnDisplay;

    /// <summary>
    /// Assigned in Init, so Show, Select and HideImmediate need Init to have run first.
    /// </summary>
    private Vector3 SHOW_POS;
    private Vector3 HIDE_POS;
    /// <summary>
    /// Stops OnTurnShieldClick from restarting the flash; only the final fade's OnComplete clears
    /// it.
    /// </summary>
    private bool m_IsShieldShowing = false;
    /// <summary>
    /// Set by Show and cleared at the end of Select; Select does nothing while it is false.
    /// </summary>
    private bool m_IsShowing = false;

	public override void Init()
	{
		base.Init();

	    m_TurnDisplay.Hide(true);
		for (int i = 0; i < m_Items.Length; i++)
		{
			// The item index is handed over so OnSelectItem learns which item was tapped.
			m_Items[i].Init(i, OnSelectItem);
		}

		SHOW_POS = new Vector3(0f, 226f);
		HIDE_POS = new Vector3(0f, -400f);
		m_Trans.localPosition = HIDE_POS;
	}

    /// <summary>強制的に隠す</summary>
    public override void HideImmediate()
    {
        m_TurnDisplay.Hide(true);
        // Slides the panel to HIDE_POS over 0.3 seconds with default easing.
        HOTween.To(m_Trans, 0.3f, new TweenParms()
            .Prop("localPosition", HIDE_POS)
        );
    }

    /// <summary>回答者名表示の非表示</summary>
    public void TurnDisplayHide()
    {
        m_TurnDisplay.Hide(true);
    }

	/// <summary>問題タイプ選択表示</summary>
	public IEnumerator Show(MagicalFireData data)
	{
		m_IsShowing = true;

		// 問題タイプデータ表示
		QuizTypeData[] quizTypeData = data.AvailableQuizTypes;
		// Only as many items as there are available types get new data; any further items keep
		// what they showed before.
		for (int i = 0; i < quizTypeData.Length; i++)
		{
			m_Items[i].SetData(quizTypeData[i]);
		}

		// 回答者表示
		if (!data.IsCurrentPlayersTurn && data.AnswererIndex != 99)
		{
			m_CurrentAnswererName.text = string.Format(SR.MinigameFriendAnswer, data.Answerer.Avatar.Name);
		}
		else
		{
			m_CurrentAnswererName.text = string.Empty;
		}

		// The label stays transparent here; OnTurnShieldClick is what makes it visible.
		m_CurrentAnswererName.alpha = 0f;
		m_TurnShieldSprite.alpha = 0f;
		m_TurnShield.SetActive(!data.IsCurrentPlayersTurn);

        m_TurnDisplay.SetTurn(data, SR.MinigameSelfSelect);
        m_TurnDisplay.Show(true, false);

		// 座標を上へ動かす
		HOTween.To(m_Trans, 0.3f, new TweenParms()
			.Prop("localPosition", SHOW_POS)
			.Ease(EaseType.EaseInQuad));

		// Matches the 0.3 second slide, so items appear only once the panel is in place.
		yield return new WaitForSeconds(0.3f);

		// IShowItem shows items 0 to 3 with 0.2 seconds between them, so this step takes about 0.8
		// seconds.
		yield return StartCoroutine(IShowItem());

		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>選択</summary>
	public IEnumerator Select(int selectedIndex)
	{
		// A call before Show, or after a previous Select has finished, ends at once.
		if (!m_IsShowing) yield break;

	    SoundManager.Instance.PlaySERetain("Sound/SE/se_questions_on", 1.0f, false);

		for (int i = 0; i < m_Items.Length; i++)
		{
			if (i != selectedIndex)
			{
				m_Items[i].Hide();
			}
		}

		// Leaves only the chosen item on screen for 0.4 seconds before the panel leaves.
		yield return new WaitForSeconds(0.4f);

	    m_TurnDisplay.Hide(false);
		// 座標を下へ動かす
		HOTween.To(m_Trans, 0.3f, new TweenParms()
			.Prop("localPosition", HIDE_POS)
			.Ease(EaseType.EaseInBack)
		);

		// m_IsShowing clears 0.1 seconds into the 0.3 second slide, not when it ends.
		yield return new WaitForSeconds(0.1f);
		m_IsShowing = false;
	}

	/// <summary>回答者以外がターンシールドをタッチしている</summary>
	public void OnTurnShieldClick()
	{
		if (m_IsShieldShowing) return;

		m_CurrentAnswererName.alpha = 1.0f;
		m_TurnShieldSprite.alpha = 0.5f;

		m_IsShieldShowing = true;

		// Six 0.3 second yoyo loops flash the name for 1.8 seconds and end back at full alpha; the
		// 0.2 second fades then take the name from 1 and the shield from 0.5 down to 0.
		HOTween.To(m_CurrentAnswererName, 0.3f, new TweenParms()
			.Prop("alpha", 0)
			.Loops(6, LoopType.Yoyo)
			.OnComplete(() =>
			{
				HOTween.To(m_CurrentAnswererName, 0.2f, new TweenParms()
					.Prop("alpha", 0)
					.OnComplete(() => m_IsShieldShowing = false));

				HOTween.To(m_TurnShieldSprite, 0.2f, new TweenParms()
					.Prop("alpha", 0));
			}));
	}

    /// <summary>アイテム選択</summary>
    protected override void OnSelectItem(int index)
    {
        m_TurnShield.SetActive(true);
        MagicalFireSceneController.Instance.SendChooseQuiz(index);
    }

	private IEnumerator IShowItem()
	{
		for (int i = 0; i < 4; i++)
		{
			m_Items[i].Show();
			yield return new WaitForSeconds(0.2f);
		}
	}

    /// <summary>解答ボタンの当たり判定の有効化(true)、無効化(false)</summary>
    /// <param name="a_flg">有効/無効フラグ</param>
    public void ItemCollSet(bool a_flg)
    {
        for (int i = 0; i < m_Items.Length; i++)
        {
            // Stops at the first null item, so items after it are not changed.
            if (m_Items[i] == null) return;

            m_Items[i].CollSet(a_flg);
        }
    }

    /// <summary>解答タイマーをサーバ時刻を基準に更新</summary>
    /// <param name="a_second">表示する秒</param>
    public void UpdateCountDownFromServer(int a_second)
    {
        m_TurnDisplay.UpdateCountDownFromServer(a_second);
    }
}

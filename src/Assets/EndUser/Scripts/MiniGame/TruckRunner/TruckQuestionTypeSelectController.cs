/*
 * Builds and runs the four quiz-type panels shown before a question. Init creates four items from
 * the prefab, hands each its index and OnSelectItem as callback, and the callback forwards the
 * chosen index to TruckQuizController.SendChooseQuiz. Show fills the items from TruckRunnerData,
 * prepares the hidden answerer text, lays the items out in a 2x2 grid and reveals them 0.2 s
 * apart. Select records the chosen index, which HideCurrent later uses, so HideCurrent depends on
 * an earlier Select.
 */
using System.Collections;
using Holoville.HOTween;
using Solnelix;
using Solnelix.MiniGames;
using UnityEngine;

public class TruckQuestionTypeSelectController : IBaseQuestionTypeSelectController
{
    private const int CELL_WIDTH = 315;
    private const int CELL_HEIGHT = 120;

    [SerializeField]
    private GameObject m_Grid;
    [SerializeField]
    private GameObject m_Prefab;
    [SerializeField]
	private UILabel m_CurrentAnswererName;
	[SerializeField]
	private UISprite m_TurnShieldSprite;

    /// <summary>
    /// Holds the four items created in Init; list position equals the index each item was given.
    /// </summary>
    private System.Collections.Generic.List<TruckQuestionTypeItemController> m_TypeItems;

    // use for show effect
	private int m_CurrentSelectId;

	/// <summary>
	/// True while the answerer-name flash runs, so further clicks are ignored until it ends.
	/// </summary>
	private bool m_IsShieldShowing;

    public override void Init()
    {
        this.m_Trans = base.transform;
        this.m_TypeItems = new System.Collections.Generic.List<TruckQuestionTypeItemController>();
		// Stays -1 until Select runs; HideCurrent before that would index the list at -1 and
		// throw.
		this.m_CurrentSelectId = -1;
        for (int i = 0; i < 4; i++)
        {
            GameObject obj = NGUITools.AddChild(this.m_Grid.gameObject, this.m_Prefab);
            TruckQuestionTypeItemController item = obj.GetComponent<TruckQuestionTypeItemController>();
            item.Init(i, this.OnSelectItem);
            this.m_TypeItems.Add(item);
            
        }
        this.gameObject.SetActive(false);

        this.m_CurrentAnswererName.text = string.Empty;
    }

    public IEnumerator Show(TruckRunnerData data)
    {
        QuizTypeData[] quizTypeData = data.AvailableQuizTypes;
        // Needs at least four entries in AvailableQuizTypes; fewer would throw on the missing
        // index.
        for (int i = 0; i < 4; i++)
        {

            this.m_TypeItems[i].SetData(quizTypeData[i]);
        }

        this.m_CurrentAnswererName.text = string.Format(SR.MinigameFriendAnswer, data.Answerer.Avatar.Name);
        // The name text is ready but invisible until OnClickTurnShield fades it in.
        this.m_CurrentAnswererName.alpha = 0f;
        this.m_TurnShieldSprite.alpha = 0f;

        this.Reposition();

        this.gameObject.SetActive(true);

        yield return StartCoroutine(this.IShowItem());
        

        yield return new WaitForSeconds(0.2f);

    }

    public void CollSet(bool a_flg)
    {
        for (int i = 0; i < 4; i++)
        {
            this.m_TypeItems[i].CollSet(a_flg);
        }
    }

    public void UpdateTurnShield(bool a_flg)
    {
		this.m_TurnShield.SetActive(a_flg);
    }

    public void Select(int selectedId)
    {
        this.m_CurrentSelectId = selectedId;
        for (int i = 0; i < 4; i++)
        {
            if (selectedId == i)
            {
                this.m_TypeItems[i].Select();
            }
            else
            {
                this.m_TypeItems[i].UnSelect();
            }
        }

    }

    public void HideCurrent()
    {
        this.m_TypeItems[this.m_CurrentSelectId].HideSelect();
    }

	public void OnClickTurnShield()
	{
		if (this.m_IsShieldShowing)
		{
			return;
		}
		this.m_CurrentAnswererName.alpha = 1;
		this.m_TurnShieldSprite.alpha = 1;
		this.m_IsShieldShowing = true;
		// Six yoyo loops of 0.3 s flash the name for 1.8 s and end at full alpha. Then the name
		// and the shield sprite fade out over 0.2 s, and the flag clears only when the name fade
		// completes.
		HOTween.To(this.m_CurrentAnswererName, 0.3f, new TweenParms().Prop("alpha", 0).Loops(6, LoopType.Yoyo).OnComplete(delegate
		{
			HOTween.To(this.m_CurrentAnswererName, 0.2f, new TweenParms().Prop("alpha", 0).OnComplete(delegate
			{
				this.m_IsShieldShowing = false;
			}));
			HOTween.To(this.m_TurnShieldSprite, 0.2f, new TweenParms().Prop("alpha", 0));
		}));
	}

    protected override void OnSelectItem(int index)
    {
        TruckQuizController.Instance.SendChooseQuiz(index);
    }

    private void Reposition()
    {
        // Worked layout: items land at (-157,60), (158,60), (-157,-60) and (158,-60), wrapping to
        // a new row after index 1.
        int x = -157;
        int y = 60;

        for (int j = 0; j < 4; j++)
        {
            m_TypeItems[j].m_Transform.localPosition = new Vector3(x, y, 0f);

            if (j == 1)
            {
                x = -157;
                y -= TruckQuestionTypeSelectController.CELL_HEIGHT;
            }
            else
            {
                x += TruckQuestionTypeSelectController.CELL_WIDTH;
            }
        }
    }

    private IEnumerator IShowItem()
    {
        for (int n = 0; n < 4; n++)
        {
            // Item.Show starts its own coroutine and returns, so the panels' animations overlap,
            // each starting 0.2 s after the previous one.
            m_TypeItems[n].Show();
            yield return new WaitForSeconds(0.2f);
        }

    }

    public override void HideImmediate()
    {
        this.gameObject.SetActive(false);
    }
}

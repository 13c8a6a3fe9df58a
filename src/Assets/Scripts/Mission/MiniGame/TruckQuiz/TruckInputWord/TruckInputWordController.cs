/*
 * Runs the fill-in-the-word answer mode of the truck quiz. CreateSelection resets the widgets,
 * lays out a grid of option buttons and a row of answer cells from the answer box string, where
 * each divider character becomes an empty cell to fill. Taps on options, delete and OK are sent to
 * TruckQuizController as indices, with -2 meaning delete and -1 meaning OK. The server's reply
 * comes back through RecvSelectItem, and UpdateTextAnswerBox redraws the pressed options and
 * filled cells from SelectedAnswers. FinishAnswer slides everything away and resets it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Solnelix;
using Solnelix.MiniGames;
using Solnelix.Net.Services;
using ZendeTra;
using Holoville.HOTween;

public class TruckInputWordController : TruckBaseChoiceController
{
    [SerializeField] private GameObject m_ItemPrefab;
    [SerializeField] private GameObject m_ItemParent;

    [SerializeField] private GameObject m_TopObject;

    [SerializeField] private GameObject m_WordItemPrefab;
    [SerializeField] private GameObject m_WordItemParent;
    [SerializeField] private GameObject m_ButtonParent;
    [SerializeField] private StoneButton m_OkBtn;
    [SerializeField] private StoneButton m_DeleteBtn;

    /// <summary>
    /// Answer cells in display order, one per character of the answer box.
    /// </summary>
    private List<WordItemScript> m_WordItemList;

    /// <summary>
    /// Answer template from the quiz; divider characters mark blanks.
    /// </summary>
    private string m_AnswerDisplay;

    private List<int> m_ListIndexSelected;

    private Action<bool> m_OnFinishAnswer;

    /// <summary>
    /// Number of option buttons per row in the grid.
    /// </summary>
    private int m_NumCol = 4;

    /// <summary>
    /// The handlers are wired once here; Reset does not rewire them.
    /// </summary>
    private void Awake()
    {
        m_OkBtn.OnButtonClick = OnOkClick;
        m_DeleteBtn.OnButtonClick = OnDeleteClick;
    }

    public override void Reset()
    {
        //*************************************
        base.Reset();

        // Keeps the existing list and only empties it, creating it on first use.
        if (m_ListIndexSelected != null)
            m_ListIndexSelected.Clear();
        else m_ListIndexSelected = new List<int>();


        m_AnswerDisplay = string.Empty;

        //Word init item
        //*************************************
        if (m_WordItemList == null)
        {
            m_WordItemList = new List<WordItemScript>();
        }
        else
        {
            for (int i = 0; i < m_WordItemList.Count; i++)
            {
                // Cell objects are destroyed as well as removed, so a new layout starts from an
                // empty parent.
                GameObject.Destroy(m_WordItemList[i].gameObject);
            }
            m_WordItemList.Clear();
        }

        // OK stays hidden until every blank is filled, and it is made clickable again after
        // OnOkClick disabled it.
        m_OkBtn.gameObject.SetActive(false);
        m_OkBtn.AllowClick(true);
    }
    public override void CreateSelection(TruckRunnerData data)
    {
        // Reset runs first, so cells and selections from the previous question are cleared before
        // new ones are built.
        Reset();
        m_OkBtn.ReturnToNormal();

        // Must be set before InitWordItemAnswer, which reads it.
        m_AnswerDisplay = data.Quiz.AnswerBox;

        //Get info passed from server
        InitQuizInfo(data.Quiz.Options);

        InitWordItemAnswer();
    }

    public override int CountCurrentActive()
    {
        int numActive = base.CountCurrentActive();
        // Example: a base count of 5 with 3 divider characters in the answer box gives 5 - 3 + 2 =
        // 4.
        return numActive - m_AnswerDisplay.Count(s=> s == SR.MinigameInputCharacter[0]) + 2;
    }
    public void InitQuizInfo(string[] choices)
    {
        //multi
        var _xPoint = 0f;
        var _yPoint = 0f;
        float _zPoint = 0f;
        float firstX = 120f;
        float offset = 120f;
        float firstY = 0f;

        if (m_NumCol % 2 == 0)
        {
            // With 4 columns: -(3) * 120 / 2 - 60 - 20 = -260, so columns sit at x = -260, -140,
            // -20 and 100.
            firstY = -(m_NumCol / 2 + 1) * offset / 2f - offset / 2f - 20f;
        }
        else
        {
            firstY = -3 * offset / 2f;
        }

        // firstY holds the starting x of each row; firstX is the row step in y.
        _xPoint = firstY;
        for (int i = 0; i < choices.Length; i++)
        {
            if (i == 0)
            {
            }
            else
            {
                // Every 4th option starts a new row 120 lower, back at the first column.
                if (i % m_NumCol == 0)
                {
                    _xPoint = firstY;
                    _yPoint -= firstX;
                }
                else
                {
                    _xPoint += offset;
                }
            }


            var children = NGUITools.AddChild(m_ItemParent, m_ItemPrefab);
            children.transform.localPosition = new Vector3(_xPoint, _yPoint, _zPoint);
            var item = children.GetComponent<ItemInputChoiceScript>();
            item.Init(i, choices[i], OnSelectItem);
            m_Items.Add(item);
        }
    }

    public void FinishAnswer()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            var go = m_Items[i].gameObject;
            var pos = go.transform.localPosition;
            // Each option slides 500 units down over half a second.
            pos.y = pos.y - 500f;
            HOTween.To(go.transform, 0.5f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInBack));
        }

        //move button
        m_ButtonParent.transform.localPosition = Vector3.zero;
        // The button group is reset to the origin after its slide, so it is in place for the next
        // question.
        HOTween.To(m_ButtonParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, -500, 0)).Ease(EaseType.EaseInBack).OnComplete(
          ()=>
          {
              m_ButtonParent.transform.localPosition = Vector3.zero;
              ShowTop(false);
              Reset();
              this.gameObject.SetActive(false);
          }));
    }

    public string GetAnswerForIndex(TruckRunnerData data)
    {
        var sb = new StringBuilder();
        int index = 0;
        for (int k = 0; k < m_WordItemList.Count; k++)
        {
            var item = m_WordItemList[k];
            if (item.isNeedFillText)
            {
                // Blank cells take options in the order of LastCorrectAnswerIndices, fixed cells
                // keep their label, so the result is the full correct word.
                int optionIndex = data.LastCorrectAnswerIndices[index];
                sb.Append(data.Quiz.Options[optionIndex]);
                index++;
            }
            else
            {
                sb.Append(item.m_Label.text);
            }
        }
        return sb.ToString();
    }
    //show top
    //*************************************
    public void ShowTop(bool isShow)
    {
        if (isShow)
        {
            var top = m_TopObject.transform;
            // The panel opens by growing from zero height to full size over 0.3 seconds.
            top.localScale = new Vector3(1, 0, 1);
            m_TopObject.SetActive(true);
            HOTween.To(top, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        }
        else
        {
            m_TopObject.SetActive(false);
        }
    }

    //******************************
    protected override void OnSelectItem(int index)
    {
        //Request choose
        //*******************************
        bool havesBlock = false;
        // Looks for any blank cell that is still empty.
        for (int i = 0; i < m_WordItemList.Count; i++)
        {
            var item = m_WordItemList[i];
            if (item.isNeedFillText)
            {
                if (item.m_Label.text.Length == 0)
                {
                    havesBlock = true;
                    break;
                }
            }
        }

        // A choice is sent only while an empty blank remains; once all are filled the tapped
        // option just returns to normal.
        if (havesBlock)
        {
            TruckQuizController.Instance.SendChooseAnswer(index);
        }
        else
        {
            //reset state.
            m_Items[index].ResetState();
        }
    }

    public override void HideWhenGameOver()
    {
        ShowTop(false);
        base.HideWhenGameOver();
    }
    //#recv
    public override void RecvSelectItem(int index, Solnelix.MiniGames.TruckRunnerData data)
    {
        // -1 is the OK reply and needs no redraw here.
        if(index == -1)
        {
            return;
        }
        else if (index == -2)
        {
            // -2 is a confirmed delete: the delete button is released and the answer box redrawn.
            m_DeleteBtn.ReturnToNormal();
            FromServerDoSelectDel(data);
        }
        else if(data.LastAnswerResult == Solnelix.Net.Services.AnsweringResult.Continue)
        {
            // Option selections are applied only when the result is Continue.
            m_Items[index].Select(data);
            UpdateTextAnswerBox(data);
        }
    }
    private void InitWordItemAnswer()
    {
        float startX = 0;
        float startY = 0;
        float offsetX = 44;
        float firstX = 0;

        // Centres the row: 4 cells give x = -66, -22, 22, 66; 5 cells give -88 up to 88 in steps
        // of 44.
        if (m_AnswerDisplay.Length % 2 == 0)
        {
            firstX = -(m_AnswerDisplay.Length - 1) * offsetX / 2;
        }
        else
        {
            firstX = -(m_AnswerDisplay.Length / 2) * offsetX;
        }

        startX = firstX;
        bool isSetIndexNeeded = false;

        for (int i = 0; i < m_AnswerDisplay.Length; i++)
        {
            if (i != 0)
            {
                startX += offsetX;
            }

            var children = NGUITools.AddChild(m_WordItemParent, m_WordItemPrefab);
            children.transform.localPosition = new Vector3(startX, startY, 0);
            var divider = SR.MinigameInputCharacter;
            var item = children.GetComponent<WordItemScript>();

            var s = m_AnswerDisplay[i].ToString();
            // Each answer-box character is compared with the divider as a one-character string;
            // only the first blank gets the current-input marker.
            if (s.Equals(divider))
            {
                item.SetText(string.Empty, true,true);
                if (!isSetIndexNeeded)
                {
                    isSetIndexNeeded = true;
                    item.SetCurrentInput(true);
                }
                else
                {
                    item.SetCurrentInput(false);
                }
            }
            else
            {
                item.SetText(s, false,false);
            }

            m_WordItemList.Add(item);
        }
    }
    private void OnDeleteClick()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
        // Delete is sent only when something is selected; otherwise the button is released at
        // once.
        if (TruckQuizController.Instance.m_RecvData.SelectedAnswers.Count > 0)
            TruckQuizController.Instance.SendChooseAnswer(-2);
        else m_DeleteBtn.ReturnToNormal();
    }
    private void FromServerDoSelectDel(TruckRunnerData data)
    {
        m_OkBtn.gameObject.SetActive(false);
        UpdateTextAnswerBox(data);
    }
    private void OnOkClick()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
        // OK is disabled until Reset re-enables it, so it cannot send twice.
        m_OkBtn.AllowClick(false);
        TruckQuizController.Instance.SendChooseAnswer(-1);
    }

    private void UpdateTextAnswerBox(Solnelix.MiniGames.TruckRunnerData data)
    {
        // All options are returned to normal first, then only the ones in SelectedAnswers are
        // pressed.
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].ResetState();
        }

        //press
        for (int j = 0; j < data.SelectedAnswers.Count; j++)
        {
            int index = data.SelectedAnswers[j];
            m_Items[index].SetPressState();
        }
        for (int i = 0; i < m_WordItemList.Count; i++)
        {
            var item = m_WordItemList[i];
            if (item.isNeedFillText)
            {
                // Every blank is emptied before refilling, so a deletion leaves no stale text.
                item.SetText(string.Empty, true, true);
                item.SetCurrentInput(false);
            }
        }

        int currentSelectIndex = 0;
        if (data.SelectedAnswers.Count > 0)
        {
            string deviver = SR.MinigameInputCharacter;

            for (int i = 0; i < m_WordItemList.Count; i++)
            {
                var item = m_WordItemList[i];
                if (item.isNeedFillText)
                {
                    // Blanks are filled left to right from SelectedAnswers; blanks beyond the
                    // selected count stay empty.
                    if (currentSelectIndex >= data.SelectedAnswers.Count)
                    {
                        item.SetText(string.Empty, true, true);
                        item.SetCurrentInput(false);
                    }
                    else
                    {
                        int optionIndex = data.SelectedAnswers[currentSelectIndex];
                        string text = data.Quiz.Options[optionIndex];
                        // The option text is wrapped in an NGUI colour tag.
                        text = "[99ff00]" + text + "[-]";
                        item.SetText(text, true, true);
                        item.SetCurrentInput(false);

                        currentSelectIndex++;
                    }
                }
            }
            bool doNotShow = true;
            // The first cell whose label equals the divider gets the current-input marker.
            for (int i = 0; i < m_WordItemList.Count; i++)
            {
                if (m_WordItemList[i].isEqualToString(deviver))
                {
                    doNotShow = false;
                    m_WordItemList[i].SetCurrentInput(true);
                    break;
                }
            }
            // OK is shown only when no cell's label equals the divider.
            m_OkBtn.gameObject.SetActive(doNotShow);
        }
        else
        {
            m_OkBtn.gameObject.SetActive(false);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Solnelix;
using Solnelix.MiniGames;
using UnityEngine;

/// <summary>
/// スロットの問題タイプ選択
/// </summary>
public class SlotQuestionTypeSelectController : IBaseQuestionTypeSelectController
{
    private const int ITEM_COUNT = 4;
    private const int CELL_WIDTH = 315;
    private const int CELL_HEIGHT = 120;

    [SerializeField]
    private GameObject m_Grid;
    [SerializeField]
    private MinigameQuestionTypeItemBase m_Prefab;
    [SerializeField]
    private UILabel m_CurrentAnswererName;

    private List<MinigameQuestionTypeItemBase> m_Items;
    private bool m_IsShowing;

    public override void Init()
    {
        base.Init();
        m_Items = new List<MinigameQuestionTypeItemBase>();
        for (int i = 0; i < ITEM_COUNT; i++)
        {
            GameObject obj = NGUITools.AddChild(m_Grid, m_Prefab.gameObject);
            obj.transform.localPosition = new Vector3(-157 + (i % 2) * CELL_WIDTH, 60 - (i / 2) * CELL_HEIGHT, 0f);
            MinigameQuestionTypeItemBase item = obj.GetComponent<MinigameQuestionTypeItemBase>();
            item.Init(i, OnSelectItem);
            m_Items.Add(item);
        }
        m_CurrentAnswererName.text = string.Empty;
        gameObject.SetActive(false);
    }

    public override void HideImmediate()
    {
        m_IsShowing = false;
        gameObject.SetActive(false);
    }

    /// <summary>問題タイプを並べて表示する</summary>
    public IEnumerator Show(bool isMyTurn, ChainSlotData data)
    {
        m_IsShowing = true;
        QuizTypeData[] types = data.AvailableQuizTypes ?? new QuizTypeData[0];
        for (int i = 0; i < m_Items.Count; i++)
        {
            if (i < types.Length)
            {
                m_Items[i].SetData(types[i]);
            }
            else
            {
                m_Items[i].gameObject.SetActive(false);
            }
        }

        m_CurrentAnswererName.text = (!isMyTurn && data.AnswererIndex != 99)
            ? string.Format(SR.MinigameFriendAnswer, data.Answerer.Avatar.Name)
            : string.Empty;
        m_TurnShield.SetActive(!isMyTurn);
        gameObject.SetActive(true);

        for (int i = 0; i < types.Length && i < m_Items.Count; i++)
        {
            m_Items[i].Show();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>選ばれた問題タイプを残して閉じ、終わったらコールバック</summary>
    public void Select(int selectedIndex, Action onFinished)
    {
        if (!gameObject.activeInHierarchy)
        {
            // 非表示のまま（コルーチンは動かない）：閉じる演出なしで終わる
            if (onFinished != null)
            {
                onFinished();
            }
            return;
        }
        StartCoroutine(ISelect(selectedIndex, onFinished));
    }

    private IEnumerator ISelect(int selectedIndex, Action onFinished)
    {
        if (m_IsShowing)
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].Hide();
                if (i != selectedIndex)
                {
                    m_Items[i].gameObject.SetActive(false);
                }
            }
            yield return new WaitForSeconds(0.4f);
            HideImmediate();
        }
        if (onFinished != null)
        {
            onFinished();
        }
    }

    public void CollSet(bool a_flg)
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].CollSet(a_flg);
        }
    }

    protected override void OnSelectItem(int index)
    {
        SlotQuizController.Instance.SendChooseQuiz(index);
    }
}

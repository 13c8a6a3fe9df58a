using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// スロットのリール1本。選択肢を縦に並べ、中央の選択肢を止める。
/// 担当者だけがスクロールと選択ができ、決定・取り消しはサーバーから届いてから表示に反映する。
/// </summary>
public class SlotReelController : MonoBehaviour
{
    private const float ITEM_HEIGHT = 100f;
    private const float SCROLL_TIME = 0.3f;
    private const float REMOVE_TIME = 0.3f;

    /// <summary>中央からの距離ごとの選択肢の拡大率</summary>
    private static float[] s_RangeScale;

    [SerializeField]
    private SlotReelItemController m_ItemPrefab;

    [SerializeField]
    private Transform m_Content;

    [SerializeField]
    private GameObject[] m_Buttons;

    private SlotTeamController m_TeamCtrl;
    private List<SlotReelItemController> m_Items = new List<SlotReelItemController>();
    private int m_ReelIndex;
    private int m_Current;
    private int m_Selected = -1;
    private bool m_Scrollable;

    /// <summary>自分が担当しているリールか</summary>
    public bool IsMyHandle { get; private set; }

    /// <summary>リールが止まっている（選択済み）か</summary>
    public bool IsSelected { get { return m_Selected >= 0; } }

    /// <summary>選択肢の削除演出中か</summary>
    public bool IsRemoving { get; private set; }

    /// <summary>中央から数えた距離ごとの拡大率を作る</summary>
    public static void BuildListRangeScaleForList()
    {
        s_RangeScale = new float[] { 1f, 0.8f, 0.65f, 0.5f };
    }

    private static float RangeScale(int distance)
    {
        if (s_RangeScale == null) BuildListRangeScaleForList();
        return s_RangeScale[Mathf.Min(distance, s_RangeScale.Length - 1)];
    }

    public void Init(SlotTeamController teamCtrl)
    {
        m_TeamCtrl = teamCtrl;
        m_Selected = -1;
        SetButtonActive(false);
    }

    /// <summary>ゲーム開始演出用のダミーの選択肢を並べる</summary>
    public void InitFirstTimeData(string[] options, int reelIndex, int handleIndex, bool isMyHandle)
    {
        SetItems(options, reelIndex, handleIndex, isMyHandle, false);
        m_Current = 0;
        Layout();
    }

    /// <summary>ゲーム開始演出：ダミーの選択肢を中央まで回す</summary>
    public void FirstTimeMoveToCenter(int reelIndex)
    {
        StartCoroutine(IScrollTo(m_Items.Count / 2));
    }

    /// <summary>問題の選択肢を並べる</summary>
    public IEnumerator InitData(string[] options, int reelIndex, int handleIndex, bool isMyHandle)
    {
        SetItems(options, reelIndex, handleIndex, isMyHandle, true);
        yield return null;
        ScrollImmediate(0);
    }

    private void SetItems(string[] options, int reelIndex, int handleIndex, bool isMyHandle, bool selectable)
    {
        m_ReelIndex = reelIndex;
        IsMyHandle = isMyHandle && selectable;
        m_Selected = -1;
        IsRemoving = false;
        options = options ?? new string[0];

        while (m_Items.Count < options.Length)
        {
            GameObject obj = NGUITools.AddChild(m_Content.gameObject, m_ItemPrefab.gameObject);
            m_Items.Add(obj.GetComponent<SlotReelItemController>());
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            bool used = i < options.Length;
            m_Items[i].gameObject.SetActive(used);
            m_Items[i].IsSelected = false;
            if (used)
            {
                m_Items[i].SetData(i, reelIndex, options[i], handleIndex, IsMyHandle, OnSelectItem);
            }
        }
    }

    public void SetButtonActive(bool active)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].SetActive(active && IsMyHandle);
        }
    }

    public void SetScrollable(bool scrollable)
    {
        m_Scrollable = scrollable;
    }

    public void ShowContent(bool show)
    {
        m_Content.gameObject.SetActive(show);
    }

    public int GetCurrentSelected()
    {
        return m_Selected;
    }

    /// <summary>上ボタン：ひとつ前の選択肢へ</summary>
    public void OnScrollUp()
    {
        ScrollBy(-1);
    }

    /// <summary>下ボタン：ひとつ次の選択肢へ</summary>
    public void OnScrollDown()
    {
        ScrollBy(1);
    }

    private void ScrollBy(int delta)
    {
        if (!m_Scrollable || !IsMyHandle || IsSelected) return;
        int next = NextUsed(m_Current, delta);
        if (next != m_Current) StartCoroutine(IScrollTo(next));
    }

    /// <summary>選択肢のタップ：止めている選択肢なら取り消し、そうでなければその選択肢で止める</summary>
    private void OnSelectItem(int itemIndex)
    {
        if (!m_Scrollable || !IsMyHandle) return;
        if (IsSelected)
        {
            if (itemIndex == m_Selected)
            {
                SlotQuizController.Instance.SendCancelAnswer(m_ReelIndex);
            }
            return;
        }
        SlotQuizController.Instance.SendChooseAnswer(m_ReelIndex, itemIndex);
    }

    public IEnumerator FromServerScrollToIndex(int index)
    {
        yield return StartCoroutine(IScrollTo(index));
    }

    public void FromServerSelectItem(int index)
    {
        if (index < 0 || index >= m_Items.Count) return;
        ScrollImmediate(index);
        m_Selected = index;
        m_Items[index].SetSelected();
    }

    public void FromServerResetReel()
    {
        if (IsSelected)
        {
            m_Items[m_Selected].IsSelected = false;
        }
        m_Selected = -1;
        ScrollImmediate(m_Current);
    }

    /// <summary>不正解後のリールの状態：正解したリールは止めたまま、それ以外は選び直し</summary>
    public void ResetSlotState(bool keepSelected)
    {
        if (!keepSelected)
        {
            FromServerResetReel();
        }
    }

    /// <summary>スキルで選択肢をひとつ消す（呼ばれた時点で自分で走らせ、待つ側には消し終わるまで待つ列挙を返す）</summary>
    public IEnumerator FromServerRemoveItem(int index, Action<int> onErase)
    {
        var removing = StartCoroutine(IRemoveItem(index, onErase));
        return IWait(removing);
    }

    private IEnumerator IWait(Coroutine removing)
    {
        yield return removing;
    }

    private IEnumerator IRemoveItem(int index, Action<int> onErase)
    {
        if (index < 0 || index >= m_Items.Count) yield break;
        IsRemoving = true;
        if (onErase != null) onErase(m_ReelIndex);
        yield return new WaitForSeconds(REMOVE_TIME);
        m_Items[index].DeleteBySkill();
        if (index == m_Current && !IsSelected)
        {
            ScrollImmediate(NextUsed(m_Current, 1));
        }
        IsRemoving = false;
    }

    private int NextUsed(int from, int delta)
    {
        for (int i = from + delta; i >= 0 && i < m_Items.Count && m_Items[i].gameObject.activeSelf; i += delta)
        {
            if (m_Items[i].IsUse()) return i;
        }
        return from;
    }

    private IEnumerator IScrollTo(int index)
    {
        if (m_Items.Count == 0) yield break;
        index = Mathf.Clamp(index, 0, Mathf.Max(0, m_Items.Count - 1));
        m_Items[m_Current].MoveOutCenter();
        m_Current = index;
        HOTween.To(m_Content, SCROLL_TIME, new TweenParms().Prop("localPosition", new Vector3(0f, index * ITEM_HEIGHT, 0f)).Ease(EaseType.EaseOutQuad));
        yield return new WaitForSeconds(SCROLL_TIME);
        Layout();
    }

    private void ScrollImmediate(int index)
    {
        if (m_Items.Count == 0) return;
        index = Mathf.Clamp(index, 0, m_Items.Count - 1);
        m_Items[m_Current].MoveOutCenter();
        m_Current = index;
        m_Content.localPosition = new Vector3(0f, index * ITEM_HEIGHT, 0f);
        Layout();
    }

    /// <summary>中央からの距離で選択肢を並べて大きさを決める</summary>
    private void Layout()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            int distance = Mathf.Abs(i - m_Current);
            Transform t = m_Items[i].transform;
            t.localPosition = new Vector3(0f, -i * ITEM_HEIGHT, 0f);
            t.localScale = Vector3.one * RangeScale(distance);
        }
        if (m_Current < m_Items.Count)
        {
            m_Items[m_Current].MoveToCenter();
        }
    }
}

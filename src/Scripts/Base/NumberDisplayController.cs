/*
 * Shows an integer as a row of digit sprites laid out by a UIGrid, either at once or counting
 * toward a target over time with HOTween. Sprites come from a pool in Numbers that Preload creates
 * and CheckCurrentObject grows to fit each new value. Apply then renames and shows as many sprites
 * as the value has characters and hides the rest. Preload must run before any setter, because the
 * setters read Numbers.Count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class NumberDisplayController : MonoBehaviour
{
    [SerializeField] protected GameObject m_NumberPrefab = null;
    [SerializeField] protected UIGrid m_Grid = null;
    /// <summary>
    /// When true, values are zero-padded to the pool size; with 5 sprites, 42 shows as 00042.
    /// </summary>
    public bool StaticMode = false;
    [SerializeField] protected int m_Depth = 0;
    public string SpritePrefix = string.Empty;

    public List<UISprite> Numbers { get; protected set; }

    [HideInInspector]
    public int CurrentValue = -1;

    public virtual void Preload(int num = 5)
    {
        if (Numbers == null)
        {
            Numbers = new List<UISprite>();

            CreateObj(num);
        }
    }

    public virtual void StaticSet(int num)
    {
        CheckCurrentObject(num);

        CurrentValue = num;
        Apply();
    }

    /// <summary>
    /// Duration grows with distance at 500 units per second, so going from 0 to 1000 takes 2 s.
    /// Returns 0 and does nothing when the value already equals num.
    /// </summary>
    public virtual float IncrementalSet(int num)
    {
        if (CurrentValue == num) return 0;

        CheckCurrentObject(num);

        float duration = Math.Abs(num - CurrentValue) * 1.0f / 500;

        HOTween.To(this, duration, new TweenParms()
            .Prop("CurrentValue", num)
            .OnUpdate(Apply)
            .Ease(EaseType.Linear));

        return duration;
    }

    public virtual void IncrementalSet(int num, float time)
    {
        if (CurrentValue == num) return;

        CheckCurrentObject(num);

        HOTween.To(this, time, new TweenParms()
            .Prop("CurrentValue", num)
            .OnUpdate(Apply)
            .Ease(EaseType.Linear));
    }

    /// <summary>
    /// Counts up from 0 to num, or down from num to 0, over time seconds; the pool is sized for num
    /// first.
    /// </summary>
    public virtual void Set(int num, float time, bool isInscrease)
    {
        CheckCurrentObject(num);

        if (isInscrease)
        {
            CurrentValue = 0;
            Apply();

            HOTween.To(this, time, new TweenParms()
            .Prop("CurrentValue", num)
            .OnUpdate(Apply)
            .Ease(EaseType.Linear));
        }
        else
        {
            CurrentValue = num;
            Apply();

            HOTween.To(this, time, new TweenParms()
            .Prop("CurrentValue", 0)
            .OnUpdate(Apply)
            .Ease(EaseType.Linear));
        }
    }

    /// <summary>
    /// Grows the pool when the new value needs more characters and hides surplus sprites otherwise;
    /// the pool never shrinks.
    /// </summary>
    protected void CheckCurrentObject(int num)
    {
        string str = StaticMode ? num.ToString("D" + Numbers.Count) : num.ToString();

        int count = str.Length - Numbers.Count;

        if (count > 0)
        {
            CreateObj(count);
        }
        else if (count < 0)
        {
            for (int i = str.Length; i < Numbers.Count; i++)
            {
                Numbers[i].gameObject.SetActive(false);
            }
        }
    }

    protected virtual void Apply()
    {
        string str = StaticMode ? CurrentValue.ToString("D" + Numbers.Count) : CurrentValue.ToString();

        for (int i = str.Length; i < Numbers.Count; i++)
        {
            Numbers[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < str.Length; i++)
        {
            Numbers[i].gameObject.SetActive(true);
            // The sprite name is the prefix plus the character, including a minus sign for
            // negative values.
            Numbers[i].spriteName = SpritePrefix + str[i];
            Numbers[i].MakePixelPerfect();
        }

        m_Grid.Reposition();
    }

    protected virtual void CreateObj(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var obj = NGUITools.AddChild(m_Grid.gameObject, m_NumberPrefab);
            // Depth is set only when m_Depth is positive; new sprites start inactive until Apply
            // shows them.
            if (m_Depth > 0)
            {
                obj.GetComponent<UISprite>().depth = m_Depth;
            }
            Numbers.Add(obj.GetComponent<UISprite>());
            obj.SetActive(false);
        }
    }
}

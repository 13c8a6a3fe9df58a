/*
 * Shows a time value of up to three digits using three fixed sprites, and animates bonus time
 * being added. UpdateNumber chooses which sprites in timeSpriteList are enabled, sets each digit
 * through SetImageNumber, and spaces the sprites by spriteWidth around the centre. PlusTime builds
 * floating bonus digits and slides them in. It then adds the bonus to _currentTime and pulses the
 * parent. While that runs, isUsingSkill makes UpdateNumber ignore ordinary calls so they cannot
 * overwrite the animated total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class TimeCountController : MonoBehaviour
{
    [SerializeField]
    private GameObject parent;

    /// <summary>
    /// Indexed 0 to 2 as hundreds, tens and units, so it needs at least three entries.
    /// </summary>
    public UISprite[] timeSpriteList;

    public bool HasTimeUpEffect = false;
    public int spriteWidth;

    private int totalTime;
    private float _countTime;
    private bool _isStartCount;
    private Action<int> _onCounting;
    public string spritePrefix;


    [SerializeField]
    private GameObject prefabEffect;

    [SerializeField]
    private GameObject parentEffect;
    private List<UISprite> lstTimeBonus;
    /// <summary>
    /// Holds the last value accepted by UpdateNumber; PlusTime adds its bonus to this value.
    /// </summary>
    private int _currentTime;
    private bool isUsingSkill = false; 

    public void ResetInfo()
    {
        timeSpriteList[0].enabled = false;
        timeSpriteList[1].enabled = false;
        timeSpriteList[2].enabled = false;
    }


    public void InitTime(int total, Action<int> onCounting)
    {
        // Only three digit sprites exist, so 1000 or more is logged and ignored, and the previous
        // callback and total stay in place.
        if (total >= 1000)
        {
            Debug.LogError("Have not process this number");
            return;
        }

        _onCounting = onCounting;
        _countTime = 0;
        totalTime = total;
        UpdateNumber(totalTime, false);
    }

    public void PlusTime(int timePlus, Action onFinish = null)
    {
        // Set before any tween starts and cleared only in the last completion callback of the
        // chain below.
        isUsingSkill = true;

        if (lstTimeBonus == null)
        {
            lstTimeBonus = new List<UISprite>();
        }
        else
        {
            // Bonus digits from an earlier call are destroyed first, so only one set exists at a
            // time.
            for (int i = 0; i < lstTimeBonus.Count; i++)
            {
                GameObject obj = lstTimeBonus[i].gameObject;
                Destroy(obj);
            }

            lstTimeBonus.Clear();
        }

        //Hide effect
        parentEffect.transform.localScale = Vector3.zero;
        parentEffect.transform.localPosition = new Vector3(0, -75, 0);

        string bonusTime = timePlus.ToString();

        int x = 0;
        int y = 0;
        int z = 0;

        // Digits are laid left to right from x = 0 in steps of spriteWidth; for example, a bonus
        // of 15 with width 30 places '1' at 0 and '5' at 30.
        for (int i = 0; i < bonusTime.Length; i++)
        {
            GameObject spr = NGUITools.AddChild(parentEffect, prefabEffect);
            spr.transform.localPosition = new Vector3(x, y, z);
            UISprite ui = spr.GetComponent<UISprite>();
            ui.spriteName = "time_0" + bonusTime.Substring(i, 1);
            lstTimeBonus.Add(ui);

            x += spriteWidth;
        }

        parentEffect.transform.localScale = Vector3.one;
        // The chain takes about 0.3 s: 0.1 s to slide the bonus up from y = -75, 0.1 s to scale
        // the parent to 1.5, then 0.1 s down to 0.7, where it stays.
        HOTween.To(parentEffect.transform, 0.1f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
        {
            _currentTime += timePlus;
            // Passing true lets this call through even though isUsingSkill is still set.
            UpdateNumber(_currentTime, true);
            parentEffect.transform.localScale = Vector3.zero;
            HOTween.To(parent.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one * 1.5f).Ease(EaseType.EaseOutBack).OnComplete(() =>
            {
                HOTween.To(parent.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one * 0.7f).Ease(EaseType.EaseInQuint).OnComplete(() =>
                {
                    isUsingSkill = false;
                    if (onFinish != null) onFinish();
                }));
            }));
        }));

    }

    public void UpdateNumber(int number, bool isCallForAnime)
    {
        // Values sent while PlusTime runs are dropped, not queued; only the animated total is
        // kept.
        if (isUsingSkill && isCallForAnime == false) return;

        // Stored before the range checks, so a value of 1000 or more updates _currentTime while
        // the sprites keep their previous digits.
        _currentTime = number;

        if (number < 10)
        {
            timeSpriteList[0].enabled = false;
            timeSpriteList[1].enabled = false;
            if (!timeSpriteList[2].enabled)
            {
                timeSpriteList[2].enabled = true;
            }
            SetImageNumber(number, timeSpriteList[2]);
            timeSpriteList[2].transform.localPosition = Vector3.zero;
        }
        else if (number >= 10 && number < 100)
        {
            timeSpriteList[0].enabled = false;
            if (!timeSpriteList[1].enabled)
            {
                timeSpriteList[1].enabled = true;
            }
            if (!timeSpriteList[2].enabled)
            {
                timeSpriteList[2].enabled = true;
            }
            // Example: 47 sets '4' at -spriteWidth/2 and '7' at +spriteWidth/2. With integer
            // division, an odd width of 25 gives -12 and 12.
            SetImageNumber(number / 10, timeSpriteList[1]);
            SetImageNumber(number % 10, timeSpriteList[2]);
            timeSpriteList[1].transform.localPosition = new Vector3(-spriteWidth / 2, 0, 0);
            timeSpriteList[2].transform.localPosition = new Vector3(spriteWidth / 2, 0, 0);
        }
        else if (number >= 100 && number < 1000)
        {
            if (!timeSpriteList[0].enabled)
            {
                timeSpriteList[0].enabled = true;
            }
            if (!timeSpriteList[1].enabled)
            {
                timeSpriteList[1].enabled = true;
            }
            if (!timeSpriteList[2].enabled)
            {
                timeSpriteList[2].enabled = true;
            }

            // Example: 305 gives hundred 3 and ten 5, so the tens sprite shows 0 and the units
            // sprite shows 5.
            int hundred = number / 100;
            int ten = number % 100;

            SetImageNumber(hundred, timeSpriteList[0]);
            SetImageNumber(ten / 10, timeSpriteList[1]);
            SetImageNumber(ten % 10, timeSpriteList[2]);

            timeSpriteList[0].transform.localPosition = new Vector3(-spriteWidth, 0, 0);
            timeSpriteList[1].transform.localPosition = new Vector3(0, 0, 0);
            timeSpriteList[2].transform.localPosition = new Vector3(spriteWidth, 0, 0);
        }
    }


    private void SetImageNumber(int num, UISprite spr)
    {
        // An empty prefix falls back to the "time_0" naming. MakePixelPerfect then resizes the
        // sprite to match its new image.
        if (spritePrefix.Equals(string.Empty))
        {
            spr.spriteName = "time_0" + num;
        }
        else
        {
            spr.spriteName = spritePrefix + num.ToString();
        }
        spr.MakePixelPerfect();
    }

    public void SetTimeStartCount(bool isStartCount)
    {
        _isStartCount = isStartCount;
    }
}

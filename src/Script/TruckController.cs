/*
 * Drives a truck's NGUI visuals: speed-change clips on the object's Animation, an engine loop on
 * truckEngine chosen by speed, a forward lurch on acceleration, and two self-repeating smoke
 * spawners. ShowSmoke sets the speed, which UpdateSpeedTruck maps to a TruckSpeedMode and an
 * engine clip, and it starts the spawners once. Each spawner coroutine creates puffs, tweens them
 * out and restarts itself at a rate set by the current mode. Every puff is listed in lstSmokes and
 * removed when its fade ends; any left over are destroyed one second after StopSmoke. The play
 * methods store one _onFinish callback, which the matching Finish method invokes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class TruckController : MonoBehaviour
{
    [SerializeField]
    private Transform m_ParentTrans;

    [SerializeField]
    private GameObject smokeParent;

    [SerializeField]
    private GameObject smokePrefab;

    [SerializeField]
    private GameObject tireLeftSmokeParent;

    [SerializeField]
    private GameObject tireRightSmokeParent;

    public Animation truckEngine;

    /// <summary>
    /// Read only by PlayTireSmoke.
    /// </summary>
    private bool m_IsNormalSmoke = false;
    /// <summary>
    /// Once ShowSmoke sets this for a non-positive speed, later ShowSmoke calls start no spawners
    /// until StopSmoke clears it.
    /// </summary>
    private bool m_IsStopSmoke = false;
    private bool m_IsStopTireSmoke = false;
    private bool m_IsShowLeftSmoke = false;
    private bool m_IsShowingSmoke = false;
    /// <summary>
    /// True while either the speed-down or the speed-up clip plays. It stops UpdateSpeedTruck from
    /// switching the engine clip during that time.
    /// </summary>
    private bool m_IsSpeedDown = false; 

    /// <summary>
    /// Speed value from ShowSmoke. The thresholds 10 and 20 pick both the speed mode and the
    /// acceleration sound.
    /// </summary>
    private float m_SecSpeed = 0;

    private TruckSpeedMode m_SpeedMode;

    /// <summary>
    /// HOTween tweens this by the name string "SpeedDelta" in MoveForward and MoveBackward, between
    /// 1 and 5.
    /// </summary>
    public float SpeedDelta = 1;

    /// <summary>
    /// One slot shared by all three play methods, so starting another clip replaces a pending
    /// callback. It is not cleared after being invoked.
    /// </summary>
    private System.Action _onFinish;
    public List<GameObject> lstSmokes;

    public void FirstTimeAnimation(System.Action onFinish = null)
    {
        this._onFinish = onFinish;
        gameObject.GetComponent<Animation>().Play("FirstTimeAnimation");
    }

    /// <summary>
    /// Runs the stored callback, then starts truckEngine's default clip only if ShowSmoke has set a
    /// positive speed.
    /// </summary>
    public void FirstTimeAnimationFinish()
    {
        if (_onFinish != null)
        {
            _onFinish();
        }

        if (m_SecSpeed > 0)
        {
            truckEngine.Play();
        }
    }

    public void CharacterFalling()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_falling", 1f, false);
    }

    public void CharacterLanding()
    {
        SoundManager.Instance.PlaySERetain("Sound/SE/se_landing", 1f, false);
    }

    public void PlaySpeedDownAnimation(System.Action onFinish = null)
    {
        // Marks a clip as in progress and stops the engine, so UpdateSpeedTruck does not restart
        // the engine until the finish call.
        m_IsSpeedDown = true;
        this._onFinish = onFinish;
        truckEngine.Stop();
        gameObject.GetComponent<Animation>().Play("SpeedDownAnimation");
        this.m_IsShowLeftSmoke = false;
    }
    public void FinishSpeedDownAnimation()
    {
        m_IsSpeedDown = false;
        if (_onFinish != null)
        {
            _onFinish();
        }
        // Re-evaluates the mode after the flag is cleared, so the engine clip for the current
        // speed resumes.
        if (m_SecSpeed > 0)
        {
            UpdateSpeedTruck();
        }

        this.m_IsShowLeftSmoke = true; 
    }

    public void PlaySpeedUpAnimation(System.Action onFinish = null)
    {
        m_IsSpeedDown = true;
        this._onFinish = onFinish;
        gameObject.GetComponent<Animation>().Play("SpeedUpAnimation");
        truckEngine.Stop();
        // Ends the tire smoke chain after its next spawn; FinishSpeedUpAnimation1 starts a new
        // chain.
        m_IsStopTireSmoke = true;

    }
    public void FinishSpeedUpAnimation1()
    {
        m_IsSpeedDown =false;
        if (_onFinish != null)
        {
            _onFinish();
        }
        if (m_SecSpeed > 0)
        {
            UpdateSpeedTruck();
        }
        m_IsStopTireSmoke = false;
        m_IsShowLeftSmoke = true;
        // A fresh chain is needed because the earlier one stopped while m_IsStopTireSmoke was set.
        StartCoroutine(GenerateTireSmoke(0));
    }


    public void Accelerate()
    {
        // Example: an m_SecSpeed of 15 picks the second sound; 20 or more picks the third.
        if (m_SecSpeed < 10)
        {
            SoundManager.Instance.PlaySERetain("Sound/SE/se_speedUp", 1f, false);
        }
        else if (m_SecSpeed < 20)
        {
            SoundManager.Instance.PlaySERetain("Sound/SE/se_speedUp_02", 1f, false);
        }
        else
        {
            SoundManager.Instance.PlaySERetain("Sound/SE/se_speedUp_03", 1f, false);
        }
        StartCoroutine(IAccel());
    }

    public void Decelerate()
    {
        SoundManager.Instance.PlaySERetain("Sound/SE/se_speedDown", 1f, false);
        // Passes no callback, which also replaces any callback stored earlier with null.
        PlaySpeedDownAnimation();
    }

    private void MoveForward()
    {
        var range = m_ParentTrans.localPosition;
        // Only x changes; y and z keep their current values. Both tweens last one second, so
        // SpeedDelta reaches 5 as the parent reaches x = 260.
        range.x = 260;
        HOTween.To(m_ParentTrans, 1f, new TweenParms().Prop("localPosition", range).Ease(EaseType.Linear));
        HOTween.To(this, 1f, new TweenParms().Prop("SpeedDelta", 5f).Ease(EaseType.EaseInQuart));
    }
    private void MoveBackward()
    {
        var range = m_ParentTrans.localPosition;
        range.x = 0;
        HOTween.To(m_ParentTrans, 1f, new TweenParms().Prop("localPosition", range).Ease(EaseType.Linear));
        HOTween.To(this, 1f, new TweenParms().Prop("SpeedDelta", 1f).Ease(EaseType.EaseOutQuart));
    }

    /// <summary>
    /// Plays the speed-up clip, pushes forward for one second, eases back over the next second,
    /// then waits one more second before ending.
    /// </summary>
    private IEnumerator IAccel()
    {
        PlaySpeedUpAnimation();

        MoveForward();
        yield return new WaitForSeconds(1);
        MoveBackward();
        yield return new WaitForSeconds(1);
    }

    public void StopSmoke()
    {
        // Setting the mode to None is what ends both spawner chains. On their next run no mode
        // branch matches, so they neither style the new puff nor reschedule.
        this.m_IsShowingSmoke = false;
        this.m_IsStopSmoke = false;
        this.m_IsStopTireSmoke = false;
        this.m_SpeedMode = TruckSpeedMode.None;
        this.m_SecSpeed = 0;
        this.truckEngine.Stop();
        // Puffs from that last run get no tween, so they stay on screen until this delayed sweep
        // destroys them along with any still fading.
        StartCoroutine(WaitDeleteObject());
    }

    IEnumerator WaitDeleteObject()
    {
        yield return new WaitForSeconds(1);

        // lstSmokes can still be null if no puff was ever spawned.
        if (lstSmokes != null && lstSmokes.Count > 0)
        {
            foreach (var obj in lstSmokes)
            {
                Destroy(obj);
            }

            lstSmokes.Clear();
        }
    }

    public void ShowSmoke(int secSpeed)
    {
        this.m_SecSpeed = secSpeed;
        UpdateSpeedTruck();
        // Example: ShowSmoke(15) gives Speed mode, so exhaust uses "smog2" and tire puffs are
        // marked as not normal.
        if (m_SpeedMode == TruckSpeedMode.Normal)
        {
            this.m_IsNormalSmoke = true;
        }
        else if (m_SpeedMode == TruckSpeedMode.Speed || m_SpeedMode == TruckSpeedMode.SuperSpeed)
        {
            this.m_IsNormalSmoke = false;
        }
        else
        {
            this.m_IsStopSmoke = true;
        }

        // Calling again at a new speed starts no second pair of chains; the running chains pick up
        // the new mode on their next step.
        if (!this.m_IsStopSmoke && !this.m_IsShowingSmoke)
        {
            this.m_IsShowingSmoke = true;
            StartCoroutine(PlaySmoke(0.1f));
            StartCoroutine(GenerateTireSmoke(0));
        }
    }

    void UpdateSpeedTruck()
    {
        // Example: 0 or less gives None; 9 gives Normal with TruckAnime1; 15 gives Speed with
        // TruckAnime2; 20 or more gives SuperSpeed with TruckAnime3.
        if (m_SecSpeed <= 0)
            m_SpeedMode = TruckSpeedMode.None;
        else if (m_SecSpeed < 10)
        {
            m_SpeedMode = TruckSpeedMode.Normal;
            if (!m_IsSpeedDown)
                truckEngine.Play("TruckAnime1");
        }
        else if (m_SecSpeed >= 10 && m_SecSpeed < 20)
        {
            m_SpeedMode = TruckSpeedMode.Speed;
            if (!m_IsSpeedDown)
                truckEngine.Play("TruckAnime2");
        }
        else
        {
            m_SpeedMode = TruckSpeedMode.SuperSpeed;
            if (!m_IsSpeedDown)
                truckEngine.Play("TruckAnime3");
        }
    }

    IEnumerator PlaySmoke(float time)
    {
        yield return new WaitForSeconds(time);

        // The list is created here or in GenerateTireSmoke, whichever spawns first.
        GameObject smoke = NGUITools.AddChild(this.smokeParent, this.smokePrefab);
        if (lstSmokes == null)
        {
            lstSmokes = new List<GameObject>();
        }
        lstSmokes.Add(smoke);
        UISprite spr = smoke.GetComponent<UISprite>();
        spr.MakePixelPerfect();

        // The mode is read at spawn time, so each puff keeps the look of the mode it was created
        // in.
        if (m_SpeedMode == TruckSpeedMode.Normal)
        {
            spr.spriteName = "smog";
            spr.MakePixelPerfect();
            smoke.transform.localScale = Vector3.one * 0.5f;
            PlayNormalSmoke(smoke, spr);
        }
        else if (m_SpeedMode == TruckSpeedMode.Speed)
        {
            spr.spriteName = "smog2";
            spr.MakePixelPerfect();
            smoke.transform.localScale = Vector3.one * 0.5f;
            PlaySpeedSmoke(smoke, spr);
        }
        else if (m_SpeedMode == TruckSpeedMode.SuperSpeed)
        {
            spr.spriteName = "smog3";
            spr.MakePixelPerfect();
            smoke.transform.localScale = Vector3.one * 0.5f;
            PlaySuperSmoke(smoke, spr);
        }
        if (!m_IsStopSmoke)
        {
            // Intervals shrink with speed: 0.15 s, then 0.1 s, then 0.02 s. At SuperSpeed each
            // puff lives about 1.1 s, so roughly 55 can exist at once. There are fewer in practice
            // when a frame lasts longer than the interval.
            float timeGen = 0.2f;
            if (m_SpeedMode == TruckSpeedMode.Normal)
            {
                timeGen = 0.15f;
                StartCoroutine(PlaySmoke(timeGen));
            }
            else if (m_SpeedMode == TruckSpeedMode.Speed)
            {
                timeGen = 0.1f;
                StartCoroutine(PlaySmoke(timeGen));
            }
            else if (m_SpeedMode == TruckSpeedMode.SuperSpeed)
            {
                timeGen = 0.02f;
                StartCoroutine(PlaySmoke(timeGen));
            }
        }
    }

    /// <summary>
    /// Each puff first drifts to (-10, 10) in 0.1 s. It then moves to (-200, 50) over 0.3 s while
    /// growing to full scale and fading over 0.5 s. The fade's completion removes and destroys it
    /// about 0.6 s after spawn.
    /// </summary>
    private void PlayNormalSmoke(GameObject smoke, UISprite spr)
    {
        Vector3 pos = smoke.transform.localPosition;
        pos.x = -10; pos.y = 10;
        HOTween.To(smoke.transform, 0.1f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
        {
            // pos can be reused for the second target because the first tween already took its end
            // value when it was built.
            pos.x = -200; pos.y = 50;
            HOTween.To(smoke.transform, 0.3f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            HOTween.To(smoke.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            spr.alpha = 1;
            HOTween.To(spr, 0.5f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear).OnComplete(() =>
            {
                lstSmokes.Remove(smoke);
                Destroy(smoke);
            }));
        }));
    }
    private void PlaySpeedSmoke(GameObject smoke, UISprite spr)
    {
        Vector3 pos = smoke.transform.localPosition;
        pos.x = -10; pos.y = 10;
        HOTween.To(smoke.transform, 0.1f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
        {
            // Same path as normal smoke but lower and faster: 0.2 s to (-200, 20) and a 1 s fade,
            // so each puff lasts about 1.1 s.
            pos.x = -200; pos.y = 20;
            HOTween.To(smoke.transform, 0.2f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            HOTween.To(smoke.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            spr.alpha = 1;
            HOTween.To(spr, 1f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear).OnComplete(() =>
            {
                lstSmokes.Remove(smoke);
                Destroy(smoke);
            }));
        }));
    }
    private void PlaySuperSmoke(GameObject smoke, UISprite spr)
    {
        Vector3 pos = smoke.transform.localPosition;
        pos.x = -10; pos.y = 10;
        HOTween.To(smoke.transform, 0.1f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
        {
            pos.x = -200; pos.y = 20;
            HOTween.To(smoke.transform, 0.2f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            // Differs from speed smoke only in its slower 0.4 s growth.
            HOTween.To(smoke.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            spr.alpha = 1;
            HOTween.To(spr, 1f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear).OnComplete(() =>
            {
                lstSmokes.Remove(smoke);
                Destroy(smoke);
            }));
        }));
    }
    /// <summary>
    /// Spawns one puff at each tire, then reschedules every 0.1 s in Normal or Speed mode and every
    /// 0.05 s in SuperSpeed. Any other mode, or m_IsStopTireSmoke, ends the chain.
    /// </summary>
    public IEnumerator GenerateTireSmoke(float time)
    {
        yield return new WaitForSeconds(time);

        GameObject smokeRight = NGUITools.AddChild(this.tireRightSmokeParent, this.smokePrefab);
        if (lstSmokes == null)
        {
            lstSmokes = new List<GameObject>();
        }
        lstSmokes.Add(smokeRight);


        GameObject smokeLeft = NGUITools.AddChild(this.tireLeftSmokeParent, this.smokePrefab);
        lstSmokes.Add(smokeLeft);

        PlayTireSmoke(smokeLeft);
        PlayTireSmoke(smokeRight);

        if (!m_IsStopTireSmoke)
        {
            float timeGen = 0.1f;
            if (m_SpeedMode == TruckSpeedMode.Normal || m_SpeedMode == TruckSpeedMode.Speed)
            {
                timeGen = 0.1f;
                StartCoroutine(GenerateTireSmoke(timeGen));
            }
            else if (m_SpeedMode == TruckSpeedMode.SuperSpeed)
            {
                timeGen = 0.05f;
                StartCoroutine(GenerateTireSmoke(timeGen));
            }
        }
    }

    private void PlayTireSmoke(GameObject smoke)
    {
        UISprite spr = smoke.GetComponent<UISprite>();
        spr.MakePixelPerfect();
        // Both paths give the "smog" sprite at 0.2 scale, whatever m_IsNormalSmoke holds.
        if (m_IsNormalSmoke)
        {
            spr.spriteName = "smog";
            spr.MakePixelPerfect();
            smoke.transform.localScale = Vector3.one * 0.2f;
        }
        else
        {
            spr.spriteName = "smog";
            spr.MakePixelPerfect();
            smoke.transform.localScale = Vector3.one * 0.2f;
        }

        Vector3 pos = smoke.transform.localPosition;
        pos.x = -10; pos.y = 10;
        HOTween.To(smoke.transform, 0.1f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
        {
            pos.x = -200; pos.y = 50;
            HOTween.To(smoke.transform, 0.4f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            HOTween.To(smoke.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 0.5f).Ease(EaseType.Linear).OnComplete(() =>
            {
            }));
            spr.alpha = 1;
            // This 0.2 s fade ends first, so the puff is destroyed about 0.3 s after spawn, before
            // the 0.4 s move and the 0.5 s growth finish.
            HOTween.To(spr, 0.2f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear).OnComplete(() =>
            {
                lstSmokes.Remove(smoke);
                Destroy(smoke);
            }));
        }));

    }

}

using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Lamp effects run as self-rescheduling coroutine chains. isStopAnimeNormal and isStopAnimeCorrect
/// are the only way to end them.
/// </summary>
public class SlotMachineAnimation : MonoBehaviour
{
    [SerializeField]
    /// <summary>
    /// The LST light property
    /// </summary>
    private GameObject[] lstLight;
    [SerializeField]
    /// <summary>
    /// The LST light left property
    /// </summary>
    private GameObject[] lstLightLeft;
    [SerializeField]
    /// <summary>
    /// The LST light right property
    /// </summary>
    private GameObject[] lstLightRight;

    [SerializeField]
    /// <summary>
    /// The LST light player answer property
    /// </summary>
    private GameObject[] lstLightPlayerAnswer;

    [SerializeField]
    /// <summary>
    /// The LST sign arrow property
    /// </summary>
    private GameObject[] lstSignArrow;

    [SerializeField]
    /// <summary>
    /// The LST spr top mater property
    /// </summary>
    private UISprite[] lstSprTopMater;

    /// <summary>
    /// The is stop anime correct property
    /// </summary>
    private bool isStopAnimeCorrect;
    /// <summary>
    /// The is stop anime normal property
    /// </summary>
    private bool isStopAnimeNormal;
    /// <summary>
    /// The name of the anime property
    /// </summary>
    string animeName = "SlotMachineCorrectAnim";

    /// <summary>
    /// I set light player answer.
    /// </summary>
    /// <param name="playerIndex">Player index.</param>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    public void SetLightPlayerAnswer(int playerIndex, bool isOn)
    {
        lstLightPlayerAnswer[playerIndex].SetActive(isOn);
    }

    /// <summary>
    /// I reset machine anime.
    /// </summary>
    /// <param name="numCombo">Number combo.</param>
    public void ResetMachineAnime(int numCombo)
    {
        // Set first so pending correct-anim chains stop at their next tick.
        isStopAnimeCorrect = true;
        UpdateLightColor(lstLight, numCombo, true);
        UpdateLightColor(lstLightLeft, numCombo, true);
        UpdateLightColor(lstLightRight, numCombo, true);
        UpdateLightColor(lstSignArrow, numCombo, false);

        for (int i = 0; i < lstLight.Length; i++)
        {
            lstLight[i].gameObject.SetActive(true);
        }

        // lstLightRight is indexed with lstLightLeft's length, so it must be at least as long.
        for (int i = 0; i < lstLightLeft.Length; i++)
        {
            lstLightLeft[i].gameObject.SetActive(true);
            lstLightRight[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < lstLightPlayerAnswer.Length; i++)
        {
            lstLightPlayerAnswer[i].gameObject.SetActive(true);
        }

        isStopAnimeCorrect = true;
        // Must be false before ShowNormalLight, which returns at once while it is true.
        isStopAnimeNormal = false;
        ShowNormalLight();
    }

    /// <summary>
    /// I show correct anime.
    /// </summary>
    /// <param name="numCombo">Number combo.</param>
    public void ShowCorrectAnime(int numCombo)
    {
        // Needs an Animation component with a clip named animeName.
        gameObject.GetComponent<Animation>().Play(animeName);
        UpdateLightColor(lstLight, numCombo, true);
        UpdateLightColor(lstLightLeft, numCombo, true);
        UpdateLightColor(lstLightRight, numCombo, true);
        UpdateLightColor(lstSignArrow, numCombo, false);
        // After 1 s the clip is rewound and the machine reset. That stops the correct-anim chains
        // and restarts the normal one.
        StartCoroutine(DelaySomeSeconds(1f, () =>
        {
            StopAnimation(gameObject, animeName);
            ResetMachineAnime(numCombo);
        }));

        // Stops the normal chain at its next 0.6 s tick.
        isStopAnimeNormal = true;

        // Must be cleared before the two effect calls below, since both return while it is true.
        isStopAnimeCorrect = false;
        ShowListLightBothSizeEffect(0, numCombo);
        ShowListLightBottomEffect(numCombo);
    }


    #region IN_PRIVATE_METHODS

    /// <summary>
    /// I show normal light.
    /// </summary>
    private void ShowNormalLight()
    {
        // Every 0.6 s each lamp fades to 0.3 alpha over 0.3 s and back over 0.3 s, so one cycle
        // fills one period exactly.
        if (isStopAnimeNormal)
        {
            return;
        }

        // Iterates by lstLightLeft's length but also indexes lstLight and lstLightRight, which
        // need at least that many entries.
        for (int i = 0; i < lstLightLeft.Length; i++)
        {
            var objLeft = lstLightLeft[i].GetComponent<UISprite>();
            var objRight = lstLightRight[i].GetComponent<UISprite>();
            var objBottom = lstLight[i].GetComponent<UISprite>();

            DoEffectNormal(objLeft);
            DoEffectNormal(objRight);
            DoEffectNormal(objBottom);
        }

        lstSprTopMater[0].width = 168;
        lstSprTopMater[1].width = 168;

        // Re-arms itself. The chain only ends once isStopAnimeNormal is true at a tick.
        StartCoroutine(DelaySomeSeconds(0.6f, () =>
        {
            if (isStopAnimeNormal == false)
            {
                ShowNormalLight();
            }
        }));

    }

    /// <summary>
    /// I do effect normal.
    /// </summary>
    /// <param name="spr">Spr.</param>
    private void DoEffectNormal(UISprite spr)
    {
        HOTween.To(spr, .3f, new TweenParms().Prop("alpha", 0.3f).Ease(EaseType.Linear));
        HOTween.To(spr, .3f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.Linear).Delay(.3f));
    }

    /// <summary>
    /// I show list light bottom effect.
    /// </summary>
    /// <param name="numCombo">Number combo.</param>
    private void ShowListLightBottomEffect(int numCombo)
    {
        if (isStopAnimeCorrect)
        {
            return;
        }

        // Needs at least 3 bottom lamps. Only the first three flicker, every 0.025 s.
        var obj = lstLight[0];

        var obj1 = lstLight[1];

        var obj2 = lstLight[2];

        DoLightAnime(obj, numCombo);

        DoLightAnime(obj1, numCombo);

        DoLightAnime(obj2, numCombo);

        StartCoroutine(DelaySomeSeconds(.025f, () =>
        {
            if (isStopAnimeCorrect == false)
            {
                ShowListLightBottomEffect(numCombo);
            }
        }));
    }

    /// <summary>
    /// I show list light both size effect.
    /// </summary>
    /// <param name="indexLight">Index light.</param>
    /// <param name="numCombo">Number combo.</param>
    private void ShowListLightBothSizeEffect(int indexLight, int numCombo)
    {
        if (isStopAnimeCorrect)
        {
            return;
        }

        // Wraps past the last side lamp back to 0, so the side lamps chase in a loop.
        if (indexLight >= lstLightLeft.Length)
        {
            indexLight = 0;
        }

        int index = indexLight;
        var objLeft = lstLightLeft[index];

        var objRight = lstLightRight[index];

        DoLightAnime(objLeft, numCombo);

        DoLightAnime(objRight, numCombo);

        StartCoroutine(DelaySomeSeconds(.025f, () =>
        {
            // index is captured by the closure, so the next step receives the following lamp.
            index += 1;
            if (isStopAnimeCorrect == false)
            {
                ShowListLightBothSizeEffect(index, numCombo);
            }
        }));
    }

    /// <summary>
    /// I do light anime.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="numCombo">Number combo.</param>
    private void DoLightAnime(GameObject obj, int numCombo)
    {
        // Hides the lamp and narrows the top meters to 60 for 0.01 s while recolouring, then
        // restores both. Above combo 3 the recolour draws new random colours on every flicker.
        lstSprTopMater[0].width = 168;
        lstSprTopMater[1].width = 168;

        GameObject objAnime = obj;

        StartCoroutine(DelaySomeSeconds(0.01f, () =>
        {
            objAnime.SetActive(false);
            lstSprTopMater[0].width = 60;
            lstSprTopMater[1].width = 60;

            UpdateLightColor(lstLight, numCombo, true);
            UpdateLightColor(lstLightLeft, numCombo, true);
            UpdateLightColor(lstLightRight, numCombo, true);
            UpdateLightColor(lstSignArrow, numCombo, false);
            StartCoroutine(DelaySomeSeconds(0.01f, () =>
            {
                objAnime.SetActive(true);
                lstSprTopMater[0].width = 168;
                lstSprTopMater[1].width = 168;

            }));
        }));
    }

    /// <summary>
    /// I update light color.
    /// </summary>
    /// <param name="lstSprite">List sprite.</param>
    /// <param name="numCombo">Number combo.</param>
    /// <param name="isLightList">If set to <c>true</c> is light list.</param>
    private void UpdateLightColor(GameObject[] lstSprite, int numCombo, bool isLightList)
    {
        bool isNormal = false;
        // Combos above 3 always get random colours (passed as isRandom).
        if(numCombo > 3)
        {
            isNormal = true;
        }
        // Sign sprites share one colour drawn once. Lamp sprites draw per sprite, so in random
        // mode each lamp can differ.
        if (isLightList == false)
        {
            string color = GetLightColor(isNormal, numCombo, isLightList);
            for (int i = 0; i < lstSprite.Length; i++)
            {
                var obj = lstSprite[i];
                var spr = obj.GetComponent<UISprite>();
                spr.spriteName = color;
            }
        }
        else
        {
            for (int i = 0; i < lstSprite.Length; i++)
            {
                var obj = lstSprite[i];
                var spr = obj.GetComponent<UISprite>();
                spr.spriteName = GetLightColor(isNormal, numCombo, isLightList);
            }
        }
    }

    /// <summary>
    /// I get light color.
    /// </summary>
    /// <returns>The light color.</returns>
    /// <param name="isRandom">If set to <c>true</c> is random.</param>
    /// <param name="numCombo">Number combo.</param>
    /// <param name="isLightList">If set to <c>true</c> is light list.</param>
    private string GetLightColor(bool isRandom, int numCombo, bool isLightList)
    {
        int _numCombo = numCombo;
        string sprColor = string.Empty;
        if (isRandom)
        {
            // The int max is exclusive, giving 0–3. Since 0 and 1 both map to blue, blue comes up
            // half the time.
            _numCombo = UnityEngine.Random.Range(0, 4);
        }
        // -1, 0 and 1 all give blue. Any value above 3 that reaches here unrandomised returns an
        // empty name.
        if (_numCombo <= 1)
        {
            sprColor = isLightList ? "mgm_slt_lump_blue" : "mgm_slt_sign_blue";
        }
        else if (_numCombo == 2)
        {
            sprColor = isLightList ? "mgm_slt_lump_pink" : "mgm_slt_sign_pink";
        }
        else if (_numCombo == 3)
        {
            sprColor = isLightList ? "mgm_slt_lump_orange" : "mgm_slt_sign_orange";
        }

        return sprColor;
    }

    /// <summary>
    /// I stop animation.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="anime">Anime.</param>
    private void StopAnimation(GameObject obj, string anime)
    {
        // Rewinding and sampling puts the object in the clip's first-frame pose before stopping.
        obj.GetComponent<Animation>()[anime].time = 0f;
        obj.GetComponent<Animation>().Sample();
        obj.GetComponent<Animation>().Stop();
    }

    private IEnumerator DelaySomeSeconds(float delay, System.Action onFinish)
    {
        yield return new WaitForSeconds(delay);
        if (onFinish != null)
        {
            onFinish();
        }
    }

    #endregion
}

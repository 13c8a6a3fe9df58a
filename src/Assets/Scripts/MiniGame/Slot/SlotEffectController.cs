/*
 * Drives the slot machine's coin and smoke effects. PlayGetCoin maps a combo count to one of four
 * particle systems, then a coroutine squashes the two coin-door transforms flat, plays that
 * particle and restores the doors after half a second. ShowCoinLevel places the big and small coin
 * objects at fixed heights for each combo level, and Awake applies level -1 as the starting
 * layout. SetPlayerSelectSmokeEffect shows one player's smoke sprite for 0.4 seconds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class SlotEffectController : MonoBehaviour
{
    /// <summary>
    /// One particle system per combo band, indexed 0 to 3 by PlayGetCoin, so at least four entries
    /// are needed.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// The _coin particle property
    /// </summary>
    private ParticleSystem[] _coinParticle;

    [SerializeField]
    /// <summary>
    /// The coin big property
    /// </summary>
    private GameObject coinBig;
    [SerializeField]
    /// <summary>
    /// The coin small property
    /// </summary>
    private GameObject coinSmall;

    /// <summary>
    /// The two coin door transforms are squashed to zero height while coins are emitted, then
    /// stretched back.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// The coin out door up property
    /// </summary>
    private GameObject lstCoinOutDoorUp;

    [SerializeField]
    /// <summary>
    /// The coin out door down property
    /// </summary>
    private GameObject lstCoinOutDoorDown;

    /// <summary>
    /// Smoke animations indexed by player index.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// The lst smoke button property
    /// </summary>
    private UISpriteAnimation[] lstSmokeButton;

    /// <summary>
    /// Level -1 puts the big coin lowest (y -402) and the small coin at y 100, the empty-pile
    /// layout.
    /// </summary>
    private void Awake()
    {
        ShowCoinLevel(-1);
    }
    /// <summary>
    /// I play get coin.
    /// </summary>
    /// <param name="numCombo">Number combo.</param>
    public void PlayGetCoin(int numCombo)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_slot_coin", 1f, false);
        ParticleSystem particle;
        // Bands: 0 to 2 uses particle 0, 3 to 4 uses particle 1, 5 to 6 uses particle 2, and 7 or
        // more uses particle 3. Negative counts fall into the first band, so a combo of 4 plays
        // particle 1.
        if (numCombo <= 2)
        {
            particle = _coinParticle[0];
        }
        else if (numCombo >= 3 && numCombo < 5)
        {
            particle = _coinParticle[1];
        }
        else if (numCombo >= 5 && numCombo <= 6)
        {
            particle = _coinParticle[2];
        }
        else
        {
            particle = _coinParticle[3];
        }
        StartCoroutine(IPlayGetCoinAnim(particle));
    }

    /// <summary>
    /// I show coin level.
    /// </summary>
    /// <param name="numCombo">Number combo.</param>
    public void ShowCoinLevel(int numCombo)
    {
        // Higher levels raise both coins; any value outside -1 to 7 matches no case and leaves the
        // positions as they were.
        switch (numCombo)
        {
            case -1:
                coinBig.transform.localPosition = new Vector3(0, -402, 0);
                coinSmall.transform.localPosition = new Vector3(0, 100, 0);
                break;
            case 0:
                coinBig.transform.localPosition = new Vector3(0, -241, 0);
                coinSmall.transform.localPosition = new Vector3(0, 220, 0);
                break;
            case 1:
                coinBig.transform.localPosition = new Vector3(0, -193, 0);
                coinSmall.transform.localPosition = new Vector3(0, 310, 0);
                break;
            case 2:
                coinBig.transform.localPosition = new Vector3(0, -88, 0);
                coinSmall.transform.localPosition = new Vector3(0, 410, 0);
                break;
            case 3:
                coinBig.transform.localPosition = new Vector3(0, -50, 0);
                coinSmall.transform.localPosition = new Vector3(0, 510, 0);
                break;
            case 4:
                coinBig.transform.localPosition = new Vector3(0, -20, 0);
                coinSmall.transform.localPosition = new Vector3(0, 610, 0);
                break;
            case 5:
                coinBig.transform.localPosition = new Vector3(0, 0, 0);
                coinSmall.transform.localPosition = new Vector3(0, 710, 0);
                break;
            case 6:
                coinBig.transform.localPosition = new Vector3(0, 8, 0);
                coinSmall.transform.localPosition = new Vector3(0, 800, 0);
                break;
            // Level 7 keeps the big coin at level 6's height and only lifts the small coin.
            case 7:
                coinBig.transform.localPosition = new Vector3(0, 8, 0);
                coinSmall.transform.localPosition = new Vector3(0, 827, 0);
                break;
        }
    }

    /// <summary>
    /// I set player select smoke effect.
    /// </summary>
    /// <param name="playerIndex">Player index.</param>
    public void SetPlayerSelectSmokeEffect(int playerIndex)
    {
        Debug.Log("Index player smoke " + playerIndex);
        GameObject smokeObj = lstSmokeButton[playerIndex].gameObject;

        // Each call starts its own timer, so a repeat call within 0.4 seconds is cut short when
        // the earlier timer hides the object.
        smokeObj.SetActive(true);
        StartCoroutine(OffSmoke(0.4f, smokeObj));
    }

    private IEnumerator IPlayGetCoinAnim(ParticleSystem particle)
    {
        Debug.Log("[Coin:y]Play get coin");

        // The target scale copies the up door's x and z, so the down door is given the same x and
        // z as the up door.
        Vector3 scale = lstCoinOutDoorUp.transform.localScale;
        scale.y = 0f;

        // Both door tweens restart the same particle on completion; Clear before Play drops any
        // coins still on screen so each burst starts fresh.
        HOTween.To(lstCoinOutDoorUp.transform, .1f, new TweenParms().Prop("localScale", scale).Ease(EaseType.Linear)
            .OnComplete(() =>
                {
                    particle.Clear();
                    particle.Play();
                }));
        HOTween.To(lstCoinOutDoorDown.transform, .1f, new TweenParms().Prop("localScale", scale).Ease(EaseType.Linear)
            .OnComplete(() =>
                {
                    particle.Clear();
                    particle.Play();
                }));
        
        // The doors stay flat for 0.5 seconds in total, counting the 0.1 second squash, before the
        // reopen tweens start.
        yield return new WaitForSeconds(.5f);
        
        scale.y = 1f;
        HOTween.To(lstCoinOutDoorUp.transform, .1f, new TweenParms().Prop("localScale", scale).Ease(EaseType.Linear));
        HOTween.To(lstCoinOutDoorDown.transform, .1f, new TweenParms().Prop("localScale", scale).Ease(EaseType.Linear));
    }

    private IEnumerator OffSmoke(float time, GameObject obj)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }

    /// <summary>
    /// Runs onFinish after the delay; a null callback is skipped.
    /// </summary>
    private IEnumerator DelaySomeSeconds(float delay, System.Action onFinish)
    {
        yield return new WaitForSeconds(delay);
        if (onFinish != null)
        {
            onFinish();
        }
    }
}

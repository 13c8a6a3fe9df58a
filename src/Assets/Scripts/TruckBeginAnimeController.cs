/*
 * Drives the result and item-reward effects of the truck quiz: a right or wrong badge that pops
 * in, enlarges and fades, a pair of fireworks, and a two-stage item-get sequence.
 * UpdateGetItemPosition lays out the reward and resets every piece to its starting scale. For
 * coins it also spawns one digit sprite per digit of the count. ShowItemGetPhrase1 then grows the
 * reward in as a chain of HOTween callbacks. ShowItemGetPhrase2 destroys those digit sprites and
 * flies the item to a target that pulses. lstItemCount is the state shared between the layout and
 * the second phase, and the truck start, reset and smoke calls go straight to
 * truckPlayerController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Solnelix.MiniGames;


/// <summary>
/// Start game animation.
/// 
/// </summary>
public class TruckBeginAnimeController : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprResult;

    [SerializeField]
    private GameObject _correctObject;

    [SerializeField]
    private GameObject _wrongObject;

    [SerializeField]
    private PaperFireworkAnim[] _lstFireWorkAnime;

    [SerializeField]
    private GameObject itemObject;

    [SerializeField]
    private GameObject itemEffectObject;

    [SerializeField]
    private UISprite  itemSprite;

    [SerializeField]
    private UISprite  getBkgrSpr;

    [SerializeField]
    private GameObject getObject;

    [SerializeField]
    private UISprite  getSprite;

    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private GameObject parent;

    [SerializeField]
    private GameObject coinSprite;

    /// <summary>
    /// Digit sprites spawned under parent for the coin count. The list is created on first use,
    /// filled by UpdateGetItemPosition, and destroyed and emptied by ShowItemGetPhrase2.
    /// </summary>
    List<UISprite>  lstItemCount;

    [SerializeField]
    private GameObject truckPlayerObject;

    public bool isBoostTruckSpeed = false;
    /// <summary>
    /// Receives the start, reset and smoke calls, so it must be assigned before any of them run.
    /// </summary>
    public TruckQuizTeamController truckPlayerController;


    /// <summary>
    /// Starts the start game anime.
    /// 
    /// </summary>
    /// <param name='data'>
    /// Data of start game.
    /// </param>
    public void StartBeginAnime(TruckRunnerData data)
    {
        // The data argument is not read; the whole start animation comes from the team controller.
        truckPlayerController.FirstTimeAnimation();
    }

    public void ResetForReadyPlay()
    {
        // Puts the team back in its start state and hides any result badge left over from the
        // previous question.
        truckPlayerController.InitTeam();
        _sprResult.gameObject.SetActive(false);
    }

    public void ShowSmoke(int speed)
    {
        // The speed value is passed unchanged to the team controller's smoke effect.
        truckPlayerController.ShowTruckSmoke(speed);
    }

    private void UpdateGetItemPosition(bool isCoin, int number = 0)
    {
        
        
        // For coins the count is drawn as digit sprites and the icon is shifted to suit them. For
        // any other item only the icon is shown, at a fixed x of -40.8.
        if(isCoin)
        {
            if(lstItemCount == null)
            {
                lstItemCount = new List<UISprite>();
            }

            var strScore = number.ToString();
            // Spawns one prefab instance per decimal digit; for example, digit 7 maps to the
            // sprite name number_result_07. New digits are appended to lstItemCount, which is not
            // cleared here; ShowItemGetPhrase2 clears it.
            for(int index = 0; index < strScore.Length; index++)
            {
                var obj = NGUITools.AddChild(parent, prefab);
                var sprite = obj.GetComponent<UISprite>();
                sprite.spriteName = "number_result_0" + strScore[index];
                lstItemCount.Add(sprite);
            }

            // The grid is repositioned only after every digit has been added, so the digits are
            // lined up before the icon offset is computed.
            parent.GetComponent<UIGrid>().Reposition();


            var scale = 0.6f;
            var width = parent.GetComponent<UIGrid>().cellWidth;
            // The offset is cellWidth × 0.6 × (digits − 2). With a cellWidth of 50, a three-digit
            // count such as 125 gives 30, two digits give 0 and one digit gives −30.
            var offset = width * scale * (-1 + strScore.Length - 1);

            
            getSprite.transform.localPosition = new Vector3(offset, 0.0f, 0.0f);
        }
        else
        {
          
            getSprite.transform.localPosition = new Vector3(-40.8f, 0.0f, 0.0f);
        
        }

        // Resets each piece to the values ShowItemGetPhrase1 animates from: the label hidden at
        // double scale, the background at zero width and scale, and the item collapsed to zero at
        // the origin.
        getSprite.gameObject.SetActive(true);
        coinSprite.SetActive(isCoin);
        getObject.gameObject.SetActive(false);
        getObject.transform.localScale = Vector3.one * 2.0f;

        getBkgrSpr.width = 0;
        getBkgrSpr.transform.localScale = Vector3.zero;

        itemObject.SetActive(true);
        itemObject.transform.localPosition = Vector3.zero;
        itemObject.transform.localScale = Vector3.zero;

        itemSprite.transform.localPosition = Vector3.zero;
        itemSprite.transform.localScale = Vector3.one;

        itemEffectObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Grows the reward in over about one second as nested tweens, each started in the previous
    /// one's OnComplete. The item pops to full scale (0.3s), slides to x −148 (0.2s), the
    /// background stretches to width 385 (0.3s), and then the label appears and shrinks from 2 to 1
    /// (0.2s). onFinish is called without a null check, so callers pass a real action.
    /// </summary>
    private void ShowItemGetPhrase1(Action onFinish)
    {
        Holoville.HOTween.HOTween.To(itemObject.gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms()
                                         .Prop("localScale", Vector3.one)
                                         .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                         .OnComplete(() => 
                                                     {
            Holoville.HOTween.HOTween.To(itemObject.gameObject.transform, 0.2f, new Holoville.HOTween.TweenParms()
                                         .Prop("localPosition", new Vector3(-148.0f, 0.0f, 0.0f))
                                         .Ease(Holoville.HOTween.EaseType.Linear)
                                         .OnComplete(() => {
                // The layout step left the background at zero scale; it is made visible here so
                // the width tween can be seen.
                getBkgrSpr.transform.localScale = Vector3.one;
                Holoville.HOTween.HOTween.To(getBkgrSpr, 0.3f, new Holoville.HOTween.TweenParms()
                                             .Prop("width", 385)
                                             .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                             .OnComplete(() => 
                                                         {
                    getObject.gameObject.SetActive(true);
                    Holoville.HOTween.HOTween.To(getObject.transform, 0.2f, new Holoville.HOTween.TweenParms()
                                                 .Prop("localScale", Vector3.one)
                                                 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                                 .OnComplete(() => {
                        onFinish();
                    }));
                }));
            }));
        }));

    }

    /// <summary>
    /// Clears the reward. The effect shrinks away while the background collapses over 0.3s in
    /// parallel. Once the effect is gone, the coin digits are destroyed and the item flies to
    /// objectDestination in 0.3s. It then shrinks while the destination bumps to 1.2 and back to 1
    /// in 0.1s steps.
    /// </summary>
    private void ShowItemGetPhrase2(GameObject objectDestination)  
    {
        Holoville.HOTween.HOTween.To(itemEffectObject.gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms()
                                         .Prop("localScale", Vector3.zero)
                                         .Ease(Holoville.HOTween.EaseType.EaseInBack)
                                         .OnComplete(() => 
                                                     {
            if(lstItemCount != null)
            {
                for(int index = 0; index < lstItemCount.Count; index++)
                {
                    var gObject = lstItemCount[index].gameObject;
                    GameObject.Destroy(gObject);
                }
                lstItemCount.Clear();
            }
                

            // The target's world position is read when the effect finishes, not when the method is
            // called. The tween moves the item in world space, so the target may sit under a
            // different parent.
            var position = objectDestination.transform.position;
            Holoville.HOTween.HOTween.To(itemSprite.gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms()
                                         .Prop("position", position)
                                         .Ease(Holoville.HOTween.EaseType.Linear)
                                         .OnComplete(() => {
                
                Holoville.HOTween.HOTween.To(itemSprite.gameObject.transform, 0.1f, new Holoville.HOTween.TweenParms()
                                             .Prop("localScale", Vector3.zero)
                                             .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                             .OnComplete(() => {
                    
                }));
                
                Holoville.HOTween.HOTween.To(objectDestination.gameObject.transform, 0.1f, new Holoville.HOTween.TweenParms()
                                             .Prop("localScale", Vector3.one * 1.2f)
                                             .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                             .OnComplete(() => 
                                                         {
                    Holoville.HOTween.HOTween.To(objectDestination.gameObject.transform, 0.1f, new Holoville.HOTween.TweenParms()
                                                 .Prop("localScale", Vector3.one)
                                                 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                                 .OnComplete(() => {
                        
                    }));
                }));
                
            }));
        }));
        
        Holoville.HOTween.HOTween.To(getBkgrSpr.transform, 0.3f, new Holoville.HOTween.TweenParms()
                                     .Prop("localScale", Vector3.zero)
                                     .Ease(Holoville.HOTween.EaseType.EaseInBack)
                                     .OnComplete(() => 
                                                 {
            
        }));
                                    
    }

    /// <summary>
    /// Timeline: alpha rises from 0.3 to 1 over 0.5s while the badge rises from y 0 to 140 in 0.3s.
    /// After a further 0.2s wait, the badge doubles in size and fades to 0 in 0.2s. It is then
    /// hidden, its scale is restored to 1 for the next use, and onFinish runs if given. The whole
    /// sequence takes about 0.7s.
    /// </summary>
    private void ShowCorrectImage(Action onFinish)
    {
        _sprResult.spriteName = "img_right";
        _sprResult.MakePixelPerfect();
        _sprResult.gameObject.SetActive(true);
        _correctObject.SetActive(true);
        _wrongObject.SetActive(false);

        _sprResult.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        Holoville.HOTween.HOTween.To(_sprResult.gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms()
                                         .Prop("localPosition", new Vector3(0.0f, 140.0f, 0.0f))
                                         .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                         .OnComplete(() => 
                                                     {
            var waitTime = 0.2f;
            // The wait runs as a coroutine on this component. If this object is deactivated before
            // the wait ends, the coroutine stops and onFinish is never called.
            StartCoroutine(DelaySomeSeconds(waitTime, () => {
                Holoville.HOTween.HOTween.To(_sprResult.gameObject.transform, 0.2f, new Holoville.HOTween.TweenParms()
                                             .Prop("localScale", Vector3.one * 2.0f)
                                             .Ease(Holoville.HOTween.EaseType.Linear)
                                             .OnComplete(() => {
                    _sprResult.gameObject.SetActive(false);
                    _sprResult.transform.localScale = Vector3.one;
                    
                    if(onFinish != null)
                    {
                        onFinish();
                    }
                    
                }));
                
                // Alpha is set to 1 here; at this point 0.3s + 0.2s have passed, so the 0.5s
                // fade-in has just ended.
                _sprResult.alpha = 1.0f;
                Holoville.HOTween.HOTween.To(_sprResult, 0.2f, new Holoville.HOTween.TweenParms()
                                             .Prop("alpha", 0.0f)
                                             .Ease(Holoville.HOTween.EaseType.Linear));
            }));
        }));
        
        _sprResult.alpha = 0.3f;
        Holoville.HOTween.HOTween.To(_sprResult, 0.5f, new Holoville.HOTween.TweenParms()
                                     .Prop("alpha", 1.0f)
                                     .Ease(Holoville.HOTween.EaseType.Linear));
        
    }
    
    /// <summary>
    /// Expects at least two entries in _lstFireWorkAnime; only the first two are started.
    /// </summary>
    private void PlayFireworkAnime()
    {
        var fw1 = _lstFireWorkAnime[0];
        fw1.StartAnim();
        
        var fw2 = _lstFireWorkAnime[1];
        fw2.StartAnim();
    }

    /// <summary>
    /// Follows the same pattern as ShowCorrectImage, but the badge drops from y 100 to 0 and there
    /// is no wait. The enlarge-and-fade follows the drop at once, so the whole sequence takes about
    /// 0.5s.
    /// </summary>
    private void ShowWrongImage(Action onFinish)
    {
        _sprResult.spriteName = "img_wrong";
        _sprResult.MakePixelPerfect();
        _sprResult.gameObject.SetActive(true);

        _correctObject.SetActive(false);
        _wrongObject.SetActive(true);
        
        _sprResult.transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);

        Holoville.HOTween.HOTween.To(_sprResult.gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms()
                                     .Prop("localPosition", Vector3.zero)
                                     .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                                     .OnComplete(() => 
                                                 {
            Holoville.HOTween.HOTween.To(_sprResult.gameObject.transform, 0.2f, new Holoville.HOTween.TweenParms()
                                         .Prop("localScale", Vector3.one * 2.0f)
                                         .Ease(Holoville.HOTween.EaseType.Linear)
                                         .OnComplete(() => {
                _sprResult.gameObject.SetActive(false);
                _sprResult.transform.localScale = Vector3.one;
                
                if(onFinish != null)
                {
                    onFinish();
                }
                
            }));
            
            _sprResult.alpha = 1.0f;
            Holoville.HOTween.HOTween.To(_sprResult, 0.2f, new Holoville.HOTween.TweenParms()
                                         .Prop("alpha", 0.0f)
                                         .Ease(Holoville.HOTween.EaseType.Linear));
        }));
        
        _sprResult.alpha = 0.3f;
        Holoville.HOTween.HOTween.To(_sprResult, 0.5f, new Holoville.HOTween.TweenParms()
                                     .Prop("alpha", 1.0f)
                                     .Ease(Holoville.HOTween.EaseType.Linear));

    }

    /// <summary>
    /// Calls onFinish once after delay seconds of scaled game time; a null action is allowed.
    /// </summary>
    private IEnumerator DelaySomeSeconds(float delay, Action onFinish)
    {
        yield return new WaitForSeconds(delay);

        if(onFinish != null)
        {
            onFinish();
        }
    }

}

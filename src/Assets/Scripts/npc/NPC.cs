/*
 * Avatar character for the top scene. It plays motions through CharacterAnimeController, walks to
 * positions with HOTween at a fixed speed, and faces left or right by the sign of x scale. It
 * appears and leaves through an optional WarpEffect, holding a pending destination until the
 * effect is in. A tap is routed to a friend popup, a custom Working action, or a scene transfer.
 * RandomAction runs an idle loop that restarts itself after each random motion sequence, and
 * Update reports any movement to NPCManager.
 */
using UnityEngine;
using System.Collections;
using System;
using ZendeTra;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix.Models;

public class NPC : MonoBehaviour
{
	/// <summary>
	/// -1 means no player index. IRunAnim uses index 0 or above to decide whether the top scene's
	/// RandomMotion setting applies.
	/// </summary>
	public int m_playerIndex = -1;
	/// <summary>
	/// Scene id passed to ToNextScene on tap; a negative value disables the transfer.
	/// </summary>
	public int m_Transfer = -1;

    private CharacterAnimeController m_Anim;
    private UIWidget m_Widget;
    private GameObject m_Tag;
    private WarpEffect m_Effect;
    /// <summary>
    /// Position from the last frame, used by Update to detect movement.
    /// </summary>
    private Vector3 m_PrePosition;
    public GameObject Fukidashi;
    public MyPageProfile Profile;
    public bool IsFriend;
    public bool IsWalk;
    public string m_NowAnim;
    public string ThumbName;
    /// <summary>
    /// Destination held while the warp effect is not in; ToPosition applies it later.
    /// </summary>
    private Vector3 m_ToPosition;
    /// <summary>
    /// One-shot callback from Out, cleared right after OnFinish runs it.
    /// </summary>
    private Action finish;
    private Coroutine m_RunAnim;
    public string m_URL;

    public Action Working;

    void Awake()
    {
        m_Anim = GetComponent<CharacterAnimeController>();
        m_Widget = GetComponent<UIWidget>();
        m_PrePosition = Vector3.zero;
    }


    void Update()
    {
        if (NPCManager.Instance != null)
        {
            // Any change in local position since the last frame sets NPCManager.IsWalk to true;
            // nothing here sets it back to false.
            if (!m_PrePosition.Equals(transform.localPosition))
            {
                m_PrePosition = transform.localPosition;
                NPCManager.Instance.IsWalk = true;
            }
        }
    }

    /// <summary>
    /// 0 ~ 1の間で指定する
    /// </summary>
    /// <param name="anime">アニメーション名</param>
    /// <param name="startTime">スタートの再生位置（1.0fをこえると最初から再生）</param>
    public void PlayAnime(string anime, float startTime = 0)
    {
        m_Anim.PlayAnime(anime, startTime);
        m_NowAnim = anime;
    }

    /// <summary>
    /// When the sequence ends, a given finish callback runs instead of the default. Without one,
    /// the NPC returns to walking or standing according to IsWalk.
    /// </summary>
    public void PlayAnime(string[] anims, Action finish = null)
    {
        m_Anim.PlayAnimes(anims, () =>
        {
            if (finish != null)
            {
                finish();
            }
            else if (IsWalk)
            {
                PlayAnime("WalkAnime");
            }
            else
            {
                PlayAnime("StandAnime");
            }
        });
    }

    public bool IsPlayAnime(string anime)
    {
        return m_Anim.IsPlayAnime(anime);
    }

    public bool IsPlayAnime()
    {
        return m_Anim.IsPlayAnime();
    }

    public void Stand()
    {
        PlayAnime("StandAnime");
    }

    public void RandomAction()
    {
        PlayAnime("StandAnime");
        // The coroutine is kept so that StopAction can stop it and return to standing.
        m_RunAnim = StartCoroutine(IRunAnim());
    }

    public void StopAction()
    {
        if (m_RunAnim != null)
        {
            StopCoroutine(m_RunAnim);
            m_RunAnim = null;
        }
        PlayAnime("StandAnime");
    }

    public bool IsVisible
    {
        get
        {
            if (m_Widget == null)
                return false;
            return m_Widget.isVisible;
        }
    }

    /// <summary>
    /// Player NPCs stop at once when the top scene turns random motion off. Otherwise the loop
    /// waits until the NPC is standing and not walking, then restarts the stand motion at a random
    /// point from 0.1 to 0.9 (an integer from 1 to 9, divided by 10). It then waits 3 to 6 seconds,
    /// waits again for standing, and plays a random sequence. When that sequence finishes, the
    /// coroutine starts itself again and replaces m_RunAnim, so StopAction always stops the current
    /// cycle.
    /// </summary>
    IEnumerator IRunAnim()
    {
        if (TopSceneController.Instance != null && !TopSceneController.Instance.RandomMotion && m_playerIndex >= 0)
        {
            yield break;
        }

        while (m_NowAnim != "StandAnime" || IsWalk)
        {
            yield return null;
        }

        m_Anim.PlayAnime("StandAnime", UnityEngine.Random.Range(1, 10) * 1.0f / 10);

        yield return new WaitForSeconds(UnityEngine.Random.Range(3, 7));

        while (m_NowAnim != "StandAnime" || IsWalk)
        {
            yield return null;
        }

        string[] anims = MotionGeneration.Rand();
        m_Anim.PlayAnimes(anims, () =>
            {
                if (IsWalk)
                {
                    PlayAnime("WalkAnime");
                }
                m_RunAnim = StartCoroutine(IRunAnim());
            });
    }


    void OnPress(bool isPress)
    {
        if (TopSceneBackgroundController.Instance == null)
        {
            return;
        }

		if(PopUp.IsAnyPopup()){
			Debug.Log("Popup alive...");
			return;
		}

        // Press events go to the background first, so dragging on an NPC still moves the scene.
        TopSceneBackgroundController.Instance.OnPress(isPress);
        // Acts only on release when the background did not start a move. The order of priority is
        // friend popup, then Working, then a transfer if m_Transfer is 0 or above.
        if (!isPress && !TopSceneBackgroundController.Instance.IsSendStartMove)
        {
            if (IsFriend)
            {
                PopUp.CreateAvatarInforPopup(Profile);
            }
			else if(Working != null){
				Working();
			}
			else if(m_Transfer >= 0){
				GlobalUIController.Instance.ToNextScene(m_Transfer,m_URL);
			}
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (TopSceneBackgroundController.Instance == null)
        {
			return;
		}

		TopSceneBackgroundController.Instance.OnDrag(delta);
    }

    void OnFukidashiClick()
    {

    }

    public GameObject Tag
    {
        get { return m_Tag; }
        set { m_Tag = value;}
    }

    public int Index
    {
        get
        {
            return m_playerIndex;
        }
        set
        {
            m_playerIndex = value;
        }
    }

    public GameObject Effect
    {
        get { return m_Effect == null ? null : m_Effect.gameObject; }
    }

    public void SetEffect(GameObject effect)
    {
        if (effect == null)
            return;
        m_Effect = effect.GetComponent<WarpEffect>();
    }

    void ScaleEffect(Vector3 destination, Action callback)
    {
        float pathLength = Vector3.Distance(destination, transform.localScale);

        // The duration scales with the distance, so resizing keeps a constant rate. For example, a
        // scale change of 0.8 takes 0.1 seconds.
        float timeForShortestPath = pathLength / 8;	// 8は1秒間に移動する距離で、経路の長さを固定速度で割り算することによって経路長に依存しない移動時間を設定。
        HOTween.To(this.transform, timeForShortestPath, new TweenParms().Prop("localScale", destination).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        }));
    }

    void Show()
    {
        SetScale(transform.localScale.x < 0, DEFAULT_SCALE);
        gameObject.SetActive(true);

        if (m_Tag != null)
        {
            m_Tag.SetActive(true);
        }
    }

    /// <summary>
    /// Static, so it is shared by every NPC; Show resizes to it.
    /// </summary>
    public static float DEFAULT_SCALE { get; set; }
    /// <summary>
    /// Scale target for EffectOut, which shrinks the NPC before OnFinish hides it.
    /// </summary>
    public static float MIN_SCALE = 0.001f;

    /// <summary>
    /// With no effect, this returns without showing the NPC. Otherwise it hands Show and ToPosition
    /// to the effect's In, so the NPC appears and then walks to the held destination.
    /// </summary>
    public void In()
    {
        if (m_Effect == null)
        {
            return;
        }
        m_Effect.gameObject.SetActive(true);

        if (m_Effect.gameObject.activeSelf)
        {
            m_Effect.In(Show, ToPosition);
        }
        else
        {
            Show();
            ToPosition();
        }
    }

    void EffectOut()
    {
        Vector3 scale = GetScale(true, MIN_SCALE);
        ScaleEffect(scale, OnFinish);
    }

    void Hide()
    {
        gameObject.SetActive(false);

        if (m_Tag != null)
        {
            m_Tag.SetActive(false);
        }
    }

    void OnFinish()
    {
        Hide();

        if (finish != null)
        {
            finish();
            finish = null;
        }
    }

    /// <summary>
    /// With no effect, this returns without hiding and without calling fin. Otherwise fin is stored
    /// so that OnFinish runs it once after hiding.
    /// </summary>
    public void Out(Action fin)
    {
        if (m_Effect == null)
        {
            return;
        }
        finish = fin;

        m_Effect.gameObject.SetActive(true);
        if (m_Effect.gameObject.activeSelf)
        {
            m_Effect.Out(Hide, OnFinish);
        }
        else
        {
            Hide();
            OnFinish();
        }
    }

    void ToPosition()
    {
        SetPosition(m_ToPosition);
    }

    public void SetToPosition(Vector3 destination)
    {
        m_ToPosition = destination;
    }

    public void SetPosition(Vector3 destination)
    {
        // While the effect is not in, the destination is only stored; ToPosition replays it after
        // In.
        if (m_Effect != null && !m_Effect.IsIn())
        {
            SetToPosition(destination);
            return;
        }

        float destX = destination.x;
        float pathLength = Vector3.Distance(destination, transform.localPosition);
        // For example, a distance of 250 gives a 2.5-second walk.
        float timeForShortestPath = pathLength / 100;	// 100は1秒間に移動する距離で、経路の長さを固定速度で割り算することによって経路長に依存しない移動時間を設定。
        // A destination to the left gives a negative x scale; any other destination gives a
        // positive x scale. The y scale keeps the current size.
        if (destX < transform.localPosition.x)
        {
            SetScale(false, transform.localScale.y);
        }
        else
        {
            SetScale(true, transform.localScale.y);
        }

        // Kills any running tween on the transform so a new walk replaces the previous one instead
        // of competing with it.
        HOTween.Kill(transform);
        IsWalk = true;
        PlayAnime("WalkAnime");

        //測地線移動
        HOTween.To(transform, timeForShortestPath, new TweenParms().Prop("localPosition", destination)
            .OnComplete(() =>
            {
                PlayAnime("StandAnime");
                IsWalk = false;
            }));
    }

    public void SetScale(bool left, float scale)
    {
        transform.localScale = GetScale(left, scale);
    }

    /// <summary>
    /// left gives a positive x scale and otherwise x is mirrored; all axes share the same
    /// magnitude. For example, GetScale(false, 0.5) gives (-0.5, 0.5, 0.5).
    /// </summary>
    public static Vector3 GetScale(bool left, float scale)
    {
        if (left)
        {
            return new Vector3(scale, scale, scale);
        }
        else
        {
            return new Vector3(-scale, scale, scale);
        }
    }

}

/*
 * Runs the team matching screen for a mission. ShowMatching sets up the slots, slides the panel
 * in, then starts two coroutines. IStartMatching gets a team through MissionModelHandle, reacts to
 * membership changes and waits for the start signal. ICountDown polls the team every 0.2 seconds
 * for the timer, the countdown visuals and the ready marks. New members are animated in one by one
 * through MissionCharaAvatar and then written into the first empty slot. When the team can start,
 * IFinishMatching prepares chat thumbnails and navigates to the time-warp scene; OnBackTap or a
 * failed wait leaves and calls HideMatching instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

public class MissionMatchingController : MonoBehaviour
{
    [SerializeField]
    private MatchingSlot[] m_Slots;
    [SerializeField]
    private TimeDisplayController m_TimeCounter;
    [SerializeField]
    private TweenAnimation m_TextAnim;
    [SerializeField]
    private MissionCharaAvatar m_Charas;
    [SerializeField]
    private GameObject m_TextGrp;
    [SerializeField]
    private GameObject m_SlotGrp;
    [SerializeField]
    private GameObject m_StartGame;
    [SerializeField]
    private GameObject[] m_Countdown;
    [SerializeField]
    private UISprite m_ReadyLabel;
    [SerializeField]
    private UISprite m_ReadyBack;
    [SerializeField]
    private GameObject m_BackButton;
    [SerializeField]
    private GameObject m_Statmina;
    [SerializeField]
    private GameObject m_PasswordGroup;
    [SerializeField]
    private UILabel m_PasswordLabel;

    /// <summary>
    /// Number of members the change handler has already handled; the difference from the team's
    /// current count decides who is added or removed.
    /// </summary>
    private int m_CurrentMemberCount;
    /// <summary>
    /// Set once any team change event has fired; if it is still false after the wait, matching is
    /// abandoned.
    /// </summary>
    private bool m_MatchingOk;
    /// <summary>
    /// True while member arrival animations run; it blocks the back button and delays finishing.
    /// </summary>
    private bool m_IsRunningAnim;
    private string m_MatchingPassword;
    private Solnelix.Models.Team m_Team;
    /// <summary>
    /// Kept so that OnBackTap can stop the matching coroutine.
    /// </summary>
    private IEnumerator m_MatchingCouroutine;
    /// <summary>
    /// Set when finishing starts, so HideMatching no longer restores the global UI or the back key.
    /// </summary>
    private bool m_IsFinished;
    private bool m_IsCountdown;
    private bool m_IsFake;

    public void Init()
    {
        m_TimeCounter.Preload(2);
        m_TextGrp.SetActive(false);
        m_SlotGrp.SetActive(false);
        m_BackButton.SetActive(false);
    }

    public void ShowMatching(int totalTime, Solnelix.Models.MissionData mission, string password, bool isFake)
    {
        m_IsFake = isFake;
        ReadyButtonOff();

        // Only the first MaxPlayer slots are enabled; the rest are initialised as unused.
        for (int i = 0; i < m_Slots.Length; i++)
        {
            if (i < mission.MaxPlayer)
            {
                m_Slots[i].Init(true);
            }
            else
            {
                m_Slots[i].Init(false);
            }
        }
        GlobalUIController.Instance.Show(false);

        Transform text = m_TextGrp.transform;
        // The text starts flattened so the sequence can scale it open.
        text.localScale = new Vector3(1f, 0, 1f);

        Transform slot = m_SlotGrp.transform;
        slot.localPosition = Vector3.zero;

        // The text group and the start element are shown only for missions with more than one
        // player.
        if (mission.MaxPlayer > 1)
        {
            m_TextGrp.SetActive(true);

            if(m_StartGame != null)
            {
                m_StartGame.SetActive(true);
            }
        }
        else
        {
            if(m_StartGame != null)
            {
                m_StartGame.SetActive(false);
            }
        }
        m_SlotGrp.SetActive(true);

        ShowCountdown(false);

        m_Charas.MatchingMode();

        m_MatchingPassword = password;
        if (m_MatchingPassword != null)
        {
            m_PasswordLabel.text = m_MatchingPassword;
            m_PasswordGroup.SetActive(true);
        }
        else
        {
            m_PasswordGroup.SetActive(false);
        }

        // Slides the slots up to y 550 in 0.3 seconds, then opens the text in 0.2 seconds, and
        // only then starts matching.
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(slot, 0.3f, new TweenParms()
            .Prop("localPosition", new Vector3(0f, 550f, 0f))
            .Ease(EaseType.EaseOutBack)));

        seq.Append(HOTween.To(text, 0.2f, new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(EaseType.EaseOutBack)));

        seq.AppendCallback(() =>
        {
            m_TextAnim.StartAnim();

            if (mission.MaxPlayer > 1)
            {
                m_BackButton.SetActive(true);
            }

            m_Statmina.SetActive(false);

            // IStartMatching is started first because it assigns m_Team before its first yield,
            // and ICountDown reads m_Team immediately.
            m_MatchingCouroutine = IStartMatching(mission);
            StartCoroutine(m_MatchingCouroutine);

            StartCoroutine(ICountDown());
        });

        seq.Play();

        // The back key stays disabled for the whole of matching; HideMatching re-enables it.
        GlobalUIController.Instance.EnableBackKey = false;
    }

    /// <summary>
    /// Reverses the ShowMatching animation, then hides the groups and shows the stamina object
    /// again.
    /// </summary>
    public void HideMatching()
    {
        m_TextAnim.StopAnim();

        Sequence seq = new Sequence();
        seq.Append(HOTween.To(m_TextGrp.transform, 0.2f, new TweenParms()
            .Prop("localScale", new Vector3(1f, 0f, 1f))
            .Ease(EaseType.EaseInSine)));

        seq.Append(HOTween.To(m_SlotGrp.transform, 0.3f, new TweenParms()
            .Prop("localPosition", new Vector3(0f, 0f, 0f))
            .Ease(EaseType.EaseInSine)));

        seq.AppendCallback(() =>
        {
            m_BackButton.SetActive(false);
            m_Statmina.SetActive(true);
            m_TextGrp.SetActive(false);
            m_SlotGrp.SetActive(false);

            if (m_IsFinished == false)
            {
                GlobalUIController.Instance.Show(true);
            }
        });

        seq.Play();

        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
        if (m_IsFinished == false)
        {
            GlobalUIController.Instance.EnableBackKey = true;
        }
    }

    public void OnReadyTap()
    {
        if (m_Team == null)
        {
            return;
        }

        // Taps before a team exists are ignored. The button shows the state after the toggle: if
        // the player was ready it turns off, otherwise it turns on.
        if (m_Team.IsCurrentPlayerReady)
        {
            ReadyButtonOff();
        }
        else
        {
            ReadyButtonOn();
        }

        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        m_Team.ToggleReadyStatus();
    }

    public void OnBackTap()
    {
        // Ignored while members are arriving, and before matching has started.
        if (m_IsRunningAnim)
        {
            return;
        }

        if (m_MatchingCouroutine != null)
        {
            ReadyButtonOff();
            StopCoroutine(m_MatchingCouroutine);
            MissionModelHandle.Instance.LeaveMatching();
            HideMatching();
        }
    }

    private void ReadyButtonOff()
    {
        m_ReadyLabel.spriteName = "txt_gonow_off";
        m_ReadyLabel.transform.localPosition = new Vector3(0, 5, 0);
        m_ReadyBack.spriteName = "btn_brown";
    }

    private void ReadyButtonOn()
    {
        m_ReadyLabel.spriteName = "txt_gonow_on";
        m_ReadyLabel.transform.localPosition = Vector3.zero;
        m_ReadyBack.spriteName = "btn_brown_on";
    }

    /// <summary>
    /// Passes disposal on to the character avatars, which unregisters their textures.
    /// </summary>
    public void Dispose()
    {
        m_Charas.Dispose();
    }

    /// <summary>
    /// Adds the member at the given index. A thumbnail capture is scheduled under a name built from
    /// the player id, at position index + 1, and the character runs in. If LiveThumbTexture is
    /// busy, the run waits for its queue to finish, and the handler clears QueueFinish so it fires
    /// only once. When the character lands, the member is checked again, because the list can
    /// shrink during the animation, and the first empty slot gets the thumbnail and member data.
    /// </summary>
    private void AddMemberAnim(int index)
    {
        string avatarName = "matching_" + m_Team.Members[index].PlayerInfo.Id;
        StartCoroutine(ITakeCapture(avatarName, m_Team.Members[index].Appearance, index + 1));

        if(LiveThumbTexture.Instance.IsRunning())
        {
            LiveThumbTexture.Instance.QueueFinish += () =>
                {
                    m_Charas.AddNewMember(m_Team.Members[index].Appearance, () =>
                        {
                            int emptySlot = FindEmptySlot();
                            if (m_Team.Members.Count > index)
                            {
                                m_Slots[emptySlot].SetData(LiveThumbTexture.Instance.Load(avatarName), m_Team.Members[index]);
                            }
                            else
                            {
                                Debug.LogWarning("AddMemberAnim : member gone [" + index + "]");
                            }
                        }, m_IsFake);
                    LiveThumbTexture.Instance.QueueFinish = null;
                };
        }
        else
        {
            m_Charas.AddNewMember(m_Team.Members[index].Appearance, () =>
                {
                    int emptySlot = FindEmptySlot();
                    if (m_Team.Members.Count > index)
                    {
                        m_Slots[emptySlot].SetData(LiveThumbTexture.Instance.Load(avatarName), m_Team.Members[index]);
                    }
                    else
                    {
                        Debug.LogWarning("AddMemberAnim : member gone [" + index + "]");
                    }
                }, m_IsFake);
        }
    }

    /// <summary>
    /// Returns the first slot that reports empty, or -1 when every slot is filled.
    /// </summary>
    private int FindEmptySlot()
    {
        for (int i = 0; i < m_Slots.Length; ++i)
        {
            if (m_Slots[i].IsEmpty == true)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Registers each member's chat thumbnail, named by list position and indexed from 1, together
    /// with its appeal mark. After one second, if the team can still start, it caches mission data
    /// and navigates with the team to the time-warp scene.
    /// </summary>
    private IEnumerator IFinishMatching()
    {
        m_IsFinished = true;

        int userID = SystemManager.Instance.CurrentProfile.BasicInfo.Id;
        IList<Solnelix.Models.TeamMember> members = m_Team.Members;
        for (int i = 0; i < members.Count; ++i)
        {
            Solnelix.Models.TeamMember member = members[i];
            int index = i + 1;
            LiveThumbTexture.Instance.CreateForChat(i.ToString(), member.Appearance, index);
            ChatController.Instance.SetMemberAppealMark(index, member.PlayerInfo.AppeaMarkID);
        }

        yield return new WaitForSeconds(1f);

        if (m_Team.CanStart == true)
        {
            SystemManager.Instance.CacheMissionData();

            NavigationHelper.Instance.Navigate(typeof(ZendeTra.TimeWarpSceneController), m_Team);
        }
    }

    /// <summary>
    /// Starts each arrival 0.8 seconds apart and keeps m_IsRunningAnim set until 1.2 seconds after
    /// the last start; with two members the flag clears at 2.8 seconds. If the team can start by
    /// then, finishing is triggered here, since IStartMatching skips it while animations run.
    /// </summary>
    private IEnumerator IAddMemberByOrder(int[] indexes)
    {
        m_IsRunningAnim = true;
        for (int i = 0; i < indexes.Length; i++)
        {
            AddMemberAnim(indexes[i]);
            yield return new WaitForSeconds(0.8f);
        }
        yield return new WaitForSeconds(1.2f);
        m_IsRunningAnim = false;

        if (m_Team.CanStart)
        {
            StartCoroutine(IFinishMatching());
        }
    }

    private IEnumerator ITakeCapture(string avatarName, Solnelix.Models.AvatarAppearance avatar, int index)
    {
        // The capture is deferred to the end of the frame.
        yield return new WaitForEndOfFrame();
        LiveThumbTexture.Instance.CreateForMatching(avatarName, avatar, index);
    }

    /// <summary>
    /// Loops until the team can start. The timer shows whole seconds, truncated from the countdown.
    /// The countdown objects are shown only with more than one member and are toggled only when
    /// that state changes. Each slot's ready mark is matched to a member by player id.
    /// </summary>
    private IEnumerator ICountDown()
    {
        while (m_Team.CanStart == false)
        {
            int time = (int)m_Team.MatchingCountdown.TotalSeconds;
            m_TimeCounter.StaticSet(time);

            if(m_Team.Members != null)
            {
                int memberCount = m_Team.Members.Count;

                if (memberCount > 1)
                {
                    if (m_IsCountdown == false)
                    {
                        ShowCountdown(true);
                    }
                }
                else
                {
                    if (m_IsCountdown == true)
                    {
                        ShowCountdown(false);
                    }
                }

                foreach (var slot in m_Slots)
                {
                    for (int i = 0; i < memberCount; ++i)
                    {
                        if (m_Team.Members[i].PlayerInfo.Id == slot.PlayerId)
                        {
                            slot.SetReady(m_Team.Members[i].IsReadyForStart);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Gets the team from MissionModelHandle.StartMission with the mission and password, resets the
    /// counters, subscribes to membership changes and waits for the team's start task.
    /// </summary>
    private IEnumerator IStartMatching(Solnelix.Models.MissionData mission)
    {
        m_Team = MissionModelHandle.Instance.StartMission(mission, m_MatchingPassword);

        m_CurrentMemberCount = 0;
        m_MatchingOk = false;
        m_IsRunningAnim = false;

        m_Team.TeamMemberChanged += (object s, EventArgs ea) =>
        {
            int myUserID = SystemManager.Instance.CurrentProfile.BasicInfo.Id;
            for (var i = 0; i < m_Team.Members.Count; i++)
            {
                if (m_Team.Members[i].PlayerInfo.Id == myUserID)
                {
                    break;
                }
            }

            // On growth, the new indexes run up from the old count; for example, going from 1 to 3
            // members queues indexes 1 and 2. On shrink, each of the first m_CurrentMemberCount
            // slots whose player id is no longer in the team is told to leave.
            if (m_CurrentMemberCount != m_Team.Members.Count)
            {
                if (m_Team.Members.Count > m_CurrentMemberCount)
                {
                    int cout = m_Team.Members.Count - m_CurrentMemberCount;
                    int[] addedOrder = new int[cout];
                    for (int i = 0; i < cout; i++)
                    {
                        addedOrder[i] = m_CurrentMemberCount + i;
                    }
                    StartCoroutine(IAddMemberByOrder(addedOrder));
                }
                else
                {
                    for (var i = 0; i < m_CurrentMemberCount; i++)
                    {
                        if (m_Team.Members.Any(member => member.PlayerInfo.Id == m_Slots[i].PlayerId))
                        {
                            continue;
                        }

                        m_Slots[i].Leave();
                    }
                }

                m_CurrentMemberCount = m_Team.Members.Count;
            }

            m_MatchingOk = true;
        };
        // Resumes when the start wait completes.
        yield return m_Team.WaitForStartOK().AsCoroutine();

        // If no membership event ever fired, matching is abandoned. Otherwise the back button is
        // removed, and the team either finishes here (unless arrivals are still animating) or
        // shows a prompt before hiding.
        if (m_MatchingOk == true)
        {
            m_BackButton.SetActive(false);
            if ((m_Team).CanStart == true)
            {
                m_TextAnim.StopAnim();
                if (m_IsRunningAnim == false)
                {
                    StartCoroutine(IFinishMatching());
                }
            }
            else
            {
                PopUp.CreateCommonPrompt("Team is not ready", "Close", () =>
                {
                    HideMatching();
                });
            }
        }
        else
        {
            HideMatching();
        }
    }

    /// <summary>
    /// Tolerates a null array and null entries, and records the state so that ICountDown toggles it
    /// only on change.
    /// </summary>
    private void ShowCountdown(bool show)
    {
        if (m_Countdown == null)
        {
            return;
        }

        for (int i = 0; i < m_Countdown.Length; ++i)
        {
            if (m_Countdown[i] != null)
            {
                m_Countdown[i].SetActive(show);
            }
        }
        m_IsCountdown = show;
    }

    /// <summary>
    /// Stops the text animation when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        m_TextAnim.StopAnim();
    }
}

/*
 * Manages the team's truck: the avatars riding it, the plate naming who is answering and the
 * spinning tires. Init parks the character parents and stacks their depths, and InitTeam builds a
 * label text per member and assigns characters to members in turn. Each round,
 * RebuildCharacterOrder picks four runners starting at the answerer from the active members, and
 * ReorderCharacterPosition rotates m_CharacterOrder so the answerer's character leads.
 * ApplyNewCharacterOrder restacks depths and tweens each character to its slot, and MoveCompleted
 * counts the finished tweens. Update spins the tires from TruckQuizController's rail speed until
 * StopTires is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.Models;
using Solnelix.MiniGames;

public class TruckQuizTeamController : MinigameTeamBaseController
{
    /// <summary>
    /// Set when a member disconnects and cleared at the end of RebuildCharacterOrder.
    /// </summary>
    public bool HasPlayerDisconnect { get; private set; }

    [SerializeField]
    private List<TruckQuizCharacterController> m_Characters;
    [SerializeField]
    private List<GameObject> m_CharacterParent;
    [SerializeField]
    private Transform[] m_Tires;
    [SerializeField]
    private Transform m_CurrentPlayerPlate;
    [SerializeField]
    private UILabel m_CurrentPlayerLabel;
    [SerializeField]
    private UISprite m_CurrentPlayerBackground;
    [SerializeField]
    private TruckController m_TruckCtrl;

    /// <summary>
    /// Slot positions by order index; slot 0, taken by the current answerer after reordering, sits
    /// 65 units right of slot 1 and 20 units higher, and the rest are spaced 55 apart.
    /// </summary>
    private readonly Vector3[] CHARACTER_POSITION = new Vector3[]
    {
        new Vector3(80f, 40f, 0f),
        new Vector3(15f, 20f, 0f),
        new Vector3(-40f, 20f, 0f),
        new Vector3(-95f, 20f, 0f)
    };

    /// <summary>
    /// Null until the first ReorderCharacterPosition; RebuildCharacterOrder branches on whether it
    /// exists.
    /// </summary>
    private List<TruckQuizCharacterController> m_CharacterOrder;
    private short m_CountMoveCompleted;
    private readonly Vector3 PLATE_HIDE = new Vector3(-500f, -170f, 0f);
    private readonly Vector3 PLATE_SHOW = new Vector3(160f, -170f, 0f);
    /// <summary>
    /// Mirrors a character horizontally while it moves toward smaller x.
    /// </summary>
    private readonly Vector3 FLIP = new Vector3(-1f, 1f, 1f);
    private bool m_FirstTimeAnim;
    private bool m_IsRun = true;
    private Dictionary<int, string> m_NameDict;

    public override void Init()
    {
        int depthDelta = 0;
        Vector3 hiddenPos = new Vector3(0, 1000, 0);
        for (int i = 0; i < this.m_Characters.Count; i++)
        {
            // Each character's parent object is moved to y 1000.
            this.m_CharacterParent[i].transform.localPosition = hiddenPos;

            this.m_Characters[i].Init();
            // Each character's depths start one above the previous character's highest, e.g. a
            // first character topping out at 12 makes the next start at 13.
            depthDelta = this.m_Characters[i].SetDepth(depthDelta) + 1;
        }

        this.m_CurrentPlayerPlate.localPosition = PLATE_HIDE;
    }

    public override void InitTeam()
    {
        base.InitTeam();

        this.m_NameDict = new Dictionary<int, string>();
        Team currentTeam = MissionModel.Instance.CurrentTeam;
        int memberCount = currentTeam.Members.Count;
        for (int i = 0; i < memberCount; i++)
        {
            if (currentTeam.Members[i].PlayerInfo.Id == SystemManager.Instance.CurrentProfileBasicInfo.Id)
            {
                // The local player gets a fixed text; every other member gets their name followed
                // by a fixed suffix.
                this.m_NameDict[i] = "あなたが解答中";
            }
            else
            {
                this.m_NameDict[i] = currentTeam.Members[i].PlayerInfo.Name + "さん解答中";
            }
        }

        int depthDelta = 0;
        for (int i = 0; i < this.m_Characters.Count; i++)
        {
            // Characters cycle through the members, e.g. 3 members and 4 characters give team
            // indices 0, 1, 2, 0.
            int teamIndex = i % memberCount;
            int playerId = currentTeam.Members[teamIndex].PlayerInfo.Id;

            this.m_Characters[i].SetData(teamIndex, playerId, this.CHARACTER_POSITION[i]);
            depthDelta = this.m_Characters[i].SetDepth(depthDelta) + 1;
        }
    }

    public override void SetMemberDisconnected(int index)
    {
        this.HasPlayerDisconnect = true;
        base.SetMemberDisconnected(index);
    }

    public void RebuildCharacterOrder(int answererIndex)
    {
        List<int> firstFourRunners = new List<int>();
        // Only team indices 0 to 3 are checked, and inactive members are skipped; with no active
        // member the modulo below divides by zero.
        for (int i = 0; i < GLOBAL.INT_FOUR; i++)
        {
            if (this.IsMemberActive(i))
            {
                firstFourRunners.Add(i);
            }
        }

        // Repeating the active list to length 8 lets a four-long window start at any active member
        // without wrapping. Worked: active [0,2,3] and answerer 3 give cycle 0,2,3,0,2,3,0,2,
        // start 2 and runners 3,0,2,3.
        List<int> eightRunnersCycle = new List<int>();
        for (int j = 0; j < 8; j++)
        {
            eightRunnersCycle.Add(firstFourRunners[j % firstFourRunners.Count]);
        }

        // IndexOf finds the first match, at most position 3, so k + start stays below 8; an
        // answerer who is not active gives -1 and the first read throws.
        int start = eightRunnersCycle.IndexOf(answererIndex);
        int[] thisRoundRunners = new int[4];
        for (int k = 0; k < 4; k++)
        {
            thisRoundRunners[k] = eightRunnersCycle[k + start];
        }

        Team currentTeam = MissionModel.Instance.CurrentTeam;

        if (this.m_CharacterOrder != null)
        {
            List<int> indexList = this.m_CharacterOrder.Select(s => s.TeamIndex).ToList<int>();
            // Finds the character already showing the new leader, so the existing characters are
            // rotated rather than reshuffled.
            int currentLeader = indexList.IndexOf(thisRoundRunners[0]);
            List<TruckQuizCharacterController> ctrls = new List<TruckQuizCharacterController>();
            for (int t1 = 0; t1 < 4; t1++)
            {
                // e.g. currentLeader 2 takes the characters at order positions 2, 3, 0, 1 and
                // gives them runners 0 to 3 of this round.
                int ei = (t1 + currentLeader) % 4;
                TruckQuizCharacterController ctrl = this.m_CharacterOrder[ei];
                ctrl.ResetData(thisRoundRunners[t1], currentTeam.Members[thisRoundRunners[t1]].PlayerInfo.Id);
                ctrls.Add(ctrl);
            }

            this.m_CharacterOrder = ctrls;
            this.ApplyNewCharacterOrder();
        }

        else
        {
            // Before the first reorder, characters take this round's runners by list position and
            // are not moved.
            for (int l = 0; l < 4; l++)
            {
                int teamIndex = thisRoundRunners[l];
                TeamMember member = currentTeam.Members[teamIndex];
                this.m_Characters[l].SetData(teamIndex, member.PlayerInfo.Id);
            }
        }

        this.HasPlayerDisconnect = false;
    }

    public void ReorderCharacterPosition(TruckRunnerData data)
    {
        if (this.m_CharacterOrder == null)
        {
            // The first call takes the first four characters in the order they were assigned in
            // the inspector, with no rotation.
            this.m_CharacterOrder = new List<TruckQuizCharacterController> { this.m_Characters[0], this.m_Characters[1], this.m_Characters[2], this.m_Characters[3] };
        }
        else
        {
            // Rotates the front character to the back, e.g. [A,B,C,D] becomes [B,C,D,A].
            this.m_CharacterOrder.Add(this.m_CharacterOrder[0]);
            this.m_CharacterOrder.RemoveAt(0);

            // If that rotation did not bring the answerer to the front, the order is rotated to
            // start at the answerer's character; if no character has that index, the simple
            // rotation stands.
            if (this.m_CharacterOrder[0].TeamIndex != data.AnswererIndex)
            {
                int index = -1;
                for (int i = 0; i < GLOBAL.INT_FOUR; i++)
                {
                    if (this.m_CharacterOrder[i].TeamIndex == data.AnswererIndex)
                    {
                        index = i;
                        break;
                    }
                }

                if (index != -1)
                {
                    List<TruckQuizCharacterController> ctrlList = new List<TruckQuizCharacterController>();
                    for (int j = 0; j < GLOBAL.INT_FOUR; j++)
                    {
                        ctrlList.Add(this.m_CharacterOrder[index]);
                        index = (index + 1) % 4;
                    }

                    this.m_CharacterOrder = ctrlList;
                }
            }
        }

        this.ApplyNewCharacterOrder();
    }

    public void ShowNameplate(int playerIndex)
    {
        this.m_CurrentPlayerLabel.text = this.m_NameDict[playerIndex];
        // The background sprite uses a two-digit one-based number, e.g. index 0 gives "now_01".
        this.m_CurrentPlayerBackground.spriteName = string.Format("now_{0}", (playerIndex + 1).ToString("D2"));

        HOTween.To(this.m_CurrentPlayerPlate.transform, 0.3f, new TweenParms().Prop("localPosition", this.PLATE_SHOW));
    }

    public void HideNameplate()
    {
        HOTween.To(this.m_CurrentPlayerPlate.transform, 0.3f, new TweenParms().Prop("localPosition", this.PLATE_HIDE));
    }

    public void FirstTimeAnimation()
    {
        this.m_FirstTimeAnim = true;
        // The coroutine runs up to its first wait while the flag is still true; the flag is
        // cleared right after, so the coroutine ends after one 0.1 s wait.
        StartCoroutine(this.RefreshPanel());
        this.m_TruckCtrl.FirstTimeAnimation(null);
        this.m_FirstTimeAnim = false;
    }

    public void ShowTruckSmoke(int speed)
    {
        this.m_TruckCtrl.ShowSmoke(speed);
    }

    public void StopTires()
    {
        this.m_IsRun = false;
    }

    private void Update()
    {
        if (this.m_IsRun == true)
        {
            if (TruckQuizController.Instance.IsStartGame == false)
            {
                return;
            }

            float speed = TruckQuizController.Instance.RailSpeed;

            if (speed >= GLOBAL.INT_ONE)
            {
                for (int i = 0; i < this.m_Tires.Length; i++)
                {
                    // Tires turn 128 degrees per second per unit of speed around negative z, e.g.
                    // speed 2 gives 256 degrees per second; speeds below 1 leave them still.
                    this.m_Tires[i].Rotate(0, 0, -UnityEngine.Time.deltaTime * 128 * speed);
                }
            }
        }
    }

    private void ApplyNewCharacterOrder()
    {
        // Resetting the count lets MoveCompleted run its final step once all tweens of this batch
        // have finished.
        this.m_CountMoveCompleted = 0;

        int depthDelta = 0;
        for (int i = 0; i < this.m_CharacterOrder.Count; i++)
        {
            // Depths are restacked in the new order, so a character later in the order draws above
            // an earlier one.
            depthDelta = this.m_CharacterOrder[i].SetDepth(depthDelta) + 1;

            TruckQuizCharacterController ctrl = this.m_CharacterOrder[i];
            Vector3 position = new Vector3(this.CHARACTER_POSITION[i].x, this.CHARACTER_POSITION[i].y, GLOBAL.INT_ZERO);

            if (position.x < ctrl.Transform.localPosition.x)
            {
                ctrl.Transform.localScale = this.FLIP;
            }
            else
            {
                ctrl.Transform.localScale = Vector3.one;
            }

            // All moves are linear and last 0.4 s, and each tween calls MoveCompleted when it
            // finishes.
            HOTween.To(ctrl.Transform, 0.4f, new TweenParms().Prop("localPosition", position).Ease(EaseType.Linear).OnComplete(this.MoveCompleted));
        }
    }

    private void MoveCompleted()
    {
        this.m_CountMoveCompleted++;
        // Once every move has finished, all characters face forward again, whatever flip they had
        // during the move.
        if (this.m_CountMoveCompleted == this.m_CharacterOrder.Count)
        {
            for (int i = 0; i < this.m_CharacterOrder.Count; i++)
            {
                this.m_CharacterOrder[i].Transform.localScale = Vector3.one;
            }

            // 3 players play only
            if (this.m_ActiveMembers.Count(s => s == true) == 3)
            {
                // With exactly three active members, the last character takes the first
                // character's member data, so that member appears at both ends.
                this.m_CharacterOrder[this.m_CharacterOrder.Count - 1].ResetData(this.m_CharacterOrder[0].TeamIndex, this.m_CharacterOrder[0].PlayerId);
            }
        }
    }

    private IEnumerator RefreshPanel()
    {
        while (this.m_FirstTimeAnim == true)
        {
            yield return new WaitForSeconds(GLOBAL.FLOAT_ZERO_POINT_ONE);
        }
    }

    public bool IsLoadEnd()
    {
        // Returns true only when every character reports loaded; an empty list also returns true.
        for (int i = 0; i < this.m_Characters.Count; i++)
        {
            if (this.m_Characters[i].IsLoadEnd() == false)
            {
                return false;
            }
        }

        return true;
    }
}

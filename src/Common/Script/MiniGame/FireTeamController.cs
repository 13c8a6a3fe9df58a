/*
 * Drives the four on-screen characters of the team minigame. InitTeam maps team members onto the
 * four slots, repeating members when there are fewer than four. NextAnswerer moves the current
 * slot on and marks it. SetAnswerResult plays the answerer's and the others' reaction motions.
 * RebuildCharacterOrder remaps the slots over active members only. StartClimbPotAnim sets a
 * countdown of four that OnThrowLetterCompleted lowers as each character finishes throwing; the
 * outside callback fires with one left, and every character returns home at zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

/// <summary>ミニゲーム用チームコントローラ</summary>
public class FireTeamController : MinigameTeamBaseController
{
	/// <summary>キャラクターコントローラ</summary>
	[SerializeField] private FireCharacterController[] m_Characters;
	/// <summary>名札コントローラ</summary>
	[SerializeField] private FireNameplateController m_NameplateCtrl;
    [SerializeField] private MyRoomFloorDepthController m_DepthController;
	/// <summary>投げ捨て終了時コールバック</summary>
	public Action OnThrowAnimCompleted = null;
	/// <summary>
	/// Set to 4 by StartClimbPotAnim and lowered once per character callback.
	/// </summary>
	private int m_CountCompleted;

    /// <summary>
    /// Set by SetMemberDisconnected and cleared by RebuildCharacterOrder.
    /// </summary>
    public bool HasPlayerDisconnect { get; private set; }

	/// <summary>ドロップ時の座標</summary>
	private readonly Vector3[] POSITION_LIST = new Vector3[]
	{
		new Vector3(-220, -332),
		new Vector3(-80, -343),
		new Vector3(80, -343),
		new Vector3(220, -332)
	};

    /// <summary>現在回答者</summary>
    public int CurrentAnswerer { get; private set; }

	/// <summary>
	/// Keyed by team member index, not by slot; with two members only keys 0 and 1 exist.
	/// </summary>
	private Dictionary<int, string> m_NameDict;	// 名札に表示する名前

	/// <summary>現在ターンの解答者のTransform</summary>
	public Transform CurrentPlayerDishTransform { get { return m_Characters[CurrentAnswerer].BagTransform; } }

	/// <summary>初期化</summary>
	public override void Init()
	{
		m_NameplateCtrl.Init();
		for (int i = 0; i < 4; i++)
		{
			m_Characters[i].Init();
		}
		gameObject.SetActive(false);
	}

	/// <summary>チーム情報初期化</summary>
	public override void InitTeam()
	{
		base.InitTeam();

		Team team = MissionModel.Instance.CurrentTeam;
		m_NameDict = new Dictionary<int, string>();
		IList<TeamMember> members = team.Members;
		for (int i = 0; i < 4; i++)
		{
			// 全員参加していない場合あり。モジュロで回して同じキャラクターを表示する
			int playerIndex = i % members.Count;
			TeamMember member = members[playerIndex];
			m_Characters[i].SetData(playerIndex, member.PlayerInfo.Id);
		    m_Characters[i].OnThrowLetterCompleted = OnThrowLetterCompleted;
			if (member.PlayerInfo.Id == SystemManager.Instance.CurrentProfileBasicInfo.Id)
			{
				m_NameDict[playerIndex] = "あなたが解答中";
			}
			else
			{
				m_NameDict[playerIndex] = member.PlayerInfo.Name + "さん解答中";
			}
		}

	    m_DepthController.Init();
		// Set to -1 so the first NextAnswerer call picks slot 0.
		CurrentAnswerer = -1;
	}

    public override void SetMemberDisconnected(int playerIndex)
    {
        HasPlayerDisconnect = true;
        base.SetMemberDisconnected(playerIndex);
    }

    /// <summary>名札表示</summary>
    public void ShowNameplate()
    {
        // The name is looked up by the slot's team index, because m_NameDict is keyed by member;
        // CurrentAnswerer must already point at a slot.
        int index = m_Characters[CurrentAnswerer].TeamIndex;
        m_NameplateCtrl.Show(CurrentAnswerer, index, m_NameDict[index]);
    }

    /// <summary>名札非表示</summary>
    public void HideNameplate()
    {
        m_NameplateCtrl.Hide();
    }

	/// <summary>ドロップイン開始</summary>
	public void StartDropIn()
	{
		for (int i = 0; i < 4; i++)
		{
			// Entries are staggered 0.1 seconds per slot, and the object is activated after all
			// drops are scheduled.
			m_Characters[i].StartDropAnimation(POSITION_LIST[i], i * 0.1f);
		}

		gameObject.SetActive(true);
	}

	/// <summary>回答結果表示</summary>
	public void SetAnswerResult(bool isAnswerCorrect)
	{
		m_Characters[CurrentAnswerer].ShowAnswerMark(isAnswerCorrect);
		m_Characters[CurrentAnswerer].ShowBag(isAnswerCorrect);

		for (int i = 0; i < 4; i++)
		{
			if (i == CurrentAnswerer)
			{
				if (isAnswerCorrect)
				{
					m_Characters[i].PlayCorrectMotion();
				}
				else
				{
					m_Characters[i].PlayIncorrectMotion();
				}
			}
			else
			{
				if (isAnswerCorrect)
				{
					m_Characters[i].PlayOtherCorrectMotion();
				}
				else
				{
					m_Characters[i].PlayOtherIncorrectMotion();
				}
			}
		}
	}

    /// <summary>回答者順再設定／回答を一通り回した後に次の問題を回し始めるとき</summary>
    /// <param name="answererIndex">新しい回答者のID</param>
    /// <param name="keepCurrentAnswerer">回答者ではない人が問題タイプを選んだときなど、回答者を変更しないときはtrue</param>
    public void RebuildCharacterOrder(int answererIndex, bool keepCurrentAnswerer = false)
	{
		// 参加者インデックスリスト（部屋にいる人のインデックスを順に入れ続ける）
        List<int> activeIndexList = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            if (IsMemberActive(i)) activeIndexList.Add(i);
        }

        List<int> indexList = new List<int>();
        // Eight entries repeat the active list, so a window of four from any of its first
        // positions fits; active [0,2,3] gives 0,2,3,0,2,3,0,2.
        for (int i = 0; i < 8; i++)
        {
            indexList.Add(activeIndexList[i % activeIndexList.Count]);
        }

        int nextAnswerer = answererIndex;
        if (keepCurrentAnswerer)
        {
            // Picks the member for slot 0 so that answererIndex lands in slot CurrentAnswerer + 1,
            // the slot the next NextAnswerer call selects. For example, active [0,1,2,3] with
            // answererIndex 2 and CurrentAnswerer 1 gives offset 0, so member 0 is first and
            // member 2 sits in slot 2.
            int offset = activeIndexList.IndexOf(answererIndex) - CurrentAnswerer - 1;
            while (offset < 0) offset += activeIndexList.Count;
            nextAnswerer = activeIndexList[offset];
        }
        else
        {
            // Resetting means the next NextAnswerer call picks slot 0, which is where
            // answererIndex is placed.
            CurrentAnswerer = -1;
        }

		Team team = MissionModel.Instance.CurrentTeam;
		// The first match lies within the first pass of the repeat, so i + index stays at most 6,
		// inside the eight entries.
		int index = indexList.IndexOf(nextAnswerer);
		int[] indexArray = new int[4];
		for (int i = 0; i < 4; i++)
		{
			indexArray[i] = indexList[i + index];
		}

		for (int i = 0; i < 4; i++)
		{
			int teamIndex = indexArray[i];
			TeamMember member = team.Members[teamIndex];
			// Only the slot data changes; m_NameDict is left as InitTeam built it.
			m_Characters[i].SetData(teamIndex, member.PlayerInfo.Id);
		}

        HasPlayerDisconnect = false;
	}

	/// <summary>次の解答者を決定し、キャラクターを表示する</summary>
    /// <param name="answererIndex">新しい回答者のID</param>
    public void NextAnswerer(int answererIndex)
	{
        // Wraps from slot 3 back to slot 0.
        CurrentAnswerer = (CurrentAnswerer + 1) % 4;
		UpdateCharacterTurn();
	}

	/// <summary>鍋に戻るアニメーション</summary>
	public void StartClimbPotAnim()
	{
		// Sets up the countdown that OnThrowLetterCompleted lowers.
		m_CountCompleted = 4;
		for (int i = 0; i < 4; i++)
		{
			m_Characters[i].HideAnswerMark();
			m_Characters[i].InTurn(false);
			m_Characters[i].PlayAnimation("ClimbPot", i * 0.1f, false);
			m_Characters[i].PlayAvatarMotion("StandAnime");
		}
	}

	/// <summary>全問不正解のアニメーション</summary>
	public void SetAllMiss()
	{
		for (int i = 0; i < 4; i++)
		{
			m_Characters[i].IsAllMiss = true;
		}
	}

	/// <summary>文字投げ終了コールバック</summary>
	private void OnThrowLetterCompleted()
	{
		m_CountCompleted--;
		// With four characters this fires after the third completion, before the final return home
		// at zero.
		if (m_CountCompleted == 1)
		{
			if (OnThrowAnimCompleted != null)
			{
				OnThrowAnimCompleted.Invoke();
			}
		}
		if (m_CountCompleted == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				m_Characters[i].ShowBag(false);
				m_Characters[i].ReturnToBasePosition(i * 0.1f);
				m_Characters[i].PlayAvatarMotion("StandAnime");
			}
		}
	}

	/// <summary>キャラクターごとのターン表示を更新する</summary>
	private void UpdateCharacterTurn()
	{
		for (int i = 0; i < 4; i++)
		{
			if (i == CurrentAnswerer)
			{
				m_Characters[i].InTurn(true);
				m_Characters[i].PlayAvatarMotion("StandAnime");
			}
			else
			{
				m_Characters[i].InTurn(false);
			}
		}
	}

    /// <summary>キャラクターが全員ロードされているかどうか</summary>
    /// <returns>全員ロード完了ならtrue</returns>
    public bool IsLoadEnd()
    {
        for (int i = 0; i < m_Characters.Length; i++)
        {
            // Returns false at the first character that has not finished loading.
            if (m_Characters[i].IsLoadEnd() == false) return false;
        }
        return true;
    }
}

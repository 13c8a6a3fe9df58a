using System.Collections;
using UnityEngine;
using Solnelix.Models;
using Solnelix.MiniGames;

/// <summary>
/// スロットのチームコントローラ。リールごとに、そのリールを担当するプレイヤーのキャラクターを上に立たせる。
/// </summary>
public class SlotTeamController : MinigameTeamBaseController
{
    [SerializeField]
    private SlotCharacterController[] m_Characters;

    public override void Init()
    {
        m_ActiveMembers = null;
    }

    /// <summary>
    /// リールの担当に合わせてキャラクターを設定する（問題ごとに担当が変わる）
    /// </summary>
    public void InitTeam(ChainSlotData data)
    {
        if (m_ActiveMembers == null)
        {
            base.InitTeam();
        }

        Team team = MissionModel.Instance.CurrentTeam;
        for (int i = 0; i < m_Characters.Length; i++)
        {
            int playerIndex = i % team.Members.Count;
            if (data != null && data.ControllingReelIndices != null && i < data.ControllingReelIndices.Length)
            {
                playerIndex = data.ControllingReelIndices[i] % team.Members.Count;
            }
            m_Characters[i].SetData(playerIndex, team.Members[playerIndex].PlayerInfo.Id);
        }
    }

    public bool IsLoadEnd()
    {
        for (int i = 0; i < m_Characters.Length; i++)
        {
            if (!m_Characters[i].IsLoadEnd()) return false;
        }
        return true;
    }

    /// <summary>ゲーム開始：キャラクターがスロットに落ちてくる</summary>
    public IEnumerator IShowStartGameAnim()
    {
        for (int i = 0; i < m_Characters.Length; i++)
        {
            m_Characters[i].PlayAnimes(new string[] { CharaAnimeName.CHARA_ANIME_SLOT_FALLING, CharaAnimeName.CHARA_ANIME_SLOT_LAND, CharaAnimeName.CHARA_ANIME_STAND });
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>リールを止めた担当者のアニメーション</summary>
    public void ShowSelectAnswerAnim(int reelIndex)
    {
        m_Characters[reelIndex].PlayAnime(CharaAnimeName.CHARA_ANIME_JUMP_SELECT);
    }

    /// <summary>リールの選択を戻したときに立ち姿へ戻す</summary>
    public void ResetCharacter(int reelIndex)
    {
        m_Characters[reelIndex].PlayAnime(CharaAnimeName.CHARA_ANIME_STAND);
    }

    /// <summary>正否のアニメーション（引数なしは全員正解）</summary>
    public void ShowAnswerResultAnim(bool[] resultPerReel = null)
    {
        for (int i = 0; i < m_Characters.Length; i++)
        {
            bool right = resultPerReel == null || (i < resultPerReel.Length && resultPerReel[i]);
            m_Characters[i].PlayAnimes(new string[] { right ? CharaAnimeName.CHARA_ANIME_HAPPY : CharaAnimeName.CHARA_ANIME_SAD, CharaAnimeName.CHARA_ANIME_STAND });
        }
    }
}

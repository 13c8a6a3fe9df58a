/*
 * Opponent bingo card: names its background sprite after the player's global id and enlarges the
 * card during a reach event.
 */
using Solnelix.MiniGames;
using Holoville.HOTween;
using UnityEngine;

namespace Bingo
{
	public class BingoOpponentController : BingoCardBase
	{
		[SerializeField]	private UISprite		m_Background;
		[SerializeField]	private GameObject		m_CardObject;
		
		private	bool	m_isPlayer	= false;
		
		public override void Init(int index, PlayerSkillData[] a_skill)
		{
			base.Init(index, a_skill);
			// m_LocalIndex is read after base.Init; global id 2 gives sprite bg_player_03.
			int l_ID = BingoQuizSceneController.Instance.m_Define.GetGlobalId(m_LocalIndex);
			l_ID++;
			m_Background.spriteName = "bg_player_" + l_ID.ToString("00");
		}

		/// <summary>リーチイベント中の演出 </summary>
		public void IsEvent(bool isStart)
		{
			// Scales the card to 1.2 over 0.3 s, and back to 1 when the event ends.
			if(isStart)
			{
				HOTween.To(m_CardObject.transform, 0.3f,
	              new TweenParms().Prop("localScale",   new Vector3(1.2f, 1.2f, 1)));
			}
			else
			{
				HOTween.To(m_CardObject.transform, 0.3f,
	              new TweenParms().Prop("localScale",   new Vector3(1, 1, 1)));
			}
		}
	}
}

/*
 * Drives the player's own bingo card: sets the name plate from the player's global id and turns
 * the 3x3 cell buttons on or off, marking which cells match the current selections.
 */
using Solnelix.MiniGames;
using UnityEngine;

namespace Bingo
{
	public class BingoMyBlockController : BingoCardBase
	{
		[SerializeField]	private UISprite			m_NameBackground;

		/// <summary>
		/// Declared without override, so this version runs only through a BingoMyBlockController
		/// reference; global id 0 gives bg_myname_01.
		/// </summary>
		public void Init( int a_LocalId, PlayerSkillData[] a_skill )
		{
			base.Init( a_LocalId, a_skill );

			//	右下のP登録
			m_NameBackground.spriteName = "bg_myname_" +(BingoQuizSceneController.Instance.m_Define.MyGlobalId +1).ToString("00");
		}


		/// <summary> プレイヤーが押すボタン </summary>
		public void ButtonEnable( bool l_flg)
		{
			if( l_flg )
			{//ボタン有効
				if( !BingoQuizSceneController.Instance.m_RecvData.IsCurrentPlayersTurn )
				{
					return;
				}

				for( int i = 0; i<3; ++i )
				{
					for( int j = 0; j<3; ++j )
					{
						// Searches Selections from index 2 down to 0; l_i ends at the match, or -1
						// if none matches, the same value used when the buttons are off.
						int l_i = 2;
						for( ; l_i >= 0; --l_i )
						{
							if( BingoRuleController.Instance.Selections[l_i] == m_Blocks[i][j].Num() )
							{
								break;
							}
						}
						m_Blocks[i][j].Set_SelectId( l_i );
					}
				}
			}
			else
			{//ボタン無効
				if( m_Blocks != null )
				{
					for( int i = 0; i<m_Blocks.Length; ++i )
					{
						for( int j = 0; j<m_Blocks[i].Length; ++j )
						{
							m_Blocks[i][j].Set_SelectId( -1 );
						}
					}
				}
			}
		}
	}
}

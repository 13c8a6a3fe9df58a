/*
 * Carries the Daifugo values on the shared game data context: master settings copied in by
 * DaifugoGameInfoData, and round, card-count, special-rule and starter values copied in by
 * DaifugoStateData on each state update.
 */
using UnityEngine;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// GameDataを継承したクラスです。
	/// CommonGameDataを継承したクラスでもあるGameDataから追加をするにはこのクラスに記入していくことになるのでご確認を
	/// </summary>
	public class DaifugoData : GameData
	{

        public DaifugoData()
        {
            
        }

		// スタート
		public int STARTER_USER { get; set; }
		// エンドラウンド
		public int MAX_ROUND { get; set; }

        // ラウンド
        public int Round { get; set; }
        // プレイヤーごとの所持カード
        public int[] PlayerCardCount { get; set; }
        // プレイヤーごとの所持ジョーカー
        public int[] JokerCardCount { get; set; }
        // 一度流したカードを持っているカウント
        public int[] FoulCardCount { get; set; }
        // エンド時の最終負けダメージ
        public int[] BornusDamage { get; set; }

        public int Special_Type { get; set; }
        public bool Special_Cut8 { get; set; }
        public bool Special_Back11 { get; set; }
        public bool Special_Evolution { get; set; }
        public bool Special_Stairs { get; set; }

        /// <summary>
        /// Set from the state message, separately from STARTER_USER, which comes from master data.
        /// </summary>
        public int StarterPlayer { get; set; }
		
	}
}

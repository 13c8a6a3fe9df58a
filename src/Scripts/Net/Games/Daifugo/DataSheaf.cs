/*
 * Holds one played set of cards: its player ID, type, number, pair count and up to four card IDs,
 * with -1 marking an unused ID slot. A sheaf starts empty, can be loaded from a deserialized
 * CardSheaf_Json, and Setup copies another sheaf into it.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// カード束データ ベースクラス
	/// </summary>
	public class CardSheaf
	{

        public int GlobalID = -1;					// プレイヤーのID 0~
        public CardType Type = CardType.NotUse;		// モード一バラバラorストレート
        public CardNumber Number = CardNumber.NotUse;	// 値 3~17
        public int Pair = 0;						// 1(シングル)~4(カード)
        public int[] CardID;

        public CardSheaf()
        {
            CardID = new int[4];
            // Init runs after the array exists, so all four slots start at -1.
            Init();

        }

        public void Init(CardSheaf_Json data)
        {
            // With null data every field keeps its previous value.
            if (data == null)
            {
                return;
            }
            GlobalID = data.Player;					// プレイヤーのID 0~
            Type = (CardType)data.Type;				// モード一バラバラorストレート
            Number = (CardNumber)data.Number;		// 値 3~17
            Pair = data.Pair;					// 1(シングル)~4(カード)
            // This takes the JSON array itself, so CardID's length is whatever was sent, not
            // necessarily 4.
            CardID = data.CardID;

        }

        public void Init()
        {
            GlobalID = -1;
            for (int i = 0; i < CardID.Length; i++) CardID[i] = -1;
            Pair   = 0;
            Number = CardNumber.NotUse;
            Type   = CardType.NotUse;
        }

        // ---------- Setup
        /// <summary>
        /// 情報をセットする
        /// </summary>
        public void Setup(CardSheaf select)
        {
            GlobalID = select.GlobalID;					// プレイヤーのID 0~
            Type = select.Type;
            Number = select.Number;
            for (int i = 0; i < CardID.Length; i++)
            {
                // Only the first Pair IDs are copied: Pair 2 with IDs {12, 40, 7, 9} gives {12,
                // 40, -1, -1}, so select.CardID needs at least Pair entries.
                if (i < select.Pair)
                {
                    CardID[i] = select.CardID[i];
                }
                else
                {
                    CardID[i] = -1;
                }
            }
            Pair = select.Pair;
        }

	}
}

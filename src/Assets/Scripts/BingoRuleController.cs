/*
 * Holds the client-side bingo rule state for four players: each 3x3 board, the three current
 * selections, the current turn, the chosen selection and the bingo and reach counts. Init replaces
 * the static Instance with a fresh object. The scene then copies server data in through the setter
 * methods. CheckCallvalue finds where a called number sits on a board, and CheckBingo reports
 * whether anyone has a bingo.
 */
using UnityEngine;
using ZendeTra;
using Holoville.HOTween.Core;
using Solnelix.MiniGames;

namespace Bingo
{
    /// <summary>
    /// ビンゴゲームルール管理
    /// </summary>
    public class BingoRuleController
    {
        private enum VARSION
        {
            TOTAL,
            NOW
        }

        public static BingoRuleController Instance
        {
            get; private set;
        }

        //定数      ブロック数  選択肢数
        public const int BLOCK = 3;
        public const int SELECT = 3;

        public enum TURN_STATUS
        {
            NORMAL,
            SKIP,
            CONTINU
        }

        //ボードの数値情報(0:ダミー/1~9:ビンゴ番号)
        public int[][][] Boards { get; private set; }

        public int[] ReachCount { get; private set; }

        public int Round;
        public int Mode;

        public int[] BingoCount;

        public int[] Selections { get; private set; }

        public int CurrentTurn { get; private set; }

        public int SelectId { get; set; }


        /// <summary>
        /// ルール初期化
        /// </summary>
        public static void Init()
        {
            // Each call discards all previous state. The scene calls it in Initialize before any
            // data arrives.
            Instance = new BingoRuleController();
        }

        public BingoRuleController()
        {
            // Sizes are fixed at four players and 3x3 boards, independent of BLOCK and SELECT, and
            // every entry starts at zero.
            ReachCount = new int[4];
            BingoCount = new int[4];
            Boards = new int[4][][];
            for (int i = 0; i < 4; i++)
            {
                Boards[i] = new int[3][];
                for (int j = 0; j < 3; j++)
                {
                    Boards[i][j] = new int[3];
                }
            }
            Selections = new int[3];


        }


        public void SetBingoFlg(BingoData data)
        {
            // Copies the first four entries of each count array; a data array with fewer entries
            // throws.
            for (int i = 0; i < 4; i++)
            {
                BingoCount[i] = data.BingoCount[i];
                ReachCount[i] = data.ReachCount[i];
            }
        }

        /// <summary>
        /// カード作成
        /// </summary>
        public void CreateCard(BingoData data)
        {
            // Every cell of every board is overwritten, so no earlier card state survives.
            Round = data.Round;

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        Boards[i][j][k] = data.Boards[i][j][k];
                    }
                }
            }
        }
        /// <summary>
        /// 問題作成
        /// </summary>
        public void CreateSelections(int[] data)
        {
            // Only the first three entries are used; a shorter array throws.
            for (int i = 0; i < 3; i++)
            {
                Selections[i] = data[i];
            }
        }
        /// <summary>
        /// SelectIdを入力する()
        /// </summary>
        public void SetSelectId(int data)
        {
            SelectId = data;
        }

        /// <summary>
        /// 現在の手番を入力する
        /// </summary>
        public void SetCurrentTurn(int data)
        {
            CurrentTurn = data;
        }

        /// <summary>
        /// answer(ボードの数値)を受け取り、必要情報を返す
        /// </summary>
        public int[] CheckCallvalue(int playerIndex, int num)
        {
            // The result is {row, column}. The column stays -1 when num is not found in that row.
            int[] WhereIsCalled = new int[2] { -1,-1};

           // The row comes from the number alone. If BINGO_COLUM is 3, num 7 gives (7-1)/3 = 2.
           // Integer division truncates toward zero, so num 0 also gives row 0. A row index past 2
           // throws.
           WhereIsCalled[0] = (num-1) / BingoQuizSceneController.Instance.m_RecvData.BINGO_COLUM;        //行


            // Only the computed row is searched, across BLOCK columns, and the first match wins.
            for (int j = 0; j < BingoRuleController.BLOCK; j++)
            {
                if (Boards[playerIndex][WhereIsCalled[0]][j] == num)
                {
                    WhereIsCalled[1] = j;       //列
                    break;
                }
            }




            return WhereIsCalled;
        }
        /// <summary>
        /// ビンゴ判定
        /// </summary>
        /// <returns></returns>
        public bool CheckBingo()
        {
            // Reads the counts stored by the last SetBingoFlg call.
            for (int i = 0; i < 4; i++)
            {
                if (BingoCount[i] > 0)
                {
                    return true;
                }
            }
            return false;

        }
    }
}

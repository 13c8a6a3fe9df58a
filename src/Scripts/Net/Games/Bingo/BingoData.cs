namespace Solnelix.MiniGames
{
	/// <summary>
	/// ビンゴのゲームデータ（GameData にカードと選択肢、ビンゴ・リーチ数を加えたもの）
	/// </summary>
	public class BingoData : GameData
	{
		public BingoData()
		{
			BINGO_COLUM = 3;
		}

		// スタート
		public int STARTER_USER { get; set; }
		// エンドラウンド
		public int MAX_ROUND { get; set; }
		// カードの列数（番号 1~ を行に直すのに使う）
		public int BINGO_COLUM { get; set; }

		// ラウンド
		public int Round { get; set; }
		// プレイヤーごとのカード [プレイヤー][行][列]（1~:番号、-2以下:開けたマス）
		public int[][][] Boards { get; set; }
		// 今回選べる番号
		public int[] Selections { get; set; }
		// プレイヤーごとのビンゴ数
		public int[] BingoCount { get; set; }
		// プレイヤーごとのリーチ数
		public int[] ReachCount { get; set; }
	}
}

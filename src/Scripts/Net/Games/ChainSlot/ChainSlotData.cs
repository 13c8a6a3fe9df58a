namespace Solnelix.MiniGames
{
	/// <summary>
	/// GameDataを継承したチェインスロットのデータです。
	/// リールごとの担当プレイヤー、リールごとの正否、チームのスコアを追加しています。
	/// </summary>
	public class ChainSlotData : GameData
	{
		/// <summary>リールの数</summary>
		public const int ReelCount = 4;

		public ChainSlotData()
		{
			ControllingReelIndices = new int[ReelCount];
			ResultPerReel = new bool[ReelCount];
		}

		/// <summary>リールごとに担当するプレイヤーのインデックス</summary>
		public int[] ControllingReelIndices { get; set; }

		/// <summary>直前の回答でのリールごとの正否</summary>
		public bool[] ResultPerReel { get; set; }

		/// <summary>チームのスコア</summary>
		public int Score { get; set; }

		/// <summary>
		/// SelectedAnswersをリールの数にそろえる（未選択は-1）
		/// </summary>
		public void ResetSelectedAnswers()
		{
			SelectedAnswers.Clear();
			for (int i = 0; i < ReelCount; i++)
			{
				SelectedAnswers.Add(-1);
			}
		}
	}
}

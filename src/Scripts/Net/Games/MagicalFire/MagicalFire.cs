namespace Solnelix.MiniGames
{
	/// <summary>
	/// マジカルファイア：文字を入れ替えて言葉を作る協力クイズ
	/// 文字の操作は回答（ChooseAnswer）として送る：入れ替えは 入替元*100+入替先（1始まり）、決定は -1、リセットは -2
	/// </summary>
	public class MagicalFire : TurnBasedMiniGame<
		MagicalFireData,							// MyGameNameData
		CommonGameInfoData<MagicalFireData>,		// MyGameNameGameData
		MagicalFireStateData,						// MyGameNameStateData
		CommonQuizResultData<MagicalFireData, MagicalFireStateData>,
		CommonQuizSelectionResultData<MagicalFireData>>
	{
		private const int EXCHANGE_OFFSET = 100;

		/// <summary>
		/// 手札と川の文字を入れ替える（インデックスは1始まり）
		/// </summary>
		public virtual void SendHandAndRiver(int turnCount, int indexA, int indexB)
		{
			MakeAnswer(MiniGameMultiDefine.TurnRecvDataSet(turnCount, indexA * EXCHANGE_OFFSET + indexB));
		}

		/// <summary>
		/// 今の並びで回答する
		/// </summary>
		public virtual void SendAnswerTrigger(int turnCount)
		{
			MakeAnswer(MiniGameMultiDefine.TurnRecvDataSet(turnCount, QuizData.SubmitAnswer));
		}

		/// <summary>
		/// 入れ替えを元に戻す
		/// </summary>
		public virtual void SendLetterReset(int turnCount)
		{
			MakeAnswer(MiniGameMultiDefine.TurnRecvDataSet(turnCount, QuizData.DeleteLastAnswer));
		}
	}
}

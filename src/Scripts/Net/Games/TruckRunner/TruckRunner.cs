using Solnelix.Net.Services;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// トロッコ（トラックランナー）：みんなで協力してクイズに答え、正解でトラックが加速する
	/// </summary>
	public class TruckRunner : TurnBasedMiniGame<
		TruckRunnerData,							// MyGameNameData
		CommonGameInfoData<TruckRunnerData>,		// MyGameNameGameData
		TruckRunnerStateData,						// MyGameNameStateData
		CommonQuizResultData<TruckRunnerData, TruckRunnerStateData>,
		CommonQuizSelectionResultData<TruckRunnerData>>
	{
		/// <summary>
		/// 選ばれた選択肢を覚える（複数選択・入力問題）。-2 は最後に選んだものを取り消す
		/// </summary>
		protected override void OnAnswerChosen(int playerIndex, int answerIndex, AnsweringResult result)
		{
			var selected = DataContext.SelectedAnswers;
			if (answerIndex == QuizData.DeleteLastAnswer)
			{
				if (selected.Count > 0)
				{
					selected.RemoveAt(selected.Count - 1);
				}
			}
			else if (answerIndex >= 0 && result != AnsweringResult.Delete && !selected.Contains(answerIndex))
			{
				selected.Add(answerIndex);
			}
			base.OnAnswerChosen(playerIndex, answerIndex, result);
		}
	}
}

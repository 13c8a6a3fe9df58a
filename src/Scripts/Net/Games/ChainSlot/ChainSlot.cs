using Beltelio.SemanticEvent;
using Solnelix.Net.Services;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// チェインスロット固有の処理。
	/// 回答はリールごとに「リール番号 * ReelOffset + 選択肢番号」で送受信する（選択肢 QuizData.CancelAnswer は取り消し）。
	/// </summary>
	[EventProvider("      AnswerChosen -> answer chosen", "リールの選択（スキルによる削除を含む）が確定されたときに発生します。\n    # 引数：\n        {reelIndex} リールのIndex。\n        {selectionIndex} 選択肢のIndex。", typeof(int), typeof(int))]
	[EventProvider("    AnswerCanceled -> answer is canceled | answer canceled", "リールの選択が取り消されたときに発生します。\n    # 引数：\n        {reelIndex} リールのIndex。", typeof(int))]
	public class ChainSlot : TurnBasedMiniGame<
		ChainSlotData,
		CommonGameInfoData<ChainSlotData>,
		ChainSlotStateData,
		CommonQuizResultData<ChainSlotData, ChainSlotStateData>,
		CommonQuizSelectionResultData<ChainSlotData>>
	{
		/// <summary>回答値の中でリール番号を表す桁</summary>
		public const int ReelOffset = 100;

		public void MakeAnswer(int turnCount, int reelIndex, int choiceIndex)
		{
			Protocol.ChooseAnswer(MiniGameMultiDefine.TurnRecvDataSet(turnCount, reelIndex * ReelOffset + choiceIndex));
		}

		public void Cancel(int turnCount, int reelIndex)
		{
			MakeAnswer(turnCount, reelIndex, QuizData.CancelAnswer);
		}

		protected override void OnTurnStart(QuizSelectionData data)
		{
			DataContext.ResetSelectedAnswers();
			base.OnTurnStart(data);
		}

		protected override void OnAnswerChosen(int playerIndex, int answerIndex, AnsweringResult result)
		{
			int reelIndex = answerIndex / ReelOffset;
			int selectionIndex = answerIndex % ReelOffset;
			if (DataContext.SelectedAnswers.Count < ChainSlotData.ReelCount)
			{
				DataContext.ResetSelectedAnswers();
			}

			if (selectionIndex == QuizData.CancelAnswer)
			{
				DataContext.SelectedAnswers[reelIndex] = -1;
				RaiseEvent(Events["AnswerCanceled"], reelIndex);
				return;
			}

			if (result != AnsweringResult.Delete)
			{
				DataContext.SelectedAnswers[reelIndex] = selectionIndex;
			}
			RaiseEvent(Events["AnswerChosen"], reelIndex, selectionIndex);
		}
	}
}

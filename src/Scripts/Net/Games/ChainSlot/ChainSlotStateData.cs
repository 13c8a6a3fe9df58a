using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ChainSlotStateData
		: CommonStateData<ChainSlotData>
	{
		public ChainSlotStateData()
		{
		}

		/// <summary>リールごとの担当プレイヤー</summary>
		[JsonProperty("controlling_reels")]
		public int[] ControllingReelIndices { get; private set; }

		/// <summary>リールごとの選択（未選択は-1、選択不能はint.MaxValue）</summary>
		[JsonProperty("selected_answers")]
		public int[] SelectedAnswers { get; private set; }

		/// <summary>直前の回答でのリールごとの正否</summary>
		[JsonProperty("result_per_reel")]
		public bool[] ResultPerReel { get; private set; }

		[JsonProperty("score")]
		public int Score { get; private set; }

		public override void ApplyToDataContext(ChainSlotData data)
		{
			base.ApplyToDataContext(data);

			if (ControllingReelIndices != null)
			{
				data.ControllingReelIndices = ControllingReelIndices;
			}
			if (SelectedAnswers != null)
			{
				data.SelectedAnswers.Clear();
				data.SelectedAnswers.AddRange(SelectedAnswers);
			}
			if (ResultPerReel != null)
			{
				data.ResultPerReel = ResultPerReel;
			}
			data.Score = Score;
		}
	}
}

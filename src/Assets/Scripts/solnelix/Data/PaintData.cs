using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PaintData : IUnique<int>
	{
		public PaintData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("title")]
		public string Title { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		public PaintCompletionInfo CurrentProgress
		{
			get
			{
				return GameDb.TableExists<PaintCompletionInfo>()
					? GameDb.From<PaintCompletionInfo>().FirstOrDefault(p => p.Data != null && p.Data.Id == Id)
					: null;
			}
		}

		public IList<PaintPieceData> RequiredPieces
		{
			get { return GameDb.From<PaintPieceData>().Where(p => p.PaintData != null && p.PaintData.Id == Id).OrderBy(p => p.Id).ToList(); }
		}

		public IList<PaintCompletionRewardData> Rewards
		{
			get { return GameDb.From<PaintCompletionRewardData>().Where(r => r.PaintData != null && r.PaintData.Id == Id).OrderBy(r => r.RewardRound).ToList(); }
		}

		public PaintCompletionRewardData InitialReward
		{
			get { return Rewards.FirstOrDefault(); }
		}

		public PaintPieceData SearchPiece(int pieceId)
		{
			return RequiredPieces.FirstOrDefault(p => p.Id == pieceId);
		}
	}
}

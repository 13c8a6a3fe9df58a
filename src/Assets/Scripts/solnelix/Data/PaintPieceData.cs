using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PaintPieceData : IUnique<int>
	{
		[JsonProperty("paint_id")]
		private int _paintId;

		public PaintPieceData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("rarity")]
		public int Rarity { get; private set; }

		public PaintData PaintData
		{
			get { return GameDb.From<PaintData>().Get(_paintId); }
		}

		public PaintPieceCollectionInfo CurrentProgress
		{
			get
			{
				return GameDb.TableExists<PaintPieceCollectionInfo>()
					? GameDb.From<PaintPieceCollectionInfo>().FirstOrDefault(p => p.Data != null && p.Data.Id == Id)
					: null;
			}
		}
	}
}

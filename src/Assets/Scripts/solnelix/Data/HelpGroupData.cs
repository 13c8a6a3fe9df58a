using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class HelpGroupData : IUnique<int>
	{
		public HelpGroupData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("title")]
		public string Title { get; private set; }

		[JsonProperty("sort")]
		public int Order { get; private set; }

		public IEnumerable<HelpItemData> GetHelpItems()
		{
			return GameDb.From<HelpItemData>().Where(h => h.GroupId == Id).OrderBy(h => h.Order);
		}
	}
}

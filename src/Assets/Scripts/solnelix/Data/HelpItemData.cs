using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class HelpItemData : IUnique<int>
	{
		public HelpItemData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("help_group_id")]
		public int GroupId { get; private set; }

		[JsonProperty("sort")]
		public int Order { get; private set; }

		[JsonProperty("title")]
		public string Title { get; private set; }

		[JsonProperty("content")]
		public string Content { get; private set; }
	}
}

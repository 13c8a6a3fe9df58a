using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MyPageBackgroundData : IUnique<int>
	{
		public MyPageBackgroundData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("start_at")]
		private long _startAt;

		[JsonProperty("end_at")]
		private long _endAt;

		public long Timestamp
		{
			get { return _startAt; }
		}

		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt); }
		}
	}
}

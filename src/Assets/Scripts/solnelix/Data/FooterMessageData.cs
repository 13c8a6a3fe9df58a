/*
 * Maps footer text entries, each bound to a page and a time window. GetMessageForPage takes the
 * entries for that page that are inside their window, picks the one with the latest start, and
 * returns its text, or null when none match.
 */
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class FooterMessageData : IUnique<int>
	{
		[JsonProperty("start_at")]
		private long _startAt;
		[JsonProperty("end_at")]
		private long _endAt;

		public FooterMessageData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("pages")]
		public FooterMessagePage Page { get; private set; }

		[JsonProperty("caption")]
		public string Content { get; private set; }

		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt); }
		}

		public static string GetMessageForPage(FooterMessagePage page)
		{
			var message = GameDb.From<FooterMessageData>().Where(m => m.Page == page && m.WithinTimeWindow)
				.OrderByDescending(m => m._startAt).FirstOrDefault();
			return message == null ? null : message.Content;
		}
	}
}

/*
 * Json-mapped host, port and puid for a server endpoint, plus a shared two-slot static array of
 * current hosts.
 */
using Beltelio.Net.Http;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class HostData {
		[JsonProperty("host")]
		public string host;
		
		[JsonProperty("port")]
		public int port;
		
		[JsonProperty("puid")]
		public ulong puid;

		public static HostData[] _currentHost = new HostData[2];
	}
}

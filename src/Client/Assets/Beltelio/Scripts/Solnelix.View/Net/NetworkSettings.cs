/*
 * Process-wide network settings, loaded once by the static constructor from Configuration with
 * fallback defaults, plus ServerAddress for parsing "uri|description" strings. Development hosts
 * are config keys containing DevelopmentHost followed by digits. When any exist, the first in key
 * order replaces the configured HostUri. CreateEndPoint and MainRelay build MlnEndpoint values
 * with the same packed address layout.
 */
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Solnelix.Net.Mln;

namespace Solnelix.Net
{
	public struct ServerAddress
	{
		private readonly string _description;
		private readonly System.Uri _uri;

		private ServerAddress(string uri, string description)
		{
			_uri = new System.Uri(uri);
			_description = description;
		}

		private static readonly char[] _sSeparator = { '|' };

		public System.Uri Uri { get { return _uri; } }
		public string Description { get { return _description; } }

		public void SetAsDefault()
		{
			NetworkSettings.HostUri = Uri;
		}

		public static ServerAddress Parse(string address)
		{
			var split = address.Split(_sSeparator, 2, System.StringSplitOptions.RemoveEmptyEntries);
			var description = split.Length == 2 ? split[1] : "<empty>";
			var uri = split[0];

			return new ServerAddress(uri, description);
		}
	}

	public static class NetworkSettings
	{
		public static int Port { get; set; }
		
		public static MlnEndpoint MainRelay { get; set; }
		
		public static float TcpTimeout { get; set; }
		public static float HttpTimeout { get; set; }
		public static float ClientHealthCheckInterval { get; set; }
		
		public static System.Uri HostUri { get; set; }
		public static IList<ServerAddress> DevelopmentHosts { get; private set; }

		public static string TestServerAddress { get; set; }

		public static int LobbyRoomNumber = 1;

		static NetworkSettings()
		{
			var config = Configuration.Current;
			
			TcpTimeout = config.GetSingle("TcpTimeout", 5f);
			HttpTimeout = config.GetSingle("HttpTimeout", 30f);
			ClientHealthCheckInterval = config.GetSingle("ClientHealthCheckInterval", 15f);
			
			// HostUri is set before ReadDevelopmentHosts so that a development host, when present,
			// overrides it.
			HostUri = new System.Uri(config.GetString("HostUri", "https://game-server.example"));
			
			ReadDevelopmentHosts(config);
			
			TestServerAddress = config.GetString("TestServerAddress");
			
			// Packs the address the same way as CreateEndPoint, but with a fixed id.
			MainRelay = new MlnEndpoint(
				(int)MlnAddressType.Mobile,
				(16384UL << 32) | (ulong)MlnMobileDistType.Normal,
				typeof(IHandshakeClient));
			Port = 6500;
			LobbyRoomNumber = 1;
		}

		/// <summary>
		/// Places puid in the upper 32 bits and the dist type in the lower 32. Bits of puid above
		/// 32 are shifted out. Example: puid 3 gives 0x0000000300000000 | Normal.
		/// </summary>
		public static MlnEndpoint CreateEndPoint(ulong puid)
		{
			return new MlnEndpoint(
				(int)MlnAddressType.Mobile, (puid << 32) | (ulong)MlnMobileDistType.Normal,
				typeof(IHandshakeClient));
		}

		private static void ReadDevelopmentHosts(Configuration config)
		{
			var devHosts = new List<ServerAddress>();
			// Keys sort as strings, so DevelopmentHost10 comes before DevelopmentHost2. The regex
			// is unanchored, so any key merely containing the pattern also matches.
			foreach (var entry in config.Entries.OrderBy(e => e.Key))
			{
				if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, @"DevelopmentHost\d+"))
				{
					devHosts.Add(ServerAddress.Parse(entry.Value));
				}
			}
			DevelopmentHosts = devHosts.AsReadOnly();

			if (DevelopmentHosts.Count > 0)
			{
				DevelopmentHosts[0].SetAsDefault();
			}
		}
	}
}

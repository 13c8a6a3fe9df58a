/*
 * Holds a private send_date timestamp read from JSON, used as ProfileResult.Yell.
 */
using Beltelio;
using Beltelio.Gui.HttpRequest;
using Beltelio.Net.Http;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class YellInfo
    {
        [JsonProperty("send_date")]
        long _sendTimestamp;
    }
}

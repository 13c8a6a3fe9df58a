/*
 * Singleton model whose SyncTime calls GET /api/ping, as declared by the UseApi attribute. It
 * deserializes the response into TickResult and logs its tick value.
 */
using UnityEngine;
using Beltelio;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;
using MiniJSON;

namespace Solnelix.Models
{
    public class DebugModel : ModelBase
    {
        /// <summary>
        /// AutoSingleton holds the instance; Instance casts it to DebugModel.
        /// </summary>
        static AutoSingleton<DebugModel> _sInstance = new AutoSingleton<DebugModel>();
        public static DebugModel Instance
        {
            get
            {
                return (DebugModel)_sInstance;
            }
        }

        [JsonObject(MemberSerialization.OptIn)]
        private class TickResult
        {
            /// <summary>
            /// Filled from the "tick" key; because of OptIn, only members marked JsonProperty are
            /// read.
            /// </summary>
            [JsonProperty("tick")]
            public long Tick{ get; private set;}
        }

        const string PLATFORM_NAME = "android";

        internal static bool UpdateLock = false;

        [UseApi("GET", "/api/ping")]
        public Operation SyncTime()
        {
            return CallApi().DeserializeAs<TickResult>((resp)=>{
                Debug.Log(resp.Result.Tick);
            });
        }
    }
}

/*
 * Defines the envelope of every server reply: timestamp, error code and message, master data
 * version, and, in the generic subclass, the typed result. OptIn serialization means only
 * JsonProperty members are read, and Json.NET fills the private setters. HandleError uses
 * ErrorCode and DataVersion to route each reply.
 */
using Newtonsoft.Json;


namespace Solnelix.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class JsonResponse
    {
        public JsonResponse()
        {
        }

        [JsonProperty("timestamp")]
        public long Timestamp
        {
            get;
            private set;
        }

        [JsonProperty("error_code")]
        public int ErrorCode
        {
            get;
            private set;
        }

        [JsonProperty("error_message")]
        public string ErrorMessage
        {
            get;
            private set;
        }

        [JsonProperty("master_data_version")]
        public int DataVersion
        {
            get;
            private set;
        }

		public bool isMaintenance()
		{
			if (ErrorCode == 100091) {
				return true;
			}
			return false;
		}

		public bool isAppVersion()
		{
			if (ErrorCode == 100092) {
				return true;
			}
			return false;
		}

		public bool isPreReleaseEnd() 
		{
			if (ErrorCode == 100099) {
				return true;
			}
			return false;
		}

		public bool isReloadError() 
		{
			// Matches eight specific codes; any other nonzero code returns false.
			if (ErrorCode == 100001 || ErrorCode == 100002 || ErrorCode == 100003 || ErrorCode == 100004 || ErrorCode == 100005 || ErrorCode == 100006 || ErrorCode == 100017 || ErrorCode == 100086) {
				return true;
			}
			return false;
		}
    }
	
	[JsonObject(MemberSerialization.OptIn)]
    public class JsonResponse<TResult> : JsonResponse
    {
        public JsonResponse()
        {
        }

        /// <summary>
        /// Left at default(TResult) when the reply has no result field.
        /// </summary>
        [JsonProperty("result")]
        public TResult Result
        {
            get;
            private set;
        }
    }
}

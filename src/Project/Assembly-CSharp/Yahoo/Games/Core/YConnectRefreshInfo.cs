/*
 * Holds a token-refresh response parsed from JSON by LitJson, adding a numeric expiry and a
 * success flag.
 */
using System;

namespace Yahoo.Games.Core
{
	public class YConnectRefreshInfo
	{
		public string resultString {get; set;}
		public string accessToken {get; set;}
		public string tokenExp {get; set;}
		public bool result {get; set;}
		public string message {get; set;}
		public int tokenExpiration {get; set;}

		/// <summary>
		/// Throws if tokenExp is not an integer or resultString is missing; result is true only for
		/// the exact lowercase string true.
		/// </summary>
		public static YConnectRefreshInfo initWithJson(string jsonString) {
			YConnectRefreshInfo data = LitJson.JsonMapper.ToObject<YConnectRefreshInfo>(jsonString);
			data.tokenExpiration = Int32.Parse(data.tokenExp);
			if(data.resultString.Equals("true")){
				data.result = true;
			}else{
				data.result = false;
			}
			return data;
		}
	}
}

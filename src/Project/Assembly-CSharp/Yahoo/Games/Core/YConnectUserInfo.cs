/*
 * Holds a sign-in response parsed from JSON by LitJson, plus derived expiry numbers and a success
 * flag.
 */
using System;

namespace Yahoo.Games.Core
{
	public class YConnectUserInfo
	{
		public string userId {get; set;}
		public string locale {get; set;}
		public string name {get; set;}
		public string givenName {get; set;}
		public string familyName {get; set;}
		public string gender {get; set;}
		public string birthday {get; set;}
		public string accessToken {get; set;}
		public string refreshToken {get; set;}
		public string resultString {get; set;}
		public string tokenExp {get; set;}
		public int tokenExpiration {get; set;}
		public int refreshExpiration {get; set;}
		public bool result {get; set;}

		/// <summary>
		/// tokenExpiration is parsed from tokenExp, and only on success is refreshExpiration set to
		/// tokenExpiration + 2415600, e.g. 3600 gives 2419200; throws if tokenExp is non-numeric or
		/// resultString is null.
		/// </summary>
		public static YConnectUserInfo initWithJson(string jsonString) {
			YConnectUserInfo data = LitJson.JsonMapper.ToObject<YConnectUserInfo>(jsonString);
			data.tokenExpiration = Int32.Parse(data.tokenExp);
			if(data.resultString.Equals("true")){
				data.result = true;
				data.refreshExpiration = data.tokenExpiration+2415600;
			}else{
				data.result = false;
			}
			return data;
		}
	}
}

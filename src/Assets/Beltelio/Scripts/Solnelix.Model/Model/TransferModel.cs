/*
 * Sends one form-encoded POST to the transfer endpoint and returns the server's status.
 * SetTransfer defaults param2 to 0 and forwards to ApiSetTransfer, which builds the form and
 * deserializes the reply. The TransferResult is then unwrapped from its JsonResponse.
 */
using UnityEngine;
using Beltelio;
using Solnelix.Net;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Beltelio.Threading;
using Beltelio.Diagnostics;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TransferResult
	{
		/// <summary>
		/// ステータス
		/// </summary>
		[JsonProperty("status")]
		public int status;
	}

	public class TransferModel : ModelBase
	{
		public TransferModel()
		{
		}

		/// <summary>
		/// Same singleton pattern as the other models, relying on AutoSingleton's implicit
		/// conversion to TransferModel.
		/// </summary>
		private static AutoSingleton<TransferModel> _sInstance = new AutoSingleton<TransferModel>();
		public static TransferModel Instance
		{
			get { return _sInstance; }
		}
		
		/// <summary>
		/// ゲームデータ引っ越し
		/// </summary>
		/// <returns>ステータス（TransferResult）</returns>
		[UseApi("POST", "/api/transfer/set_external_service")]
		private Operation<JsonResponse<TransferResult>> ApiSetTransfer(int type, string param1, int param2)
		{
			// All three values go out as strings. A param2 of 0 is still sent as "0", so every
			// request carries all three fields.
			var form = new HttpFormUrlEncodedContent();
			form.Data["type"] = type.ToString();
			form.Data["param1"] = param1;
			form.Data["param2"] = param2.ToString();
			
			return CallApi(form)
				.DeserializeAs<TransferResult>();
		}

		/// <summary>
		/// ゲームデータ引っ越し
		/// </summary>
		/// <returns>ステータス（TransferResult）</returns>
		public Operation<TransferResult> SetTransfer(int type, string param1, int param2 = 0)
		{
			return ApiSetTransfer(type, param1, param2)
				.Reduce(api =>
				        {
					TransferResult value = api.Result.Result;
					
					return Operation<TransferResult>.Complete(value);
				});
		}
	}
}

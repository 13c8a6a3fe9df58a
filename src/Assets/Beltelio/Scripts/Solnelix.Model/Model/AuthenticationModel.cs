using System;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// 認証（ユーザー登録・ログイン・データ引き継ぎ）.
	/// 登録で受け取ったトークンをセッションに保持し、ログイン時はチャレンジにトークンで応答してセッションを開始、プロフィールを読み込む.
	/// </summary>
	public class AuthenticationModel : ModelBase
	{
		private static AutoSingleton<AuthenticationModel> _sInstance = new AutoSingleton<AuthenticationModel>();
		public static AuthenticationModel Instance
		{
			get { return _sInstance; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class SignUpResult
		{
			[JsonProperty("token")]
			public string Token { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class ChallengeResult
		{
			[JsonProperty("challenge_code")]
			public string ChallengeCode { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class SignInResult
		{
			[JsonProperty("session_id")]
			public string SessionId { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class TransferPasswordResult
		{
			[JsonProperty("user_id")]
			public int UserId { get; private set; }

			[JsonProperty("password")]
			public string Password { get; private set; }
		}

		[UseApi("POST", "/api/signup")]
		Operation<JsonResponse<SignUpResult>> ApiSignUp(string name, int hairId, int faceId, int bodyId, int footId)
		{
			var content = new HttpFormUrlEncodedContent { Data = {
				{ "nickname", name },
				{ "hair_id", hairId.ToString() },
				{ "face_id", faceId.ToString() },
				{ "body_id", bodyId.ToString() },
				{ "foot_id", footId.ToString() },
			}};
			return CallApi(content).DeserializeAs<SignUpResult>();
		}

		[UseApi("POST", "/api/challenge")]
		Operation<JsonResponse<ChallengeResult>> ApiChallenge()
		{
			var content = new HttpFormUrlEncodedContent();
			content.Data["token"] = Session.Token;
			return CallApi(content).DeserializeAs<ChallengeResult>();
		}

		[UseApi("POST", "/api/signin")]
		Operation<JsonResponse<SignInResult>> ApiSignIn()
		{
			var content = new HttpFormUrlEncodedContent();
			content.Data["token"] = Session.Token;
			content.Data["challenge_response"] = Session.GetChallengeResponse();
			return CallApi(content).DeserializeAs<SignInResult>();
		}

		[UseApi("POST", "/api/transfer/password")]
		Operation<JsonResponse<TransferPasswordResult>> ApiTransferPassword()
		{
			return CallApi().DeserializeAs<TransferPasswordResult>();
		}

		[UseApi("POST", "/api/transfer/signin")]
		Operation<JsonResponse<SignUpResult>> ApiTransferSignIn(int userId, string password)
		{
			var content = new HttpFormUrlEncodedContent();
			content.Data["user_id"] = userId.ToString();
			content.Data["password"] = password;
			return CallApi(content).DeserializeAs<SignUpResult>();
		}

		public bool IsRegistered
		{
			get { return Session.IsRegistered; }
		}

		public bool IsSignedIn
		{
			get { return Session.IsSignedIn; }
		}

		/// <summary>
		/// 端末のユーザー情報（トークン・セッション）を破棄.
		/// </summary>
		public void ResetUser()
		{
			Session.ResetToken();
		}

		public Operation SignUpAsync(string name, int hairId, int faceId, int bodyEquipmentId, int footEquipmentId)
		{
			return ApiSignUp(name, hairId, faceId, bodyEquipmentId, footEquipmentId)
				.Reduce(api =>
				{
					Session.Token = api.Result.Result.Token;
					return SignInAsync();
				});
		}

		public Operation SignInAsync()
		{
			Session.ResetSession();
			return OperationSequence.Run(
				_ => ApiChallenge().ContinueWith(api => { Session.ChallengeCode = api.Result.Result.ChallengeCode; }),
				_ => ApiSignIn().ContinueWith(api =>
				{
					Session.SetSessionId(api.Result.Result.SessionId);
					Session.SetSignInStatus(true);
				}),
				_ => ProfileModel.Instance.RefreshAsync()
			);
		}

		/// <summary>
		/// 引き継ぎログイン. 引き継ぎ元のトークンに置き換える（この後ログインし直す）.
		/// </summary>
		public Operation TransferSignInAsync(int userId, string password)
		{
			return ApiTransferSignIn(userId, password).ContinueWith(api =>
			{
				Session.ResetToken();
				Session.Token = api.Result.Result.Token;
			});
		}

		/// <summary>
		/// 引き継ぎ用のユーザーIDとパスワードを発行.
		/// </summary>
		public Operation<Tuple<int, string>> GetTransferPasswordAsync()
		{
			return ApiTransferPassword().Select(result => Tuple.Create(result.UserId, result.Password));
		}
	}
}

using System;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// Sign-up, sign-in and data transfer. Sign-up gives the player's token, kept in the session context;
	/// sign-in answers the server's challenge with the token and opens a session, then reads the player's profile.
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
		/// Forgets the player on this device (the token and the session).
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
		/// Takes over the player of another device: its token replaces this one; sign in again afterwards.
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
		/// Issues the user id and password with which another device takes this player over.
		/// </summary>
		public Operation<Tuple<int, string>> GetTransferPasswordAsync()
		{
			return ApiTransferPassword().Select(result => Tuple.Create(result.UserId, result.Password));
		}
	}
}

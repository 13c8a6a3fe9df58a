using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using Beltelio.Net.Http;
using Newtonsoft.Json.Linq;
using Solnelix;
using Solnelix.Models;
using Solnelix.Net;
using Solnelix.Net.Http;
using Xunit;

namespace Game.Tests
{
	// The net area's jobs against the game server stand-in, each on a data folder of the test's own.
	public class NetTests : Play
	{
		readonly string data;

		public NetTests()
		{
			data = DataCopy();
			// a fresh start of the app: no services, no session, no versions, the app's own retry policy
			GameServices.Shutdown();
			Beltelio.Practices.ServiceLocation.ServiceLocator.Current = null;
			SessionContext.SetCurrentSessionContext(new SolnelixSessionContext());
			VersionContext.SetCurrentVersionContext(new SolnelixVersionContext());
			RetryContext.SetCurrentRetryContext(null);
		}

		public override void Dispose()
		{
			base.Dispose();
			RetryContext.SetCurrentRetryContext(null);
			ErrorContext.SetErrorContext(null);
		}

		void Edit(string route, Action<JObject> change)
		{
			var file = Path.Combine(data, route);
			var json = JObject.Parse(File.ReadAllText(file));
			change(json);
			File.WriteAllText(file, json.ToString());
		}

		const string RequiredVersion = "api/android/required_version.json";
		const string MasterData = "product/Android/api/master_data_1_0_6.json";

		static T Done<T>(T op) where T : Operation
		{
			Until(() => op.IsCompleted, 10f);
			return op;
		}

		static void Succeeds(Operation op)
		{
			Done(op);
			Assert.True(op.Success, op.Status + " " + op.Exception);
		}

		static SolnelixSessionContext Session
		{
			get { return (SolnelixSessionContext)SessionContext.Current; }
		}

		// the errors that reach the game's error context
		class Errors : SolnelixErrorContext
		{
			public readonly List<object> Posted = new List<object>();
			public override Operation Post(object error) { Posted.Add(error); return base.Post(error); }
		}

		static Errors WatchErrors()
		{
			var errors = new Errors();
			ErrorContext.SetErrorContext(errors);
			return errors;
		}

		static bool Shows(string text)
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == text);
		}

		[Fact]
		public void BootSyncsTimeChecksVersionAndFillsGameDb()
		{
			Edit("api/ping.json", j => j["result"]["tick"] = 1600000000);
			Edit(MasterData, j => j["result"]["privacy_policy"] = "test policy");
			Boot(data);

			Succeeds(AppModel.Instance.BootAsync());

			Assert.Equal(ServerTime.FromUnixTime(1600000000), SessionContext.Current.ServerTime.Now, TimeSpan.FromSeconds(5));
			Assert.Equal(1, VersionContext.Current.DataVersion);
			Assert.False(AppModel.Instance.NeedUpdate);
			Assert.Equal("test policy", LegalInformations.PrivacyPolicy);
			Assert.Contains(GameDb.From<EquipmentData>(), e => e.Id == 101);
		}

		[Fact]
		public void MasterDataIsDownloadedAgainOnlyForANewDataVersion()
		{
			Edit(MasterData, j => j["result"]["privacy_policy"] = "first");
			Boot(data);
			Succeeds(AppModel.Instance.BootAsync());
			Run(1);

			// same data version: the cache is read, the server's new text is not fetched
			Edit(MasterData, j => j["result"]["privacy_policy"] = "second");
			Succeeds(AppModel.Instance.BootAsync());
			Assert.Equal("first", LegalInformations.PrivacyPolicy);

			// a cache that can't be read: downloaded
			File.WriteAllText(Path.Combine(UnityEngine.Application.temporaryCachePath, "mdcache"), "not bson");
			Succeeds(AppModel.Instance.BootAsync());
			Assert.Equal("second", LegalInformations.PrivacyPolicy);
			Run(1);

			// a newer data version: downloaded
			Edit(RequiredVersion, j => j["result"]["master_data_version"] = 2);
			Edit(MasterData, j => { j["result"]["version"] = 2; j["result"]["privacy_policy"] = "third"; });
			Succeeds(AppModel.Instance.BootAsync());
			Assert.Equal("third", LegalInformations.PrivacyPolicy);
			Assert.Equal(2, VersionContext.Current.DataVersion);
		}

		[Fact]
		public void ANewerRequiredVersionMeansMustUpdate()
		{
			Boot(data);
			// the client is 1.0.6; the server writes versions as Perl numbers, read as major.minor.0.build (1.000007 is
			// 1.0.0.7, older than 1.0.6; 1.001000 is 1.1.0.0)
			foreach (var c in new[] { Tuple.Create(1.000007, false), Tuple.Create(1.001000, true) })
			{
				Edit(RequiredVersion, j => { j["result"]["required_version"] = c.Item1; j["result"]["lastest_version"] = c.Item1; });
				Succeeds(AppModel.Instance.BootAsync());
				Assert.True(c.Item2 == AppModel.Instance.NeedUpdate, c.Item1 + " must update: " + c.Item2);
				Assert.True(c.Item2 == AppModel.Instance.HasNewVersion, c.Item1 + " is newer: " + c.Item2);
			}
		}

		[Fact]
		public void SignUpThenSignInOpensASessionAndLoadsTheProfile()
		{
			Edit("api/signup.json", j => j["result"]["token"] = "token-1");
			Edit("api/challenge.json", j => j["result"]["challenge_code"] = "challenge-1");
			Edit("api/signin.json", j => j["result"]["session_id"] = "session-1");
			Edit("api/userinfo.json", j => j["result"]["user"]["nickname"] = "Tester");
			Boot(data);
			Succeeds(AppModel.Instance.BootAsync());
			Assert.False(AuthenticationModel.Instance.IsRegistered);

			Succeeds(AuthenticationModel.Instance.SignUpAsync("Tester", 1, 2, 101, 201));

			Assert.True(AuthenticationModel.Instance.IsRegistered);
			Assert.True(AuthenticationModel.Instance.IsSignedIn);
			Assert.Equal("token-1", Session.Token);
			Assert.Equal("challenge-1", Session.ChallengeCode);
			Assert.Equal("session-1", Session.SessionId);
			Assert.Equal("Tester", ProfileModel.Instance.CurrentPlayer.BasicInfo.Name);

			// the next start: the token is kept, sign-in alone opens a new session
			SessionContext.SetCurrentSessionContext(new SolnelixSessionContext());
			Edit("api/signin.json", j => j["result"]["session_id"] = "session-2");
			Assert.True(AuthenticationModel.Instance.IsRegistered);
			Assert.False(AuthenticationModel.Instance.IsSignedIn);
			Succeeds(AuthenticationModel.Instance.SignInAsync());
			Assert.Equal("session-2", Session.SessionId);
			Assert.Equal("Tester", ProfileModel.Instance.CurrentPlayer.BasicInfo.Name);
		}

		[Fact]
		public void ARefusedSignUpShowsTheServersMessageOverTheNameField()
		{
			File.WriteAllText(Path.Combine(data, "api/signup.json"), "{\"error_code\": 1030, \"error_message\": \"登録できません\"}");
			Boot(data);
			var page = ToRegistration();
			Tap(Field<UnityEngine.GameObject>(page, "m_InputContainer").transform.Find("Random"));
			TypeName(page, "たろう");
			Tap(Field<UnityEngine.GameObject>(page, "m_OKButton"));
			Tap(Field<UnityEngine.GameObject>(page, "m_ResultContainer").transform.Find("Reg"));

			Until(() => Find<CommonPopupController>() != null && Field<UnityEngine.GameObject>(page, "m_InputContainer").activeSelf, 10f);
			Assert.Equal("登録できません", Field<UILabel>(Find<CommonPopupController>(), "m_Content").text);
			Assert.False(AuthenticationModel.Instance.IsRegistered);
		}

		[Fact]
		public void TheFilterChainCarriesTheSessionAndTheAppVersionOnARealRequest()
		{
			Edit("api/signin.json", j => j["result"]["session_id"] = "session-1");
			Edit("api/ping.json", j => j["result"]["tick"] = 1600000000);
			Boot(data);
			Succeeds(AppModel.Instance.BootAsync());
			Succeeds(AuthenticationModel.Instance.SignUpAsync("Tester", 1, 2, 101, 201));

			var get = Done(ModelBase.ApiClient.GetAsync(new Uri(NetworkSettings.HostUri, "/api/ping")));

			Assert.True(get.Success, "" + get.Exception);
			var request = get.Result.RequestMessage;
			Assert.Equal(HttpStatusCode.Ok, get.Result.StatusCode);
			Assert.Equal("session-1", request.Headers[HttpSessionFilter.SessionIdHeader]);
			Assert.Equal("1.0.6", request.Headers["X-App-Version"]);
			var json = Assert.IsType<HttpJsonContent>(get.Result.Content);
			Assert.Equal(1600000000L, (long)json.ReadAsObject<JObject>()["result"]["tick"]);
		}

		// a retry policy such as a "retry?" prompt gives: once for the ping, never for the rest
		class RetryOnce : RetryContext
		{
			public int Asked;
			public override Operation<bool> RequestRetry(object state)
			{
				if (((HttpRequestMessage)state).RequestUri.AbsolutePath != "/api/ping") return Operation<bool>.Complete(false);
				return Operation<bool>.Complete(++Asked == 1);
			}
		}

		[Fact]
		public void AnUnreachableServerIsRetriedThenShownAsANetworkError()
		{
			Boot(data);
			var retry = new RetryOnce();
			RetryContext.SetCurrentRetryContext(retry);
			var errors = WatchErrors();
			Player.Boot.Server.Stop();

			var ping = Done(AppModel.Instance.SyncTime());

			Assert.Equal(OperationStatus.Faulted, ping.Status);
			Assert.Equal(2, retry.Asked);
			Assert.Contains(Error.NetworkError, errors.Posted);
			Run(1);
			Assert.True(Shows("通信不可時のエラー"));
		}
	}
}

using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests : Play
	{
		const string TokenKey = "SolnelixSessionContext_PlayerToken";

		[Fact]
		public void IntroGoesOnToTheTitle()
		{
			Boot();
			Until(() => CurrentPage == typeof(ZendeTra.IntroSceneController), 1f);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
		}

		[Fact]
		public void NewPlayerRegistersAndReachesHome()
		{
			BootToHome("Tester");
			Assert.Equal("Tester", PlayerPrefs.GetString("user_name"));
			Assert.Equal("stand-in-player-token", PlayerPrefs.GetString(TokenKey));
			Assert.True(SystemManager.Instance.Model.IsRegistered);
		}

		[Fact]
		public void EmptyTooLongOrNgNameIsRefused()
		{
			Boot();
			var button = Field<GameObject>(Prefab<ZendeTra.RegistrationScene>(), "m_OKButton");
			button.AddComponent<UIButton>();
			button.AddComponent<UISprite>();
			var page = ToRegistration();
			var okButton = Field<GameObject>(page, "m_OKButton").GetComponent<UIButton>();
			Run(0.1f);
			Assert.False(okButton.isEnabled);

			TypeName(page, "「ナマエ」");
			Run(0.1f);
			Assert.True(okButton.isEnabled);
			page.OnOkTap();
			Assert.True(Field<GameObject>(page, "m_ErrorText").activeSelf);
			Assert.False(Field<GameObject>(page, "m_ResultContainer").activeSelf);

			TypeName(page, "ながいながいながいなまえ");
			page.OnOkTap();
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Assert.False(Field<GameObject>(page, "m_ResultContainer").activeSelf);
			Assert.Equal(typeof(ZendeTra.RegistrationScene), CurrentPage);
		}

		[Fact]
		public void ReturningPlayerSignsInToHome()
		{
			Boot();
			HomeSceneData();
			PlayerPrefs.SetString(TokenKey, "stand-in-player-token");
			var seen = new HashSet<System.Type>();
			TapStart();
			Until(() => { seen.Add(CurrentPage); return CurrentPage == typeof(ZendeTra.TopSceneController); }, 60f);
			UntilHome();
			Assert.Contains(typeof(LoginBonusSceneController), seen);
			Assert.DoesNotContain(typeof(ZendeTra.RegistrationScene), seen);
		}

		[Fact]
		public void RequiredUpdateStopsTheBoot()
		{
			var data = DataCopy();
			var file = Path.Combine(data, "api", "android", "required_version.json");
			File.WriteAllText(file, File.ReadAllText(file).Replace("\"required_version\": 1.000006", "\"required_version\": 1.000007").Replace("\"lastest_version\": 1.000006", "\"lastest_version\": 1.000007"));
			Boot(data);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
			Find<ZendeTra.TitleSceneController>().onClickButton();
			Until(() => Find<CommonPopupController>() != null);
			var popup = Find<CommonPopupController>();
			Assert.Equal(Solnelix.SR.BigUpdateMessage, Field<UILabel>(popup, "m_Content").text);
			Run(10f);
			Assert.Equal(typeof(ZendeTra.TitleSceneController), CurrentPage);
			Assert.Null(Find<ZendeTra.AgreementPopup>());
		}
	}
}

using Xunit;

namespace Game.Tests
{
	public class BootTests : Play
	{
		[Fact]
		public void IntroGoesOnToTheTitle()
		{
			Boot();
			Until(() => CurrentPage == typeof(ZendeTra.IntroSceneController), 1f);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
		}
	}
}

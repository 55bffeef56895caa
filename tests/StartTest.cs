using Xunit;

namespace Belviria.Tests {
	public class StartTest {
		[Fact]
		public void TitleOpens() {
			if(Isolated.Outside(this)) return;
			Play.Start().Do("wait 1");
			Assert.Equal("MainMenu", UnityEngine.Application.loadedLevelName);
		}
	}
}

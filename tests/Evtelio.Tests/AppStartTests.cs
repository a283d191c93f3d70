using System.IO;
using Xunit;

namespace Evtelio.Tests
{
	public class AppStartTests
	{
		[Fact]
		public void FirstStart_LoadsEveryBlockIntoFilesAndCache_ThenOffersTheLanguageChoice()
		{
			string data = App.Start();
			Assert.True(App.Until(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady, 60f));
			foreach (string file in new[] { "categories.ar", "parks.ar", "coasters.ar", "tickets.ar", "videos.ar", "events.ar" })
				Assert.True(File.Exists(Path.Combine(data, "TempData", file)), file);
			Assert.NotEmpty(Directory.GetFiles(Path.Combine(data, "ImageCache")));
			App.Do("tap No", "wait 1");
			Assert.Equal(MenuSwitcher.Screen.FreeToUse, MenuSwitcher.Instance.CurrentScreen);
			App.Do("tap English", "wait 1");
			Assert.Equal(MenuSwitcher.Screen.MainMenue, MenuSwitcher.Instance.CurrentScreen);
		}
	}
}

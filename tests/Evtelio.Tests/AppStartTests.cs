/*
 * Checks a first start end to end: waits up to 60 s for the service proxy, records IsLoadingReady
 * inside OnDataReady to show the event fires once with loading finished, confirms each data block
 * was written under TempData and images under ImageCache, then answers the headset and language
 * questions to reach the main menu.
 */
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
			var proxy = EvtelioGame.Instance.ServiceProxy;
			var readyWithData = new System.Collections.Generic.List<bool>();
			proxy.OnDataReady += (sender, args) => readyWithData.Add(proxy.IsLoadingReady);
			Assert.True(App.Until(() => proxy.IsLoadingReady, 60f));
			Assert.Equal(new[] { true }, readyWithData);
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

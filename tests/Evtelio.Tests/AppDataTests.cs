/*
 * Drives the whole app through the host's App helpers and checks how content data gets loaded:
 * first and later starts, an app-version change, a new-content push, offline and backend-down
 * starts, the intro skip and German content. Each test starts the app, where App.Start hands back
 * the data folder and App.Start(data) reuses it so the saved blocks survive. It then polls a
 * condition with App.Until and asserts on log lines, on screen text from App.Shows and on write
 * times of the block files under TempData. Log only listens while its using block is open, so each
 * count covers just the steps inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvtelioHost;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
	/// <summary>Starts, reloads and the preloading screen, through the app as the host runs it.</summary>
	public class AppDataTests
	{
		/// <summary>
		/// The six content files kept under &lt;data&gt;/TempData; Written reads their write times
		/// so a test can tell which blocks a start rewrote.
		/// </summary>
		static readonly string[] Blocks = { "categories.ar", "parks.ar", "coasters.ar", "tickets.ar", "videos.ar", "events.ar" };

		/// <summary>
		/// Read anew on every use rather than cached, so after another App.Start it refers to the
		/// current game instance.
		/// </summary>
		static Services.ServiceProxy Proxy => EvtelioGame.Instance.ServiceProxy;

		static GameObject Find(string name) => Program.Find(name);

		/// <summary>
		/// Single() throws unless exactly one PreloadingIntro is among the intro screens.
		/// </summary>
		static GameObject Preloading => EvtelioGame.Instance.IntroScreens.OfType<Evtelio.UI.PreloadingIntro>().Single().gameObject;

		static string Description => Preloading.transform.Find("Description").GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>The app's log lines while it is open.</summary>
		sealed class Log : IDisposable
		{
			readonly List<string> lines = new List<string>();
			public Log() { Debug.Logged += Add; }
			/// <summary>
			/// The lock lets Add and Count run on different threads without corrupting the list.
			/// </summary>
			void Add(string line) { lock (lines) lines.Add(line); }
			public int Count(string part) { lock (lines) return lines.Count(l => l.Contains(part)); }
			/// <summary>
			/// Unsubscribing here keeps lines from later steps out of this log's counts.
			/// </summary>
			public void Dispose() { Debug.Logged -= Add; }
		}

		static void AnswerHeadsetQuestionWithNo()
		{
			App.Do("wait 0.5");
			// Fails the test if the second intro screen with its No button does not come up within
			// App.Until's wait.
			Assert.True(App.Until(() => EvtelioGame.Instance.IntroScreens[1].gameObject.activeInHierarchy && App.Shows.Contains("button No")));
			App.Do("wait 1", "tap No");
		}

		static Dictionary<string, DateTime> Written(string data) =>
			Blocks.ToDictionary(b => b, b => File.GetLastWriteTimeUtc(Path.Combine(data, "TempData", b)));

		// Nothing newer on the server only refreshes ratings; a changed app version reloads every block.
		[Fact]
		public void LaterStarts_RefreshRatingsWhenUpToDate_AndReloadAfterAnAppUpdate()
		{
			string data = App.Start();
			Assert.True(App.Until(() => Proxy.IsLoadingReady, 60f));
			Dictionary<string, DateTime> first = Written(data);

			bool ready = false;
			using (var log = new Log())
			{
				// A second start on the same folder; OnDataReady is hooked right after, so the
				// test relies on the event firing after App.Start returns.
				App.Start(data);
				Proxy.OnDataReady += (sender, args) => ready = true;
				Assert.True(App.Until(() => ready));
				Assert.Equal(1, log.Count("Local data are up to date, load ratings."));
				// No "[LoadAssets] Get" lines means no block was fetched again.
				Assert.Equal(0, log.Count("[LoadAssets] Get "));
			}
			Dictionary<string, DateTime> second = Written(data);
			Assert.Equal(first["categories.ar"], second["categories.ar"]);
			// Categories keep their old write time while videos and events are rewritten, which is
			// what a ratings-only refresh leaves behind.
			Assert.True(second["videos.ar"] > first["videos.ar"] && second["events.ar"] > first["events.ar"]);
			Assert.All(Proxy.AllAvailableProducts, p => Assert.NotNull(p.Rating));

			// An older stored version makes the next start see an app update; Save writes it to
			// PlayerPrefs.json so it holds however the prefs are read back.
			PlayerPrefs.SetString("lastAppVersion", "0.9.0");
			PlayerPrefs.Save();
			using (var log = new Log())
			{
				App.Start(data);
				// Five "[LoadAssets] Get" lines mark the full reload; the loop below then expects
				// all six blocks to be newer than after the second start.
				Assert.True(App.Until(() => log.Count("[LoadAssets] Get ") == 5, 60f));
				Assert.Equal(1, log.Count("App update detected! Force data reload."));
				Assert.Equal(0, log.Count("load ratings"));
			}
			Dictionary<string, DateTime> third = Written(data);
			Assert.All(Blocks, b => Assert.True(third[b] > second[b], b));
			// After the reload the stored version has moved up to the app's current one.
			Assert.Equal("1.0.0", PlayerPrefs.GetString("lastAppVersion"));
		}

		// A push of another type asks nothing; a "new_content" push asks, and Yes reloads every block behind the reloading screen.
		[Fact]
		public void NewContentPush_AsksAndYesReloadsBehindTheReloadingScreen()
		{
			App.ToMainMenu();
			App.Do("push other", "wait 1");
			Assert.DoesNotContain("New rides", App.Shows);
			App.Do("push new_content");
			Assert.True(App.Until(() => App.Shows.Contains("New rides are available. Do you want to load them now?"), 5f));
			// Showing the question alone does not set NewDataReceived; only the answer does.
			Assert.False(EvtelioGame.NewDataReceived);

			// The true argument finds the reloading controller while it is still inactive.
			GameObject reloading = Find("Canvas2DMenu").GetComponentInChildren<Evtelio.UI.DataReloadingController>(true).gameObject, menu = Find("UIParent");
			using (var log = new Log())
			{
				App.Do("wait 1");
				Program.Tap(Find("Yes"));
				Assert.True(App.Until(() => reloading.activeInHierarchy && !menu.activeInHierarchy, 5f));
				Assert.Contains("Updating content", App.Shows);
				// Done only once five blocks were fetched and the menu is back with the reloading
				// screen hidden again.
				Assert.True(App.Until(() => log.Count("[LoadAssets] Get ") == 5 && menu.activeInHierarchy && !reloading.activeInHierarchy));
				Assert.Equal(1, log.Count("Missing or old data, load new dataset from server."));
			}
			Assert.Equal(MenuSwitcher.Screen.MainMenue, MenuSwitcher.Instance.CurrentScreen);
			Assert.DoesNotContain("New rides", App.Shows);
		}

		// Started offline, the preloading screen shows the offline message instead of the tips.
		[Fact]
		public void OfflineStart_ShowsTheOfflineMessage()
		{
			App.Start(online: false);
			AnswerHeadsetQuestionWithNo();
			Assert.True(App.Until(() => Description.StartsWith("No internet connection."), 5f), App.Shows);
			Assert.False(Preloading.transform.Find("LoadingIndicator").gameObject.activeSelf);
			Assert.False(Proxy.IsLoadingReady);
		}

		// The backend goes down after the content came: five image retries, then the error text and the analytics hit.
		[Fact]
		public void BackendDownWhilePreloading_ShowsTheErrorAfterTheLastRetry()
		{
			// Hits is static and shared by all tests, so clearing it makes the later Contains
			// check prove this run sent the hit.
			GoogleAnalyticsV4.Hits.Clear();
			App.Start();
			// Waits until every content list has arrived, so the backend goes down only for the
			// later image loading.
			Assert.True(App.Until(() => Proxy.AvailableCategories != null && Proxy.AvailableParks != null && Proxy.AvailableCoasters != null
				&& Proxy.AvailableTickets != null && Proxy.AvailableCoasterProducts != null));
			App.BackendDown(true);
			try
			{
				using (var log = new Log())
				{
					AnswerHeadsetQuestionWithNo();
					Assert.True(App.Until(() => Description == "The content could not be loaded. Please try again later.", 60f));
					// The spelling matches the app's log line; exactly one fifth attempt is logged
					// before the failure.
					Assert.Equal(1, log.Count("Itteration: 5"));
					Assert.Equal(1, log.Count("All request itteretions (5) exhausted."));
				}
			}
			finally { App.BackendDown(false); }
			Assert.Contains("event Startup/PreloadAssets/PreloadingFailed", GoogleAnalyticsV4.Hits);
			Assert.False(Preloading.transform.Find("LoadingIndicator").gameObject.activeSelf);
			Assert.False(Proxy.IsLoadingReady);
		}

		// With the backend down at start, the saved data is used and purchasing starts; without it an error is raised.
		[Fact]
		public void BackendDownAtStart_UsesTheSavedData_ElseRaisesAnError()
		{
			string data = App.Start();
			Assert.True(App.Until(() => Proxy.IsLoadingReady, 60f));
			App.BackendDown(true);
			try
			{
				using (var log = new Log())
				{
					App.Start(data);
					// With the backend down, a start on the saved folder still gets purchasing its
					// data.
					Assert.True(App.Until(() => log.Count("[IAP] Data ready with") == 1, 10f));
				}
				bool error = false;
				// A start without the saved folder has nothing to fall back on; OnErrorOccured is
				// hooked right after it.
				App.Start();
				Proxy.OnErrorOccured += (sender, args) => error = true;
				Assert.True(App.Until(() => error, 10f));
			}
			finally { App.BackendDown(false); }
		}

		// The animated intro's skip ends it before its timer.
		[Fact]
		public void AnimatedIntroSkip_EndsItBeforeTheTimer()
		{
			App.Start();
			GameObject welcome = Find("WelcomeIntro");
			var animator = welcome.GetComponent<Evtelio.UI.UiGroupAnimator>();
			// Waits until the welcome intro is shown, its animation has finished and at least 0.3
			// s have passed before tapping Skip.
			Assert.True(App.Until(() => welcome.activeInHierarchy && !animator.isAnimating && Time.time > 0.3f, 2f));
			App.Do("tap Skip");
			Assert.True(App.Until(() => !welcome.activeInHierarchy, 1f));
			// Ending before 2 s of game time shows that the skip ended the intro, not its timer.
			Assert.True(Time.time < 2f, "ended at " + Time.time);
			Assert.True(App.Until(() => App.Shows.Contains("button No"), 1f));
		}

		// With German chosen, the content requests use the "de" segment and the German titles come.
		[Fact]
		public void GermanChoice_LoadsGermanContent()
		{
			string data = Path.Combine(Path.GetTempPath(), "evtelio-app-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(data);
			// Set before the prefs are written, because PlayerPrefs puts its file under the folder
			// named by EVTELIO_DATA, so the language choice lands in this new folder.
			Environment.SetEnvironmentVariable("EVTELIO_DATA", data);
			PlayerPrefs.SetString(LocalizationSupport.LanguagePrefsKey, "German");
			PlayerPrefs.Save();
			App.Start(data);
			Assert.True(App.Until(() => Proxy.IsLoadingReady, 60f));
			// A German category title proves the content came through the "de" requests.
			Assert.Contains("Holzachterbahnen", Proxy.AvailableCategories.Select(c => c.Title));
			AnswerHeadsetQuestionWithNo();
			App.Do("wait 1");
			Assert.Equal(MenuSwitcher.Screen.MainMenue, MenuSwitcher.Instance.CurrentScreen);
		}
	}
}

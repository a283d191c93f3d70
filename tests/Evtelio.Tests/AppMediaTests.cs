/*
 * Drives the running app through scripted taps, keys, gaze and waits, then checks video playback,
 * camera modes, ratings, permissions and sharing against the singletons the app exposes. Most
 * tests start at the main menu and reach the video detail screen through ToDetail, or switch to
 * Cardboard through ToCardboard, before acting. The three static properties are evaluated on every
 * access, so they follow whichever MenuSwitcher and VideoSetup instances are current after a
 * restart. Handlers and log listeners collect events into local lists during the test, and
 * anything that changes static setup is put back in a finally block so later tests start from the
 * default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtelio.Services;
using Evtelio.UI;
using EvtelioHost;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Cam = lanroLia_CameraManager.SupportedCameraTypes;
using Screen = MenuSwitcher.Screen;

namespace Evtelio.Tests
{
	/// <summary>Video playback, camera modes, gaze, permissions and sharing, through the app as the host runs it.</summary>
	public class AppMediaTests
	{
		/// <summary>
		/// Read fresh each time, so it is safe to poll inside App.Until while screens change.
		/// </summary>
		static Screen Current => MenuSwitcher.Instance.CurrentScreen;
		/// <summary>
		/// Goes through CurrentMediaPlayer on every access; Path, Time, Length and IsPlaying all
		/// come from the player that is current at that moment.
		/// </summary>
		static UniversalMediaPlayer Ump => VideoSetup.Instance.CurrentMediaPlayer.ump;
		/// <summary>
		/// The tests take this counter before playing and compare afterwards, so only its change
		/// matters, not its starting value.
		/// </summary>
		static int Reviews => MenuSwitcher.Instance.AppReview.VideoCounter;

		static void ToDetail()
		{
			// Hits are cleared after reaching the main menu and before the taps, so later Contains
			// checks only see hits from this navigation onward.
			App.ToMainMenu();
			GoogleAnalyticsV4.Hits.Clear();
			App.Do("tap Videos", "wait 1", "tap VideoItem1", "wait 1");
			// Fails here, rather than in the calling test, if the taps did not land on the detail
			// screen.
			Assert.Equal(Screen.VideoDetail, Current);
		}

		static void ToCardboard()
		{
			App.ToMainMenu();
			// Same tap sequence that the camera test checks to end in Cardboard mode; the 2.5 s
			// wait lets the switch settle before gazing.
			App.Do("tap VR", "wait 1", "tap Yes", "wait 2.5");
		}

		[Fact]
		public void StreamedVideo_FirstFrameOpensPlayer_EndReturnsToDetailAndCountsForReview()
		{
			ToDetail();
			int reviews = Reviews;
			var ends = new List<float>();
			// Subscribed before Play so the end event of this playback cannot be missed.
			VideoSetup.Instance.OnEndHandler += (s, e) => ends.Add(e.PlayedDuration);
			App.Do("tap Play");
			// The path is checked right after the tap, before the player screen opens, so it is
			// set as soon as Play is tapped.
			Assert.EndsWith("/media/video1_low.mp4", Ump.Path);
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
			// The label shows the six-second media as minutes and seconds.
			Assert.Equal("00:06", VideoSetup.Instance.GetComponent<lanroLia_VideoControllManager>().durationText.text);
			// Ten seconds covers loading plus the whole six-second video, after which the app
			// returns to the detail screen by itself.
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 10f));
			// PlayedDuration is a fraction of the video's length: a full play reports exactly 1,
			// while the Escape test below sees values near 0.3 and 0.85.
			Assert.Equal(new[] { 1f }, ends);
			Assert.Equal(reviews + 1, Reviews);
			Assert.Contains("event Video2D/Play/Id: 1", GoogleAnalyticsV4.Hits);
		}

		[Fact]
		public void TrailerAndTicketTrailer_Play_AndACancelledTrailerNeverCountsForReview()
		{
			ToDetail();
			int reviews = Reviews;
			App.Do("tap Trailer");
			Assert.EndsWith("/media/video1_trailer_low.mp4", Ump.Path);
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
			// Waits until more than 90 percent of the trailer has played before cancelling, so the
			// review check below shows that even a nearly finished trailer is not counted.
			Assert.True(App.Until(() => Ump.Time > 0.9f * Ump.Length, 10f));
			App.Do("key Escape");
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 3f));
			// Only the prefix is fixed; the part after the last slash varies with how long the
			// trailer ran.
			Assert.Contains(GoogleAnalyticsV4.Hits, h => h.StartsWith("event TrailerVR/Stop/Id: 1/"));
			Assert.Equal(reviews, Reviews);

			// Two Backs leave the detail and selection screens for the main menu, then the taps
			// enter the first coaster's first ticket.
			App.Do("tap Back", "wait 1", "tap Back", "wait 1", "tap Coasters", "wait 1", "tap CoasterItem1", "wait 1", "tap TicketItem1", "wait 1");
			Assert.Equal(Screen.TicketDetail, Current);
			App.Do("tap TicketTrailer");
			// A regular expression is used because the ticket number in the file name is not
			// pinned down.
			Assert.Matches("/media/ticket\\d_trailer_low\\.mp4$", Ump.Path);
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
			// Fifteen seconds lets the ticket trailer play to its end, after which the app returns
			// to the ticket detail screen without input.
			Assert.True(App.Until(() => Current == Screen.TicketDetail, 15f));
		}

		[Fact]
		public void DownloadedFile_PlaysFromDiskPreferringHighQuality()
		{
			ToDetail();
			var tools = DownloadTools.Instance;
			var videos = VideoSetup.Instance.CurrentProduct.Videos;
			Directory.CreateDirectory(tools.DataFilePath);
			string high = Path.Combine(tools.DataFilePath, tools.getLocalNameByFileName(videos.DownloadHigh.Url));
			// The two files hold different durations so the duration read back below shows which
			// file was opened: 1500 for the high file, 9000 for the low one.
			File.WriteAllText(high, "{\"durationMs\": 1500}");
			File.WriteAllText(Path.Combine(tools.DataFilePath, tools.getLocalNameByFileName(videos.DownloadLow.Url)), "{\"durationMs\": 9000}");
			// Low quality is chosen first so the assertion after Play shows that a high-quality
			// file on disk overrides the setting and switches it to high.
			VideoSetup.Instance.UseHighQuality(false);
			VideoSetup.Instance.DoDownload(true);
			VideoSetup.Instance.Play();
			Assert.Equal("file://" + high, Ump.Path);
			Assert.True(VideoSetup.Instance.IsUsingHighQuality());
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 2f));
			Assert.Equal(1500, VideoSetup.Instance.CurrentMediaPlayer.GetDuration());
			// Five seconds is enough for the 1.5 s duration written above to run out.
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 5f));
		}

		[Fact]
		public void EscapeDuringPlayback_CancelsWithStopHit_OnlyPast80PercentCountsForReview()
		{
			ToDetail();
			int reviews = Reviews;
			var ends = new List<float>();
			VideoSetup.Instance.OnEndHandler += (s, e) => ends.Add(e.PlayedDuration);
			// The first pass cancels at 30 percent and the second at 85 percent, one on each side
			// of the 80 percent mark named in the test.
			foreach (float part in new[] { 0.3f, 0.85f })
			{
				App.Do("tap Play");
				Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
				Assert.True(App.Until(() => Ump.Time > part * Ump.Length, 10f));
				App.Do("key Escape");
				Assert.True(App.Until(() => Current == Screen.VideoDetail, 3f));
				// Checks the player has really stopped, not only that the detail screen is shown.
				Assert.False(Ump.IsPlaying);
			}
			// Each range leaves room for the frames that pass between the condition holding and
			// Escape taking effect.
			Assert.Equal(2, ends.Count);
			Assert.InRange(ends[0], 0.3f, 0.4f);
			Assert.InRange(ends[1], 0.85f, 0.95f);
			// Only the 85 percent cancel counts, so two cancelled plays raise the counter by one.
			Assert.Equal(reviews + 1, Reviews);
			// The numbers after the last slash are consistent with whole seconds played of the
			// six-second video: about 0.3 × 6 ≈ 2 and 0.85 × 6 ≈ 5.
			Assert.Contains("event VideoVR/Stop/Id: 1/2", GoogleAnalyticsV4.Hits);
			Assert.Contains("event VideoVR/Stop/Id: 1/5", GoogleAnalyticsV4.Hits);
		}

		[Fact]
		public void EscapeWhileTheVideoLoads_AbortsIt_TheNextPlayPlaysAndReturns()
		{
			ToDetail();
			// With no wait between Play and Escape, the Escape arrives while the video loads; the
			// app ends on VideoSelection, and the 4 s wait would let a load that was not aborted
			// start playing, which the IsPlaying check rules out.
			App.Do("tap Play", "key Escape", "wait 4");
			Assert.Equal(Screen.VideoSelection, Current);
			Assert.False(Ump.IsPlaying);
			// A second Play from the selection screen shows the abort left the player usable.
			App.Do("tap VideoItem1", "wait 1", "tap Play");
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 10f));
		}

		[Fact]
		public void UnopenableUrl_EndsInErrorHandlerAndDetailErrorPopup()
		{
			ToDetail();
			var errors = new List<string>();
			VideoSetup.Instance.OnVideoErrorHandler += (s, e) => errors.Add(e.errorText);
			// The URL is resolved against the backend's base address, so it reaches the server but
			// names a file it does not serve.
			VideoSetup.Instance.CurrentProduct.Videos.DownloadLow.Url = new Uri(new Uri(App.Backend.BaseUrl), "media/missing.mp4").ToString();
			App.Do("tap Play", "wait 1");
			// One play produces exactly one error callback, and its text carries the HTTP status.
			Assert.Single(errors);
			Assert.Contains("404", errors[0]);
			Assert.Equal(Screen.VideoDetail, Current);
			Assert.Contains("The content could not be loaded.", App.Shows);
			Assert.Contains("[OK]", App.Shows);
		}

		[Fact]
		public void OwnRating_IsAddedToTheVideosAverage()
		{
			App.ToMainMenu();
			// Picks a product that already has ratings, so Count is above zero and the old average
			// is defined.
			global::Services.VO.ProductVO video = EvtelioGame.Instance.ServiceProxy.AllAvailableProducts.First(p => p.Rating != null && p.Rating.Count > 0);
			float sum = video.Rating.Sum;
			int count = video.Rating.Count;
			global::Services.VO.RatingVO rating = VideoSetup.Instance.UpdateVideoRatingsOwnValue(video.Id, 5f);
			// The own value is written into the product's existing rating object, not a copy.
			Assert.Same(video.Rating, rating);
			Assert.Equal(5f, rating.Own);
			Assert.Equal(count + 1, rating.Count);
			Assert.Equal(sum + 5f, rating.Sum);
			// Example: a sum of 8 over 2 ratings becomes 13 over 3, about 4.3333, compared to four
			// decimals.
			Assert.Equal((sum + 5f) / (count + 1), rating.Average, 4);
			// An id that matches no product gives null instead of throwing.
			Assert.Null(VideoSetup.Instance.UpdateVideoRatingsOwnValue(-7, 5f));
		}

		[Fact]
		public void CardboardDialogYes_SwitchesToCardboard_AndVrFocusReachesItsEvents()
		{
			App.ToMainMenu();
			var changes = new List<bool>();
			lanroLia_CameraManager.Instance.OnCardboardChange += (s, e) => changes.Add(e.Activated);
			App.Do("tap VR", "wait 1", "tap Yes", "wait 2.5");
			// Besides the device type, the checks cover the main camera, the input modules, the
			// world-space menu canvas and the landscape lock that Cardboard mode needs.
			Assert.Equal(Cam.Cardboard, lanroLia_CameraManager.CurrentDeviceUSED);
			Assert.True(VideoSetup.Instance.PersistentCardboardMode);
			Assert.Same(Program.Find("GvrViewerMain").GetComponent<Camera>(), Camera.main);
			Assert.False(lanroLia_CameraManager.Instance.monoCamera.activeSelf);
			GameObject es = EventSystem.current.gameObject;
			Assert.False(es.GetComponent<StandaloneInputModule>().enabled);
			Assert.True(es.GetComponent<VRInputModule>().enabled);
			Assert.False(es.GetComponent<GvrPointerInputModule>().enabled);
			Assert.Equal(RenderMode.WorldSpace, Program.Find("Canvas2DMenu").GetComponent<Canvas>().renderMode);
			Assert.Equal(ScreenOrientation.Landscape, UnityEngine.Screen.orientation);
			Assert.False(UnityEngine.Screen.autorotateToPortrait);
			// One switch raises the change event exactly once, with true.
			Assert.Equal(new[] { true }, changes);

			var focus = VideoSetup.Instance.GetComponent<OnVRFokusChanged>();
			var got = new List<string>();
			focus.OnVrFokusLost.AddListener(() => got.Add("lost"));
			focus.OnVrFokusAquired.AddListener(() => got.Add("acquired"));
			int logged = 0;
			// Counts log lines that mention focus loss while the two focus steps run.
			Action<string> count = line => { if (line.Contains("VrFocusLost")) logged++; };
			Debug.Logged += count;
			try { App.Do("focus lost", "focus acquired"); }
			finally { Debug.Logged -= count; }
			// Both listeners run, in the order the focus steps were sent.
			Assert.Equal(new[] { "lost", "acquired" }, got);
			Assert.Equal(1, logged); // the scenes restarted before have let go of the focus events
		}

		[Fact]
		public void Gaze_TapsAfterFill_SpaceTapsAtOnce_LeavingTheControlsFadesThePanel()
		{
			ToCardboard();
			// A look alone needs a dwell before it taps; 1.3 s lets the gaze fill complete.
			App.Do("look Videos", "wait 1.3");
			Assert.Equal(Screen.VideoSelection, Current);
			// Space taps the gazed item immediately, without waiting for the fill; the index is
			// zero-based, so VideoItem2 gives 1.
			App.Do("look VideoItem2", "key Space");
			Assert.Equal(1, VideoSetup.Instance.CurrentIndex);
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 2f));

			App.Do("tap Play");
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
			GameObject panel = Program.Find("VRVideoControls");
			Assert.True(panel.activeInHierarchy);
			// After 0.3 s on the leave area the panel is still shown, so the fade is not instant.
			App.Do("look VRControlsLeave", "wait 0.3");
			Assert.True(panel.activeSelf);
			App.Do("look ScreenFade", "wait 0.6");
			// Another 0.6 s on the fade area hides the panel while playback goes on.
			Assert.False(panel.activeSelf);
			Assert.True(Ump.IsPlaying);
		}

		[Fact]
		public void OculusAndDaydreamScenes_StartWithoutTheHeadsetQuestion_AndOculusBuysByItsOwnStoreId()
		{
			try
			{
				// The device type is set before each App.Start because it decides how the scene is
				// built.
				foreach (Cam device in new[] { Cam.Daydream, Cam.Oculus })
				{
					SceneBuilder.Device = device;
					App.Start();
					Assert.True(App.Until(() => EvtelioGame.Instance.IntroFinished && EvtelioGame.Instance.Purchaser.IsInitialized()));
					// Neither of these device types is asked the headset question during the
					// intro.
					Assert.DoesNotContain(EvtelioGame.Instance.IntroScreens, s => s is CardboardQuestionIntro);
					Assert.Equal(device, lanroLia_CameraManager.CurrentDeviceUSED);
				}
				// After the loop the scene of the last device type is running.
				App.Do("tap English");
				Assert.True(App.Until(() => EvtelioGame.Instance.Purchaser.IsInitialized()));
				var failures = new List<string>();
				EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted += (s, e) => failures.Add(e.Product.Id + " " + e.Reason);
				App.Do("tap Videos", "wait 1", "tap VideoItem2", "wait 1", "tap Buy", "wait 1");
				// The store id here differs from the id a flat-screen start uses for the same
				// video, so the product is bought under this device type's own id.
				Assert.Equal(new[] { "evtelio_video2 PaymentDeclined" }, failures);
			}
			finally
			{
				// Restores the flat-screen device so later tests build their scenes as usual.
				SceneBuilder.Device = Cam.MonoScreenCamera;
			}
		}

		[Fact]
		public void CardboardVideo_GazeOnStopCancelsIt_AndGazeTapsInTheMenusAfterwards()
		{
			ToCardboard();
			App.Do("tap Videos", "wait 1", "tap VideoItem1", "wait 1", "tap Play");
			Assert.True(App.Until(() => Current == Screen.VideoPlayer, 5f));
			// Waits until the stop control has faded in past 0.9 alpha before looking at it.
			Assert.True(App.Until(() => Program.Find("VRStop").GetComponent<UnityEngine.UI.Image>().color.a > 0.9f, 1f));
			// Cleared after playback started so the stop check below sees only hits from the gaze
			// on stop.
			GoogleAnalyticsV4.Hits.Clear();
			App.Do("look VRStop");
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 2f));
			Assert.Contains(GoogleAnalyticsV4.Hits, h => h.StartsWith("event VideoVR/Stop/Id: 1/"));
			// Gaze still taps in the menus after a gaze-cancelled video.
			App.Do("look Back");
			Assert.True(App.Until(() => Current == Screen.VideoSelection, 2f));
		}

		[Fact]
		public void GazeOnAVideoCategoryOrCoasterItem_OpensItsNextScreen()
		{
			ToCardboard();
			App.Do("tap Videos", "wait 1", "look VideoItem1");
			Assert.True(App.Until(() => Current == Screen.VideoDetail, 2f));
			// The index is zero-based, so VideoItem1 gives 0.
			Assert.Equal(0, VideoSetup.Instance.CurrentIndex);
			foreach (var (button, item, next) in new[] { ("Categories", "CategoryItem1", Screen.VideoSelection), ("Coasters", "CoasterItem1", Screen.TicketSelection) })
			{
				// Looking at the menu canvas moves the gaze off the item before the two Escapes
				// walk back to MainMenue.
				App.Do("look Canvas2DMenu", "key Escape", "wait 1", "key Escape", "wait 1");
				Assert.Equal(Screen.MainMenue, Current);
				App.Do("tap " + button, "wait 1", "look " + item);
				Assert.True(App.Until(() => Current == next, 2f));
			}
		}

		[Fact]
		public void PermissionRequester_ReportsWhatTheDeviceAnswers()
		{
			App.ToMainMenu();
			// Unique names keep these entries apart from any others in the static answer table.
			string yes = "evtelio.permission.YES_" + Guid.NewGuid().ToString("N"), no = "evtelio.permission.NO_" + Guid.NewGuid().ToString("N");
			GvrPermissionsRequester.DeviceAnswers[yes] = true;
			GvrPermissionsRequester.DeviceAnswers[no] = false;
			try
			{
				PermissionRequester.permissionNames = new List<string> { yes };
				// Not granted before any request, even though the device would answer yes.
				Assert.False(PermissionRequester.CheckPermission());
				bool? allGranted = null;
				PermissionRequester.RequestPermissions(g => allGranted = g);
				// The callback arrives asynchronously, so the test polls for it instead of reading
				// it right after the call.
				Assert.True(App.Until(() => allGranted != null, 1f));
				Assert.True(allGranted.Value);
				Assert.True(PermissionRequester.CheckPermission());

				PermissionRequester.permissionNames = new List<string> { yes, no };
				allGranted = null;
				PermissionRequester.RequestPermissions(g => allGranted = g);
				Assert.True(App.Until(() => allGranted != null, 1f));
				// One refused permission makes the combined answer false, and CheckPermission
				// agrees.
				Assert.False(allGranted.Value);
				Assert.False(PermissionRequester.CheckPermission());
			}
			finally
			{
				// Cleared so later tests do not ask for these permissions.
				PermissionRequester.permissionNames = new List<string>();
			}
		}

		[Fact]
		public void Share_SendsTheAndroidShareIntentWithTheLocalisedText()
		{
			App.ToMainMenu();
			// Calls are recorded as strings; clearing first leaves only those made by the Share
			// tap.
			AndroidJavaObject.Calls.Clear();
			App.Do("tap Share");
			const string text = "Ride the best roller coasters in virtual reality with Evtelio!";
			List<string> calls = AndroidJavaObject.Calls;
			Assert.Contains("android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", calls);
			Assert.Contains("android.content.Intent.setType(text/plain)", calls);
			Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_SUBJECT, " + text + ")", calls);
			// The body is the localised text followed by the store link.
			Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, " + text + " https://play.google.com/store/apps/details?id=com.example.app)", calls);
			// The chooser is started last, after the intent is fully set up.
			Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser)", calls.Last());
		}
	}
}

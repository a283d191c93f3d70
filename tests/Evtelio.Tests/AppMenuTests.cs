/*
 * Exercises menu navigation, category lists, popups, settings, the language choice, in-app
 * purchasing and the sprite animation through the running app. Navigation is scripted with App.Do,
 * Escape being the back step, and screens are checked through MenuSwitcher.Screen values while
 * slots are found by GameObject names such as VideoItem2. TitleOf and Shown read the first Text
 * under a slot, including inactive ones. Purchase tests collect completion events through
 * Purchases and read the files the app writes under the data folder that App.ToMainMenu returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evtelio.Purchase.Event;
using Evtelio.UI;
using EvtelioHost;
using Services.VO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Screen = MenuSwitcher.Screen;

namespace Evtelio.Tests
{
	public class AppMenuTests
	{
		static Screen Current => MenuSwitcher.Instance.CurrentScreen;

		/// <summary>
		/// Passing true includes inactive children, so a title is found even while its label is
		/// hidden.
		/// </summary>
		static string TitleOf(string slot) => Program.Find(slot).GetComponentInChildren<Text>(true).text;

		/// <summary>
		/// Finds the screen's GameObject by the enum name and lists the titles of its clickable
		/// items in hierarchy order.
		/// </summary>
		static string[] Shown(Screen screen) => Program.Find(screen.ToString()).GetComponentsInChildren<lanroLia_VideoObjectClick>().Select(s => s.GetComponentInChildren<Text>(true).text).ToArray();

		static void Escape(int times)
		{
			// Each press is followed by a one-second wait so the screen transition finishes before
			// the next one.
			for (int i = 0; i < times; i++)
				App.Do("key Escape", "wait 1");
		}

		static List<PurchaseCompletedEventArgs> Purchases()
		{
			var seen = new List<PurchaseCompletedEventArgs>();
			// The list is returned by reference and keeps filling for as long as this purchaser
			// raises events.
			EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted += (s, e) => seen.Add(e);
			return seen;
		}

		[Fact]
		public void VideoAndTicketTapped_OpenTheirDetailScreens_EscapeWalksBackToMainMenue()
		{
			App.ToMainMenu();
			App.Do("tap Videos", "wait 1");
			Assert.Equal(Screen.VideoSelection, Current);
			Assert.Equal("Blue Rocket launch", TitleOf("VideoItem2"));
			App.Do("tap VideoItem2", "wait 1");
			Assert.Equal(Screen.VideoDetail, Current);
			Assert.Equal(2, VideoSetup.Instance.CurrentProduct.Id);
			// The setup and the preview image switcher both point at the tapped product.
			Assert.Equal(2, PreviewImageSwitcher.Instance.CurrentVideo.Id);
			Escape(2);
			Assert.Equal(Screen.MainMenue, Current);

			App.Do("tap Coasters", "wait 1", "tap CoasterItem3", "wait 1");
			Assert.Equal(Screen.TicketSelection, Current);
			Assert.Equal("Night Hawk ride photo ticket", TitleOf("TicketItem1"));
			// The third coaster has exactly one ticket.
			Assert.Single(Program.Find("TicketSelection").GetComponentsInChildren<lanroLia_VideoObjectClick>());
			App.Do("tap TicketItem1", "wait 1");
			Assert.Equal(Screen.TicketDetail, Current);
			// The field is private, so it is read by reflection under its declared name.
			var group = (ProductVideoGroupVO)typeof(VideoSetup).GetField("CurrendVideoGroup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(VideoSetup.Instance);
			Assert.Contains("ticket2_trailer_low", group.TrailerLow.Url);

			var walked = new List<Screen>();
			// Each Escape is recorded, so the order of screens walked back is checked, not only
			// where it ends.
			for (int i = 0; i < 3; i++)
			{
				Escape(1);
				walked.Add(Current);
			}
			Assert.Equal(new[] { Screen.TicketSelection, Screen.CoasterSelection, Screen.MainMenue }, walked);
		}

		[Fact]
		public void EachCategoryListsExactlyItsRides_AlsoAfterTheEvents()
		{
			App.ToMainMenu();
			App.Do("tap Events", "wait 1");
			// Events reuse the VideoSelection screen, so the category lists below also check that
			// no event entry stays behind.
			Assert.Equal(new[] { "Summer night show" }, Shown(Screen.VideoSelection));
			Escape(1);
			App.Do("tap Categories", "wait 1");
			var rides = new List<string[]>();
			for (int i = 1; i <= 3; i++)
			{
				App.Do("tap CategoryItem" + i, "wait 1");
				rides.Add(Shown(Screen.VideoSelection));
				Escape(1);
			}
			// A ride can appear in more than one category, as the night ride does in the second
			// and third.
			Assert.Equal(new[] { new[] { "Timber Wolf front row" }, new[] { "Blue Rocket launch", "Night Hawk by night" }, new[] { "Night Hawk by night" } }, rides);
		}

		[Fact]
		public void EscapeOnTheMainMenuWithNothingToGoBackTo_KeepsItShown()
		{
			App.ToMainMenu();
			Escape(1);
			Assert.Equal(Screen.MainMenue, Current);
			// Every graphic at full alpha shows that no fade-out began.
			Assert.All(Program.Find("MainMenue").GetComponentsInChildren<Graphic>(), g => Assert.Equal(1f, g.color.a));
		}

		[Fact]
		public void GermanOnTheFirstStart_RestartsTheSceneInGerman_OnTheMainMenu()
		{
			App.Start();
			// Waits until the data is loaded and the headset question's No button is shown.
			Assert.True(App.Until(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady && App.Shows.Contains("button No")));
			App.Do("tap No", "wait 1", "tap Deutsch", "wait 1");
			// Choosing the language restarts the scene, after which headings and button labels are
			// German.
			Assert.Contains("text MainHead: Hauptmenü", App.Shows);
			Assert.Contains("button Coasters [Achterbahnen]", App.Shows);
			Escape(1);
			// The restarted scene has no earlier screen, so Escape leaves the main menu in place.
			Assert.Equal(Screen.MainMenue, Current);
		}

		[Fact]
		public void PopupClosedWithBack_AnswersNoButton_EvenAfterAnEarlierOne()
		{
			App.ToMainMenu();
			// The restore popup is answered with OK first; the pushed content then opens a Yes/No
			// popup.
			App.Do("tap Settings", "wait 1", "tap Restore", "wait 1", "tap OK", "wait 1", "push new_content");
			Assert.True(App.Until(() => App.Shows.Contains("[No]"), 5f));
			var reloads = new List<string>();
			// Collects log lines of asset loads, which appear only if the popup is answered Yes.
			Action<string> seen = line => { if (line.Contains("[LoadAssets] Get ")) reloads.Add(line); };
			Debug.Logged += seen;
			try { App.Do("wait 1"); Escape(1); App.Do("wait 2"); }
			finally { Debug.Logged -= seen; }
			Assert.DoesNotContain("[No]", App.Shows);
			// Closing with Escape counts as No: no asset load is logged.
			Assert.Empty(reloads);
		}

		[Fact]
		public void Settings_RestoreShowsResultPopup_ImpressumOpens_MuteSilencesClicks()
		{
			App.ToMainMenu();
			App.Do("tap Settings", "wait 1", "tap Restore", "wait 1");
			PopupDialog popup = Program.Find("PopupDialog").GetComponent<PopupDialog>();
			Assert.True(popup.IsOpen);
			Assert.Contains("text Headline: Purchases restored", App.Shows);
			App.Do("tap OK", "wait 1");
			Assert.False(popup.IsOpen);

			AudioSource click = Program.Find("ClickSound").GetComponent<AudioSource>();
			AudioSource loop = Program.Find("MenuMusic").GetComponent<AudioSource>();
			Assert.True(loop.isPlaying);
			App.Do("tap Mute", "wait 1");
			Assert.True(UiSFX.Instance.Muted);
			// Muting also stops the looping menu music.
			Assert.False(loop.isPlaying);
			App.Do("tap Impressum");
			// Checked right after the tap, so a muted click never started.
			Assert.False(click.isPlaying);
			App.Do("wait 1");
			// The screen changes only after the wait, once the transition has run.
			Assert.Equal(Screen.Impressum, Current);
		}

		[Fact]
		public void BuyAnswersUnpaid_APaidPurchaseCompletes_IsSaved_AndUnlocksTheArchivedVideo()
		{
			string data = App.ToMainMenu();
			var purchases = Purchases();
			App.Do("tap Videos", "wait 1", "tap VideoItem2", "wait 1", "tap Buy", "wait 1");
			Assert.Single(purchases);
			// Without FakeStore.AllowNextPurchase the Buy tap is declined.
			Assert.False(purchases[0].Succeeded);
			Assert.Equal(PurchaseFailureReason.PaymentDeclined, purchases[0].Reason);
			Assert.Equal("com.evtelio.video2", purchases[0].Product.Id);
			// The archived product 5 stays hidden until it is bought.
			Assert.DoesNotContain(VideoSetup.Instance.CurrentProducts, p => p.Id == 5);

			EvtelioGame.Instance.Purchaser.BuyProductById("com.evtelio.unknown");
			// An unknown id fails at once, without a wait, and is the second event.
			Assert.Equal(PurchaseFailureReason.ProductUnavailable, purchases[1].Reason);

			// Lets exactly the next purchase through.
			FakeStore.AllowNextPurchase();
			EvtelioGame.Instance.Purchaser.BuyProductById("com.evtelio.video5");
			App.Do("wait 1");
			PurchaseCompletedEventArgs paid = purchases[2];
			Assert.True(paid.Succeeded);
			Assert.StartsWith("txn-", paid.TransactionId);
			string saved = File.ReadAllText(Path.Combine(data, "TempData", "purchasedItems.ar"));
			Assert.Contains("com.evtelio.video5", saved);
			// The saved file holds both the product id and the transaction id of the paid
			// purchase.
			Assert.Contains(paid.TransactionId, saved);
			Assert.Contains(VideoSetup.Instance.CurrentProducts, p => p.Id == 5);
		}

		[Fact]
		public void BonusContentIsSaved_AndReadBackAtTheNextStart()
		{
			string data = App.ToMainMenu();
			EvtelioGame.Instance.Purchaser.addBonusContent("com.evtelio.video5");
			// The bonus content is written to its own file right away.
			Assert.Contains("com.evtelio.video5", File.ReadAllText(Path.Combine(data, "TempData", "bonusContent.ar")));

			// Starts again on the same data folder, so the bonus is read back from that file.
			App.ToMainMenu(data);
			Assert.Contains(EvtelioGame.Instance.Purchaser.BonusProductList, b => b.StoreBundleId == "com.evtelio.video5");
			Assert.Contains(VideoSetup.Instance.CurrentProducts, p => p.Id == 5);
		}

		[Fact]
		public void FetchAdditionalProducts_AddsThemToTheProductList()
		{
			App.ToMainMenu();
			var purchaser = EvtelioGame.Instance.Purchaser;
			ProductsFetchedEventArgs fetched = null;
			purchaser.OnProductsFetched += (s, e) => fetched = e;
			purchaser.FetchAdditionalProducts(new HashSet<ProductDefinition> { new ProductDefinition("com.evtelio.video9", ProductType.NonConsumable) });
			App.Do("wait 1");
			Assert.True(fetched.Succeeded);
			// The fetched products are added, and the products already known stay in the list.
			Assert.Contains(fetched.Products, p => p.Id == "com.evtelio.video9");
			Assert.True(purchaser.ProductList.ContainsKey("com.evtelio.video2"));
			Assert.True(purchaser.ProductList.ContainsKey("com.evtelio.video9"));
		}

		[Fact]
		public void BeforeInitialisation_EachCallReportsItsFailure()
		{
			// Started offline, so purchasing never initialises.
			App.Start(online: false);
			App.Do("wait 1");
			var purchaser = EvtelioGame.Instance.Purchaser;
			Assert.False(purchaser.IsInitialized());
			var purchases = Purchases();
			var restored = new List<bool>();
			var fetched = new List<ProductsFetchedEventArgs>();
			var initialised = new List<InitializedEventArgs>();
			purchaser.OnRestoreFinished += (s, e) => restored.Add(e.Succeeded);
			purchaser.OnProductsFetched += (s, e) => fetched.Add(e);
			purchaser.OnInitializationCompleted += (s, e) => initialised.Add(e);

			// Each call below reports its own failure through its own event.
			purchaser.BuyProductById("com.evtelio.video2");
			purchaser.RestorePurchases();
			purchaser.FetchAdditionalProducts(new HashSet<ProductDefinition> { new ProductDefinition("com.evtelio.video9", ProductType.NonConsumable) });
			purchaser.InitializePurchasing();

			Assert.Equal(PurchaseFailureReason.PurchasingUnavailable, purchases.Single().Reason);
			// No product object is attached to a purchase that failed this early.
			Assert.Null(purchases[0].Product);
			Assert.Equal(new[] { false }, restored);
			Assert.Equal(InitializationFailureReason.PurchasingUnavailable, fetched.Single().Reason);
			Assert.Equal(InitializationFailureReason.NoProductsAvailable, initialised.Single().Reason);
			Assert.Null(purchaser.GetAvailableProducts());
		}

		[Fact]
		public void CategorySlotsShowTheirCategoryTitleAndImage()
		{
			App.ToMainMenu();
			App.Do("tap Categories", "wait 1");
			Assert.Equal(new[] { "Wooden coasters", "Launch coasters", "Night rides" }, new[] { 1, 2, 3 }.Select(i => TitleOf("CategoryItem" + i)));
			// The category image loads asynchronously, so the test polls for up to five seconds.
			Assert.True(App.Until(() => Program.Find("CategoryItem1").GetComponent<Image>().sprite != null, 5f));
		}

		[Fact]
		public void SpriteAnimation_RestartsOnEnable_CyclesAndWraps_StopsWhenDisabled()
		{
			Engine.Reset();
			var sprites = Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
			var go = new GameObject("Indicator");
			// Kept inactive until Sprites is set, so the animation first runs on enable with its
			// sprites in place.
			go.SetActive(false);
			go.AddComponent<Image>();
			var animation = go.AddComponent<SpriteAnimation>();
			animation.Sprites = sprites;
			go.SetActive(true);
			Func<int> shown = () => Array.IndexOf(sprites, animation.graphic.sprite);

			// These checks pin the timing: still 0 at 0.7 s, 1 at 0.8 s and back to 0 by 1.4 s.
			Engine.RunSeconds(0.7f);
			Assert.Equal(0, shown());
			Engine.RunSeconds(0.1f);
			Assert.Equal(1, shown());
			Engine.RunSeconds(0.6f);
			Assert.Equal(0, shown());

			Engine.RunSeconds(0.3f);
			go.SetActive(false);
			Engine.RunSeconds(1f);
			// While disabled the shown sprite stays where it was when the object was turned off.
			Assert.Equal(1, shown());
			go.SetActive(true);
			// Enabling again restarts at the first sprite at once.
			Assert.Equal(0, shown());
		}
	}
}

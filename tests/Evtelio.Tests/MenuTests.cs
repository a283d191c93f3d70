/*
 * Checks the video pager, the popup dialog and Escape handling on the menus, each from the main
 * menu. MenuSwitcher is read through Menu every time, so it follows the current scene. Popups are
 * opened directly through MenuSwitcher's show methods, and the outcome is observed through the
 * callbacks and the dialogs' IsOpen flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtelio.UI;
using EvtelioHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Evtelio.Tests
{
    public class MenuTests
    {
        static MenuSwitcher Menu => MenuSwitcher.Instance;

        // Four coaster videos (one unlocked from the archive) fill the three slots, the fourth is on the second page.
        [Fact]
        public void Pager_ShowsVideosAPageAtATime()
        {
            App.ToMainMenu();
            // Unlocks the archived video so there are four videos for three slots.
            EvtelioGame.Instance.Purchaser.addBonusContent("com.evtelio.video5");
            App.Do("tap Videos", "wait 1");
            VideoPager pager = Program.Find("VideoSelection").GetComponent<VideoPager>();
            GameObject[] slots = { Program.Find("VideoItem1"), Program.Find("VideoItem2"), Program.Find("VideoItem3") };
            Func<int, string> title = i => slots[i].GetComponentInChildren<Text>(true).text;
            Assert.Equal(2, pager.PageCount);
            Assert.Equal(new[] { "Timber Wolf front row", "Blue Rocket launch", "Night Hawk by night" }, new[] { 0, 1, 2 }.Select(title));

            // Two taps on Next still leave page 1, so Next stops at the last page.
            App.Do("tap Next", "tap Next");
            Assert.Equal(1, pager.CurrentPage);
            Assert.Equal("Timber Wolf opening day", title(0));
            // The last page has one video, so the other two slots are hidden.
            Assert.False(slots[1].activeSelf || slots[2].activeSelf);

            App.Do("tap Previous");
            Assert.Equal("Night Hawk by night", title(2));
            Assert.True(slots[2].activeSelf);
        }

        // The chosen button's callback runs, an auto-close dialog answers by itself, a second dialog is refused.
        [Fact]
        public void Popup_CallsBackChosenButton_AutoClosesAndRefusesASecond()
        {
            App.ToMainMenu();
            var chosen = new List<string>();
            Menu.ShowYesNoPopupDialog("Head", "Desc", () => chosen.Add("yes"), () => chosen.Add("no"));
            App.Do("wait 1");
            // Asking for a second dialog while one is open throws.
            Assert.Throws<InvalidOperationException>(() => Menu.ShowOKPopupDialog("Second", "Desc", null));

            Button[] buttons = Program.Find("PopupDialog").GetComponentsInChildren<Button>();
            Assert.Equal(new[] { "Yes", "No" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
            App.Do("tap No", "wait 1");
            Assert.Equal(new[] { "no" }, chosen);

            Menu.ShowPopupDialog1B("Head", "Desc", "OK", () => chosen.Add("auto"), true);
            App.Do("wait 2");
            // No answer yet after two seconds.
            Assert.Equal(new[] { "no" }, chosen);
            App.Do("wait 3");
            // By five seconds the auto-close dialog has answered with its button's callback.
            Assert.Equal(new[] { "no", "auto" }, chosen);
        }

        // Escape closes the open popup or QR code dialog without answering it, and stays on the screen.
        [Fact]
        public void Escape_ClosesTheOpenDialogFirst()
        {
            App.ToMainMenu();
            App.Do("tap Settings", "wait 1");
            bool called = false;
            Menu.ShowOKPopupDialog("Head", "Desc", () => called = true);
            App.Do("wait 1");
            var popup = Program.Find("PopupDialog").GetComponent<PopupDialog>();
            Assert.True(popup.IsOpen);
            App.Do("key Escape", "wait 1");
            Assert.False(popup.IsOpen);
            Assert.False(called);

            // A small blank texture is enough to open the dialog.
            Menu.ShowQRCodeFullscreenDialog(new Texture2D(4, 4), Vector3.zero);
            App.Do("wait 1");
            var qr = Program.Find("QRCodeDialog").GetComponent<QRCodeFullsize>();
            Assert.True(qr.IsOpen);
            App.Do("key Escape", "wait 1");
            Assert.False(qr.IsOpen);
            Assert.Equal(MenuSwitcher.Screen.Settings, Menu.CurrentScreen);
        }
    }
}

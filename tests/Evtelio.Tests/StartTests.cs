/*
 * Tests for startup: localisation with fallback and an explicit language choice, and the
 * intro-screen sequence driven by EvtelioGame. Fresh resets the engine, uses a new data folder and
 * removes any stored language choice, so the system language decides again. TestIntro records
 * every screen it shows and lets a test mark a screen finished, so the tests can step frames and
 * check which screens ran and which were skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evtelio.UI;
using Evtelio.Utils;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
    public class StartTests
    {
        class TestIntro : IntroScreen
        {
            /// <summary>
            /// Static so all instances write to one list; the intro test clears it before use.
            /// </summary>
            public static readonly List<string> Shown = new List<string>();
            public bool Skip;
            public override bool DontShowAndSkip { get { return Skip; } }
            public override void ShowInternal() { base.ShowInternal(); Shown.Add(name); }
            /// <summary>
            /// Calls ScreenIsReady, which lets the game move on to the next screen.
            /// </summary>
            public void Done() { ScreenIsReady(); }
        }

        static void Fresh()
        {
            Engine.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "evtelio-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("EVTELIO_DATA", dir);
            PlayerPrefs.DeleteKey(LocalizationSupport.LanguagePrefsKey);
            // Calls NewDataReceivedFlagHandled so no new-data flag state carries over from another
            // test.
            EvtelioGame.NewDataReceivedFlagHandled();
        }

        static EvtelioGame NewGame()
        {
            var game = new GameObject("EvtelioGame").AddComponent<EvtelioGame>();
            // No data loading in these tests.
            game.ServiceProxy.OnInitialized = null;
            return game;
        }

        [Fact]
        public void Localisation_UsesChoiceFallsBackAndTurnsEscapes()
        {
            Fresh();
            // French is expected to fall back to English.
            Application.systemLanguage = SystemLanguage.French;
            Assert.Equal(SystemLanguage.English, LocalizationSupport.CurrentLanguage);
            Assert.Equal("Yes", LocalizationSupport.GetString("yes_Btn"));
            // An unknown key is returned unchanged instead of failing.
            Assert.Equal("no_such_key", LocalizationSupport.GetString("no_such_key"));

            var selector = new GameObject("Lang").AddComponent<LanguageSelector>();
            Assert.False(selector.LanguageWasSet);
            selector.SetGerman();
            Assert.True(selector.LanguageWasSet);
            Assert.Equal(SystemLanguage.German, LocalizationSupport.CurrentLanguage);
            Assert.Equal("Ja", LocalizationSupport.GetString("yes_Btn"));

            // The escape pairs \n, \\ and \t become a newline, one backslash and a tab.
            Assert.Equal("a\nb\\c\tq", "a\\nb\\\\c\\tq".SetSpecialChars());
            Assert.Contains("\n", LocalizationSupport.GetString("freeToUseDesc").SetSpecialChars());
            // Removing the stored choice keeps German from leaking into later tests.
            PlayerPrefs.DeleteKey(LocalizationSupport.LanguagePrefsKey);
        }

        [Fact]
        public void IntroScreens_RunInOrderAndSkip()
        {
            Fresh();
            TestIntro.Shown.Clear();
            var game = NewGame();
            var screens = new List<TestIntro>();
            foreach (var name in new[] { "first", "skipped", "last" })
            {
                var screen = new GameObject(name).AddComponent<TestIntro>();
                screen.Skip = name == "skipped";
                screens.Add(screen);
                game.IntroScreens.Add(screen);
            }

            // Only the first screen is shown; the last stays inactive until its turn.
            Engine.RunFrames(3);
            Assert.Equal(new[] { "first" }, TestIntro.Shown);
            Assert.False(screens[2].gameObject.activeSelf);

            screens[0].Done();
            Engine.RunFrames(3);
            Assert.False(screens[0].gameObject.activeSelf);
            // The skipped screen is passed over without being shown, straight to "last".
            Assert.Equal(new[] { "first", "last" }, TestIntro.Shown);
            Assert.False(game.IntroFinished);

            screens[2].Done();
            Engine.RunFrames(3);
            Assert.True(game.IntroFinished);
            Assert.False(screens[1].gameObject.activeSelf);
        }
    }
}

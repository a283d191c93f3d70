using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Evtelio.UI;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Evtelio.Tests
{
    public class StartTests
    {
        class TestIntro : IntroScreen
        {
            public static readonly List<string> Shown = new List<string>();
            public bool Skip;
            public override bool DontShowAndSkip { get { return Skip; } }
            public override void ShowInternal() { base.ShowInternal(); Shown.Add(name); }
            public void Done() { ScreenIsReady(); }
        }

        class Runner : MonoBehaviour { }

        static void Fresh()
        {
            Engine.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "evtelio-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("EVTELIO_DATA", dir);
            PlayerPrefs.DeleteKey(LocalizationSupport.LanguagePrefsKey);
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
            Application.systemLanguage = SystemLanguage.French;
            Assert.Equal(SystemLanguage.English, LocalizationSupport.CurrentLanguage);
            Assert.Equal("Yes", LocalizationSupport.GetString("yes_Btn"));
            Assert.Equal("no_such_key", LocalizationSupport.GetString("no_such_key"));

            var selector = new GameObject("Lang").AddComponent<LanguageSelector>();
            Assert.False(selector.LanguageWasSet);
            selector.SetGerman();
            Assert.True(selector.LanguageWasSet);
            Assert.Equal(SystemLanguage.German, LocalizationSupport.CurrentLanguage);
            Assert.Equal("Ja", LocalizationSupport.GetString("yes_Btn"));

            Assert.Equal("a\nb\\c\tq", "a\\nb\\\\c\\tq".SetSpecialChars());
            Assert.Contains("\n", LocalizationSupport.GetString("freeToUseDesc").SetSpecialChars());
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

            Engine.RunFrames(3);
            Assert.Equal(new[] { "first" }, TestIntro.Shown);
            Assert.False(screens[2].gameObject.activeSelf);

            screens[0].Done();
            Engine.RunFrames(3);
            Assert.False(screens[0].gameObject.activeSelf);
            Assert.Equal(new[] { "first", "last" }, TestIntro.Shown);
            Assert.False(game.IntroFinished);

            screens[2].Done();
            Engine.RunFrames(3);
            Assert.True(game.IntroFinished);
            Assert.False(screens[1].gameObject.activeSelf);
        }

        [Fact]
        public void UiGroupAnimator_ReachesGoalValues()
        {
            Fresh();
            var root = new GameObject("Group");
            var animator = root.AddComponent<UiGroupAnimator>();
            var child = new GameObject("Image");
            child.transform.SetParent(root.transform, false);
            var image = child.AddComponent<Image>();
            animator.ReAssignChildren();

            var info = new UiGroupAnimator.AnimationInfomation
            {
                UseLocalPosition = true,
                StartPosition = Vector3.zero,
                GoalPosition = new Vector3(10f, 0f, 0f),
                StartScale = Vector3.zero,
                GoalScale = Vector3.one,
                StartAlpha = 0f,
                GoalAlpha = 1f,
                Seconds = 0.5f,
                Delay = 0.2f,
            };
            animator.AnimateManual(info);
            Assert.Equal(0f, image.color.a);

            root.AddComponent<Runner>().StartCoroutine(animator.AnimateAsync(info));
            Engine.RunSeconds(0.4f);
            Assert.True(animator.isAnimating);
            Assert.InRange(image.color.a, 0.1f, 0.9f);

            Engine.RunSeconds(0.5f);
            Assert.False(animator.isAnimating);
            Assert.Equal(10f, root.transform.localPosition.x, 3);
            Assert.Equal(1f, root.transform.localScale.y, 3);
            Assert.Equal(1f, image.color.a, 3);
        }

        [Fact]
        public void NewContentPush_SetsFlagUntilHandled()
        {
            Fresh();
            NewGame();
            Engine.RunFrames(1);

            OneSignal.DeliverNotification(new OSNotification { payload = new OSNotificationPayload { additionalData = new Dictionary<string, object> { { "type", "other" } } } });
            Assert.False(EvtelioGame.NewDataReceived);

            OneSignal.DeliverNotification(new OSNotification { payload = new OSNotificationPayload { additionalData = new Dictionary<string, object> { { "type", "new_content" } } } });
            Assert.True(EvtelioGame.NewDataReceived);

            EvtelioGame.NewDataReceivedFlagHandled();
            Assert.False(EvtelioGame.NewDataReceived);
        }
    }
}

/*
 * Covers switching back from Cardboard to the flat screen on a later start.
 * App.Start(App.ToMainMenu()) first runs to the main menu to create a data folder, then starts
 * again on that folder, so the intro shows the headset question as its second screen. Change
 * events are collected from the restarted scene's camera manager, and the final list true then
 * false shows one switch in each direction.
 */
using System.Collections.Generic;
using EvtelioHost;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Cam = lanroLia_CameraManager.SupportedCameraTypes;

namespace Evtelio.Tests
{
    public class MediaTests
    {
        // At a later start, Yes to the headset question starts Cardboard; the VR dialog's Yes then brings back
        // the flat screen: its camera, the standalone input, the overlay menu and free rotation.
        [Fact]
        public void HeadsetAnswerStartsCardboard_VrDialogSwitchesBackToTheFlatScreen()
        {
            App.Start(App.ToMainMenu());
            App.Do("wait 0.5");
            // Waits until the second intro screen is active and shows its Yes button.
            Assert.True(App.Until(() => EvtelioGame.Instance.IntroScreens[1].gameObject.activeInHierarchy && App.Shows.Contains("button Yes")));
            var changes = new List<bool>();
            lanroLia_CameraManager.Instance.OnCardboardChange += (s, e) => changes.Add(e.Activated);
            App.Do("wait 1", "tap Yes", "wait 1");
            Assert.Equal(Cam.Cardboard, lanroLia_CameraManager.CurrentDeviceUSED);
            Assert.True(App.Until(() => EvtelioGame.Instance.IntroFinished && MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.MainMenue));
            // The same VR dialog sequence that enters Cardboard from the flat screen leads back
            // from Cardboard.
            App.Do("wait 1", "tap VR", "wait 1", "tap Yes", "wait 2.5");

            Assert.Equal(Cam.MonoScreenCamera, lanroLia_CameraManager.CurrentDeviceUSED);
            Assert.Same(Program.Find("MonoCamera").GetComponent<Camera>(), Camera.main);
            // The Cardboard rig is turned off once the flat camera is main.
            Assert.False(lanroLia_CameraManager.Instance.cardboard.activeSelf);
            GameObject es = EventSystem.current.gameObject;
            Assert.True(es.GetComponent<StandaloneInputModule>().enabled);
            Assert.False(es.GetComponent<VRInputModule>().enabled);
            Assert.Equal(RenderMode.ScreenSpaceOverlay, Program.Find("Canvas2DMenu").GetComponent<Canvas>().renderMode);
            Assert.Equal(ScreenOrientation.AutoRotation, UnityEngine.Screen.orientation);
            Assert.True(UnityEngine.Screen.autorotateToPortrait);
            Assert.Equal(new[] { true, false }, changes);
        }
    }
}

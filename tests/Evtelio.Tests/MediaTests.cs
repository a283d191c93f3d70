using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Evtelio.Tests
{
    public class MediaTests
    {
        class GazeEvents : lanroLia_iCustomButtonEvents
        {
            public readonly List<string> Calls = new List<string>();
            public override void OnCrosshairFadeIn() { Calls.Add("in"); }
            public override void OnCrosshairFadeOut() { Calls.Add("out"); }
        }

        class Rig
        {
            public lanroLia_CameraManager Manager;
            public StandaloneInputModule Sim;
            public VRInputModule Vrim;
            public GvrPointerInputModule Gvrim;
            public GameObject Cardboard, Mono;
            public Canvas Menu;
        }

        static GameObject CameraRig(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<Camera>().tag = "MainCamera";
            return go;
        }

        /// <summary>The camera manager with its four rigs, the menu canvas and the EventSystem's three input modules.</summary>
        static Rig BuildRig()
        {
            var rig = new Rig();
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            rig.Sim = events.AddComponent<StandaloneInputModule>();
            rig.Vrim = events.AddComponent<VRInputModule>();
            rig.Gvrim = events.AddComponent<GvrPointerInputModule>();

            var menu = new GameObject("Canvas2DMenu");
            menu.layer = LayerMask.NameToLayer("MenuUI");
            rig.Menu = menu.AddComponent<Canvas>();

            var go = new GameObject("CameraManager");
            go.SetActive(false);
            var m = go.AddComponent<lanroLia_CameraManager>();
            m.ovrCamera = CameraRig("OVR", go.transform);
            m.cardboard = rig.Cardboard = CameraRig("Cardboard", go.transform);
            m.daydreamCamera = CameraRig("Daydream", go.transform);
            m.monoCamera = rig.Mono = CameraRig("Mono", go.transform);
            m.ovrCenterParent = m.ovrCamera.transform;
            m.cardboardCenterParent = m.cardboard.transform;
            m.daydreamControllerParent = m.daydreamCamera.transform;
            m.ccCenter = new GameObject("ccCenter").transform;
            m.screenRotationToggle = go.AddComponent<ScreenRotationToggle>();
            typeof(lanroLia_CameraManager).GetField("menueSetup", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, menu);
            go.SetActive(true);
            rig.Manager = m;
            return rig;
        }

        [Fact]
        public void MoviePlayer_PlaysLocalFileToItsEnd_AndReportsAnUnreadableUrl()
        {
            Engine.Reset();
            string file = Path.Combine(Path.GetTempPath(), "evtelio-media-" + Guid.NewGuid().ToString("N") + ".dat");
            File.WriteAllText(file, "{\"durationMs\": 1000}");
            var go = new GameObject("VideoSetup");
            var player = go.AddComponent<lanroLia_WindowsUMPMoviePlayer>();
            player.ump = go.AddComponent<UniversalMediaPlayer>();
            var log = new List<string>();
            player.OnReady = () => { log.Add("ready"); player.Play(); };
            player.OnVideoFirstFrameReady = () => log.Add("frame");
            player.OnEnd = () => log.Add("end " + player.GetSeekPosition());
            player.OnVideoError = () => log.Add("error");
            Engine.Step();

            player.Load("file://" + file);
            Assert.True(Engine.RunUntil(() => log.Contains("frame"), 5f));
            Assert.Equal(1000, player.GetDuration());
            Assert.True(player.isPlaying);
            float started = Time.time;
            Assert.True(Engine.RunUntil(() => log.Count == 3, 3f));
            Assert.Equal(new[] { "ready", "frame", "end 1000" }, log);
            Assert.InRange(Time.time - started, 0.95f, 1.1f);
            Assert.False(player.isPlaying);

            log.Clear();
            player.UnLoad();
            player.Load("file://" + file + ".missing");
            Assert.True(Engine.RunUntil(() => log.Count > 0, 5f));
            Assert.Equal(new[] { "error" }, log);
            Assert.False(string.IsNullOrEmpty(player.ump.LastError));
        }

        [Fact]
        public void ActivateCamera_SwitchesRigInputModulesMenuAndRotation()
        {
            Engine.Reset();
            Rig rig = BuildRig();
            var changes = new List<bool>();
            rig.Manager.OnCardboardChange += (s, e) => changes.Add(e.Activated);
            Engine.RunFrames(2);

            rig.Manager.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera, true);
            Engine.RunFrames(2);
            Assert.True(rig.Mono.activeSelf);
            Assert.False(rig.Cardboard.activeSelf);
            Assert.True(rig.Sim.enabled);
            Assert.False(rig.Vrim.enabled);
            Assert.Equal(RenderMode.ScreenSpaceOverlay, rig.Menu.renderMode);
            Assert.Equal(ScreenOrientation.AutoRotation, UnityEngine.Screen.orientation);
            Assert.True(UnityEngine.Screen.autorotateToPortrait);

            rig.Manager.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.Cardboard, true);
            Engine.RunFrames(2);
            Assert.True(rig.Cardboard.activeSelf);
            Assert.False(rig.Mono.activeSelf);
            Assert.False(rig.Sim.enabled);
            Assert.True(rig.Vrim.enabled);
            Assert.False(rig.Gvrim.enabled);
            Assert.Equal(RenderMode.WorldSpace, rig.Menu.renderMode);
            Assert.Equal(ScreenOrientation.Landscape, UnityEngine.Screen.orientation);
            Assert.False(UnityEngine.Screen.autorotateToPortrait);
            Assert.Equal(new[] { true, false, true }, changes);
            Assert.Same(rig.Cardboard.GetComponent<Camera>(), Camera.main);
        }

        [Fact]
        public void Gaze_OnButtonFillsCrosshairAndTapsAfterAboutASecond()
        {
            Engine.Reset();
            Rig rig = BuildRig();
            var crosshair = new GameObject("Crosshair").AddComponent<Image>();
            var gaze = new GameObject("VRClickManager").AddComponent<lanroLia_VRClickManager>();
            gaze.crosshair = crosshair;
            rig.Vrim.vrClickManager = gaze;

            var button = new GameObject("PlayButton");
            button.transform.position = new Vector3(0f, 0f, 5f);
            button.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.1f);
            int clicks = 0;
            button.AddComponent<Button>().onClick.AddListener(() => clicks++);
            var events = button.AddComponent<GazeEvents>();

            Engine.RunSeconds(1.0f);
            Assert.Equal(0, clicks);
            Assert.Same(button, VRInputModule.targetObject);
            Assert.InRange(crosshair.fillAmount, 0.5f, 0.99f);
            Assert.Equal(1f, crosshair.color.a);
            Assert.Equal(new[] { "in" }, events.Calls);
            Assert.True(Engine.RunUntil(() => clicks == 1, 0.4f));

            button.transform.position = new Vector3(10f, 0f, 5f);
            Engine.RunSeconds(0.5f);
            Assert.Null(VRInputModule.targetObject);
            Assert.Equal(new[] { "in", "out" }, events.Calls);
            Assert.Equal(0f, crosshair.color.a);
            Assert.Equal(1, clicks);
        }
    }
}

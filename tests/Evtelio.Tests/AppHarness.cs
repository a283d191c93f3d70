using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Backend;
using EvtelioHost;
using Program = EvtelioHost.Program;
using Services;
using UnityEngine;

namespace Evtelio.Tests
{
	/// <summary>
	/// Starts the app as the host does: the backend stand-in in-process, the scene built by the
	/// host's SceneBuilder, typed commands through the host's Program.Execute.
	/// </summary>
	public static class App
	{
		public static BackendServer Backend { get; private set; }

		static App()
		{
			Environment.SetEnvironmentVariable("EVTELIO_API_KEY", "test-secret");
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Backend = new BackendServer(port);
			Backend.Start();
			Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", Backend.BaseUrl);
		}

		/// <summary>Stops the backend (down) or starts it again on the same port.</summary>
		public static void BackendDown(bool down)
		{
			if (down) { Backend.Dispose(); return; }
			Backend = new BackendServer(new Uri(Backend.BaseUrl).Port);
			Backend.Start();
		}

		/// <summary>A new start of the app; with a data folder of an earlier start, that start's files are kept.</summary>
		public static string Start(string dataFolder = null, bool online = true)
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("EVTELIO_API_KEY", "test-secret");
			dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "evtelio-app-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataFolder);
			Environment.SetEnvironmentVariable("EVTELIO_DATA", dataFolder);
			ImageCache.Instance = null;
			typeof(ImageCache).GetField("_cache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			EvtelioGame.NewDataReceivedFlagHandled();
			Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			Engine.SceneBuilder = SceneBuilder.Build;
			SceneBuilder.Build(0);
			return dataFolder;
		}

		/// <summary>Runs a typed command of the host.</summary>
		public static void Do(params string[] commands)
		{
			foreach (string c in commands)
				Program.Execute(c);
		}

		public static string Shows => Program.Describe();

		public static bool Until(Func<bool> condition, float seconds = 30f) => Engine.RunUntil(condition, seconds);

		/// <summary>Start, answer the headset question with No, choose English (the scene restarts in it and asks again): the main menu with all data loaded.</summary>
		public static string ToMainMenu(string dataFolder = null)
		{
			dataFolder = Start(dataFolder);
			AnswerHeadsetNo();
			if (MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.FreeToUse)
			{
				Do("tap English", "wait 1");
				AnswerHeadsetNo();
			}
			return dataFolder;
		}

		static void AnswerHeadsetNo()
		{
			if (!Until(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady && EvtelioGame.Instance.IntroScreens[1].gameObject.activeInHierarchy && Shows.Contains("button No")))
				throw new InvalidOperationException("app did not load: " + Shows);
			Do("wait 1", "tap No", "wait 1");
		}
	}
}

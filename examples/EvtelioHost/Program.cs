using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvtelioHost
{
	/// <summary>
	/// Plays the host's part: builds the scene, runs the engine's frame loop and reads typed commands as the input device.
	/// </summary>
	public static class Program
	{
		const string Help = "commands: tap <object or label>, key <KeyCode>, button <name|DaydreamApp|DaydreamClick|OculusOne>, look <object>, wait <seconds>, show, push new_content, network on|off, focus lost|acquired, help, quit";

		public static int Main(string[] args)
		{
			Debug.Logged += line => Console.Out.Flush();
			if (args.Length > 0)
			{
				if (!Enum.TryParse(args[0], true, out lanroLia_CameraManager.SupportedCameraTypes device))
				{
					Console.WriteLine("unknown camera mode '" + args[0] + "'; valid: " + string.Join(", ", Enum.GetNames(typeof(lanroLia_CameraManager.SupportedCameraTypes))));
					return 1;
				}
				SceneBuilder.Device = device;
			}
			Engine.SceneBuilder = SceneBuilder.Build;
			SceneBuilder.Build(0);
			Console.WriteLine(Help);
			Engine.RunSeconds(0.5f);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (line == "quit") break;
				try { Execute(line); }
				catch (Exception e) { Console.WriteLine("! " + e.Message); }
			}
			return 0;
		}

		/// <summary>Runs one typed command against the running app.</summary>
		public static void Execute(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "tap":
					Tap(Find(arg));
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					break;
				case "button":
					if (arg == "DaydreamApp") GvrController.PressApp();
					else if (arg == "DaydreamClick") GvrController.PressClick();
					else if (arg == "OculusOne") OVRInput.Press(OVRInput.Button.One);
					else Input.PressButton(arg);
					break;
				case "look":
					Camera cam = Camera.main;
					if (cam == null) throw new InvalidOperationException("no active camera");
					cam.transform.LookAt(Find(arg).transform);
					break;
				case "wait":
					Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
					return;
				case "show":
					Console.WriteLine(Describe());
					return;
				case "push":
					OneSignal.DeliverNotification(new OSNotification { payload = new OSNotificationPayload { notificationID = Guid.NewGuid().ToString(), title = "Evtelio", body = arg, additionalData = new System.Collections.Generic.Dictionary<string, object> { { "type", arg } } } });
					break;
				case "network":
					Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "focus":
					if (arg == "lost") OVRManager.RaiseVrFocusLost(); else OVRManager.RaiseVrFocusAcquired();
					break;
				case "help":
					Console.WriteLine(Help);
					return;
				default:
					throw new ArgumentException("unknown command, " + Help);
			}
			Engine.RunSeconds(0.2f);
		}

		/// <summary>The active object with that name, else the active button labelled with it, else an inactive object with that name.</summary>
		public static GameObject Find(string name)
		{
			GameObject[] all = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
			GameObject go = all.FirstOrDefault(g => g.activeInHierarchy)
				?? UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy && b.GetComponentInChildren<Text>()?.text == name).Select(b => b.gameObject).FirstOrDefault()
				?? all.FirstOrDefault();
			if (go == null) throw new ArgumentException("no object named '" + name + "'");
			return go;
		}

		/// <summary>A tap on the touch screen: the pointer clicks the object.</summary>
		public static void Tap(GameObject go)
		{
			if (!go.activeInHierarchy) throw new InvalidOperationException("'" + go.name + "' is not visible");
			ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		}

		/// <summary>What the screen shows: the current menu screen, the open dialogs, every visible text and button, and the sounds playing.</summary>
		public static string Describe()
		{
			var sb = new System.Text.StringBuilder();
			if (MenuSwitcher.Instance != null)
				sb.AppendLine("screen: " + MenuSwitcher.Instance.CurrentScreen);
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text) && t.GetComponentInParent<Button>() == null))
				sb.AppendLine("  text " + t.name + ": " + t.text.Replace("\n", " / "));
			foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy))
			{
				Text label = b.GetComponentInChildren<Text>();
				sb.AppendLine("  button " + b.name + (label != null && !string.IsNullOrEmpty(label.text) ? " [" + label.text + "]" : ""));
			}
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
				sb.AppendLine("  sound " + a.name);
			return sb.ToString().TrimEnd();
		}
	}
}

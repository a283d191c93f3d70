// Stand-in for the Unity engine: Time, Debug, Random, Input, Screen, SystemInfo, QualitySettings, LayerMask, the enums and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// This stub returns the frame's unscaled time, so the value stays the same within a frame;
		/// in Unity, realtimeSinceStartup keeps advancing during the frame.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset() { time = deltaTime = unscaledTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public static class Debug
	{
		/// <summary>Every log line, as written to the console ("[Log] msg", "[Warning] msg", "[Error] msg").</summary>
		public static event Action<string> Logged;
		/// <summary>The store build is a release build.</summary>
		public static bool isDebugBuild => false;

		static void Write(string kind, object message)
		{
			string line = "[" + kind + "] " + (message == null ? "Null" : message.ToString());
			Console.Out.WriteLine(line);
			Logged?.Invoke(line);
		}
		public static void Log(object message) => Write("Log", message);
		public static void LogWarning(object message) => Write("Warning", message);
		public static void LogError(object message) => Write("Error", message);
		public static void LogException(Exception e) => Write("Error", e);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>
		/// NextDouble is below 1, so max itself is never returned; Unity's float Range can return
		/// both min and max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public static class Input
	{
		static HashSet<object> pending = new HashSet<object>(), current = new HashSet<object>();

		/// <summary>Host/tests: the key is down during the next frame only.</summary>
		public static void PressKey(KeyCode key) => pending.Add(key);
		public static void PressButton(string button) => pending.Add("button:" + button);

		public static bool GetKeyDown(KeyCode key) => current.Contains(key);
		public static bool GetButtonDown(string button) => current.Contains("button:" + button);
		public static bool GetMouseButtonDown(int button) => current.Contains("mouse:" + button);

		internal static void BeginFrame() { current = pending; pending = new HashSet<object>(); }
		internal static void EndFrame() => current.Clear();
		internal static void Reset() { pending.Clear(); current.Clear(); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
		JoystickButton0 = 330, JoystickButton1 = 331,
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3, Landscape = 3, AutoRotation = 5,
	}

	/// <summary>A phone held in landscape; every value is settable by the host.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 420f;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void Reset()
		{
			width = 1920; height = 1080; dpi = 420f; orientation = ScreenOrientation.LandscapeLeft; sleepTimeout = SleepTimeout.SystemSetting;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get; set; } = true;
		public static string deviceModel { get; set; } = "Evtelio Phone";
		public static string deviceUniqueIdentifier { get; set; } =
			Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "MenuUI" };
		/// <summary>
		/// Layer names come from the fixed list above, not from the project's layer settings as in
		/// Unity.
		/// </summary>
		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
	}

	public enum Space { Self = 1 }

	public enum RuntimePlatform
	{
		OSXPlayer = 1, IPhonePlayer = 8, Android = 11,
	}

	public enum SystemLanguage
	{
		English, French, German, Korean,
	}

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}

	/// <summary>Asynchronous engine work; the stand-in finishes it at once.</summary>
	public class AsyncOperation : YieldInstruction
	{
	}

	[AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.All)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// This stub takes only one required type; Unity's RequireComponent also has constructors
		/// for two and three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

// Stand-in for the Unity engine: Application and NetworkReachability.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>EVTELIO_DATA when set, else &lt;temp&gt;/evtelio-data; created on demand.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("EVTELIO_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "evtelio-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Always Android and never the editor here, whatever machine runs it.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static void OpenURL(string url)
		{
			// Only logs the URL; nothing is opened.
			Debug.Log("OpenURL: " + url);
		}
	}
}

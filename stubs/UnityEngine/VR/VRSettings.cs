// Stand-in for UnityEngine.VR (Unity 5.x-2017.1): VRSettings and InputTracking.
namespace UnityEngine.VR
{
	public static class VRSettings
	{
		static bool enabledValue;

		static VRSettings() => VendorRunner.Restarted += () => { enabledValue = false; loadedDeviceName = ""; };

		/// <summary>VR rendering; stays off while no device is loaded.</summary>
		public static bool enabled
		{
			get { return enabledValue; }
			set { enabledValue = value && loadedDeviceName != ""; }
		}

		public static float renderScale { get; set; } = 1f;

		public static string loadedDeviceName { get; private set; } = "";

		/// <summary>The device becomes the loaded one on the next frame; "None" unloads it and turns VR off.</summary>
		public static void LoadDeviceByName(string deviceName)
		{
			VendorRunner.Later(() =>
			{
				loadedDeviceName = deviceName == "None" ? "" : deviceName;
				if (loadedDeviceName == "") enabledValue = false;
				Debug.Log("VRSettings: loaded device '" + loadedDeviceName + "'");
			});
		}
	}

	public static class InputTracking
	{
		public static void Recenter() => Debug.Log("InputTracking: recentered");
	}
}

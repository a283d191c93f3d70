// Stand-in for the Oculus Utilities for Unity: OVRManager focus events raised by the host, OVRInput buttons.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
	public static event Action VrFocusAcquired;
	public static event Action VrFocusLost;

	public static void RaiseVrFocusAcquired() => VrFocusAcquired?.Invoke();

	public static void RaiseVrFocusLost() => VrFocusLost?.Invoke();
}

public static class OVRInput
{
	[Flags]
	public enum Button { One = 1 }

	[Flags]
	public enum Controller { Active = unchecked((int)0x80000000) }

	public static bool GetDown(Button virtualMask, Controller controllerMask = Controller.Active) => VendorRunner.IsPressed("OVR." + virtualMask);

	/// <summary>The button goes down during the next frame.</summary>
	public static void Press(Button button) => VendorRunner.Press("OVR." + button);
}

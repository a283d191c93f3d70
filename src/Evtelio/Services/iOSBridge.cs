/*
 * Declares three native iOS entry points linked into the app binary; each is Conditional on
 * UNITY_IOS, so calls to them are removed from builds that do not define that symbol.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Evtelio.Services
{
    public class iOSBridge
    {
        [DllImport("__Internal")]
        [Conditional("UNITY_IOS")]
        public static extern void RegisterPowerButtonEvent();

        [DllImport("__Internal")]
        [Conditional("UNITY_IOS")]
        public static extern void CheckForPowerButtonRestart();

        [DllImport("__Internal")]
        [Conditional("UNITY_IOS")]
        public static extern void HardRestart();
    }
}

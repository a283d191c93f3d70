using System;
using System.Collections;
using UnityEngine;

namespace Evtelio.Utils
{
    /// <summary>
    /// Coroutines that call back after a delay.
    /// </summary>
    public static class Timer
    {
        /// <summary>
        /// Scaled time, so it pauses while timeScale is 0.
        /// </summary>
        public static IEnumerator Start(float seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            if (callback != null) callback();
        }

        public static IEnumerator StartRealtime(float seconds, Action callback)
        {
            yield return new WaitForSecondsRealtime(seconds);
            if (callback != null) callback();
        }
    }
}

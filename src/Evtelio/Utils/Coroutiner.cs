using System.Collections;
using UnityEngine;

namespace Evtelio.Utils
{
    /// <summary>
    /// Runs coroutines for plain classes on a runner object that survives scene loads; the runner
    /// is created on first use and again after it was destroyed.
    /// </summary>
    public static class Coroutiner
    {
        private static Runner runner;

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            if (runner == null)
            {
                var go = new GameObject("Coroutiner");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }

            return runner.StartCoroutine(routine);
        }

        private class Runner : MonoBehaviour
        {
        }
    }
}

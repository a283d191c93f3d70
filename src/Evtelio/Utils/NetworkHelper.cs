/*
 * Answers connectivity from Unity's reachability flag; IsWifiOn is true only for a local-area
 * connection, not carrier data.
 */
using UnityEngine;

namespace Evtelio.Utils
{
    public static class NetworkHelper
    {
        public static bool IsOffline()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public static bool IsWifiOn()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}

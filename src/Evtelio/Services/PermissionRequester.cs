/*
 * Checks and requests a set of Android runtime permissions through the GvrPermissionsRequester
 * singleton. Callers fill the shared permissionNames list first, and both methods read it.
 * RequestPermissions keeps the latest per-permission results in permissionList and reports the
 * overall outcome through its callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evtelio.Services
{
    public static class PermissionRequester
    {
        /// <summary>
        /// Shared, mutable list of permission names. It must hold at least one name before
        /// CheckPermission can return true.
        /// </summary>
        public static List<string> permissionNames = new List<string>();
        private static List<GvrPermissionsRequester.PermissionStatus> permissionList = new List<GvrPermissionsRequester.PermissionStatus>();

        /// <summary>
        /// True only when the list is non-empty, the requester exists and every listed name is
        /// granted. An empty list or a missing requester is logged and gives false.
        /// </summary>
        public static bool CheckPermission() {
            if (permissionNames.Count < 1) {
                Calladex.RemoteLog.Log("Debug", $"No permissions requestet into '{nameof(permissionNames)}'");
                return false;
            }
            var permissionRequester = GvrPermissionsRequester.Instance;
            if (permissionRequester != null) {
                return !permissionNames.Any(x => !permissionRequester.IsPermissionGranted(x));
            }
            Calladex.RemoteLog.Log("Debug", $"Can't initilized '{nameof(GvrPermissionsRequester)}'");
            return false;
        }

        /// <summary>
        /// Request Permission from android system
        /// </summary>
        /// <param name="onFinischedCallback"></param>
        public static void RequestPermissions(System.Action<bool> onFinischedCallback) {
            var permissionRequester = GvrPermissionsRequester.Instance;
            // When no requester is available the callback is never invoked, so a caller waiting on
            // it gets no answer.
            if (permissionRequester == null) {
                Calladex.RemoteLog.Log("Debug", $"Can't initilized '{nameof(GvrPermissionsRequester)}'");
                return;
            }

            permissionRequester.RequestPermissions(permissionNames.ToArray(), (GvrPermissionsRequester.PermissionStatus[] permissionResults) => {
                // The list is replaced on each result instead of appended to, so it holds only the
                // latest request's statuses. An empty result array makes All return true.
                permissionList.Clear();
                permissionList.AddRange(permissionResults);

                foreach (var item in permissionList) {
                    Calladex.RemoteLog.Log("Debug", "Permission: " + item.Name + " Status: " + (item.Granted ? "Granted" : "Denied"));
                }
                // True only when every requested permission was granted, as in CheckPermission.
                onFinischedCallback(permissionList.All(x => x.Granted));

            });
        }
    }
}

/*
 * Picks the store product identifier for the current device: product and ticket lookups both pass
 * their store ID record to one shared method, which returns the Oculus entry on Oculus devices and
 * the Google entry otherwise.
 */
using Services.VO;
/// <summary>
/// Class Utillity:
/// A helper class for repeatable tasks within the application.
/// </summary>
namespace Evtelio {
    public static class DataVOUtils {

        /// <summary>
        /// Returns an empty string instead of failing when the product or its store IDs are null.
        /// </summary>
        public static string GetStoreIdentifierFromProduct(global::Services.VO.ProductVO data) {
            if (data == null) {
                return string.Empty;
            }

            if (data.StoreBundleIDs == null) {
                return string.Empty;
            }

            return GetStoreIdentifierFromStoreId(data.StoreBundleIDs);
        }

        public static string GetStoreIdentifierFromTicket(global::Services.VO.TicketVO data) {
            if (data == null) {
                return string.Empty;
            }

            if (data.StoreBundleIDs == null) {
                return string.Empty;
            }

            return GetStoreIdentifierFromStoreId(data.StoreBundleIDs);
        }

        /// <summary>
        /// A null record also gives an empty string.
        /// </summary>
        public static string GetStoreIdentifierFromStoreId(global::Services.VO.StoreIdVO data) {
            if (data == null) {
                return string.Empty;
            }

            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus) {
                return data.Oculus;
            } else {
                return data.Google;
            }
        }
    }
}

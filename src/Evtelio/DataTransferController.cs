/*
 * Passes a next screen and a content index between screens through a static instance that one side
 * writes and another reads.
 */
using UnityEngine;

namespace Evtelio {
    public class DataTransferController : MonoBehaviour {
        private static DataTransferController instance = null;
        public static DataTransferController Instance { get { return instance; } }

        public MenuSwitcher.Screen nextView { get; set; }
        public int contentID { get; set; }

        /// <summary>
        /// Only the first object built becomes Instance; contentID starts at -1.
        /// </summary>
        private DataTransferController() {
            if (instance == null) {
                instance = this;
            }

            contentID = -1;
        }

        /// <summary>
        /// Casts without a range check, so any int is stored.
        /// </summary>
        public void setNextView(int viewID) {
            nextView = (MenuSwitcher.Screen)viewID;
        }

        public void setNextView(MenuSwitcher.Screen viewID) {
            nextView = viewID;
        }

        public void setContentIDIndex(int content) {
            contentID = content;
        }
    }
}

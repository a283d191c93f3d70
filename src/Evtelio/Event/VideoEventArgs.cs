using UnityEngine;
using System.Collections.Generic;
using Services.VO;

namespace Evtelio.Event
{
    /// <summary>
    /// Event args for manage video ended events.
    /// </summary>
    public class VideoEndedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction; the setters are private, so handlers cannot alter
        /// what other subscribers see.
        /// </summary>
        public VideoEndedEventArgs(bool cancelled, float duration)
        {
            CancelledByUser = cancelled;
            PlayedDuration = duration;
        }

        public bool CancelledByUser { get; private set; }

        public float PlayedDuration { get; private set; }
    }

    /// <summary>
    /// Event args for manage video loaded events.
    /// </summary>
    public class VideoLoadedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The list is stored by reference, so changes made to it by the sender or a handler are
        /// visible through Data.
        /// </summary>
        public VideoLoadedEventArgs(List<ProductVO> data, bool local)
        {
            // True when the product list came from local storage rather than a fresh load.
            FromLocal = local;
            Data = data;
        }

        public bool FromLocal { get; private set; }

        public List<ProductVO> Data { get; private set; }
    }

    /// <summary>
    /// Event args for manage video error events.
    /// </summary>
    public class VideoErrorEventArgs : System.EventArgs
    {
        public VideoErrorEventArgs(string error)
        {
            // The message is stored as given, so it may be null or empty.
            errorText = error;
        }
        public string errorText { get; private set; }
    }
}

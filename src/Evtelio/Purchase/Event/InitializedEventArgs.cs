/*
 * Carries the outcome of purchasing initialization; a null failure reason means success, so
 * Succeeded is derived from the reason rather than passed separately.
 */
using System;
using UnityEngine.Purchasing;

namespace Evtelio.Purchase.Event
{
    public class InitializedEventArgs : EventArgs
    {
        public InitializedEventArgs(InitializationFailureReason? reason)
        {
            Succeeded = !reason.HasValue;
            Reason = reason;
        }

        public bool Succeeded { get; private set; }

        public InitializationFailureReason? Reason { get; private set; }
    }
}

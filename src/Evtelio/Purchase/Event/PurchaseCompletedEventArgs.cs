/*
 * Describes how a purchase ended; the transaction constructor reports success, and the
 * failure-reason constructor reports failure with an empty transaction id.
 */
using System;
using UnityEngine.Purchasing;

namespace Evtelio.Purchase.Event
{
    public class PurchaseCompletedEventArgs : EventArgs
    {
        public PurchaseCompletedEventArgs(EvtelioProduct product, string transaction)
        {
            // A null product marks the purchase as failed even when a transaction id is given, and
            // Reason then stays null.
            Succeeded = product != null;
            Product = product;
            TransactionId = transaction;
            Reason = null;
        }

        public PurchaseCompletedEventArgs(EvtelioProduct product, PurchaseFailureReason error)
        {
            Succeeded = false;
            Product = product;
            TransactionId = string.Empty;
            Reason = error;
        }

        public bool Succeeded { get; private set; }

        public EvtelioProduct Product { get; private set; }

        public string TransactionId { get; private set; }

        public PurchaseFailureReason? Reason { get; private set; }
    }
}

/*
 * Pairs a category of purchase-flow problem with a free-text reason; the enum names which
 * operation failed: initialization, purchase, product fetch or restore.
 */
using System;

namespace Evtelio.Purchase.Event
{
    public class PurchaseErrorEventArgs : EventArgs
    {
        public enum ErrorType
        {
            InitialzationIssue,
            PurchaseIssue,
            FetchProductsIssue,
            RestoreIssue
        }

        public PurchaseErrorEventArgs(ErrorType error, string reason)
        {
            Error = error;
            Reason = reason;
        }

        public ErrorType Error { get; private set; }

        public string Reason { get; private set; }
    }
}

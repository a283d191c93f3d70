/*
 * Reports a product fetch either as a product list or as an initialization failure reason, and
 * each constructor sets Succeeded, Products and Reason to agree with each other.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Evtelio.Purchase.Event
{
    public class ProductsFetchedEventArgs : EventArgs
    {
        public ProductsFetchedEventArgs(List<EvtelioProduct> products)
        {
            // A null list counts as a failure but still leaves Reason null.
            Succeeded = products != null;
            Products = products;
            Reason = null;
        }

        public ProductsFetchedEventArgs(InitializationFailureReason reason)
        {
            Succeeded = false;
            Products = null;
            Reason = reason;
        }

        public bool Succeeded { get; private set; }

        public InitializationFailureReason? Reason { get; private set; }

        public List<EvtelioProduct> Products { get; private set; }
    }
}

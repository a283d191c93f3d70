/*
 * Reports only whether a purchase restore finished successfully, with no product details.
 */
using System;

namespace Evtelio.Purchase.Event
{
    public class RestoreProductsEventArgs : EventArgs
    {
        public RestoreProductsEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; private set; }
    }
}

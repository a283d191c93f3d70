/*
 * Holds a store product's id, localized text, price string, availability and receipt, usually
 * built from a Unity IAP Product; equality and hashing depend on Id alone, so two instances with
 * different receipts compare equal.
 */
using UnityEngine.Purchasing;

namespace Evtelio.Purchase
{
    public class EvtelioProduct
    {
        public EvtelioProduct(string id, string desc, string name, string formattedPrice, bool available, string receiptId)
        {
            Id = id;
            Description = desc;
            Name = name;
            FormattedPrice = formattedPrice;
            AvailableToPurchase = available;
            ReceiptId = receiptId;
        }

        public string Id { get; private set; }

        public string Description { get; private set; }

        public string Name { get; private set; }

        public string FormattedPrice { get; private set; }

        /// <summary>
        /// Settable after construction so purchase handling can attach a transaction id or saved
        /// receipt to an existing entry.
        /// </summary>
        public string ReceiptId { get; set; }

        /// <summary>
        /// True for any non-empty value, whether a store receipt or a transaction id was stored.
        /// </summary>
        public bool HasReceipt { get { return string.IsNullOrEmpty(ReceiptId) == false; } }

        public bool AvailableToPurchase { get; private set; }

        public static EvtelioProduct CreateFromUnityProduct(Product product)
        {
            // A null Unity product yields null, which PurchaseCompletedEventArgs then treats as a
            // failed purchase.
            if (product == null)
                return null;

            return new EvtelioProduct(product.definition.id, product.metadata.localizedDescription, product.metadata.localizedTitle, product.metadata.localizedPriceString, product.availableToPurchase, product.receipt);
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            EvtelioProduct p = obj as EvtelioProduct;
            // The cast to object makes this a plain reference null check.
            if ((object)p == null)
            {
                return false;
            }
            return Id == p.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}

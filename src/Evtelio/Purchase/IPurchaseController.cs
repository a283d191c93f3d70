/*
 * Declares the store the app buys through. Callers fill StartProducts, then call
 * InitializePurchasing, and learn the outcome of each action from the events, because every action
 * method returns void. Only IsInitialized and GetAvailableProducts give an answer directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Evtelio.Purchase.Event;
using Services.VO;

namespace Evtelio.Purchase
{
    /// <summary>
    /// The store the app buys through (UnityPurchaseController on devices).
    /// </summary>
    public interface IPurchaseController
    {
        event EventHandler<ProductsFetchedEventArgs> OnProductsFetched;
        event EventHandler<InitializedEventArgs> OnInitializationCompleted;
        event EventHandler<PurchaseCompletedEventArgs> OnProductPurchaseCompleted;
        event EventHandler<RestoreProductsEventArgs> OnRestoreFinished;
        event EventHandler<EventArgs> OnBonusProductsLoaded;

        /// <summary>
        /// The products the store is initialised with; fill before InitializePurchasing.
        /// </summary>
        HashSet<ProductDefinition> StartProducts { get; set; }
        Dictionary<string, EvtelioProduct> ProductList { get; }
        List<BonusContentVO> BonusProductList { get; }
        List<NonConsumableTransactionVO> PurchasedSavedProductList { get; }

        /// <summary>
        /// StartProducts must already be filled when this is called.
        /// </summary>
        void InitializePurchasing();
        bool IsInitialized();
        void BuyProductById(string productId);
        void RestorePurchases();
        /// <summary>
        /// Takes a set of definitions like StartProducts does, for products beyond the starting
        /// set.
        /// </summary>
        void FetchAdditionalProducts(HashSet<ProductDefinition> products);
        Product[] GetAvailableProducts();
        /// <summary>
        /// The lower-case name stands as declared, and implementers must match it exactly.
        /// </summary>
        void addBonusContent(string storeBundleId);
    }
}

/*
 * Wraps Unity IAP behind events. InitializePurchasing loads locally saved bonus content and
 * purchased non-consumables, registers StartProducts with the store builder and starts
 * asynchronous initialization, after which Unity IAP calls back OnInitialized or
 * OnInitializeFailed. The buy, restore and fetch operations check IsInitialized first and
 * otherwise raise their completion event at once with a failure. productList is rebuilt from the
 * store controller after initialization, restores and additional fetches, and on Apple platforms
 * is patched with receipts from the saved purchase list. New non-consumable purchases are appended
 * to that list and saved through ServiceProxy under the path and file name InitializePurchasing
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Calladex;
using Evtelio.Purchase.Event;
using Evtelio.Utils;
using Services.VO;
using Evtelio.Services;

namespace Evtelio.Purchase
{
    /// <summary>
    /// This class has all the methods for doing the IAP related stuff.
    /// </summary>
    public class UnityPurchaseController : MonoBehaviour, IStoreListener, IPurchaseController
    {
        // Unity store controller
        private IStoreController storeController;

        //This class is responsible to seperate individual phone platform IAP stuff
        private IExtensionProvider storeExtensionProvider;

        //IOS IAP, extention provider
        private IAppleExtensions appleExtensions;

        //target to the platform using
        private bool isGooglePlayStoreSelected;

        /// <summary>
        /// Product definitions registered with the builder at initialization; if null or empty,
        /// initialization fails right away with NoProductsAvailable and the store is never
        /// contacted.
        /// </summary>
        private HashSet<ProductDefinition> startProducts = new HashSet<ProductDefinition>();

        /// <summary>
        /// Keyed by store-specific id and holding only products available to purchase; the
        /// dictionary object stays the same, but UpdateProductList replaces its EvtelioProduct
        /// entries on every rebuild, so a ReceiptId set on an entry lasts only until the next
        /// rebuild.
        /// </summary>
        private Dictionary<string, EvtelioProduct> productList = new Dictionary<string, EvtelioProduct>();

        /// <summary>
        /// Loaded from bonusContent.ar in InitializePurchasing, which replaces the list object, and
        /// extended by addBonusContent.
        /// </summary>
        private List<BonusContentVO> bonusProductList = new List<BonusContentVO>();

        /// <summary>
        /// Locally saved non-consumable purchases from purchasedItems.ar; on Apple platforms they
        /// supply receipts for products the store reports without one.
        /// </summary>
        private List<NonConsumableTransactionVO> purchasedSavedProductList = new List<NonConsumableTransactionVO>();

        //PUBLIC

        public event EventHandler<ProductsFetchedEventArgs> OnProductsFetched;

        public event EventHandler<InitializedEventArgs> OnInitializationCompleted;

        /// <summary>
        /// Raised for every purchase outcome, success or failure, including the immediate failures
        /// from BuyProductById.
        /// </summary>
        public event EventHandler<PurchaseCompletedEventArgs> OnProductPurchaseCompleted;

        public event EventHandler<RestoreProductsEventArgs> OnRestoreFinished;

        public event EventHandler<EventArgs> OnBonusProductsLoaded;

        /// <summary>
        /// Folder under the persistent path that holds both saved files; reading in
        /// InitializePurchasing and writing in the add methods must use the same folder.
        /// </summary>
        public string LocalDataPath
        {
            get
            {
                return Filesystem.Combine(Filesystem.PersistentPath, "TempData");
            }
        }

        /// <summary>
        /// The store reads this set only in InitializePurchasing, so replacing it after
        /// initialization does not change the registered products.
        /// </summary>
        public HashSet<ProductDefinition> StartProducts
        {
            get
            {
                return startProducts;
            }

            set
            {
                startProducts = value;
            }
        }

        /// <summary>
        /// Exposes the live dictionary, not a copy, so callers see each rebuild.
        /// </summary>
        public Dictionary<string, EvtelioProduct> ProductList
        {
            get
            {
                return productList;
            }
        }

        public List<BonusContentVO> BonusProductList
        {
            get
            {
                return bonusProductList;
            }
        }

        public List<NonConsumableTransactionVO> PurchasedSavedProductList
        {
            get
            {
                return purchasedSavedProductList;
            }
        }

        //Start method, Get call when the attached script is called
        private void Start()
        {
            // Initialization starts automatically when the component starts, unless a store
            // controller is already present.
            if (storeController == null)
            {
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            // An already-initialized controller returns without reloading saved data or raising
            // OnInitializationCompleted again.
            if (IsInitialized())
            {
                return;
            }

            //Do preparation
            try
            {
                // Any failure while reading or loading the saved file falls back to an empty list,
                // so an unreadable file yields no bonus content instead of an exception.
                if (Filesystem.FileExists(LocalDataPath, "bonusContent.ar"))
                {
                    LocalBonusContentVO localBonusContent = Filesystem.LoadJson<LocalBonusContentVO>(LocalDataPath, "bonusContent.ar");
                    bonusProductList = localBonusContent.BonusContents;
                }
                else
                {
                    bonusProductList = new List<BonusContentVO>();
                }
            }
            catch
            {
                bonusProductList = new List<BonusContentVO>();
            }

            try
            {
                // Same fallback for saved purchases: a missing or unreadable file gives an empty
                // list, which on Apple platforms leaves only store-reported receipts.
                if (Filesystem.FileExists(LocalDataPath, "purchasedItems.ar"))
                {
                    LocalNonConsumableTransactionVO localPurchasedSavedProducts = Filesystem.LoadJson<LocalNonConsumableTransactionVO>(LocalDataPath, "purchasedItems.ar");
                    purchasedSavedProductList = localPurchasedSavedProducts.Transactions;
                }
                else
                {
                    purchasedSavedProductList = new List<NonConsumableTransactionVO>();
                }
            }
            catch
            {
                purchasedSavedProductList = new List<NonConsumableTransactionVO>();
            }

            RemoteLog.Log("LoadAssets", "Found " + bonusProductList.Count + " bonusContents.");

            // With no products to register the store is never initialized, and subscribers get a
            // failed InitializedEventArgs synchronously from this call.
            if (StartProducts == null || StartProducts.Count == 0)
            {
                if (OnInitializationCompleted != null) OnInitializationCompleted(this, new InitializedEventArgs(InitializationFailureReason.NoProductsAvailable));
                return;
            }

            // useFakeStoreUIMode affects only the fake store Unity IAP uses when no real store is
            // available, such as in the editor.
            var module = StandardPurchasingModule.Instance();

            // To emulate successful asynchronous purchase, you can set also: `module.useFakeStoreAlways = true;` So all purchasing operations would be successful (even in editor!).
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

            var builder = ConfigurationBuilder.Instance(module);

            // your RAS key from GPConsole, base 64 encoded.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            // True only for Android builds whose module targets Google Play; every other platform
            // and Android store leaves it false.
            isGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay;

            // Add all choosen IAP products
            if (StartProducts != null && StartProducts.Count > 0)
            {
                // Each product is registered with only its store-specific id and type, so Unity
                // IAP uses that id as the product id too; this lets BuyProductById's WithID lookup
                // and the store-specific keys of productList refer to the same string.
                foreach (var product in StartProducts)
                {
                    builder.AddProduct(product.storeSpecificId, product.type);
                }
            }

            // Kick off the remainder of the set-up with an asynchrounous call, passing itself handling Initialise response callbacks.
            UnityPurchasing.Initialize(this, builder);
        }

        //Check's if it was initialized
        public bool IsInitialized()
        {
            // Both references are set together in OnInitialized, so either being null means
            // initialization is still pending or has failed.
            return storeController != null && storeExtensionProvider != null;
        }

        //Buy's the IAP
        public void BuyProductById(string productId)
        {
            // If IAP service has not been initialized, fail hard
            if (IsInitialized())
            {
                // Lookup the product in the store's product collection.
                var product = storeController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    RemoteLog.Log("IAP", string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    // Buy the product, which will call us back on ProcessPurchase or OnPurchaseFailed
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    RemoteLog.Log("IAP", "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    // The failure event carries a null product, so subscribers cannot tell from it
                    // which id was requested.
                    if (OnProductPurchaseCompleted != null) OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(null, PurchaseFailureReason.ProductUnavailable));
                }
            }
            else
            {
                RemoteLog.Log("IAP", "BuyProductID FAIL. Not initialized.");
                // PurchasingUnavailable separates the not-initialized case from
                // ProductUnavailable, which means the product was not found or cannot be sold.
                if (OnProductPurchaseCompleted != null) OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(null, PurchaseFailureReason.PurchasingUnavailable));
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                RemoteLog.Log("IAP", "RestorePurchases FAIL. Not initialized.");
                if (OnRestoreFinished != null) OnRestoreFinished(this, new RestoreProductsEventArgs(false));
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                RemoteLog.Log("IAP", "RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();

                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    RemoteLog.Log("IAP", "RestorePurchases continuing: " + result
                        + ". If no further messages, no purchases available to restore.");

                    // Once the restore callback runs, store products that are sellable, carry a
                    // receipt and are not consumable are copied into the saved list;
                    // addPurchasedNonConsumableItem skips ids already saved, so repeated restores
                    // add no duplicates.
                    foreach (Product product in storeController.products.all)
                    {
                        if (product.availableToPurchase && product.hasReceipt && product.definition.type != ProductType.Consumable)
                        {
                            addPurchasedNonConsumableItem(product.definition.storeSpecificId, product.transactionID, product.receipt);
                        }
                    }

                    // Rebuilding afterwards picks up receipts from the store and from the
                    // just-updated saved list.
                    UpdateProductList();

                    if (OnRestoreFinished != null) OnRestoreFinished(this, new RestoreProductsEventArgs(result));
                });
            }
            else
            {
                RemoteLog.Log("IAP", "RestorePurchases are not necessary for platform. Current = " + Application.platform);
                // Non-Apple platforms report success immediately without contacting the store.
                if (OnRestoreFinished != null) OnRestoreFinished(this, new RestoreProductsEventArgs(true));
            }
        }

        public void FetchAdditionalProducts(HashSet<ProductDefinition> products)
        {
            if (IsInitialized())
            {
                // Success and failure arrive later through the two private callbacks below, which
                // raise OnProductsFetched.
                storeController.FetchAdditionalProducts(products, OnFetchAdditionalProductsSucceeded, OnFetchAdditionalProductsFailed);
            }
            else
            {
                RemoteLog.Log("IAP", "FetchAdditionalProducts FAIL. Not initialized.");
                if (OnProductsFetched != null) OnProductsFetched(this, new ProductsFetchedEventArgs(InitializationFailureReason.PurchasingUnavailable));
            }
        }

        private void OnFetchAdditionalProductsSucceeded()
        {
            RemoteLog.Log("IAP", "FetchAdditionalProducts: PASS. Available Products: ");

            UpdateProductList();

            // Subscribers get a new list of the values taken after the rebuild, so later rebuilds
            // do not change which entries that list holds.
            if (OnProductsFetched != null) OnProductsFetched(this, new ProductsFetchedEventArgs(new List<EvtelioProduct>(productList.Values)));
        }

        private void OnFetchAdditionalProductsFailed(InitializationFailureReason reason)
        {
            RemoteLog.Log("IAP", "FetchAdditionalProducts FAIL with reason " + Enum.GetName(typeof(InitializationFailureReason), reason));

            if (OnProductsFetched != null) OnProductsFetched(this, new ProductsFetchedEventArgs(reason));
        }

        public Product[] GetAvailableProducts()
        {
            if (IsInitialized())
            {
                // Returns every product the store knows, including unavailable ones that
                // ProductList leaves out; null before initialization.
                return storeController.products.all;
            }

            return null;
        }

        //- Reactions

        //method which get's called from unityIAP if it was successfull
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            RemoteLog.Log("IAP", "OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            storeController = controller;

            // Store specific subsystem, for accessing device-specific store features.
            storeExtensionProvider = extensions;

            // Deferred purchases are only logged through OnDeferred; no purchase event is raised
            // for them.
            appleExtensions = extensions.GetExtension<IAppleExtensions>();

            appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

            // The product list is built before OnInitializationCompleted fires, so handlers can
            // read ProductList immediately.
            UpdateProductList();

            if (OnInitializationCompleted != null) OnInitializationCompleted(this, new InitializedEventArgs(null));
        }

        //method which get's called from unityIAP if it failed
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            RemoteLog.Log("IAP", "OnInitializeFailed InitializationFailureReason:" + error);
            if (OnInitializationCompleted != null) OnInitializationCompleted(this, new InitializedEventArgs(error));
        }

        // The successful purchase callback. 
        //This method is called every time a purchase sucessfully gets verified by the appstore you can called it if a product is available on the appstore and has sucessfully complete the purchase 
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            RemoteLog.Log("IAP", String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Stores the transaction id as ReceiptId on the cached entry so HasReceipt turns true
            // for it; the event below carries a separate instance built from the Unity product,
            // whose ReceiptId is the store receipt.
            ProductList[args.purchasedProduct.definition.storeSpecificId].ReceiptId = args.purchasedProduct.transactionID;

            // Only non-consumables are saved locally; consumables are reported but not remembered.
            if (args.purchasedProduct.definition.type != ProductType.Consumable)
            {
                addPurchasedNonConsumableItem(args.purchasedProduct.definition.storeSpecificId, args.purchasedProduct.transactionID, args.purchasedProduct.receipt);
            }

            EvtelioProduct product = EvtelioProduct.CreateFromUnityProduct(args.purchasedProduct);
            if (OnProductPurchaseCompleted != null) OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(product, args.purchasedProduct.transactionID));

            // Complete tells Unity IAP the purchase is finished, so it is not delivered again on
            // later launches.
            return PurchaseProcessingResult.Complete;
        }

        //This method is called every time a puchase failed
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            RemoteLog.Log("IAP", String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));

            // The failure constructor marks the event unsuccessful regardless of which product is
            // passed.
            if (OnProductPurchaseCompleted != null) OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(EvtelioProduct.CreateFromUnityProduct(product), failureReason));
        }

        private void OnDeferred(Product item)
        {
            RemoteLog.Log("IAP", "Purchase deferred: " + item.definition.id);
        }

        //- USAGE

        //Method makes sure the productlist is correct
        private void UpdateProductList()
        {
            // Clearing first drops products that are no longer available; the ContainsKey branch
            // below only matters if two store products share a store-specific id, in which case
            // the later one wins.
            productList.Clear();

            RemoteLog.Log("IAP", "Available items:");
            foreach (var item in storeController.products.all)
            {
                if (item.availableToPurchase)
                {
                    if (!productList.ContainsKey(item.definition.storeSpecificId))
                    {
                        productList.Add(item.definition.storeSpecificId, EvtelioProduct.CreateFromUnityProduct(item));
                    }
                    else
                    {
                        productList[item.definition.storeSpecificId] = EvtelioProduct.CreateFromUnityProduct(item);
                    }

                    // Workaround for iOS
                    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        // Example: a saved entry with StoreId x and receipt R, while the store
                        // reports no receipt for product x, gives the list entry ReceiptId R, so
                        // HasReceipt is true; First takes the earliest match, and
                        // addPurchasedNonConsumableItem never saves two entries with one id.
                        if (item.hasReceipt == false && purchasedSavedProductList.Any(x => x.StoreId == item.definition.storeSpecificId))
                        {
                            NonConsumableTransactionVO purchasedProduct = purchasedSavedProductList.First(x => x.StoreId == item.definition.storeSpecificId);
                            productList[item.definition.storeSpecificId].ReceiptId = purchasedProduct.Receipt;
                        }
                    }

                    RemoteLog.Log("IAP", String.Join(" - ", new[] { item.metadata.localizedTitle, item.metadata.localizedDescription, item.metadata.isoCurrencyCode, item.metadata.localizedPrice.ToString(), item.metadata.localizedPriceString, item.transactionID, item.receipt }));
                }
            }
        }

        /// <summary>
        /// Logs the cached list rather than the store's, so only available products appear, with
        /// ReceiptId possibly supplied from the saved list.
        /// </summary>
        public void PrintProducts()
        {
            //Status to Whether there are purchaseable items
            if (ProductList != null && ProductList.Count > 0)
            {
                RemoteLog.Log("IAP", "Available items:");
                foreach (var item in ProductList.Values)
                {
                    RemoteLog.Log("IAP", String.Join(" - ", new[] { item.Id, item.Name, item.Description, item.FormattedPrice, item.ReceiptId, item.AvailableToPurchase.ToString() }));
                }
            }
            else
            {
                RemoteLog.Log("IAP", "No purchaseable items available.");
            }
        }

        /// <summary>
        /// Logs the locally saved non-consumable purchases in the order they were added.
        /// </summary>
        public void PrintLocalSavedPurchasedItems()
        {
            if (PurchasedSavedProductList != null && PurchasedSavedProductList.Count > 0)
            {
                RemoteLog.Log("IAP", "Available local saved purchased items:");
                foreach (var item in PurchasedSavedProductList)
                {
                    RemoteLog.Log("IAP", String.Join(" - ", new[] { item.StoreId, item.Receipt, item.TransactionId }));
                }
            }
            else
            {
                RemoteLog.Log("IAP", "No local saved purchased items available.");
            }
        }

        /// <summary>
        /// Appends only if no saved entry has this store id, and only then writes the whole list,
        /// so an existing entry keeps its first transaction id and receipt.
        /// </summary>
        private void addPurchasedNonConsumableItem(string storeBundleId, string transactionId, string receipt)
        {
            if (!PurchasedSavedProductList.Any(x => x.StoreId == storeBundleId))
            {
                PurchasedSavedProductList.Add(new NonConsumableTransactionVO()
                {
                    StoreId = storeBundleId,
                    TransactionId = transactionId,
                    Receipt = receipt
                });

                ServiceProxy.SaveDataToUserStorage<LocalNonConsumableTransactionVO>(LocalNonConsumableTransactionVO.FromNonConsumableTransactionList(PurchasedSavedProductList), LocalDataPath, "purchasedItems.ar");

                RemoteLog.Log("IAP", String.Format("add NonConsumable Item: '{0}' to list. ({1} - {2})", storeBundleId, transactionId, receipt));
            }
        }

        /// <summary>
        /// Same add-once-then-save pattern for bonus content keyed by store bundle id; a repeated
        /// id changes nothing and skips the save.
        /// </summary>
        public void addBonusContent(string storeBundleId)
        {
            if (!bonusProductList.Any(x => x.StoreBundleId == storeBundleId))
            {
                bonusProductList.Add(new BonusContentVO()
                {
                    StoreBundleId = storeBundleId,
                });

                ServiceProxy.SaveDataToUserStorage<LocalBonusContentVO>(LocalBonusContentVO.FromBonusContents(bonusProductList), LocalDataPath, "bonusContent.ar");
            }
        }
    }
}

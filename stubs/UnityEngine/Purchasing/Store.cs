// Stand-in for Unity IAP 1.x (UnityEngine.Purchasing): UnityPurchasing and an unpaid store that answers on a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			VendorRunner.Later(() =>
			{
				if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
				var store = new Store(listener, builder.products);
				listener.OnInitialized(store, store);
			});
		}
	}

	/// <summary>Test hook: the store declines every purchase as unpaid unless a test paid for it here.</summary>
	public static class FakeStore
	{
		internal static int paidPurchases;

		/// <summary>Lets exactly one following purchase through.</summary>
		public static void AllowNextPurchase() => paidPurchases++;
	}

	internal sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		// What the user owns: non-consumables bought in this engine run, by store id (transaction id, receipt).
		static readonly Dictionary<string, KeyValuePair<string, string>> owned = new Dictionary<string, KeyValuePair<string, string>>();
		static int transactions;

		readonly IStoreListener listener;

		static Store() => VendorRunner.Restarted += owned.Clear;

		internal Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
		{
			this.listener = listener;
			Add(definitions);
		}

		public ProductCollection products { get; } = new ProductCollection();

		void Add(IEnumerable<ProductDefinition> definitions)
		{
			foreach (var definition in definitions)
			{
				if (products.WithID(definition.id) != null) continue;
				var product = new Product(definition, new ProductMetadata("0.99", definition.id, "", "EUR", 0.99m));
				if (owned.TryGetValue(definition.storeSpecificId, out var bought)) { product.transactionID = bought.Key; product.receipt = bought.Value; }
				products.list.Add(product);
			}
		}

		public void InitiatePurchase(Product product)
		{
			VendorRunner.Later(() =>
			{
				if (products.WithID(product.definition.id) != product || !product.availableToPurchase) { Fail(product, PurchaseFailureReason.ProductUnavailable); return; }
				if (FakeStore.paidPurchases == 0) { Fail(product, PurchaseFailureReason.PaymentDeclined); return; }
				FakeStore.paidPurchases--;
				product.transactionID = "txn-" + ++transactions;
				product.receipt = "{\"Store\":\"FakeStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
				if (product.definition.type != ProductType.Consumable)
					owned[product.definition.storeSpecificId] = new KeyValuePair<string, string>(product.transactionID, product.receipt);
				Debug.Log("FakeStore: " + product.definition.storeSpecificId + " bought, " + product.transactionID);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		void Fail(Product product, PurchaseFailureReason reason)
		{
			Debug.Log("FakeStore: purchase of " + product.definition.storeSpecificId + " failed, " + reason);
			listener.OnPurchaseFailed(product, reason);
		}

		public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			VendorRunner.Later(() =>
			{
				if (additionalProducts == null || additionalProducts.Count == 0) { failCallback(InitializationFailureReason.NoProductsAvailable); return; }
				Add(additionalProducts);
				successCallback();
			});
		}

		public T GetExtension<T>() => this is T extension ? extension : default(T);

		/// <summary>Answers once the products carry the receipts of what the user owns (set when they were added).</summary>
		public void RestoreTransactions(Action<bool> callback) => VendorRunner.Later(() => callback(true));

		/// <summary>This store never defers a purchase.</summary>
		public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
	}
}

// Stand-in for Unity IAP 1.x (UnityEngine.Purchasing): products, configuration and the listener/controller interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Subscription, which Unity IAP also has, is left out here.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable }
	public enum AndroidStore { GooglePlay }
	public enum FakeStoreUIMode { StandardUser }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }
	/// <summary>
	/// Only Complete exists here; Unity IAP also has Pending.
	/// </summary>
	public enum PurchaseProcessingResult { Complete }

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;
		public override int GetHashCode() => id.GetHashCode();
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; availableToPurchase = true; }

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt => !string.IsNullOrEmpty(receipt);
	}

	public class ProductCollection
	{
		internal readonly List<Product> list = new List<Product>();

		public Product[] all => list.ToArray();

		public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id) ?? list.FirstOrDefault(p => p.definition.storeSpecificId == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() => instance;

		public AndroidStore androidStore => AndroidStore.GooglePlay;

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();

		/// <summary>
		/// The modules are ignored and a fresh, empty builder comes back; Unity IAP builds the
		/// store setup from them.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}

		/// <summary>
		/// Hands back the builder itself cast to T, so only IGooglePlayConfiguration or object
		/// works and any other T throws InvalidCastException; Unity IAP returns the matching
		/// module's configuration.
		/// </summary>
		public T Configure<T>() => (T)(object)this;

		void IGooglePlayConfiguration.SetPublicKey(string key) { }
	}
}

// Stand-in for Unity IAP (UnityEngine.Purchasing: UnityPurchasing, ConfigurationBuilder, IPurchasingModule,
// StandardPurchasingModule, AppStore, IStoreListener, IStoreController, IExtensionProvider, IStoreExtension,
// IAppleExtensions, PurchaseEventArgs, PurchaseProcessingResult, InitializationFailureReason,
// PurchaseFailureReason). No billing service is rebuilt: the store answers at once, and a purchase is
// declined (OnPurchaseFailed) unless a test's own call has set the store to pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum AppStore
	{
		NotSpecified,
		GooglePlay,
		AmazonAppStore
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}

		// No store app on this machine.
		public AppStore appStore
		{
			get { return AppStore.NotSpecified; }
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		private static bool paid;
		private static readonly Dictionary<string, ProductMetadata> metadata = new Dictionary<string, ProductMetadata>();

		static UnityPurchasing()
		{
			EngineLoop.Resetting += () => { paid = false; metadata.Clear(); };
		}

		// Stand-in only, for a test's own call: whether the store takes the payment for the next purchases.
		public static void SetPaidForTest(bool value)
		{
			paid = value;
		}

		// Stand-in only, for a test's own call: a product's price as the store would list it at initialisation.
		public static void SetProductMetadataForTest(string productId, decimal localizedPrice, string isoCurrencyCode)
		{
			metadata[productId] = new ProductMetadata(localizedPrice, isoCurrencyCode);
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var products = new List<Product>();
			foreach (ProductDefinition definition in builder.products)
			{
				ProductMetadata productMetadata;
				if (!metadata.TryGetValue(definition.id, out productMetadata))
				{
					productMetadata = new ProductMetadata(0m, string.Empty);
				}
				products.Add(new Product(definition, productMetadata));
			}
			var store = new Store(listener, new ProductCollection(products));
			listener.OnInitialized(store, store);
		}

		internal static bool Paid
		{
			get { return paid; }
		}
	}

	// The store: the controller and the extension provider handed to the listener.
	internal sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener listener;

		public Store(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			if (!UnityPurchasing.Paid)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			// A unified receipt as Unity IAP gives it; no store signs it, so no validator accepts it.
			var receipt = new Dictionary<string, object>
			{
				{ "Store", "NotSpecified" },
				{ "TransactionID", Guid.NewGuid().ToString() },
				{ "Payload", string.Empty }
			};
			product.receipt = System.Text.Json.JsonSerializer.Serialize(receipt);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		// There is no Apple store here to restore purchases from.
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(false);
		}
	}
}

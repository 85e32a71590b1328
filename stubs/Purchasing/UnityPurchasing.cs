// Stand-in for Unity IAP's set-up (StandardPurchasingModule, ConfigurationBuilder, UnityPurchasing) and the
// store behind it. Initialize calls the listener's OnInitialized at once (inside the call) with the products
// the builder holds. Every InitiatePurchase answers unpaid, at once: OnPurchaseFailed(product, PaymentDeclined)
// (ProductUnavailable, product null, for an id never added). Only StoreStandIn.Pay, a test's own call, pays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (products.WithID(id) == null)
				products.list.Add(new Product(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreStandIn.Controller controller = new StoreStandIn.Controller(listener, builder.products);
			StoreStandIn.controllers.Add(controller);
			listener.OnInitialized(controller, controller);
		}
	}

	// The host's and the tests' side of the store (not part of Unity IAP).
	public static class StoreStandIn
	{
		internal static Dictionary<string, string> prices = new Dictionary<string, string>();
		internal static List<Controller> controllers = new List<Controller>();

		// The store's localized price text for a product id ("" when unset).
		public static void SetPrice(string productId, string text)
		{
			prices[productId] = text;
		}

		// Product ids asked for through InitiatePurchase since the last reset, in order.
		public static List<string> requested = new List<string>();

		// A paid purchase of productId: hands ProcessPurchase to the listener that most recently
		// initialised with that product (UnityPurchasing.Initialize) and is not destroyed and returns its answer.
		public static PurchaseProcessingResult Pay(string productId)
		{
			Controller c = controllers.FindLast(x => x.products.WithID(productId) != null && !IsDestroyed(x.listener));
			return c.listener.ProcessPurchase(new PurchaseEventArgs(c.products.WithID(productId)));
		}

		static bool IsDestroyed(IStoreListener listener)
		{
			return listener is Object && (Object)listener == null;
		}

		internal class Controller : IStoreController, IExtensionProvider
		{
			internal IStoreListener listener;
			public ProductCollection products { get; private set; }

			public Controller(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(string productId)
			{
				requested.Add(productId);
				Product product = products.WithID(productId);
				listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
			}
		}

#pragma warning disable CA2255
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void HookReset()
		{
			EngineLoop.Resetting += delegate {
				prices.Clear();
				requested.Clear();
				controllers.Clear();
			};
		}
#pragma warning restore CA2255
	}
}

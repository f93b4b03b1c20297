// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that declines every payment unless a test sets StandardPurchasingModule.paid.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum PurchaseProcessingResult { Complete }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController {
		void InitiatePurchase(string productId);
	}

	public class ProductDefinition {
		public string id { get; internal set; }
	}

	public class Product {
		public ProductDefinition definition { get; internal set; }
		/// <summary>A Google Play style receipt: {"Store","TransactionID","Payload"}, the payload holding "json" and "signature".</summary>
		public string receipt { get; internal set; }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule {
		/// <summary>For tests only: true makes purchases succeed. Nothing else sets it; the store answers unpaid by default.</summary>
		public static bool paid;

		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal readonly List<string> products = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing {
		/// <summary>The local store has nothing to fetch, so it answers OnInitialized at once.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Debug.Log("[IAP] Initialize: " + string.Join(",", builder.products));
			listener.OnInitialized(new Store(listener, builder.products));
		}

		private class Store : IStoreController {
			private readonly IStoreListener _listener;
			private readonly List<string> _products;
			private int _transactions;

			public Store(IStoreListener listener, List<string> products) {
				_listener = listener;
				_products = products;
			}

			/// <summary>Answers on a later frame: ProcessPurchase when paid, else OnPurchaseFailed(PaymentDeclined).</summary>
			public void InitiatePurchase(string productId) {
				Debug.Log("[IAP] InitiatePurchase " + productId);
				SdkLater.run(2, () => {
					Product product = new Product { definition = new ProductDefinition { id = productId } };
					if (!StandardPurchasingModule.paid || !_products.Contains(productId)) {
						Debug.Log("[IAP] purchase failed: " + PurchaseFailureReason.PaymentDeclined);
						_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
						return;
					}
					string transaction = "GPA.0000-" + (++_transactions);
					string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", transaction }, { "productId", productId } });
					string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", "local-signature" } });
					product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", transaction }, { "Payload", payload } });
					Debug.Log("[IAP] purchase paid: " + productId);
					_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				});
			}
		}
	}
}

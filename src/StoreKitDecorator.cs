using System;
using System.Text.Json;
using UnityEngine.Purchasing;

namespace doodleRope {
	/// <summary>
	/// Singleton that sells the bank's four coin packs through Unity IAP. Pack index 0..3 is the
	/// bank's item 1..4; each coin amount is unique, so GetIDbyAmount finds the pack by its coins.
	/// </summary>
	public class StoreKitDecorator : IStoreListener {
		private class Pack {
			public readonly string id;
			public readonly int coins;
			public readonly decimal price;
			public Pack(string id, int coins, decimal price) { this.id = id; this.coins = coins; this.price = price; }
		}

		public const string currency = "USD";

		private readonly Pack[] _packs = {
			new Pack("coins_200", 200, 0.99m),
			new Pack("coins_500", 500, 1.99m),
			new Pack("coins_1500", 1500, 4.99m),
			new Pack("coins_4000", 4000, 9.99m)
		};

		private IStoreController _controller;
		/// <summary>The callback of the purchase in progress; a new purchase replaces it.</summary>
		private Action<bool, int> _callback;

		private StoreKitDecorator() {
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (Pack pack in _packs) {
				builder.AddProduct(pack.id, ProductType.Consumable);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		private static StoreKitDecorator _instance = null;
		public static StoreKitDecorator instance {
			get {
				if (_instance == null) {
					_instance = new StoreKitDecorator();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Buys pack index; callback gets (true, the pack's coins) once paid, else (false, 0).
		/// </summary>
		public void purchase(int index, Action<bool, int> callback) {
			Console.trace("StoreKitDecorator::purchase(): index=" + index);
			if (_controller == null || index < 0 || index >= _packs.Length) {
				callback(false, 0);
				return;
			}

			_callback = callback;
			_controller.InitiatePurchase(_packs[index].id);
		}

		public string GetIDbyAmount(int amount) {
			foreach (Pack pack in _packs) {
				if (pack.coins == amount) {
					return pack.id;
				}
			}
			return null;
		}

		public void OnInitialized(IStoreController controller) {
			_controller = controller;
		}

		/// <summary>
		/// Reports the Google Play purchase data and signature from the receipt's payload, then
		/// pays out the pack's coins.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
			Pack pack = Array.Find(_packs, p => p.id == e.purchasedProduct.definition.id);
			using (JsonDocument receipt = JsonDocument.Parse(e.purchasedProduct.receipt))
			using (JsonDocument payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString())) {
				AnalyticsDecorator.instance.transactionGooglePlay(pack.id, pack.price, currency,
					payload.RootElement.GetProperty("json").GetString(), payload.RootElement.GetProperty("signature").GetString());
			}
			complete(true, pack.coins);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
			Console.trace("StoreKitDecorator::OnPurchaseFailed(): " + product.definition.id + ", " + reason);
			complete(false, 0);
		}

		private void complete(bool success, int coins) {
			Action<bool, int> callback = _callback;
			_callback = null;
			if (callback != null) {
				callback(success, coins);
			}
		}
	}
}

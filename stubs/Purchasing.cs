// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that can't be had here: a plain
// store with only the members that the Purchaser calls. It answers unpaid; only a test's own call to
// UnityPurchasing.paid may mark a product paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class WinRT { public const string Name = "WinRT"; }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule (); }
	}

	/// <summary>A product's id in each store.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		internal readonly Dictionary<string, string> byStore = new Dictionary<string, string> ();
		public void Add (string id, string store) { byStore[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator () { return byStore.GetEnumerator (); }
		IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator (); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition> ();

		public static ConfigurationBuilder Instance (IPurchasingModule module) { return new ConfigurationBuilder (); }

		/// <summary>The store-specific id is the one given for the store of Application.platform.</summary>
		public ConfigurationBuilder AddProduct (string id, ProductType type, IDs storeIDs)
		{
			string store = Application.platform == RuntimePlatform.Android ? GooglePlay.Name
				: Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name
				: Application.platform == RuntimePlatform.WSAPlayerX64 ? WinRT.Name : null;
			string storeSpecificId;
			products.Add (new ProductDefinition { id = id,
				storeSpecificId = store != null && storeIDs.byStore.TryGetValue (store, out storeSpecificId) ? storeSpecificId : id });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class Product
	{
		public ProductDefinition definition;
		public bool availableToPurchase, hasReceipt;
	}

	public class ProductCollection
	{
		internal readonly List<Product> all;
		internal ProductCollection (List<Product> all) { this.all = all; }
		public Product WithID (string id) { return all.FirstOrDefault (p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs (Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T> () where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		/// <summary>The ids of the products the store was paid for: empty, unless a test adds one.</summary>
		public static readonly HashSet<string> paid = new HashSet<string> ();

		/// <summary>Makes the builder's products and answers OnInitialized at once.</summary>
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store (listener, builder.products.Select (d => new Product { definition = d, availableToPurchase = true, hasReceipt = paid.Contains (d.id) }));
			// OnInitialized is called before Initialize returns, while Unity IAP reports
			// initialization later, once the store has answered.
			listener.OnInitialized (store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }

			public Store (IStoreListener listener, IEnumerable<Product> products)
			{
				this.listener = listener;
				this.products = new ProductCollection (products.ToList ());
			}

			public void InitiatePurchase (Product product)
			{
				if (!paid.Contains (product.definition.id)) {
					listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.hasReceipt = true;
				listener.ProcessPurchase (new PurchaseEventArgs (product));
			}

			/// <summary>
			/// This store is returned for any extension type on every platform. In Unity IAP the
			/// Apple extension only restores on Apple stores.
			/// </summary>
			public T GetExtension<T> () where T : IStoreExtension { return (T)(object)this; }

			public void RestoreTransactions (Action<bool> callback)
			{
				callback (true);
				foreach (Product product in products.all.Where (p => p.hasReceipt))
					listener.ProcessPurchase (new PurchaseEventArgs (product));
			}
		}
	}
}

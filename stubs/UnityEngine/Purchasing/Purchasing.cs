// Stand-in for Unity IAP (UnityEngine.Purchasing): a small subset in its shape. It answers unpaid, always:
// every purchase fails as declined, and a restore delivers only products that a test itself marked bought.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason { PaymentDeclined }

	public class Product
	{
		internal Product(string id) { this.id = id; }
		public string id { get; }
		// A receipt exists only for a product that a test marked bought.
		public bool hasReceipt => PurchasingHost.IsMarked(id);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void ProcessPurchase(Product product);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		Product WithID(string id);
		void InitiatePurchase(string id);
		void RestoreTransactions(Action<bool> done);
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, params string[] productIds)
		{
			if (listener == null) throw new ArgumentNullException(nameof(listener));
			listener.OnInitialized(new StoreController(listener, productIds ?? new string[0]));
		}
	}

	sealed class StoreController : IStoreController
	{
		readonly IStoreListener listener;
		readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

		internal StoreController(IStoreListener listener, string[] ids)
		{
			this.listener = listener;
			foreach (string id in ids)
				if (id != null && !products.ContainsKey(id)) products[id] = new Product(id);
		}

		public Product WithID(string id) => id != null && products.TryGetValue(id, out Product p) ? p : null;

		// No store can be reached: every purchase is declined.
		public void InitiatePurchase(string id)
		{
			listener.OnPurchaseFailed(WithID(id) ?? new Product(id), PurchaseFailureReason.PaymentDeclined);
		}

		public void RestoreTransactions(Action<bool> done)
		{
			foreach (string id in PurchasingHost.Marked())
				listener.ProcessPurchase(WithID(id) ?? new Product(id));
			done?.Invoke(true);
		}
	}

	// Host-side (tests only): the one way to make a product bought. Cleared by EngineHost.Reset.
	public static class PurchasingHost
	{
		static readonly List<string> marked = new List<string>();

		public static void MarkBought(string productId)
		{
			if (productId != null && !marked.Contains(productId)) marked.Add(productId);
		}

		internal static bool IsMarked(string id) => id != null && marked.Contains(id);
		internal static string[] Marked() => marked.ToArray();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() => EngineHost.Resetting += marked.Clear;
	}
}

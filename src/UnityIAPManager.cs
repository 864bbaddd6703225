using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The container's store: the subscriptions, asked of the billing service. Instance is null when absent.
/// </summary>
public class UnityIAPManager : MonoBehaviour, IStoreListener {

	public static UnityIAPManager Instance;

	IStoreController controller;
	string[] productIds;

	void Awake ()
	{
		Instance = this;
		// The subscriptions, and their variants sold under the free cat app's bundle.
		List<string> ids = new List<string> (ContainerStore.SubscriptionProductID);
		foreach (string id in ContainerStore.SubscriptionProductID) {
			ids.Add (id.Replace (".container.", ".containercatfree."));
		}
		productIds = ids.ToArray ();
		UnityPurchasing.Initialize (this, productIds);
	}

	void OnDestroy ()
	{
		if (Instance == this)
			Instance = null;
	}

	public bool IsInitialized ()
	{
		return controller != null;
	}

	/// <summary>
	/// True while the store holds a receipt for one of the subscriptions.
	/// </summary>
	public bool IsContentPurchased ()
	{
		if (!IsInitialized ())
			return false;
		foreach (string id in productIds) {
			Product product = controller.WithID (id);
			if (product != null && product.hasReceipt)
				return true;
		}
		return false;
	}

	public void BuyProductID (string productId)
	{
		if (!IsInitialized ()) {
			Debug.Log ("[UnityIAPManager] BuyProductID: not initialised");
			return;
		}
		if (controller.WithID (productId) == null) {
			Debug.Log ("[UnityIAPManager] BuyProductID: unknown product " + productId);
			return;
		}
		controller.InitiatePurchase (productId);
	}

	public void RestorePurchases ()
	{
		if (!IsInitialized ()) {
			Debug.Log ("[UnityIAPManager] RestorePurchases: not initialised");
			return;
		}
		controller.RestoreTransactions (result => Debug.Log ("[UnityIAPManager] RestorePurchases: " + result));
	}

	public void OnInitialized (IStoreController storeController)
	{
		controller = storeController;
	}

	public void ProcessPurchase (Product product)
	{
		Debug.Log ("[UnityIAPManager] Purchase delivered: " + product.id);
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason)
	{
		Debug.Log ("[UnityIAPManager] Purchase failed: " + product.id + " " + reason);
	}
}

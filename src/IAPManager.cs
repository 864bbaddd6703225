using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store of the stand-alone builds: which packs are bought (asked of the billing service),
/// the gallery that is opening, the parental gate before a purchase, and race points for cars.
/// </summary>
public class IAPManager : TypedSingleton<IAPManager>, IStoreListener {

	public enum packIAP { Premium, HatFoodPack, HatFoodPackFree, AnimalGallery, CarGallery, CatGallery }

	public bool isFreemium;
	/// <summary>
	/// Galleries are paid with credits and never locked by purchase.
	/// </summary>
	public bool usesCredits;
	/// <summary>
	/// A fully coloured mask, so items appear coloured in the paid version.
	/// </summary>
	public Texture fullAlpha;
	public GameObject ageGate;

	/// <summary>
	/// Race points needed for each car, in unlock order.
	/// </summary>
	public int[] carPrices;
	public int racePoints;
	public int carsUnlocked;

	packIAP currentGallery;
	bool currentGalleryPremiumIncluded;
	IStoreController controller;

	void Awake () {
		UnityPurchasing.Initialize (this, System.Enum.GetNames (typeof(packIAP)));
	}

	public void OnInitialized (IStoreController controller)
	{
		this.controller = controller;
	}

	public void ProcessPurchase (Product product)
	{
		Debug.Log ("Purchase delivered: " + product.id);
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason)
	{
		Debug.Log ("Purchase failed: " + product.id + " " + reason);
	}

	public bool GetIsPurchased (packIAP pack)
	{
		if (controller == null)
			return false;
		Product product = controller.WithID (pack.ToString ());
		return product != null && product.hasReceipt;
	}

	public void SetCurrentGallery (packIAP pack, bool isPremiumIncluded)
	{
		currentGallery = pack;
		currentGalleryPremiumIncluded = isPremiumIncluded;
	}

	public bool GetIsCurrentGalleryPurchased ()
	{
		return GetIsPurchased (currentGallery) || (currentGalleryPremiumIncluded && GetIsPurchased (packIAP.Premium));
	}

	/// <summary>
	/// Slides in the parental gate that comes before a purchase.
	/// </summary>
	public void TweenAgeGateIn ()
	{
		NGUITools.SetActive (ageGate, true);
	}

	/// <summary>
	/// The race points still needed for the next locked car; 0 when every car is unlocked.
	/// </summary>
	public int PointsToNextCar ()
	{
		if (carPrices == null || carsUnlocked >= carPrices.Length)
			return 0;
		return Mathf.Max (0, carPrices [carsUnlocked] - racePoints);
	}
}

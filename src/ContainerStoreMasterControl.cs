/*
 * Coordinates the purchase flow between the store screen and the age gate. Both ShowStore
 * overloads activate this object and the store, and the NGUI overload also turns off mouse and
 * touch on the passed cameras until ReturnToGame turns them back on. A subscription choice goes
 * through PrepareForPurchase, which either shows the age gate or goes straight to
 * PurchaseSubscription. PurchaseSubscription asks UnityIAPManager to buy the mapped product id and
 * then closes the store. The static containerName, set in Awake or lazily in appHasBeenPurchased,
 * is shared by every instance and by the static ownership check.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using System.Collections.Generic;

public class ContainerStoreMasterControl : MonoBehaviour 
{
    public bool useAgeGateOniOS = true;
    public GameObject ageGate;
    public ContainerStore store;

    System.Action<ButtonPaintingDone> actionToCallUponSale;
    ButtonPaintingDone callerOfActionToCall;

    System.Action successCallback;

    FingerPainting fingerPainting;
    public UICamera[] nGUICameras;
    BuildOptionData.Project activeProject;
    public BuildOptionData.Project project;
    public bool useSetProject;

    /// <summary>
    /// Static, so one value serves every instance and appHasBeenPurchased, and each Awake
    /// overwrites it.
    /// </summary>
    static string containerName;
    ContainerStore.SubscriptionType activeSubToPurchase;

    void Awake()
    {
        // These private delegates start null, so unless a callback is already stored, the
        // controller deactivates itself on waking.
        if (actionToCallUponSale == null && successCallback == null)
        {
            gameObject.SetActive(false);
        }

        Debug.Log("[ContainerStoreMasterControl] setting up container store for primary project of " + ContainerSceneSelect.primaryProject);
        // Maps the primary project to the product-id segment; for example, pmZooPremium gives
        // containerzoo, and any unlisted project falls back to container.
        switch (ContainerSceneSelect.primaryProject)
        {
            case BuildOptionData.Project.pmCatPremium:
                containerName = "container";
                break;
            case BuildOptionData.Project.pmCatFree:
                containerName = "containercatfree";
                break;
            case BuildOptionData.Project.pmZooPremium:
                containerName = "containerzoo";
                break;
            default:
                containerName = "container";
                break;
        }
    }

    public void ShowStore(UICamera[] sceneNguiCam, System.Action<ButtonPaintingDone> toCall, ButtonPaintingDone caller)
    {
        // The callback is stored before SetActive(true) below, so the Awake that activation may
        // trigger sees a non-null delegate and leaves the object active.
        actionToCallUponSale = toCall;
        callerOfActionToCall = caller;

        nGUICameras = sceneNguiCam;

        ContainerStore.LogCustomEvent("ContainerStoreMasterControl.ShowStore", new Dictionary<string, object>());

        // Blocks input to the scene's NGUI cameras while the store is up; ReturnToGame re-enables
        // this same array.
        foreach (UICamera cam in nGUICameras)
        {
            cam.useMouse = false;
            cam.useTouch = false;
        }

        gameObject.SetActive(true);
        store.gameObject.SetActive(true);
        
        // useSetProject lets an inspector-assigned project replace the scene's current project as
        // the single-purchase item.
        store.SetupStore(useSetProject? project: ContainerSceneSelect.currentProject);
        ageGate.gameObject.SetActive(false);
    }


    public void ShowStore(System.Action successCallback)
    {
        gameObject.SetActive(true);
        store.gameObject.SetActive(true);
        UnityEngine.Debug.Log("[ContainerStoreMasterControl] EnableStoreControl");
        this.successCallback = successCallback;
        // An empty array turns ReturnToGame's camera loop into a no-op for this overload, instead
        // of re-enabling cameras stored by an earlier call.
        nGUICameras = new UICamera[0];
        ageGate.gameObject.SetActive(false);
    }

    public void SoftExit()
    {
        // Backing out of the age gate returns to the store; backing out of anything else closes
        // the store.
        if (ageGate.activeInHierarchy)
        {
            ReturnToStore();
        }
        else
        {
            ReturnToGame();
        }
    }

    public void ReturnToStore()
    {
        store.gameObject.SetActive(true);
        ageGate.gameObject.SetActive(false);
    }

    public void ReturnToGame()
    {
        UnityEngine.Debug.Log("[ContainerStoreMasterControl] ReturnToGame");
        gameObject.SetActive(false);

        foreach (UICamera cam in nGUICameras)
        {
            cam.useMouse = true;
            cam.useTouch = true;
        }
    }

    public void RestorePurchases()
    {
    }

    public void PrepareForPurchase(ContainerStore.SubscriptionType subType)
    {
        // Stored before the gate opens because PurchaseSubscription reads it later, when the gate
        // calls back after the correct number of taps.
        activeSubToPurchase = subType;
        store.gameObject.SetActive(false);

        // The gate appears only for the two listed application identifiers with useAgeGateOniOS
        // on, and every other build buys immediately; SetupAgeGate receives whatever project the
        // last TryPurchaseApp stored.
        if ( (Application.identifier == "com.alvovo.paintmycat" || Application.identifier == "com.alvovo.paintmycatmac") && useAgeGateOniOS)
        {
            ageGate.gameObject.SetActive(true);
            ageGate.GetComponent<ContainerAgeGate>().SetupAgeGate(activeProject);
        }
        else
        {
            UnityEngine.Debug.Log("Skipping Age Gate");

            AgeGateSuccess();
        }
    }

    public void TryPurchaseApp(BuildOptionData.Project project)
    {
        store.gameObject.SetActive(false);

        activeProject = project;
        PurchaseApp(activeProject);
    }

    void AgeGateSuccess()
    {
        Debug.Log("Analytic: AgeGateSuccess");
        ContainerStore.LogCustomEvent("ContainerStoreMasterControl.AgeGateSuccess", new Dictionary<string, object> { { "foo", "bar" } });

        PurchaseSubscription();
    }

    public void PurchaseSubscription()
    {
        // The enum's int value is the array index; for example, Monthly (1) selects the second
        // product id.
        string productId = ContainerStore.SubscriptionProductID[(int)activeSubToPurchase];

        // override sub name
        if ( GetBundleID.GetAppBundleIdentifier()== "com.alvovo.paintmycatfree")
        {
            // Replace swaps every occurrence of the segment, and an id without .container. passes
            // through unchanged.
            productId = productId.Replace(".container.", ".containercatfree.");

            Debug.Log("Modified subscription name to: " + productId);
        }



        UnityIAPManager.Instance.BuyProductID(productId);
        // Closes the store as soon as BuyProductID returns.
        ReturnToGame();
    }

    public void PurchaseApp(BuildOptionData.Project project)
    {
        UnityEngine.Debug.Log("[ContainerMasterControl] Purchase project: " + project);

        // The last part of the bundle id names the product; a bundle ending in paint would give
        // com.alvovo.container.paint.
        string[] pieces = BuildOptionData.bundleId.Split('.');
        // Split always yields at least one element, so this index is valid even for a bundle id
        // with no dots.
        string lastPart = pieces[pieces.Length - 1];

        if (project == BuildOptionData.Project.pmContainer)
        {
            // The all-in-one container project uses the fixed suffix buyall instead of the
            // bundle's last segment.
            lastPart = "buyall";
        }

        string id = "com.alvovo." + containerName + "." + lastPart;

        UnityEngine.Debug.Log("[ContainerMasterControl] Purchase id: " + id);
    }

    private void onTransactionsRestored(bool success)
    {
        Debug.Log("[ContainerStoreMasterControl] Transactions restored.");
        // After a restore, every active BuyPackButton re-checks its own purchase status.
        BuyPackButton[] packButtons = NGUITools.FindActive<BuyPackButton>();

        foreach (BuyPackButton pack in packButtons)
        {
            pack.CheckForStatus();
        }
    }

    public static bool appHasBeenPurchased(BuildOptionData.Project project)
    {
        // Any bundle identifier containing underground reports every project as owned.
        if (GetBundleID.GetAppBundleIdentifier().Contains("underground"))
        {
            return true;
        }

        // Fills the static name lazily when no Awake has set it yet, using the same mapping as
        // Awake.
        if (containerName == null || containerName == string.Empty)
        {
            switch(ContainerSceneSelect.primaryProject)
            {
                case BuildOptionData.Project.pmCatPremium:
                    containerName = "container";
                    break;
                case BuildOptionData.Project.pmCatFree:
                    containerName = "containercatfree";
                    break;
                case BuildOptionData.Project.pmZooPremium:
                    containerName = "containerzoo";
                    break;
                default:
                    containerName = "container";
                    break;
            }

            // zoo version does not house all 3, so set this to default
            if(GetBundleID.GetAppBundleIdentifier().Contains("pmcontainer"))
            {
                containerName = "pmcontainer";
            }
        }

        // Apart from the underground case, only the primary project reports as purchased, and
        // every other project falls through to false.
        if (project == ContainerSceneSelect.primaryProject)
        {
            return true;
        }

        string[] pieces = BuildOptionData.bundleId.Split('.');
        string lastPart = pieces[pieces.Length - 1];

        if (project == BuildOptionData.Project.pmContainer)
        {
            lastPart = "buyall";
        }

        return false;
    }
}

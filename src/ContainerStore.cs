/*
 * Handles the store screen's buttons. Each subscription button logs an analytics event and asks
 * the parent ContainerStoreMasterControl to prepare that subscription. The app purchase buttons
 * pass TryPurchaseApp either the project given to SetupStore or the all-in-one container project.
 * LogCustomEvent is shared by the store and its controller, and writes each event both to the
 * console and to Unity Analytics.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class ContainerStore : MonoBehaviour {
    /// <summary>
    /// Indexed by the SubscriptionType value cast to int, so the order here must match the enum:
    /// Weekly 0, Monthly 1, Yearly 2.
    /// </summary>
    public static string[] SubscriptionProductID = new string[] {
		"com.alvovo.container.subweekly",
		"com.alvovo.container.submonthly2",
		"com.alvovo.container.subyearly2"
	};

    public enum SubscriptionType
    {
        Weekly,
        Monthly,
        Yearly,
    }

    public Button buyAllButton;
    public Button buyCurrentButton;
    BuildOptionData.Project singlePurchaseProject;

    public static void LogCustomEvent (string customEventName, Dictionary<string, object> eventData)
    {
        // This adds to the caller's own dictionary, so a dictionary that already holds a SceneName
        // key makes Add throw.
        eventData.Add("SceneName", SceneManager.GetActiveScene().name);
        // Joins the entries as key=value pairs separated by semicolons for the console line only;
        // for example, a lone scene entry prints as SceneName=Menu.
        string parameters = string.Join(";", eventData.Select(x => x.Key + "=" + x.Value).ToArray());
        Debug.Log("Logging Game Action: " + customEventName + ":" + parameters);
        Analytics.CustomEvent(customEventName, eventData);
    }

    public void BuyWeekly()
    {
        ContainerStore.LogCustomEvent("ContainerStore.BuyWeekly", new Dictionary<string, object>());

        GetComponentInParent<ContainerStoreMasterControl>().PrepareForPurchase(SubscriptionType.Weekly);
    }

    public void BuyMonthly()
    {
        ContainerStore.LogCustomEvent("ContainerStore.BuyMonthly", new Dictionary<string, object>());

        GetComponentInParent<ContainerStoreMasterControl>().PrepareForPurchase(SubscriptionType.Monthly);
    }

    public void BuyYearly()
    {
        ContainerStore.LogCustomEvent("ContainerStore.BuyYearly", new Dictionary<string, object>());

        GetComponentInParent<ContainerStoreMasterControl>().PrepareForPurchase(SubscriptionType.Yearly);
    }

    public void SetupStore(BuildOptionData.Project project)
    {
        singlePurchaseProject = project;
    }

    public void PurchaseApp()
    {
        UnityEngine.Debug.Log("[ContainerStore] Purchase app: " + singlePurchaseProject);
        transform.parent.GetComponent<ContainerStoreMasterControl>().TryPurchaseApp(singlePurchaseProject);
    }

    public void PurchaseAll()
    {
        UnityEngine.Debug.Log("[ContainerStore] Purchase app: " + BuildOptionData.Project.pmContainer);
        transform.parent.GetComponent<ContainerStoreMasterControl>().TryPurchaseApp(BuildOptionData.Project.pmContainer);
    }

    public void RestorePurchases()
    {
        UnityIAPManager.Instance.RestorePurchases();
    }
}

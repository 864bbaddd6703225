/*
 * At start, fills the UIGrid on the first child with one spacer per food prefab, each holding a
 * food instance with a BoxCollider and FoodObjectUI attached. In freemium mode outside the
 * container, without the pack purchase, all items after the first two lose their colouring
 * texture.
 */
using UnityEngine;

public class FoodPanelSetup : MonoBehaviour {

    public GameObject[] foodObjects; 
    public GameObject spacer;

	void Start () 
	{
        IAPManager.packIAP purchase;
        if (TypedSingleton<IAPManager>.Instance.isFreemium)
            purchase = IAPManager.packIAP.HatFoodPackFree;
        else
            purchase = IAPManager.packIAP.HatFoodPack;

        
        UIGrid uiGrid = transform.GetChild(0).GetComponent<UIGrid>();
        
        for(int i = 0; i < foodObjects.Length; i++)
        {
            GameObject instance_spacer = NGUITools.AddChild(uiGrid.gameObject, spacer);
            GameObject instance = NGUITools.AddChild(instance_spacer, foodObjects[i]);
            instance.AddComponent<BoxCollider>();

           
            // Since the test is i > 1, indices 0 and 1 always keep their texture: with five foods,
            // items 2, 3 and 4 are cleared.
            if(!ContainerSceneSelect.isInContainer && i > 1 && !TypedSingleton<IAPManager>.Instance.GetIsPurchased(purchase) && TypedSingleton<IAPManager>.Instance.isFreemium)
            {
                instance.GetComponent<Renderer>().material.SetTexture("_ColouringTex", null);
            }
            // The food instance is enlarged tenfold inside its spacer.
            instance.transform.localScale *= 10;

            instance.AddComponent<FoodObjectUI>();
            uiGrid.Reposition();
            GetComponent<UIScrollView>().ResetPosition();
        }
        
    }

  
}

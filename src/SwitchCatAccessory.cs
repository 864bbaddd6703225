/*
 * A button that, on click, switches the first active PMCat_CatController found to this component's
 * accessory.
 */
using UnityEngine;

public class SwitchCatAccessory : MonoBehaviour {
    public ePMCAccessories accessory;

    void OnEnable()
    {
        // OnEnable only logs the cat's accessory count, inactive ones included, and the chosen
        // accessory.
        PMCat_CatController cat = NGUITools.FindActive<PMCat_CatController>()[0];
        PMCatAccessory[] accessories = cat.GetComponentsInChildren<PMCatAccessory>(true);

        Debug.Log(accessories.Length );
        Debug.Log(accessory);
    }


    

    void OnClick()
    {
        NGUITools.FindActive<PMCat_CatController>()[0].SwitchAccessory(accessory);

    }
}

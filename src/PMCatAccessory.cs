/*
 * Tags a GameObject with the ePMCAccessories value it represents.
 */
using UnityEngine;

public class PMCatAccessory : MonoBehaviour 
{
	public ePMCAccessories accessory;

}

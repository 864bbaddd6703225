using UnityEngine;

/// <summary>
/// The cat: sleeps in its bed and wears one accessory at a time (children carrying PMCatAccessory).
/// </summary>
public class PMCat_CatController : MonoBehaviour {

	Vector3 positionBeforeSit;

	/// <summary>
	/// Gets into the bed and falls asleep.
	/// </summary>
	public void StartSit (PMCat_Catbed bed)
	{
		positionBeforeSit = transform.position;
		transform.position = bed.transform.position;
		GetComponent<Animator> ().SetBool ("isSleeping", true);
	}

	/// <summary>
	/// Wakes and gets back out to where it stood.
	/// </summary>
	public void WakeUp ()
	{
		GetComponent<Animator> ().SetBool ("isSleeping", false);
		transform.position = positionBeforeSit;
	}

	/// <summary>
	/// Shows the child with this accessory and hides the others; ePMCA_None shows none.
	/// </summary>
	public void SwitchAccessory (ePMCAccessories accessory)
	{
		foreach (PMCatAccessory child in GetComponentsInChildren<PMCatAccessory> (true)) {
			child.gameObject.SetActive (accessory != ePMCAccessories.ePMCA_None && child.accessory == accessory);
		}
	}
}

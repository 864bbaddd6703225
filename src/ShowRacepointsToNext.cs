/*
 * Each time this object is enabled, its label is refilled with the race points needed to unlock
 * the next car.
 */
using UnityEngine;

public class ShowRacepointsToNext : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
        int needed = IAPManager.Instance.PointsToNextCar();
        string txt = "Use " + needed + " race points to unlock this car?";
        GetComponent<UILabel>().text = txt;
	}
}

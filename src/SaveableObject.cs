/*
 * Marks a scene object for saving; saveId is the key used to find its prefab again on load.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SaveableObject : MonoBehaviour {
	
	public string saveId;

}

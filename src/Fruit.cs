/*
 * Turns a fruit into its pieces when tapped. A ray from the tap is tested against this fruit's own
 * collider, and a hit spawns every child prefab plus a cut effect at the fruit's position, then
 * destroys the fruit.
 */
using UnityEngine;

public class Fruit : MonoBehaviour 
{
	public GameObject[] children;
	public GameObject cutEffect;

	void OnEnable()
	{
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}

	public void OnHit()
	{
		foreach (GameObject child in children)
		 {
            GameObject instance = GameObject.Instantiate(child, transform.position, Quaternion.identity);
            instance.transform.parent = transform.parent;
            instance.transform.localScale = Vector3.one;
            // Each piece needs a Rigidbody; copying the fruit's velocity lets the pieces carry on
            // its motion.
            instance.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
        }

        GameObject cutInstance = GameObject.Instantiate(cutEffect, transform.position, Quaternion.identity);
        cutInstance.transform.parent = transform.parent;
        // The cut effect is spawned at a thousandth of unit scale.
        cutInstance.transform.localScale = Vector3.one * 0.001f;

        GameObject.Destroy(gameObject);
    }

    void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        // Construct a ray from the current touch coordinates 
        Ray ray = Camera.main.ScreenPointToRay(fingerPos);
       
        RaycastHit hit;
        // Collider.Raycast tests only this collider, so other objects in front of the fruit do not
        // block the tap.
        if (GetComponent<Collider>().Raycast(ray, out hit, 999999.0f))
        {
            OnHit();
        }
    }

        void Start () 
    {
        
    }
    
    void Update () 
    {
    }
}

using UnityEngine;

public class PerPlatformObjectDestroyer : MonoBehaviour {

		 public RuntimePlatform supportedPlatform;
		 public bool invert;
		
		 // Use this for initialization
		 void Start () {
			// Without invert, the object is kept only on supportedPlatform. With invert, it is
			// removed only there.
			bool matchingPlatform = (Application.platform == supportedPlatform);
			if(!invert){
			   if(!matchingPlatform){
			    Destroy(gameObject);
			   }
			}else{
			   if(matchingPlatform){
			    Destroy(gameObject);
			   }
			}
		 }
		
		 // Update is called once per frame
		 void Update () {
		
		 }
}

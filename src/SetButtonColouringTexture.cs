using UnityEngine;

public class SetButtonColouringTexture : MonoBehaviour
{
	public Material materialToStealFrom;

	
	// Use this for initialization
	void Start () 
	{
		//Grab the _ColouringTex from the _ToyTex material on the CatGirl UI
		//and set it into its own Unlit/Transparent Colored shader
		GetComponent<UITexture>().mainTexture = null;

		Material mat=GetComponent<UITexture>().material;
		// The colouring texture from the source material is shown through this widget's _MainTex.
		mat.SetTexture("_MainTex",materialToStealFrom.GetTexture("_ColouringTex"));

	}

}

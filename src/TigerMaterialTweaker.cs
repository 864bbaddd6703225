/*
 * Copies the scale and offset fields into the _ScaleX, _ScaleY, _OffsX and _OffsY floats of
 * targetObject's skinned mesh material every frame, so Inspector edits show at runtime.
 */
using UnityEngine;

public class TigerMaterialTweaker : MonoBehaviour
{
    public GameObject targetObject;
    public float offsX = 0;
    public float offsY = 0;
    public float scaleX = 1;
    public float scaleY = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        SkinnedMeshRenderer smr = targetObject.GetComponent<SkinnedMeshRenderer>();
        // Renderer.material gives this renderer its own material instance, so the shared material
        // is not changed.
        smr.material.SetFloat("_ScaleX", scaleX);
        smr.material.SetFloat("_ScaleY", scaleY);
        smr.material.SetFloat("_OffsX", offsX);
        smr.material.SetFloat("_OffsY", offsY);
    }
}

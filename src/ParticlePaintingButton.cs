/*
 * Button tinted with the current brush colour; clicking it sets particleTex as the painting
 * particles' texture.
 */
using UnityEngine;

public class ParticlePaintingButton : MonoBehaviour {
	
	public Texture particleTex;
	
	void OnEnable(){
		UITexture uiTex = GetComponent<UITexture> ();
		uiTex.color = TypedSingleton<FingerPainting>.Instance.brushColour;
		
		// A fully transparent black brush colour is replaced by a random colour from the particle
		// palette.
		if(TypedSingleton<FingerPainting>.Instance.brushColour == new Color(0,0,0,0)){
			Color[] colours = TypedSingleton<FingerPainting>.Instance.paintingParticles.GetComponent<ParticlePaintSystem>().colours;
			uiTex.color = colours[Random.Range(0,colours.Length)];
		}
	}
	
	void OnClick () {
		// This changes the shared material, so everything using that material gets the new
		// texture.
		TypedSingleton<FingerPainting>.Instance.paintingParticles.GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sharedMaterial.mainTexture = particleTex;
	}
}

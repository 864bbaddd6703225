/*
 * Captures one frame from photoCamera into a new Texture2D, shows it on photoPreview with a
 * restarted scale tween, and destroys it a second later. isTakingPicture ignores clicks until the
 * coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class TakePhotoButton : MonoBehaviour {	
	public Camera photoCamera;
	public UITexture photoPreview;
	
	bool isTakingPicture = false;
	
	void OnClick(){
		if(!isTakingPicture)
			StartCoroutine("TakePicture");
	}
	
	IEnumerator TakePicture(){
		isTakingPicture = true;
		
		RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		photoCamera.targetTexture = rt;
		Texture2D photoTex = new Texture2D(rt.width, rt.height);
		
		photoCamera.Render();
		
		yield return new WaitForEndOfFrame();
		
		// ReadPixels copies from the active RenderTexture, so rt is made active and the previous
		// one is restored afterward.
		RenderTexture cachedRT = RenderTexture.active;
		RenderTexture.active = rt;
		
		photoTex.ReadPixels(new Rect(0,0,rt.width, rt.height), 0, 0);
		photoTex.Apply();
		
		photoPreview.mainTexture = photoTex;
		
		RenderTexture.active = cachedRT;
		
		photoCamera.targetTexture = null;
		RenderTexture.ReleaseTemporary(rt);
		
		photoPreview.GetComponent<TweenScale>().ResetToBeginning();
		photoPreview.GetComponent<TweenScale>().PlayForward();
	
		yield return new WaitForSeconds(1f);
		
		// Each capture allocates a fresh Texture2D, so it is freed here.
		Destroy(photoTex);
		
		isTakingPicture = false;
	}
	
}

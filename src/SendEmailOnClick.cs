/*
 * On click, finishes the current finger painting, finds the file name for that picture's id and
 * logs whether the file exists.
 */
using UnityEngine;

public class SendEmailOnClick : MonoBehaviour {

	public FingerPainting fingerPainting;

	void OnClick()
	{
		fingerPainting.OnDrawingComplete();

		int foundPictureId = fingerPainting.GetPictureId();
		string filename = ColouringManager.GetPictureFileName(foundPictureId);
		// File.Exists checks the path on disk, and the result is only logged.
		Debug.Log("PictureFileName: " + filename+ " exists = "+System.IO.File.Exists(filename));

		string mime = "image/png";
		string attachmentname = "My"+((ColouringManager.PictureId)foundPictureId).ToString()+".png";
		string emailadress = "support@somecompany.example";
		string subject = "Tell us what you think";
		string body = "I <b>really</b> like this game!";
	}
	
}

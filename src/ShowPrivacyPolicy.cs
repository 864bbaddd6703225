/*
 * Opens whatever URL the caller passes in, using the platform's default handler.
 */
using UnityEngine;

public class ShowPrivacyPolicy : MonoBehaviour {

	public void ShowWebPage(string url)
    {
        Application.OpenURL(url);
    }
}

/*
 * When clicked, opens the configured address on every platform except iPhone, where the click does
 * nothing.
 */
using UnityEngine;

public class ShowWebsiteOnClick : MonoBehaviour
{
    public string httpAddress;

    #region Methods

    void OnClick()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else
        {
            // Any exception from opening the URL is caught and ignored, so a bad address leaves
            // the click without effect.
            try
            {
                Application.OpenURL(httpAddress);
            }
            catch (System.Exception)
            {
            }
        }
    }

    #endregion
}

/*
 * On click, hands this button's picture list to the gallery constructor and sets the IAPManager's
 * current gallery, choosing the freemium or regular pack.
 */
using UnityEngine;

public class GalleryButton : MonoBehaviour 
{
	public GalleryButtonConstructor galleryManager;
	public ColouringManager.PictureId[] pictures;
	public IAPManager.packIAP packName;
    public IAPManager.packIAP packNameFreemium;

    public bool isPremiumIncluded;

    void OnClick()
	{
		galleryManager.pictures = pictures;

        if(TypedSingleton<IAPManager>.Instance.isFreemium)
            TypedSingleton<IAPManager>.Instance.SetCurrentGallery(packNameFreemium, isPremiumIncluded);
        else
            TypedSingleton<IAPManager>.Instance.SetCurrentGallery(packName, isPremiumIncluded);
	}
}

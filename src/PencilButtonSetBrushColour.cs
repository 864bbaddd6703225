/*
 * On click, sets the FingerPainting brush colour to the colour of the child pencil sprite, or to
 * transparent black for the magic pencil. A toggle change shifts the button 20 units left while it
 * is active.
 */
using UnityEngine;

public class PencilButtonSetBrushColour : MonoBehaviour {

	// reads the colour of the child tinted pencil sprite
	// on tap, sets the painting brush colour to it

	public bool isMagic = false;

	public void OnClick()
	{

		// Requires a child named TintedPencilSprite; without it the next line fails.
		Transform pencilSpriteTransform = transform.Find("TintedPencilSprite");
	    UISprite sprite = pencilSpriteTransform.GetComponent<UISprite>();

		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);

	
		FingerPainting fp = TypedSingleton<FingerPainting>.Instance;


		if (!isMagic)
		 {
             fp.brushColour = sprite.color;
		}
        else
        {
			// The magic brush has all four channels at zero, alpha included.
			fp.brushColour = new Color(0,0,0,0);
		}
		
	}


	public void onChange ()
	{
        // Reads the state of the UIToggle on this same object.
        OnActivate(GetComponent<UIToggle>().value);
	}

    void OnActivate(bool isActive)
    {

        Vector3 buttonPos = transform.localPosition;
        if (isActive == true)
        {
            // Only x changes, to -20 when active and 0 otherwise; y and z stay as they are.
            buttonPos.x = -20;
        }
        else
        {
            buttonPos.x = 0;
        }

        transform.localPosition = buttonPos;

    }


}

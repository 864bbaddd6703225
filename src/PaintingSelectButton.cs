/*
 * Menu button that takes its picture from the MenuConstructor list in its parents, indexed by
 * pictureButtonIndex. It shows the coloured picture over paper through a material built from the
 * overlay shader. Its lock icon and collider are set from UnlockManager. Update re-applies
 * texture, label and unlock state while the dirty flag is set.
 */
using UnityEngine;

public class PaintingSelectButton : NGUISwitchMenu {
	public FingerPainting fingerPainting;
	int _pictureId;
	public int pictureId {
		get { return _pictureId;}
		set {
			_pictureId = value;
			pictureIdIsDirty = true;
		}
	}
	
	ColouringManager colouringManager;
	
	bool pictureIdIsDirty = true;
	UITexture myUITexture;
	UITexture myLockIcon;
	public int pictureButtonIndex;

	public Texture2D paperTexture;

	// Use this for initialization
	void Start () {
		MenuConstructor constructor = NGUITools.FindInParents<MenuConstructor>(gameObject);

		if(constructor != null)
		{
			Debug.Log("Menu length: " + constructor.pictures.Length);

			// A button whose index is past the end of the list removes its parent and stops
			// before any setup, so its Update never runs unset.
			if(pictureButtonIndex < constructor.pictures.Length)
			{
				Debug.Log("setting picture button " + pictureButtonIndex + constructor.pictures[pictureButtonIndex]);
				// Assigning through the property marks the button dirty, so Update re-applies this
				// picture.
				pictureId = (int)constructor.pictures[pictureButtonIndex];
			}else{
				Destroy(transform.parent.gameObject);
				enabled = false;
				return;
			}
		}

		colouringManager = TypedSingleton<ColouringManager>.Instance;
		
		Texture2D lineTex = colouringManager.GetColouringLineTexture (pictureId);
		
		// The lock here is a UITexture, not a sprite.
		myLockIcon = transform.Find ("Lock").GetComponentInChildren<UITexture>();
		
		myUITexture = transform.Find ("TopLayerTexture").GetComponentInChildren<UITexture>();
		Shader shader;
		shader = Shader.Find ("FingerPainting/TransparentUnlitColouringOverlay");
		// Each button gets its own material built from the overlay shader.
		myUITexture.material = new Material (shader);
		myUITexture.material.mainTexture = colouringManager.GetColouredPicture (pictureId);
		myUITexture.material.SetTexture ("_PaperTex", paperTexture);
		
		UILabel myLabel = GetComponentInChildren<UILabel> ();
		myLabel.text = colouringManager.GetPictureName (pictureId);
		
		UpdateUnlockStatus ();
	}
	
	void UpdateUnlockStatus()
	{
		bool unlockStatus = TypedSingleton<UnlockManager>.Instance.IsUnlocked (pictureId);
		// A picture that is not unlocked shows its lock and turns off the collider, so the button
		// cannot be clicked.
		myLockIcon.enabled = !unlockStatus;
		GetComponent<Collider> ().enabled = unlockStatus;
	}
	
	// Update is called once per frame
	void Update () {
		if (pictureIdIsDirty) {
			var colMan = TypedSingleton<ColouringManager>.Instance;
			myUITexture.material.mainTexture = colMan.GetColouredPicture (_pictureId);
			myUITexture.material.SetTexture ("_PaperTex", paperTexture);
			
			UILabel myLabel = GetComponentInChildren<UILabel> ();
			myLabel.text = colMan.GetPictureName (_pictureId);

			UpdateUnlockStatus ();
		}
	}
	
	
	protected override void OnClick (){
		// Selection always passes true as the lock argument.
		fingerPainting.OnSelectPicture (pictureId, true);
		
		base.OnClick ();
	}

}

/*
 * Shows one colouring picture as a gallery button. The button shows either the coloured picture
 * over its line art, or a spawned 3D model of the picture's reveal prefab that is posed, layered,
 * scaled and offset for the thumbnail. Start reads pictureId, so it must be set before Start runs.
 * Start works out the lock, gives the button its own material and builds the model. Update
 * re-applies texture, label and lock whenever the dirty flag is set, and spins the model for some
 * picture kinds. OnClick either selects the picture through fingerPainting or, for a locked
 * picture outside the container, opens the age gate.
 */
using UnityEngine;

public class PaintingButton : NGUISwitchMenu {
	public FingerPainting fingerPainting;
	int _pictureId;
	/// <summary>
	/// Setting the id marks the button dirty, so the next Update re-reads texture, label and lock
	/// for the new picture.
	/// </summary>
	public int pictureId {
		get { return _pictureId;}
		set {
			_pictureId = value;
			pictureIdIsDirty = true;
		}
	}

	ColouringManager colouringManager;
	
	/// <summary>
	/// Starts true so the first Update refreshes the button even if pictureId is never reassigned.
	/// </summary>
	bool pictureIdIsDirty = true;
	UITexture myUITexture;
	UISprite myLockIcon;
	public int pictureButtonIndex;
	
	/// <summary>
	/// One entry is picked at random to tint the button in perspective mode, so the array must hold
	/// at least one colour when usePerspective is set.
	/// </summary>
	public Color[] cornerColours;

	public Texture2D paperTexture;
	public Texture2D transparentTexture;
	
	bool isLocked = false;
	private bool isAnimal = true;
	private bool isCar = false;
	private bool isZooObject = false;
	private bool usePerspective = false;
	public Transform thumbnailCamera;
	/// <summary>
	/// At 30 degrees per second the model makes a full turn every 12 seconds.
	/// </summary>
	private float degreesPerSec = 30f;
	private GameObject miniModelObject;
	public Material blankOutlineMaterial;

	/// <summary>
	/// Changing the lock also marks the button dirty, so the lock visuals are refreshed on the next
	/// Update.
	/// </summary>
	public bool pictureIsLocked {
		get { return isLocked; }
		set { isLocked = value; pictureIdIsDirty = true; }
	}

	public GameObject foregroundLock;

	// Use this for initialization
	void Start () {

		colouringManager = TypedSingleton<ColouringManager>.Instance;

		// Destroy is deferred to the end of the frame, so the rest of Start still runs for this
		// button.
		if (colouringManager.GetColouringInfo (pictureId).waitingForSubscription) {
			Destroy(transform.parent.gameObject);
		}

		// Inside the container, a picture is locked only if the project isn't purchased, the
		// picture isn't free in the container, and content hasn't been bought through Unity IAP.
		// Outside the container the lock the gallery gave stays.
		if (ContainerSceneSelect.isInContainer) {
			if (ContainerStoreMasterControl.appHasBeenPurchased (ContainerSceneSelect.currentProject)) {
				isLocked = false;
			} else {
				isLocked = !colouringManager.GetColouringInfo(pictureId).isFreeInContainer;
				if(isLocked)
				{
					isLocked = !UnityIAPManager.Instance.IsContentPurchased();
				}
			}
		}
		
		bool isPMCat = colouringManager.GetColouringInfo (pictureId).isPMCat;

		Texture2D lineTex = colouringManager.GetLineThumbnail (pictureId);

		myLockIcon = transform.Find ("Lock").GetComponentInChildren<UISprite> ();

		myUITexture = transform.Find ("TopLayerTexture").GetComponentInChildren<UITexture> ();
		// The material is copied so that texture changes on this button leave the material shared
		// by other buttons untouched.
		myUITexture.material = new Material (myUITexture.material);
		// PM cat pictures show the coloured picture with a lines overlay; every other picture gets
		// a transparent top layer and a 3D model instead.
		if (isPMCat) {
			myUITexture.material.mainTexture = colouringManager.GetColouredPicture (pictureId);
		} else {
			myUITexture.material.mainTexture = transparentTexture;
		}

		isAnimal = colouringManager.GetColouringInfo(pictureId).alwaysClear;
		isZooObject = TypedSingleton<ColouringManager>.Instance.GetColouringInfo(pictureId).isZooObject;

		isCar = colouringManager.GetColouringInfo (pictureId).isCar;
		usePerspective = colouringManager.GetColouringInfo (pictureId).usePerspective;

		GameObject objectToShowAsMiniModel = null;
		
		if (isPMCat) {
			myUITexture.material.SetTexture ("_LinesTex", lineTex);
		} else {
			myUITexture.material.SetTexture ("_PaperTex", paperTexture);
			// AddChild instantiates the reveal prefab as a child of this button, and this becomes
			// the mini model.
			objectToShowAsMiniModel = NGUITools.AddChild (gameObject, colouringManager.GetColouringInfo(pictureId).revealObjectPrefab);
		}

		if (objectToShowAsMiniModel != null) {
			
			if(usePerspective) {
				
				// The thumbnail camera is moved to this button's x. The prefab's uvCamera is put
				// under it with the model hanging below, and its local position and rotation are
				// zeroed, which carries the model into the thumbnail camera's frame. Reparenting
				// keeps world positions, so the model stays there when it is moved back under the
				// button.
				thumbnailCamera.position = new Vector3(transform.position.x, 0f, 0f);
				
				Transform objCamera = objectToShowAsMiniModel.transform.Find("uvCamera");
				objCamera.parent = thumbnailCamera;
				objectToShowAsMiniModel.transform.parent = objCamera;
				objCamera.localPosition = Vector3.zero;
				objCamera.rotation = Quaternion.identity;
				objectToShowAsMiniModel.transform.parent = transform;
				// Once the model is back under the button, the helper uvCamera is removed and the
				// thumbnail camera returns to the origin.
				Destroy (objCamera.gameObject);

				thumbnailCamera.position = Vector3.zero;
				
				// After posing, the model is scaled to 65 and pushed 500 units forward in the
				// button's local space.
				objectToShowAsMiniModel.transform.localScale = new Vector3(65f, 65f, 65f);
				objectToShowAsMiniModel.transform.localPosition += Vector3.forward * 500f;

				int index = Random.Range(0, cornerColours.Length);

				GetComponent<UITexture>().color = cornerColours[index];
			} else {
				// Without perspective, the model sits at a fixed scale of 80, 500 units toward the
				// viewer, turned 90 degrees about Y.
				objectToShowAsMiniModel.transform.localScale = new Vector3(80f,80f,80f);
				objectToShowAsMiniModel.transform.localPosition = new Vector3(0f,0f,-500f);
				objectToShowAsMiniModel.transform.Rotate(new Vector3(0f,90f,0f));
			}
			
			Animator miniAnimator = objectToShowAsMiniModel.GetComponentInChildren<Animator>();
			
			if (miniAnimator) {
				miniAnimator.enabled = true;
				miniAnimator.Play("Idle");
			}

			// The model's collider is turned off so it cannot take hits meant for the button.
			if (objectToShowAsMiniModel.GetComponent<BoxCollider> ()) {
				objectToShowAsMiniModel.GetComponent<BoxCollider> ().enabled = false;
			}
			
			// bounds ends up as the bounds of the last renderer visited and is only logged.
			Bounds bounds = new Bounds ();

			if(!colouringManager.GetColouringInfo(pictureId).alwaysClear){

				// For pictures that are not always clear, every renderer is first moved to the UI
				// layer; the next block may override that layer.
				foreach (Renderer child in objectToShowAsMiniModel.GetComponentsInChildren<Renderer>(false)) {
					
					
					Material[] blankMaterials = new Material[child.materials.Length];
					
					for(int i = 0; i < blankMaterials.Length; i++){
						blankMaterials[i] = blankOutlineMaterial;
					}
					
					child.gameObject.layer = LayerMask.NameToLayer ("UI");
					bounds = child.bounds;
				}
			}
			// Perspective, car, animal or zoo models put all their renderers on the InklinePreview
			// layer, which overrides the UI layer set just above.
			if (usePerspective || isCar || isAnimal || isZooObject) {
				
				foreach (Renderer child in objectToShowAsMiniModel.GetComponentsInChildren<Renderer>(false)){
					child.gameObject.layer = LayerMask.NameToLayer ("InklinePreview");
					bounds = child.bounds;
				}

			} 
			else {
				// Only the renderers under the model's first child are handled here. In this
				// branch isAnimal and isZooObject are false, so the blank outline material is used
				// only when there is no coloured picture.
				foreach (Renderer child in objectToShowAsMiniModel.transform.GetChild (0).GetComponentsInChildren<Renderer>(false)) {
					if(isAnimal || colouringManager.GetColouredPicture(pictureId) == null || isZooObject){
						child.material = blankOutlineMaterial;
					}
					
					child.gameObject.layer = LayerMask.NameToLayer ("UI");
					bounds = child.bounds;
				}
			}
			
			
			Debug.Log ("Size of bounds = " + bounds.size + " and center of bounds = " + bounds.center);
			
			float modelAdjustment = 1f;
			
			if (usePerspective) {
				// The factor is (4/3) divided by height/width. A 1080x1920 portrait screen gives
				// 1.333/1.778 = 0.75, and a screen with a 3:4 width-to-height ratio gives 1.
				modelAdjustment = (4f/3f) / (((float)Screen.height)/(float)Screen.width);
			}

			// The gallery offset is added in world space, scaled by the screen factor.
			objectToShowAsMiniModel.transform.position += (colouringManager.GetColouringInfo(pictureId).galleryOffset * modelAdjustment);

			float coefficient = 1f;

			if (isCar) {
				coefficient = 2f;
			}
			
			// This multiplies the scale set earlier. A car with galleryScale 0.5 keeps its scale,
			// because the coefficient of 2 cancels the 0.5.
			objectToShowAsMiniModel.transform.localScale *= (colouringManager.GetColouringInfo(pictureId).galleryScale*coefficient);
			
			// The model is kept so Update can spin it.
			miniModelObject = objectToShowAsMiniModel;
		}
		
		UILabel myLabel = GetComponentInChildren<UILabel> ();
		if (myLabel != null) {
			myLabel.text = colouringManager.GetPictureName (pictureId);
		}
		UpdateUnlockStatus ();


	}

	void UpdateUnlockStatus()
	{
		// In perspective mode without a foreground lock, a locked button hides nothing but shows
		// its icon and turns its collider off, so it cannot be clicked. With a foreground lock,
		// only that object is toggled. Outside perspective mode the collider stays on, so OnClick
		// still runs for locked pictures.
		if (usePerspective) {
			if (foregroundLock == null) {
				myLockIcon.enabled = pictureIsLocked;
				GetComponent<Collider> ().enabled = !pictureIsLocked;
			}
			else
			{
				foregroundLock.SetActive(pictureIsLocked);
			}
		} else {
			myLockIcon.enabled = pictureIsLocked;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (pictureIdIsDirty) {
			var colMan = TypedSingleton<ColouringManager>.Instance;

			// The saved colouring is shown only when it exists, the picture is not always clear
			// and displayPrevious is set; otherwise the top layer is transparent.
			if (colouringManager.GetColouredPicture(pictureId) && !colouringManager.GetColouringInfo(pictureId).alwaysClear && colouringManager.GetColouringInfo(pictureId).displayPrevious) 
			{
				myUITexture.material.mainTexture = colMan.GetColouredPicture (_pictureId);
			} 
			else 
			{
				myUITexture.material.mainTexture = transparentTexture;
			}
			myUITexture.material.SetTexture ("_PaperTex", paperTexture);
			
			UILabel myLabel = GetComponentInChildren<UILabel> ();
			if (myLabel != null) {
				myLabel.text = colMan.GetPictureName (_pictureId);
			}

			UpdateUnlockStatus ();
			
			pictureIdIsDirty = false;
		}

		// The model spins about Y, scaled by frame time, when it is neither an animal nor a
		// perspective picture, and always for cars and zoo objects.
		if ((!isAnimal && !colouringManager.GetColouringInfo(pictureId).usePerspective) || isCar || isZooObject) {
			if (miniModelObject != null) {
				miniModelObject.transform.rotation *= Quaternion.Euler (0f, degreesPerSec * Time.deltaTime, 0f);
			}
		}
	}
	
	
	protected override void OnClick (){
		Debug.Log("DebugPictureSelect: selected " + TypedSingleton<ColouringManager>.Instance.GetColouringInfo(pictureId).name);

		// In the container, or without a foreground lock, the lock flag is passed along and the
		// selection goes through.
		if (foregroundLock == null || ContainerSceneSelect.isInContainer) {
			Debug.Log("Paint the " + pictureId);
			fingerPainting.OnSelectPicture (pictureId, isLocked);
			
			base.OnClick ();
		}
		else
		{
			// Outside the container with a foreground lock, a locked picture is not selected and
			// does not reach base.OnClick. Unless the app is freemium, the age gate is shown.
			if (isLocked) {
				Debug.Log ("This picture is locked");
				if(!TypedSingleton<IAPManager>.Instance.isFreemium)
					TypedSingleton<IAPManager>.Instance.TweenAgeGateIn();
			} else {
				Debug.Log ("Paint the " + pictureId);
				fingerPainting.OnSelectPicture (pictureId, isLocked);
				
				base.OnClick ();
			}
		}
	}
}

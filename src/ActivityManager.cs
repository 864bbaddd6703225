/*
 * Runs a scripted care sequence for a revealed character and a half-scale copy of it (baby). The
 * sequence opens with a camera zoom-in and moves on to feeding, eating and dropping scat. After
 * that it follows either a stepping-stone river crossing or mud, algae and obstacles, then
 * washing, a hat and a photo. One field, activityState, holds the current step and is advanced by
 * touch handlers, coroutines and public callbacks such as FoundFood, StonePlaced and
 * CleanZoneArrived. Each frame, Update uses that state to choose what the camera follows and, once
 * the player has idled long enough, which gesture tutorial to show. Go tweens move the character
 * between scene markers, and their arrival callbacks move the state on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and set back to null in OnDestroy, so it is null before this component
    /// wakes and after it is destroyed.
    /// </summary>
    public static ActivityManager Instance;
    /// <summary>
    /// States mostly advance in this order: Initial, NeedsFood after the zoom-in, then HasFood,
    /// IsEating, HasEaten, MadePoop and DonePoop; jungle continues through CrossingRiver,
    /// RiverPassed and NeedsBath, ocean through AlgaeWall and OceanObstacle; both end with IsClean
    /// and HasHat.
    /// </summary>
    public enum ActivityState { Initial, NeedsFood, HasFood, IsEating, HasEaten, MadePoop, DonePoop, CrossingRiver, RiverPassed,
                                NeedsBath, AlgaeWall, OceanObstacle, IsClean, HasHat };
    /// <summary>
    /// isJungle and isOcean are tested separately wherever the route splits, so each flag
    /// independently enables its own branch.
    /// </summary>
    public bool isJungle;
    public bool isOcean;
    public GameObject FoodPanel;
    public GameObject HatPanel;
    public GameObject photo;
    public GameObject photoPanel;
    public GameObject stonePanel;
	public GameObject character;
    public GameObject baby;
    private CharacterProperties charProps;
    private Renderer characterRenderer;
    private Renderer babyRenderer;
    public GameObject spongeObject;
    public GameObject scatPrefab;
    private ParticleSystem washFX;
    private Animator anim;
    private Animator babyAnim;
    public GameObject foodObject;
    public GameObject cleanZone;
    public GameObject riverside;
    public Camera mainCamera;
    private Transform hatPos;
    public GameObject starsPrefab;
    public GameObject foodDebrisPrefab;
    private bool deflating = false;
    /// <summary>
    /// Every baby created in Start is added here so that OnDisable can destroy it along with the
    /// character.
    /// </summary>
    private List<GameObject> babies = new List<GameObject>();
    public GameObject[] steppingStoneLocators;
    public GameObject mudPuddle;
    public GameObject mudStart;
    public GameObject mudStop;
    public GameObject mudstepFX;
    public AudioSource riverAudio;
    public AudioClip toneUp;
    public AudioClip toneDown;
    public AudioClip flingClip;
    public AudioClip poopClip;
    public AudioClip mudSplash;
    public AudioClip biteClip;
    public AudioClip cameraSnap;
    public AudioClip successClip;
    public MusicManager.MusicTrack track;
    /// <summary>
    /// Update compares this with previousState once per frame; any difference resets the tutorial
    /// prompt timer through UpdateState.
    /// </summary>
    private ActivityState activityState = ActivityState.Initial;
    private ActivityState previousState = ActivityState.Initial;
    private float tutPromptTimer = 0f;
    /// <summary>
    /// Accumulates drag movement while in NeedsBath; the wash counts as finished once it exceeds
    /// cleanLevel.
    /// </summary>
    private float washLevel = 0f;
    private int scatRetrieved = 0;
    private int stonesLocked;
    private int obstaclesRemoved;
    public GameObject[] sceneryParents;
    /// <summary>
    /// Stays true while the field of view widens toward 60 degrees; the follow camera and the first
    /// state only start after it becomes false.
    /// </summary>
    private bool cameraIntro = true;
    private Vector3 smoothVel = Vector3.zero;
    private float smoothTime = 1f;
    private float lowSphere = -5f;
    private float highSphere = 5f;
    private bool bounceDown = true;
    public bool tutorialStarted = false;
    public float tutPromptTimerLimit = 5f;
    /// <summary>
    /// The wash threshold. Per second, a steady horizontal drag adds 1 and a steady diagonal drag
    /// adds about 1.41, so washing takes about 1.33 s or 0.94 s of continuous dragging.
    /// </summary>
    private float cleanLevel = 1.3333334f;
    /// <summary>
    /// The offset the follow camera uses at the moment; the methods below swap in one of the preset
    /// offsets that follow.
    /// </summary>
    private Vector3 camOffsetFromPlayer = new Vector3(4f,1.5f,3.5f);
    private Vector3 standardCamOffset = new Vector3(4f, 1.5f, 3.5f);
    private Vector3 photoCloseupOffset = new Vector3(2f, 1.2f, 3.5f);
    private Vector3 poopCamOffset = new Vector3(4f, 2f, 0f);
    private Vector3 riverCamOffset = new Vector3(1f, 1.3f, 3f);
    private Vector3 bathCamOffset = new Vector3(1f, 1f, 1f);
    private int maxScat = 3;
    /// <summary>
    /// Starts at -1 because StoneLocation increments before indexing, so its first call returns
    /// locator 0.
    /// </summary>
    private int stonesPlaced = -1;
    /// <summary>
    /// The floor that FadeOutRiverSFX lowers the river audio to, so the audio stays faintly audible
    /// after the crossing.
    /// </summary>
    private float minRiverVolume = 0.1f;
    public Texture globalDirtTexture;
    /// <summary>
    /// Subscribes the four EasyTouch handlers for as long as the component is enabled, and starts
    /// this scene's music. MusicManager.Instance must already exist at this point.
    /// </summary>
    private void OnEnable()
    {
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_SimpleTap += On_SimpleTap;
        MusicManager.Instance.PlayMusic(track);
    }

    private void OnDisable()
    {
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        // Disabling destroys the character and every baby, whether the character was spawned in
        // Start or assigned in the inspector, and switches the music back to the Home track.
        Destroy(character);
        foreach (GameObject b in babies)
        {
            Destroy(b);
        }
        MusicManager.Instance.PlayMusic(MusicManager.MusicTrack.Home);
    }

    void OnDestroy()
    {
        // If the current picture is flagged alwaysClear, its stored coloured picture is set to
        // null when the manager is destroyed.
        if (TypedSingleton<ColouringManager>.Instance.GetColouringInfo(TypedSingleton<FingerPainting>.Instance.pictureId).alwaysClear)
        {
            ColouringManager man = TypedSingleton<ColouringManager>.Instance;
            int colID = TypedSingleton<FingerPainting>.Instance.pictureId;
            Texture empty = man.GetColouredPicture(colID);
            man.SetColouredPicture(colID, null);
        }
        Instance = null;
    }

    public CharacterProperties GetCharProps()
    {
        return charProps;
    }
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// When no character is assigned, spawns the current picture's reveal prefab at the origin. It
    /// then spawns a second copy at half scale as the baby. Both get kinematic rigidbodies so they
    /// can take part in collisions without physics moving them. Each prefab needs an Animator in
    /// its children and a Renderer somewhere in its hierarchy, and the character also needs a bone
    /// named HatPos.
    /// </summary>
    private void Start()
    {
        if (character == null)
        {
            character = Object.Instantiate(TypedSingleton<ColouringManager>.Instance.GetColouringInfo(TypedSingleton<FingerPainting>.Instance.pictureId).revealObjectPrefab);
            character.transform.position = new Vector3(0, 0, 0);
        }

        charProps = character.GetComponent<CharacterProperties>();
        // The scenery enum value is used directly as an index, so the entries in sceneryParents
        // must be in the same order as that enum.
        int zone = (int)charProps.scenery;
        sceneryParents[zone].SetActive(true);

        Vector3 babyScale = new Vector3(0.5f, 0.5f, 0.5f);

		baby = Object.Instantiate(TypedSingleton<ColouringManager>.Instance.GetColouringInfo(TypedSingleton<FingerPainting>.Instance.pictureId).revealObjectPrefab);
        baby.transform.localScale = babyScale;
        baby.AddComponent<BabyCharacter>();
        babies.Add(baby);
        Rigidbody babyBody = baby.AddComponent<Rigidbody>();
        babyBody.isKinematic = true;


        Rigidbody characterBody = character.AddComponent<Rigidbody>();
        characterBody.isKinematic = true;
        character.AddComponent<CharacterCollision>();


        anim = character.GetComponentInChildren<Animator>();
        anim.enabled = true;
        anim.Play("Idle");
        babyAnim = baby.GetComponentInChildren<Animator>();
        babyAnim.enabled = true;

        washFX = spongeObject.GetComponent<ParticleSystem>();
        hatPos = SearchHierarchyForBone(character.transform, "HatPos");

        characterRenderer = FindCharacterRenderer(character).GetComponent<Renderer>();
        babyRenderer = FindCharacterRenderer(baby).GetComponent<Renderer>();
    }

    /// <summary>
    /// Searches depth-first, checking a node before its children, and returns the first GameObject
    /// in the hierarchy that has a Renderer, or null if none does.
    /// </summary>
    public GameObject FindCharacterRenderer(GameObject current)
    {
        if (current.GetComponent<Renderer>() != null)
        {
            return current;
        }

        for (int i = 0; i < current.transform.GetChildCount(); i++)
        {
            GameObject found = FindCharacterRenderer(current.transform.GetChild(i).gameObject);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches depth-first in the same way and returns the first transform whose name matches
    /// exactly, or null if none matches.
    /// </summary>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }

        for (int i = 0; i < current.GetChildCount(); i++)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
    public Transform GetHatPos()
    {
        return hatPos;
    }


    /// <summary>
    /// Works only during NeedsBath. Each drag frame turns the sponge particles toward the finger's
    /// point 3 units in front of the camera and adds the absolute x and y of the normalised drag
    /// direction, scaled by the frame time, to washLevel.
    /// </summary>
    public void On_Drag(Gesture g)
    {
        if (activityState == ActivityState.NeedsBath)
        {
            Vector3 look = Camera.main.ViewportToWorldPoint(new Vector3(g.NormalizedPosition().x, g.NormalizedPosition().y, 3f));
            washFX.transform.LookAt(look);
            washLevel = washLevel + ((Mathf.Abs(g.deltaPosition.normalized.x) + Mathf.Abs(g.deltaPosition.normalized.y)) * Time.deltaTime);
            // Falls from 1 (dirty) to 0 (clean) as washLevel rises. The clamp holds it at 0 once
            // washLevel passes cleanLevel.
            float currentCleanliness = 1 - washLevel / cleanLevel;
            currentCleanliness = Mathf.Clamp01(currentCleanliness);

            // The square root keeps dirt visible for longer. For example, washLevel 1.0 gives
            // cleanliness 0.25, and the shader's dirt amount becomes 0.5.
            babyRenderer.material.SetFloat("_dirtAmount", Mathf.Sqrt(currentCleanliness));
            // DressingTime switches the state to IsClean, so the bath branch, and with it this
            // success sound, runs only on the first frame past the threshold.
            if (washLevel > cleanLevel)
            {
                TutorialPathPlayer.Instance.StopTutorial();
                Debug.Log("Clean and ready for a hat!");
                DressingTime();
                washFX.Stop();
                PlaySuccess();
            }
        }

        if (!g.pickObject)
        {
            return;
        }
    }

    /// <summary>
    /// Starts the baby's Clean animation and the sponge particles only if they are not already
    /// running, so repeated drag starts do not restart them.
    /// </summary>
    public void On_DragStart(Gesture g)
    {
        if (activityState == ActivityState.NeedsBath)
        {
            if (!washFX.isPlaying)
            {
                babyAnim.Play("Clean");
                washFX.Play();
            }
            Debug.Log(washLevel);
        }
    }

    /// <summary>
    /// Stops the sponge particles at the end of any drag, whatever the current state.
    /// </summary>
    public void On_DragEnd(Gesture g)
    {
        if (washFX.isPlaying)
        {
            washFX.Stop();
        }
    }

	/// <summary>
	/// A tap on the character spawns stars at the hat bone and plays Hit, but only while the base
	/// layer is in Idle. Taps during any other animation do nothing.
	/// </summary>
	public void On_SimpleTap(Gesture g)
	{
		if (g.pickObject == null)
		{
			return;
		}
        if (g.pickObject == character){
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                GameObject stars = Instantiate(starsPrefab, hatPos.position, Quaternion.identity);
                stars.transform.parent = hatPos.transform;
                stars.transform.localPosition = Vector3.zero;
                anim.Play("Hit");
            }
        }
	}

    /// <summary>
    /// The order within each frame matters. Eating completion and the zoom-in can change the state
    /// first, then the camera follows, and only then is a state change detected and the tutorial
    /// timer advanced.
    /// </summary>
    private void Update()
    {
		// Once the Eat animation is no longer the current base-layer state, the state moves to
		// HasEaten. Because the state has changed, MakePoop starts only once.
		if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Eat") && activityState == ActivityState.IsEating)
		{
			Debug.Log("Now I am full and need to poop!");
            activityState = ActivityState.HasEaten;
			StartCoroutine("MakePoop");


		}

        if (cameraIntro)
        {
            float targetCamFov = 60f;
            if (mainCamera.fieldOfView < targetCamFov)
            {
                // The field of view widens by 8 degrees per second; starting from 40, it reaches
                // 60 after about 2.5 s.
                mainCamera.fieldOfView += Time.deltaTime * 8f;
            }

            // The first frame that overshoots is clamped back to exactly 60; that same frame ends
            // the intro and opens the food panel.
            if (mainCamera.fieldOfView > targetCamFov)
            {
                mainCamera.fieldOfView = targetCamFov;
                cameraIntro = false;
                activityState = ActivityState.NeedsFood;
                FoodPanel.SetActive(true);
            }
        }

        if (!cameraIntro) { 

        // The camera follows the baby while it is crossing the river, bathing (jungle only) or
        // clearing ocean obstacles.
        if (activityState == ActivityState.CrossingRiver || (!isOcean && activityState == ActivityState.NeedsBath) ||  activityState == ActivityState.OceanObstacle)
        {


                SmoothLookAt.LookAtSmooth(mainCamera.transform, baby.transform.position + (Vector3.up * 0.5f) + (baby.transform.forward * 0.5f), 6f);
                mainCamera.transform.position = Vector3.SmoothDamp(mainCamera.transform.position, baby.transform.position + camOffsetFromPlayer, ref smoothVel, smoothTime);
            }
		else if (activityState == ActivityState.MadePoop)
		{
			
            SmoothLookAt.LookAtSmooth(mainCamera.transform, character.transform.position - (Vector3.up * 0.5f) - (character.transform.forward * 1f), 6f);
            // While the scat is being cleaned up, the camera uses a fixed world offset (3 back, 2
            // up) rather than camOffsetFromPlayer, and looks at a point behind and below the
            // character.
            mainCamera.transform.position = Vector3.SmoothDamp(mainCamera.transform.position, character.transform.position - Vector3.forward*3f + Vector3.up*2f, ref smoothVel, smoothTime);

        }
        else if (activityState == ActivityState.HasHat)
        {

            // This expression is the midpoint between the character and the baby, raised by 1, so
            // both stay in frame for the photo.
            SmoothLookAt.LookAtSmooth(mainCamera.transform, character.transform.position - (character.transform.position - baby.transform.position) * 0.5f + Vector3.up * 1f, 6f);
            mainCamera.transform.position = Vector3.SmoothDamp(mainCamera.transform.position, character.transform.position + camOffsetFromPlayer, ref smoothVel, smoothTime);

        }
        else
        {


            SmoothLookAt.LookAtSmooth(mainCamera.transform, character.transform.position + (Vector3.up * 1f) + (character.transform.forward * 0.5f), 6f);
            mainCamera.transform.position = Vector3.SmoothDamp(mainCamera.transform.position, character.transform.position + camOffsetFromPlayer, ref smoothVel, smoothTime);

		}
        }

        if (previousState != activityState)
        {
            UpdateState();
        }
        // The timer resets on every state change. When it passes the limit (5 s by default), one
        // tutorial is requested; tutorialStarted then blocks any repeat until the next change.
        tutPromptTimer += Time.deltaTime;
        if (tutPromptTimer > tutPromptTimerLimit)
        {
            EnableGestureTutorial();
        }


    }

    private void UpdateState()
    {
        tutorialStarted = false;
        tutPromptTimer = 0f;
        previousState = activityState;
    }
    /// <summary>
    /// Picks a tutorial by state. States not listed here, such as HasFood or HasHat, play nothing
    /// but still set tutorialStarted.
    /// </summary>
    private void EnableGestureTutorial()
    {
        if (tutorialStarted == false)
        {
            tutorialStarted = true;
            if (activityState == ActivityState.NeedsFood || activityState == ActivityState.CrossingRiver || activityState == ActivityState.IsClean)
            {
                TutorialPathPlayer.Instance.PlayTutorial(TutorialPathPlayer.TutorialType.foodTutorial);
            }
            if (activityState == ActivityState.MadePoop)
            {
                TutorialPathPlayer.Instance.PlayTutorial(TutorialPathPlayer.TutorialType.poopTutorial);
            }
            if (activityState == ActivityState.NeedsBath || activityState == ActivityState.AlgaeWall)
            {
                TutorialPathPlayer.Instance.PlayTutorial(TutorialPathPlayer.TutorialType.cleanTutorial);
            }
            if (activityState == ActivityState.OceanObstacle)
            {
                TutorialPathPlayer.Instance.PlayTutorial(TutorialPathPlayer.TutorialType.obstacleTutorial);
            }

        }


    }

	public void HideFoodPanel()
	{
        FoodPanel.SetActive(false);
	}

	/// <summary>
	/// Walks the character to x 0 and y 0 at the food's depth over 2 s. FoundFood then stops that
	/// tween and starts eating.
	/// </summary>
	public void FeedingTime(GameObject food)
	{
        TutorialPathPlayer.Instance.StopTutorial();
        foodObject = food;
        activityState = ActivityState.HasFood;
        anim.Play("Walk");
        Vector3 foodPos = new Vector3(0, 0, foodObject.transform.position.z);
		Go.to(character.transform, 2f, new GoTweenConfig().position(foodPos));
	}

    public void CrossedRiver()
    {
        anim.Play("Idle");
    }


    /// <summary>
    /// Enters the stepping-stone phase. The camera moves to the close river offset and the stone
    /// panel opens.
    /// </summary>
    public void RiverWait()
    {
        activityState = ActivityState.CrossingRiver;
        camOffsetFromPlayer = riverCamOffset;
        stonePanel.SetActive(true);
        AudioClip roarClip = charProps.roarClip;
        if (roarClip)
        {
        }
    }

    /// <summary>
    /// Each call uses up the next locator in the array; a call made after all locators are used
    /// throws an index-out-of-range exception.
    /// </summary>
    public Transform StoneLocation()
    {
        TutorialPathPlayer.Instance.StopTutorial();
        stonesPlaced++;
        return steppingStoneLocators[stonesPlaced].transform;
    }

    /// <summary>
    /// Fires on exactly the third lock. It plays success, sends the baby across through RiverGo and
    /// restores the standard camera offset; later locks do nothing more.
    /// </summary>
    public void StonePlaced()
    {
        stonesLocked++;
        if (stonesLocked == 3)
        {
            PlaySuccess();
            baby.GetComponent<BabyCharacter>().RiverGo();
            camOffsetFromPlayer = standardCamOffset;
        }
    }

    /// <summary>
    /// The baby's arrival is handled according to the current state. During a river crossing the
    /// character continues after a short pause, during the bath the baby waits, and after ocean
    /// obstacles the route moves on.
    /// </summary>
    public void BabyCaughtUp()
    {
        if (activityState == ActivityState.CrossingRiver)
        {
            StartCoroutine("ContinueAfterRiver");
        }
        if (activityState != ActivityState.RiverPassed && isOcean && activityState == ActivityState.DonePoop)
        {

        }
        if (activityState == ActivityState.NeedsBath)
        {
            baby.GetComponent<BabyCharacter>().NormalWait();
        }

        if (activityState == ActivityState.OceanObstacle)
        {
            StartCoroutine("ContinueAfterObstacle");
            // The state is set to IsClean straight away, while ContinueAfterObstacle is still
            // waiting its 0.5 s before walking the character.
            activityState = ActivityState.IsClean;
        }
    }

    IEnumerator ContinueAfterRiver()
    {
        // The state is checked again after the wait and the character moves on only if it is still
        // CrossingRiver. The character then walks to the mud puddle and the river audio fades out.
        yield return new WaitForSeconds(0.5f);
        if (activityState == ActivityState.CrossingRiver)
        {
            anim.Play("Walk");
            Go.to(character.transform, 2f, new GoTweenConfig().position(mudPuddle.transform.position));
            activityState = ActivityState.RiverPassed;
            StartCoroutine("FadeOutRiverSFX");
        }

    }

    public void HideHatPanel()
    {
        HatPanel.SetActive(false);
    }

    /// <summary>
    /// Finishes the dressing step. The character plays Show, the camera moves to the photo close-up
    /// offset and the photo panel opens.
    /// </summary>
    public void HatPlaced()
    {
        TutorialPathPlayer.Instance.StopTutorial();
        Debug.Log("Look how fancy I am!");
        activityState = ActivityState.HasHat;
        anim.Play("Show");
        camOffsetFromPlayer = photoCloseupOffset;
        photoPanel.SetActive(true);
    }

    public void TakePhoto()
    {
        photoPanel.SetActive(false);
        photo.SetActive(true);
        PlayCameraSnap();
    }

	public void FoundFood()
	{
        // Acts only in HasFood, so a second arrival call or one made in another state is ignored.
        if (activityState == ActivityState.HasFood)
        {
            Go.killAllTweensWithTarget(character.transform);
            anim.Play("Eat");
            activityState = ActivityState.IsEating;
        }

	}

	/// <summary>
	/// Counts returned scat. On exactly the maxScat-th drop, any running RotateToTarget is stopped
	/// and a new one aims the character at the next destination: the riverside for jungle, the mud
	/// puddle for ocean. RotateComplete then starts the walk.
	/// </summary>
	public void ScatDropped()
	{
        TutorialPathPlayer.Instance.StopTutorial();
        scatRetrieved++;
		Debug.Log("Cleaned up " + scatRetrieved + " poops");
		if (scatRetrieved == maxScat)
		{
            PlaySuccess();
			Debug.Log("Time to cross the river");
            activityState = ActivityState.DonePoop;
            camOffsetFromPlayer = standardCamOffset;
            StopCoroutine("RotateToTarget");
            if(isJungle)
            {
                StartCoroutine("RotateToTarget", riverside.transform.position);
            }
            if(isOcean)
            {
                StartCoroutine("RotateToTarget", mudPuddle.transform.position);
            }

		}

	}

    /// <summary>
    /// Stops the character's movement; in the ocean route it also moves to the algae step.
    /// </summary>
    public void MudSplash()
    {
        Go.killAllTweensWithTarget(character.transform);
        anim.Play("Idle");
        if (isOcean)
        {
            activityState = ActivityState.AlgaeWall;
        }
    }
    /// <summary>
    /// The 8-second walk to the clean zone starts only while in AlgaeWall; otherwise only the sound
    /// and log happen.
    /// </summary>
    public void AlgaeClear()
    {
        PlaySuccess();
        TutorialPathPlayer.Instance.StopTutorial();
        Debug.Log("the algae is clear");
        if (activityState == ActivityState.AlgaeWall)
            Go.to(character.transform, 8f, new GoTweenConfig().position(cleanZone.transform.position));
        
        
    }

    public void OceanObstacleStart()
    {
        activityState = ActivityState.OceanObstacle;
        Go.killAllTweensWithTarget(character.transform);
    }

    /// <summary>
    /// Success is reached from the third removal onward. Because the test is &gt;=, every removal
    /// after that plays the success sound and calls RiverGo again.
    /// </summary>
    public void OceanObstacleRemoved()
    {
        TutorialPathPlayer.Instance.StopTutorial();
        Debug.Log("One obstacle cleared!");
        int obstacleTotal = 3;
        obstaclesRemoved++;
        if (obstaclesRemoved >= obstacleTotal)
        {
            PlaySuccess();
            Debug.Log("All clear!");
            baby.GetComponent<BabyCharacter>().RiverGo();
        }
    }

    IEnumerator ContinueAfterObstacle()
    {
        yield return new WaitForSeconds(0.5f);
        anim.Play("Walk");
        Go.to(character.transform, 3f, new GoTweenConfig().position(cleanZone.transform.position));
    }

    /// <summary>
    /// On routes other than ocean, the baby is told to wait. After charProps.mudSplashDelay, the
    /// splash plays and the baby's material gets the dirt texture at full strength. The sequence
    /// then waits for the character's current animation length plus 0.5 s before the jungle walk to
    /// the clean zone. On the ocean route all of this is skipped and the state goes straight to
    /// AlgaeWall.
    /// </summary>
    IEnumerator MudSequence()
    {
        Debug.Log("Splashing in the mud!");
        if (!isOcean)
        {
            baby.GetComponent<BabyCharacter>().RiverWait();
            yield return new WaitForSeconds(charProps.mudSplashDelay);
            PlayMudSplash();
            mudPuddle.GetComponentInChildren<ParticleSystem>().Play();
            babyRenderer.material.SetTexture("_DirtTex", globalDirtTexture);
            babyRenderer.material.SetFloat("_dirtAmount", 1f);

            // This is the length of whatever state the character's base layer is in at this
            // moment, not one specific animation.
            float animLength = anim.GetCurrentAnimatorStateInfo(0).length;
            Debug.Log(animLength);
            yield return new WaitForSeconds(animLength + 0.5f);
        }
        if(isJungle)
        {
            anim.Play("Walk");
            Go.to(character.transform, 2f,new GoTweenConfig().position(cleanZone.transform.position));
        }
        if(isOcean)
        {
            activityState = ActivityState.AlgaeWall;
        }
            
    }

    /// <summary>
    /// Applies the same splash and full dirt to the baby as MudSequence, but at once and without
    /// changing state.
    /// </summary>
    public void DeepestMud()
    {
        PlayMudSplash();
        mudPuddle.GetComponentInChildren<ParticleSystem>().Play();
        babyRenderer.material.SetTexture("_DirtTex", globalDirtTexture);
        babyRenderer.material.SetFloat("_dirtAmount", 1f);
    }

    public void MudCleared()
    {
        anim.Play("Walk");
        Go.to(character.transform, 2f, new GoTweenConfig().position(cleanZone.transform.position));
    }

	/// <summary>
	/// The eating timeline runs in order. After eatStartDelay, the bite sound plays and debris
	/// particles last for eatingTime while the food shrinks to zero. One second after that the
	/// state becomes MadePoop and the food is destroyed. Scat pieces then drop 0.3 s apart, both
	/// characters step forward, and the character turns toward the camera side.
	/// </summary>
	IEnumerator MakePoop()
	{

        yield return new WaitForSeconds(charProps.eatStartDelay);
        PlayBite();

        GameObject foodDebris = Instantiate(foodDebrisPrefab, foodObject.transform.position, Quaternion.Euler(-90, 0, 0));
        foodDebris.GetComponent<ParticleMod>().duration = charProps.eatingTime;
        Go.to(foodObject.transform, charProps.eatingTime, new GoTweenConfig().scale(Vector3.zero));
        yield return new WaitForSeconds(charProps.eatingTime + 1f);
        activityState = ActivityState.MadePoop;
        camOffsetFromPlayer = poopCamOffset;
        Destroy(foodObject);

		for (int i = 0; i < maxScat; i++)
		{
            // The integer overload of Random.Range returns a whole number from 0 to 89, and the
            // same angle is used for all three axes.
            float randomRot = Random.Range(0, 90);
            GameObject newScat = Instantiate(scatPrefab, character.transform.position - character.transform.forward + Vector3.up * 0.5f, Quaternion.Euler(randomRot,randomRot,randomRot));
			// Each scat is parented to this manager, so destroying the manager destroys any scat
			// still in the scene.
			newScat.transform.parent = this.transform;
			yield return new WaitForSeconds(0.3f);
		}
        float moveTime = 0f;
        anim.Play("Walk");
        babyAnim.Play("Walk");
        // The step lasts half a second. The character moves at 2 units per second, about 1 unit in
        // total, and the baby at half that speed, so the gap between them widens.
        while (moveTime < 0.5f)
        {
            moveTime += Time.deltaTime;
            character.transform.position += Vector3.forward * Time.deltaTime * 2f;
            baby.transform.position += Vector3.forward * Time.deltaTime;
            yield return null;
        }
        anim.Play("Idle");
        babyAnim.Play("Idle");
        StopCoroutine("RotateToTarget");
        // Aims at a point 5 units along +z from the camera. RotateComplete does nothing in
        // MadePoop, so this only turns the character to face that way.
        StartCoroutine("RotateToTarget", Camera.main.transform.position + Vector3.forward * 5f);
    }

    /// <summary>
    /// Works on the flat plane only: the direction and target rotation are computed once at the
    /// start. Each frame then eases the rotation by 2 × deltaTime toward the target until it is
    /// within 1 degree, after which RotateComplete runs.
    /// </summary>
    IEnumerator RotateToTarget(Vector3 target)
    {
        target = new Vector3(target.x, 0, target.z);
        Vector3 targetPos = target - new Vector3(character.transform.position.x, 0, character.transform.position.z);
        Quaternion targetAngle = Quaternion.LookRotation(targetPos);
        Debug.Log("Start Rotating to Target");
        float angle = 1f;
        while( Vector3.Angle(character.transform.forward, targetPos) > angle)
        {
            character.transform.rotation = Quaternion.Slerp(character.transform.rotation, targetAngle, Time.deltaTime*2f);
            yield return new WaitForEndOfFrame();
        }
        RotateComplete();
    }

    /// <summary>
    /// Starts the walk only after scat cleanup (DonePoop): to the riverside with river audio fading
    /// in for jungle, or to the mud puddle for ocean.
    /// </summary>
    void RotateComplete()
    {
        if (activityState == ActivityState.DonePoop)
        {
            anim.Play("Walk");
            if (isJungle)
            {
                Go.to(character.transform, 3f, new GoTweenConfig().position(riverside.transform.position));
                StartCoroutine("FadeInRiverSFX");
            }
            if(isOcean)
            {
                Go.to(character.transform, 3f, new GoTweenConfig().position(mudPuddle.transform.position));
            }
        }
    }

    IEnumerator FadeInRiverSFX()
    {
        while (riverAudio.volume < 1)
        {
            // Volume rises by 0.5 per second, so fading in from silence takes about 2 s.
            riverAudio.volume += Time.deltaTime / 2f;
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator FadeOutRiverSFX()
    {
        while (riverAudio.volume > minRiverVolume)
        {
            // Volume falls by one third per second, so fading from 1 down to the 0.1 floor takes
            // about 2.7 s.
            riverAudio.volume -= Time.deltaTime / 3f;
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// On arrival at the clean zone, jungle moves on to the bath with the close bath camera, while
    /// ocean skips the bath and goes straight to dressing.
    /// </summary>
    public void CleanZoneArrived()
    {
        Go.killAllTweensWithTarget(character.transform);
        if (isJungle)
        {
            anim.Play("Idle");
            activityState = ActivityState.NeedsBath;
            camOffsetFromPlayer = bathCamOffset;
        }
        if (isOcean)
        {
            DressingTime();
        }
    }

    /// <summary>
    /// Called from the bath's end and from the ocean arrival. It restores the standard camera,
    /// opens the hat panel and sets IsClean.
    /// </summary>
    void DressingTime()
    {
        camOffsetFromPlayer = standardCamOffset;
        HatPanel.SetActive(true);
        activityState = ActivityState.IsClean;
    }

    /// <summary>
    /// Each Play method below plays one assigned clip through NGUITools.PlaySound.
    /// </summary>
    public void PlayToneUp()
    {
        NGUITools.PlaySound(toneUp);
    }

    public void PlayToneDown()
    {
        NGUITools.PlaySound(toneDown);
    }

    public void PlayFling()
    {
        NGUITools.PlaySound(flingClip);
    }

    public void PlayPoop()
    {
        NGUITools.PlaySound(poopClip);
    }

    public void PlayMudSplash()
    {
        NGUITools.PlaySound(mudSplash);
    }

    public void PlayBite()
    {
        NGUITools.PlaySound(biteClip);
    }

    public void PlayCameraSnap()
    {
        NGUITools.PlaySound(cameraSnap);
    }

    public void PlaySuccess()
    {
        NGUITools.PlaySound(successClip);
    }
}

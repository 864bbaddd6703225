using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that owns one ColouringInfo per picture id, keyed by the int value of PictureId, and
/// keeps saved colourings on disc and magic levels in PlayerPrefs.
/// </summary>
public class ColouringManager : TypedSingleton<ColouringManager>
{	
	/// <summary>
	/// Raised after UpdateColouredImage has stored, applied and optionally written a picture; the
	/// int is the PictureId value.
	/// </summary>
	public delegate void ColouredImageUpdatedDelegate(int pictureId);
	public ColouredImageUpdatedDelegate OnColouredImageUpdated;

	/// <summary>
	/// Serializable so each entry can be edited in the inspector on its ColouringInfoData
	/// component.
	/// </summary>
	[System.Serializable]
	public class ColouringInfo
	{
		public PictureId pictureId;
		
		public Texture prePaintedMagicBrushTex; // for things painted in magic brush, like cars.
		public Texture2D colouringLineThumb; 
		public string lineImagePath; // must be relative to the Resources folder! 
		public string name;
		public GameObject revealObjectPrefab;
		public GameObject drivingObjectPrefab;
		public string levelName;
		public bool isCar;
		public Vector3 galleryOffset=new Vector3(0,0,0);
		
		public float revealObjectScale = 0.01f; //for Maya in cm
		public float revealMayaOrthoCameraWidth = 100; // used when the game was built in Maya, used to scale the reveal object up/down to match the ortho width in KB3.5
		public string revealRotationBone=string.Empty;
		public bool revealEffectEnabled = true;
	
		public bool alwaysClear = true;
		public float galleryScale = 1f;
		public float outlineWidth=0.02f;
		public float thumbOutlineWidth=0.001f;
		public float scribbleScale=0.01f;
		public float outlineScale=1f; //An extra scale to fit the gallery renders perfectly to the border.
		private Texture colouredImage; 		
		private float magicLevel;
		public bool usePerspective=false;
		public float quantization=0f;
		public float contrast=0f;
		public bool displayPrevious;
		public float animationTime=0;
		public bool isFree = false;
		public bool isPMCat = false;
		public bool isPMCat_FancyInklines = false;
		public bool isZooObject = false;
		public bool waitingForSubscription = false;

		// setting a coloured image will automatically convert it to a RenderTexture.
		public Texture ColouredImage
		{
			get
			{
				return colouredImage; 
			}
			set
			{	//if we are assigning an image, convert it to render texture
				if(value)
				{
					RenderTexture tex=new RenderTexture(value.width, value.height, 0, RenderTextureFormat.ARGB32);
					// The name only labels the copy as "ColouredImage_" plus the source name; an
					// unnamed source logs an error but is still copied.
					if(string.IsNullOrEmpty(value.name))
						Debug.LogError("Must have a name for a texture we are assigning to ColouringManager");
					tex.name = "ColouredImage_" + value.name;
					Graphics.Blit(value,tex);
					colouredImage=tex;
				}
				else //if assigned null, continue to assign null.
				{
					colouredImage=null;
				}
			}
		}
		public float MagicLevel
		{
			get
			{
				return magicLevel;
			}
			set
			{
				magicLevel = value;
			}
		}
		
		private Material[] targetMaterials;


	
		public bool isFreeInContainer;
	
	};
	/// <summary>
	/// Values are saved ids: they form the file names and PlayerPrefs keys, so renaming a member
	/// orphans its saved picture and changing a number moves a picture to another entry. Gaps in
	/// the numbering are allowed.
	/// </summary>
	public enum PictureId
	{
	//============================
	//	COLOURING PAGES
	
		Cat = 0,
		Playroom = 1,
		Ball = 2,
		CatBed=3,
		Door = 4,
		
	Headphones = 100,
		Sunglasses = 101,
		BaseballCap = 102,
		Hairbow = 103,
		TopHat = 104,
		CowboyHat = 105,
		Goggles = 106,
	
	
		Rocket = 200,
		Whiteboard = 201,
		Globe = 202,
		Bookshelf = 203,
		Trophy = 204,
		LabFlower = 205,
		pmHorse_BasicHorse = 206,
		pmHorse_CartHorse = 207,
		pmHorse_PonyHorse = 208,
		
	//Mr Tiger
		Tiger = 1000,
		
	//Terrifying Three Dinosaurs
		Triceratops = 2000,
		Velociraptor = 2010,
		Parasaurolophus = 2020,
		//NEW ADDITIONS to Terrifying Three Dinosaurs (free in Pick My Creature)
		Ankylosaurus = 2030,
		Apatosaurus = 2040,
		Carnotaurus = 2050,
		Spinosaurus = 2060,
		Stegosaurus = 2070,
		Tyranosaurus = 2080,
		//SEA MONSTER DELUXE PACK
		Dolychornychops = 2090,
		Liopleurodon = 2100,
		Opthalmosaurus = 2110,
		Tylosaurus = 2120,
			
//Safari Six 
		Elephant = 3000,
		Hippopotamus = 3010,
		Crocodile = 3020,
		Lion = 3030,
		Rhino = 3040,
		Zebra = 3050,

//Duck		
		Duck = 4000,
		
//Frankly Forest Five 
		Bear = 5000,
		Boar = 5010,
		Fox = 5020,
		Rabbit = 5030,
		Stag = 5040,
		Wolf = 5050,

		
//Dept. of Marine Biology 10,000

		//free sea animals	
		Humpback = 10000,
		Turtle = 10010,
		Clownfish = 10020,
		BlueTang = 10030,
		Jellyfish = 10040,
		Beluga = 10050,
		Butterflyfish = 10060,
		Seal = 10070,
		Lionfish = 10080,
		Shark = 10090,
		
		//paid sea animals
		Orca = 10100,
		Cuttlefish = 10200,
//Supercolossal Farm 20,000

		Cow = 20000,
		Goat = 20010,
		Pig = 20020,
		Sheep = 20030,
		Chicken = 20040,
		
		//paid 
		Horse = 20100,
		
//Creatures To Color six RVF animated classes 30,000

		Seahorse1 = 30000, 
		Seahorse2 = 30010,
		Seahorse3 = 30020,
		Seahorse4 = 30030,
		Seahorse5 = 30040,
		
		Jellyfish1 = 30050,
		Jellyfish2 = 30060,
		Jellyfish3 = 30070,
		Jellyfish4 = 30080,
		
//Cupcake Factory 

		Donut = 100000, //Doughnut
		PieSlice = 100001, 
		LimeCupcake = 100002, 
		CherryCupcake = 100003, 
		RainbowCupcake = 100004,
		Icecream = 100005,
		
//Fantastic Feast Delux Pp 100,000

		Steak = 100006,
		Trout = 100007,
		Apple = 100008,
		Banana = 100009,
		Watermelon = 100010,
		Pineapple = 100011,

//HATS		
			
		ArmyHat = 200000,
		Bandana = 200001, 
		BunnyEars = 200002,
		Cap = 200003, 
		SantaCap = 200004, //Santa Hat
		CowboyCap = 200005,
		HunterHat = 200006, 
		TopCap = 200007, //Top Hat
		RastaHat = 200008,
		Toque = 200009,
		Helmet1 = 200010,
		Helmet2 = 200011,
		
//	THE NEW CARS!!!!!! From .e3dx3d files
		
		//PREMIUM CONTENT package begins with Car1
		Car1 = 500000,
		SUV=500001,
		American50s=500002,
		BlockJeep=500003,
		Billboard06=500004,
		ClassicCar01=500005,
		ClassicCar02=500006,
		ClassicCar03=500007,
		ClassicCar04=500008,
		Digger=500009,
		Harvester=500010,
		Tractor=500011,
		FarmTruck=500012,
		RaceCar01=500013,
		RaceCar02=500014,
		RaceCar03=500015,
		RaceCar04=500016,
		RaceCar05=500017,
		RaceCar06=500018,
		RetroCar01=500019,
		RetroCar02=500020,
		RetroCar03=500021,
		RetroCar04=500022,
		RetroCar05=500023,
		RetroCar06=500024,
		RetroCar07=500025,
		RetroCar08=500026,
		RetroCar09=500027,
		RetroCar10=500028,
		CartoonCar01=500029,
		CartoonCar02=500030,
		CartoonCar03=500031,
		CartoonCar04=500032,
		Billboard04=500033,
		Billboard05=500034,
		
		
		//Adventure time pp TOONS
		trextest = 800000,
		elfprincesstest = 800001,
		
		// DragonsToons Character Pack
		adventureBear=800002,
		adventureCat=800003,
		littleBeaver=800004,
		littleTurtle=800005,
		toonGirlieGirl=800006,
		toonAstronaut=800007,
		outpostAurochs=800008,
		adventurePanda=800009,
		adventureDog=800010,
		adventureFox=800011,
		adventurePeng=800012,
		adventureRabbit=800013,
		littleBear=800014,
		littleBull=800015,
		littleBunny=800016,
		littleCroc=800017,
		littleFox=800018,
		littleGinger=800019,
		littleGorilla=800020,
		littleKitty=800021,
		littleLeo=800022,
		littleOwl=800023,
		littlePenguin=800024,
		littlePenguinGirl=800025,
		littlePlaty=800026,
		littlePolarBear=800027,
		littlePuppy=800028,
		littleRonny=800029,
		littleSnowman=800030,
		outpostBat=800031,
		outpostBrownBear=800032,
		outpostBull=800033,
		outpostCow1=800034,
		outpostCow2=800035,
		outpostDeer=800036,
		outpostDragon=800037,
		outpostEagle=800038,
		outpostFox=800039,
		outpostHorse=800040,
		outpostPig=800041,
		outpostPolarBear=800042,
		outpostRabbit=800043,
		outpostRaven=800044,
		outpostRooster=800045,
		outpostSheep=800046,
		outpostSpider=800047,
		outpostStork=800048,
		outpostWolf=800049,
		toonArcherGirl=800050,
		toonCaptainSpacey=800051,
		toonChefSuperb=800052,
		toonChipWoodley=800053,
		toonCliveCop=800054,
		toonConvict=800055,
		toonRoboto=800056,
		toonDoc=800057,
		toonElf=800058,
		toonFrankyFire=800059,
		toonKnightKato=800060,
		toonMummy=800061,
		toonNinjaCamo=800062,
		toonNinja=800063,
		toonPirate=800064,
		toonPumpki=800065,
		toonRumbo=800066,
		toonSanta=800067,
		toonSkelly=800068,
		toonSnowman=800069,
		toonSwampy=800070,
		toonTeachyTess=800071,
		toonUndeadYeti=800072,
		toonWizard=800073,
		toonZombieMale=800074,
		toonZombieFemale=800075,
		
		
		//Elf Princess - pm3 TOONS elf princess classic pack
		elfPrincessAqua = 800076,
		elfPrincessBlond = 800077,
		elfPrincessChocolate = 800078,
		elfPrincessGinger = 800079,
		elfPrincessHazel = 800080,
		elfPrincessRose = 800081,
		elfPrincessBlack = 800082,
		elfPrincessChestnut = 800083,
		elfPrincessGold = 800084,
		elfPrincessPink = 800085,
		elfPrincessRed = 800086,
		elfPrincessSilver = 800087,
		
		//TOON x3 CLASSIC
		toon3Elf1 = 800088,
		toon3Elf2 = 800089,
		toon3Elf3 = 800090,
		toon3Elf4 = 800091,
		toon3Elf5 = 800092,
		toon3Elf6 = 800093,
		toon3Gunner1 = 800094,
		toon3Gunner2 = 800095,
		toon3Gunner3 = 800096,
		toon3Gunner4 = 800097,
		toon3Gunner5 = 800098,
		toon3Gunner6 = 800099,
		toon3Witch1 = 800100,
		toon3Witch2 = 800101,
		toon3Witch3 = 800102,
		toon3Witch4 = 800103,
		toon3Witch5 = 800104,
		toon3Witch6 = 800105,
		toon3Pet1 = 800106,
		toon3Pet2 = 800107,
		toon3Pet3 = 800108,
		toon3Pet4 = 800109,
		
		
		//EYEWONDER - Africa Animals pp jungle pack
		eyeBaboon=800110,
		eyeElephant=800111,
		eyeGazelle=800112,
		eyeGiraffe=800113,
		eyeHippopotamus=800114,
		eyeLion=800115,
		eyeRhino=800116,
		eyeTiger=800117,
		eyeZebra=800118,
		
		// FANTASY PACK
		fantasyFemaleArcher=800119,
		fantasyFemaleArcherBad=800120,
		fantasyFemaleHero=800121,
		fantasyGuard=800122,
		fantasyGuardBad=800123,
		fantasyHero=800124,
		fantasyHeroBad=800125,
		fantasyKnight=800126,
		fantasyKnight2=800127,
		fantasyKnightBad=800128,
		fantasyKnightBad2=800129,
		fantasyMinotaur=800130,
		fantasyMinotaur2=800131,
		fantasyTroll=800132,
		fantasyTroll2=800133,
		fantasyWerewolf=800134,
		fantasyWerewolf2=800135,
		fantasyWizard=800136,
		fantasyWizard2=800137,
	
	
// CUTE BUNDLE		
		cuteCat1=800138,
		cuteCat2=800139,
		cuteCat3=800140,
		cuteCat4=800141,
		cuteCat5=800142,
		cuteCat6=800143,
		cuteCat7=800144,
		cuteCat8=800145,
		cuteCat9=800146,
		
		cutePup1=800147,
		cutePup2=800148,
		cutePup3=800149,
		cutePup4=800150,
		cutePup5=800151,
		cutePup6=800152,
		cutePup7=800153,
		cutePup8=800154,
		cutePup9=800155,
	
	
// forest pals		
		
		forestPalsBeaver=800156,
		forestPalsBird=800157,
		forestPalsBunny=800158,
		forestPalsButterfly=800159,
		forestPalsDeers=800160,
		forestPalsEagle=800161,
		forestPalsFox=800162,
		forestPalsHedgehog=800163,
		forestPalsOwls=800164,
		forestPalsMoose=800165,
		forestPalsMouse=800166,
		forestPalsPheasant=800167,
		forestPalsSquirrel=800168,
		
		
// dinosaurs
		dinosaursAnkylosaurus=800169,
		dinosaursBrontosaurus=800170,
		dinosaursCarnotaurus=800171,
		dinosaursParasaurolophus=800172,
		dinosaursSpinosaurus=800173,
		dinosaursStegosaurus=800174,
		dinosaursTyranosaurus=800175,
		dinosaursTriceratops=800176,
		dinosaursVelociraptor=800177,
		
//ocean
		oceanBeluga=800178,
		oceanBlackspottedgrunt=800179,
		oceanBlobfish=800180,
		oceanBluemarlin=800181,
		oceanBlueshark=800182,
		oceanBluetang=800183,
		oceanBreedfish=800184,
		oceanBullshark=800185,
		oceanButterflyfish=800186,
		oceanCarp=800187,
		oceanClownfish=800188,
		oceanDiscus=800189,
		oceanDolphin=800190,
		oceanDumbooctopus=800191,
		oceanEmperorangelfish=800192,
		oceanFangtooth=800193,
		oceanGiantsquid=800194,
		oceanGreatwhiteshark=800195,
		oceanGreenturtle=800196,
		oceanJellyfish=800197,
		oceanLeopardseal=800198,
		oceanLionfish=800199,
		oceanMoorishidol=800200,
		oceanOrca=800201,
		oceanPenguin=800202,
		oceanSpermwhale=800203,
		oceanStarfish=800204,
		oceanStingray=800205,
		
		
		/// <summary>
		/// Id far above every picture range.
		/// </summary>
		GameComplete = 9999999,
		
	}
	
	public ColouringInfo[] colouringInfos;

	/// <summary>
	/// Filled in Awake from child objects and by AddColoringData; every lookup below throws
	/// KeyNotFoundException for an id not in here.
	/// </summary>
	private Dictionary<int, ColouringInfo> colouringInfoDictionary = new Dictionary<int, ColouringInfo>();
	public void OnDestroy()
	{
		
		Debug.Log ("ColouringManager.OnDestroy()");
	}
	
	/// <summary>
	/// Android always counts as low end; elsewhere more than 512 MB of system memory counts as high
	/// end.
	/// </summary>
	public static bool isHighEndDevice()
	{
		if(Application.platform == RuntimePlatform.Android)
			return false;
		// Otherwise, if they have more than a certain amount of memory, we can afford something extra.
		return SystemInfo.systemMemorySize > 512;
	}
		
#region Initialisation
	
	/// <summary>
	/// Each child must carry a ColouringInfoData component or this throws. A later child with the
	/// same pictureId replaces the earlier one.
	/// </summary>
	void Awake()
	{
		//hack two: parse our Prefabs directly as they have a list
		foreach(Transform t in transform)
		{
			ColouringInfo tempColourInfo = t.GetComponent<ColouringInfoData>().data;
			colouringInfoDictionary[(int)tempColourInfo.pictureId] = tempColourInfo;
		}
	}
	
	public static string GetPictureFolderPath()
	{
		// Saved pictures live under the per-app persistent data folder, so they survive restarts.
		return Application.persistentDataPath+"/Pictures"; 
	}
	
	public static string GetPictureFileName(int pictureId)
	{	
		// The file is named after the enum member, e.g. id 1000 gives "Tiger.png"; an id with no
		// member falls back to its number, e.g. "12.png".
		return GetPictureFolderPath()+"/"+(ColouringManager.PictureId)pictureId+".png";
	}
	
	
	
	//updated for the Fingerpaints
	private static string GetPictureMagicLevelKey(int pictureId)
	{
		// Same naming as the file, e.g. id 1000 gives key "Magic_Tiger".
		return "Magic_"+(ColouringManager.PictureId)pictureId;
	}
	
	private void SetPictureMagicLevelInPlayerPrefs(int pictureId, float magicLevel)
	{
		string key = GetPictureMagicLevelKey(pictureId);
		PlayerPrefs.SetFloat(key, magicLevel);
	}
	
	private float GetPictureMagicLevelInPlayerPrefs(int pictureId)
	{
		string key = GetPictureMagicLevelKey(pictureId);
		// A picture that was never saved reads as 0.
		float magicLevel = PlayerPrefs.GetFloat(key);
		return magicLevel;
	}
	
    // Assign the material on the revealObject the colouring
	private void SetMaterialsForPicture(int pictureId)
	{
		// reassign the texture to the revealed material
		foreach(Renderer revealRenderer in colouringInfoDictionary[pictureId].revealObjectPrefab.GetComponentsInChildren<Renderer>(true))
		{
			Material[] materials = revealRenderer.sharedMaterials;
			foreach(Material tempToonMaterial in materials)
			{
				tempToonMaterial.SetTexture("_ColouringTex", colouringInfoDictionary[pictureId].ColouredImage);
			}
			
			// Assigning .materials gives the renderer its own material instances.
			revealRenderer.materials=materials;
		}
	}
	
	// Loads the saved colouring images from disc and applies them to the materials of the reveal objects.
	IEnumerator Start()
	{
		// Automatically set the language for the app to the system language - or to English if we don't support the system language.
	
		SystemLanguage lang = Application.systemLanguage;
	
		// hack for now
		if(
			lang == SystemLanguage.French ||
			lang == SystemLanguage.Italian ||
			lang == SystemLanguage.German  || 
			lang == SystemLanguage.Spanish ||
			lang == SystemLanguage.Japanese
		
			)
			Localization.language = Application.systemLanguage.ToString();
		else
			Localization.language =  SystemLanguage.English.ToString();
			

		Debug.Log ("ColouringManager.Start()");
		
	
	
		// The dictionary must not gain entries while this loop is suspended at a yield, or the
		// enumeration throws.
		foreach(int pictureId in colouringInfoDictionary.Keys)
		{
			// get stored pictures from app data and assign them - yay persistence!
			string fileName = GetPictureFileName(pictureId);
			if(System.IO.File.Exists(fileName))
			{
				string filePath = "file://" + fileName;

				using(WWW www=new WWW(filePath))
				{
					yield return www;
					Texture tempTexture = www.texture;
					// Name must be set before the assignment, since the setter logs an error for
					// an unnamed texture.
					tempTexture.name = "Loaded_"+(ColouringManager.PictureId)pictureId;
					colouringInfoDictionary[pictureId].ColouredImage = tempTexture;
					// Safe to destroy because the setter has already blitted it into its own
					// RenderTexture.
					Destroy(tempTexture);
				}
				
				SetMaterialsForPicture(pictureId);
			}
		
			// Read even when no picture file exists, giving 0 for pictures never coloured.
			colouringInfoDictionary[pictureId].MagicLevel = GetPictureMagicLevelInPlayerPrefs(pictureId);
	
		}
		
		
	
	}
#endregion Initialisation

	
#region IO each subclass needs this
	// For colouring a picture you will always want to use the pre-rendered pretty image
	// so theres no point in providing a property that has a spot for the line only
	// if you want the line only then you should never set the ColouringTex property
	// in the final reveal and so make the method here for getting it private.

	
	public Texture2D GetColouringLineTexture(int pictureId)
	{
		// Returns the same thumbnail as GetLineThumbnail.
		Texture2D tex = colouringInfoDictionary[pictureId].colouringLineThumb;
		return tex;
	}
	
	public Texture2D GetLineThumbnail(int pictureId)
	{
		return colouringInfoDictionary[pictureId].colouringLineThumb;
	}
	
	public Texture GetColouredPicture(int pictureId)
	{
		return colouringInfoDictionary[pictureId].ColouredImage;
	}
	
	public void SetColouredPicture(int pictureId, Texture2D tex)
	{
		colouringInfoDictionary[pictureId].ColouredImage = tex;
	}
	
	public ColouringInfo GetColouringInfo(int pictureId)
	{
		return colouringInfoDictionary[pictureId];
	}
	
	public string GetPictureName(int pictureId)
	{
		return colouringInfoDictionary[pictureId].name;
	}
	

#endregion IO each subclass needs this

#region new delegate code to save when we update our colours, and load per-app data (supplanting player prefs)	

	// Description: this will save a coloured image we are providing and save it to disc in a path of our choice.
	public void UpdateColouredImage(int pictureId, Texture2D texture, float magicLevel, bool saveToDisc=true)
	{
		colouringInfoDictionary[pictureId].ColouredImage= texture;
		colouringInfoDictionary[pictureId].MagicLevel=magicLevel;
		SetPictureMagicLevelInPlayerPrefs(pictureId, magicLevel);
		
		
		// set the colouring in all materials for the picture.
		SetMaterialsForPicture(pictureId);
		

		if(saveToDisc)
		{
			if(!System.IO.Directory.Exists(GetPictureFolderPath()))
			{
				System.IO.Directory.CreateDirectory(GetPictureFolderPath());
			}
			
			// Texture must be readable or EncodeToPNG fails.
			byte[] bytes = texture.EncodeToPNG();
			string filename = GetPictureFileName(pictureId);
			try
			{
				System.IO.File.WriteAllBytes(filename, bytes);
			}
			catch(System.IO.IOException e)
			{
			Debug.LogError ("IO Exception: " +  e.ToString());
			}
			
		}
	
		// call this method when we update a colouring picture for autoNav
		if(OnColouredImageUpdated!=null)
		{		
			OnColouredImageUpdated(pictureId);
		}
	}

#endregion	

	/// <summary>
	/// Throws ArgumentException if index is already present, unlike Awake which overwrites.
	/// </summary>
	public void AddColoringData(int index, ColouringInfoData data)
	{
		colouringInfoDictionary.Add(index, data.data);
	
	}
	private static byte[] lastJpegData = new byte[0];
}

/*
 * Four int enums; each begins at None = -1, so real entries count up from 0 and each Max value
 * equals the count of real entries, e.g. eHA_Max is 3.
 */
using UnityEngine;

public enum eHorseActivity : int {
	eHA_None = -1,
	eHA_Racing,
	eHA_ChasingTarget,
	eHA_Jumping,
	eHA_Max
}

public enum eHorseType : int {
	eHT_None = -1,
	eHT_Horse,
	eHT_Cart,
	eHT_Pony,
	eHT_Max
}

public enum eHorseFieldActivity : int {
	eHFA_None = -1,
	eHFA_TargetChase,
	eHFA_Petting,
	eHFA_Eating,
	eHFA_Max
}

public enum ePMCAccessories : int {
	ePMCA_None = -1,
	ePMCA_CowboyHat,
	ePMCA_Goggles,
	ePMCA_Bow,
	ePMCA_Headphones,
	ePMCA_Sunglasses,
	ePMCA_Tophat,
	ePMCA_Max
}

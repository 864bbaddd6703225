/*
 * Sets the introMoviePlayed PlayerPrefs flag to 1 the first time this starts.
 */
using UnityEngine;

public class PlayIntroMovieOnce : MonoBehaviour {
    string movieKey = "introMoviePlayed";
	// Use this for initialization
	void Start () {
        int moviePlayed = PlayerPrefs.GetInt(movieKey, 0);
        if(moviePlayed == 0)
        {
            PlayerPrefs.SetInt(movieKey, 1);
        }

    }
	
}

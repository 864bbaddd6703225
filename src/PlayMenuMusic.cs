/*
 * Starts the Home track on enable unless it is already playing, and does nothing when no
 * MusicManager instance exists.
 */
using UnityEngine;

public class PlayMenuMusic : MonoBehaviour {

    void OnEnable()
    {
        if (MusicManager.Instance != null)
        {
            if (!MusicManager.Instance.IsTrackPlaying(MusicManager.MusicTrack.Home))
            {
                MusicManager.Instance.PlayMusic(MusicManager.MusicTrack.Home);
            }
        }
    }
}

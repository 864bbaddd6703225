using UnityEngine;

/// <summary>
/// Plays one music track at a time through its AudioSource. May be absent; Instance is then null.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {

	public enum MusicTrack { Home, Jungle, Ocean, Farm }

	public static MusicManager Instance;

	/// <summary>
	/// Indexed by MusicTrack.
	/// </summary>
	public AudioClip[] tracks;
	public float volume = 1f;
	/// <summary>
	/// Volume while painting, which plays its own sparkle sounds.
	/// </summary>
	public float paintingVolume = 0.3f;

	AudioSource source;
	MusicTrack currentTrack;
	bool hasTrack;

	void Awake () {
		Instance = this;
		source = GetComponent<AudioSource> ();
		source.volume = volume;
	}

	void OnDestroy () {
		if (Instance == this)
			Instance = null;
	}

	public void PlayMusic (MusicTrack track)
	{
		currentTrack = track;
		hasTrack = true;
		if ((int)track < tracks.Length)
			source.clip = tracks [(int)track];
		source.Play ();
	}

	public bool IsTrackPlaying (MusicTrack track)
	{
		return hasTrack && currentTrack == track && source.isPlaying;
	}

	/// <summary>
	/// false turns the music down as painting opens, true brings it back when it closes.
	/// </summary>
	public void TransitionMusic (bool toMenu)
	{
		source.volume = toMenu ? volume : paintingVolume;
	}
}

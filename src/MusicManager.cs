using UnityEngine;

/// <summary>
/// Plays one music track at a time through its AudioSource. May be absent; Instance is then null.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {

	public enum MusicTrack { Home, Jungle, Ocean }

	static MusicManager instance;
	/// <summary>
	/// Null when absent, also once its object is gone.
	/// </summary>
	public static MusicManager Instance {
		get { return instance != null ? instance : null; }
	}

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

	void Awake () {
		instance = this;
		source = GetComponent<AudioSource> ();
		source.volume = volume;
	}

	public void PlayMusic (MusicTrack track)
	{
		currentTrack = track;
		if ((int)track < tracks.Length)
			source.clip = tracks [(int)track];
		source.Play ();
	}

	public bool IsTrackPlaying (MusicTrack track)
	{
		return currentTrack == track && source.isPlaying;
	}

	/// <summary>
	/// false turns the music down as painting opens, true brings it back when it closes.
	/// </summary>
	public void TransitionMusic (bool toMenu)
	{
		source.volume = toMenu ? volume : paintingVolume;
	}
}

// Stand-in for UnityEngine's AudioSource and AudioClip: nothing is heard; a source is playing until
// its clip's length has passed.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Host-side: clips come from assets in Unity; here the host makes them with a length.
		public AudioClip(string name, float length = 1f)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		float playedFor = -1f;

		public bool isPlaying { get { return playedFor >= 0f; } }

		public void Play() { playedFor = clip != null ? 0f : -1f; }

		// A one-shot source at the position, removed when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		void Update()
		{
			if (playedFor < 0f || clip == null)
				return;
			playedFor += Time.deltaTime;
			if (playedFor >= clip.length)
				playedFor = -1f;
		}
	}
}

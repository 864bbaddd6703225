// Stand-in for UnityEngine.ParticleSystem: no particles are simulated; it keeps whether it plays
// (from activation when playOnAwake, as Unity does) and its start colour.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		[SerializeField] Color m_StartColor = Color.white;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }

		void OnEnable() { if (playOnAwake) playing = true; }
		void OnDisable() { playing = false; }
	}
}

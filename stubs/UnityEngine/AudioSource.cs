// Stand-in for Unity's AudioSource: only the members the game calls. There is no sound device: it only keeps state.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[System.NonSerialized] bool m_Playing;

		public float time;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = true; }

		public void Stop() { m_Playing = false; }
	}
}

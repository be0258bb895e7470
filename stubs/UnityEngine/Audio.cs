// Stand-in for Unity's audio: the device is the console, where a played clip is printed.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		private bool m_IsPlaying;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool isPlaying { get { return m_IsPlaying; } }

		public void Play()
		{
			m_IsPlaying = clip != null;
			if (clip != null) Engine.Log("[audio] play " + clip.name);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) Engine.Log("[audio] play " + clip.name);
		}

		public void Stop()
		{
			if (m_IsPlaying && clip != null) Engine.Log("[audio] stop " + clip.name);
			m_IsPlaying = false;
		}
	}

	public class AudioListener : Behaviour { }
}

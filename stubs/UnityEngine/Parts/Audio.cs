// Stand-in for the Unity engine's AudioSource and AudioClip (UnityEngine): stored values and the
// playing state; no sound is made and a playing source never ends by itself.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; set by whoever makes the clip.
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}

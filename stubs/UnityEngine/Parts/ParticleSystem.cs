// Stand-in for the Unity engine's ParticleSystem (UnityEngine): the playing state and emission
// settings are stored; no particle is made.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Play(bool withChildren)
		{
			isPlaying = true;
		}

		public void Stop(bool withChildren)
		{
			isPlaying = false;
		}

		public void Emit(int count)
		{
		}

		public void Simulate(float t)
		{
		}
	}
}

using UnityEngine;

public class SfxPlayer : MonoBehaviour
{
	public AudioClip[] clips = new AudioClip[0];

	public void Play()
	{
		Play(0, clips.Length - 1);
	}

	// plays a random clip from index from to index to, both included
	public void Play(int from, int to)
	{
		int i = Random.Range(from, to + 1);
		if (i < clips.Length && PlayerData.current.SfxEnabled)
		{
			GetComponent<AudioSource>().PlayOneShot(clips[i]);
		}
	}
}

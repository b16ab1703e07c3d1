/*
 * Plays a three-part track of intro, loop and ending on audioSources 0, 1 and 2, and keeps its
 * position on the main camera. Update eases a master volume toward the set volume, or toward zero
 * when music is disabled, then crossfades the sources according to state. StartPlaying and Reset
 * rewind playTime and return to Intro.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	
	public enum MusicPlayerState { Intro, Loop, End };
	
	static public MusicPlayer Current { get; private set; }
	
	public bool isPlaying;
	public float volume = 1f;
	private bool endIsPlayed;
	public AudioSource[] audioSources;
	public float introSwitchTime = 0.5f;
	public MusicPlayerState state;
	
	float masterVolume;
	float playTime;
	
	// Use this for initialization
	void Start()
	{
		Current = this;
		isPlaying = false;
		state = MusicPlayerState.Intro;
	}
	// Update is called once per frame
	void Update()
	{
		transform.position = Camera.main.transform.position;
		
		// A lerp by 0.125 closes an eighth of the gap each frame, so going from 0 toward 1 it
		// reads 0.125, then about 0.234.
		masterVolume = Mathf.Lerp(masterVolume, PlayerData.current.MusicEnabled ? volume : 0, 0.125f);
		
		if (isPlaying)
		{
			playTime += Menu.DeltaTime;
			switch (state)
			{
				case MusicPlayerState.Intro:
					// With a 10 s intro and introSwitchTime 0.5, the loop starts fading in after
					// 9.5 s of playTime; the state becomes Loop only once the intro source has
					// stopped.
					if (playTime > audioSources[0].clip.length - introSwitchTime) // time to go into loop
					{
						audioSources[1].volume = Mathf.Lerp(audioSources[1].volume, masterVolume, 0.125f);
						if (!audioSources[1].isPlaying) audioSources[1].Play();
						if (!audioSources[0].isPlaying) {
							state = MusicPlayerState.Loop;
						}
					}
					else
					{
						audioSources[0].volume = masterVolume;
						audioSources[1].volume = 0;
						audioSources[2].volume = 0;
					}
					break;
				case MusicPlayerState.Loop:
					audioSources[0].volume =0;
					audioSources[1].volume = Mathf.Lerp(audioSources[1].volume, masterVolume, 0.125f);
					audioSources[2].volume = 0;
					break;
				case MusicPlayerState.End:
					// endIsPlayed makes the ending clip start once per play; it fades in from zero
					// while the loop fades out.
					if (!audioSources[2].isPlaying && !endIsPlayed)
					{
						endIsPlayed = true;
						audioSources[2].volume = 0;
						audioSources[2].Play();
					}
					audioSources[0].volume = 0;
					audioSources[1].volume = Mathf.Lerp(audioSources[1].volume, 0, 0.125f);
					audioSources[2].volume = Mathf.Lerp(audioSources[2].volume, masterVolume, 0.125f);
					break;
			}
		}
	}
	
	public void Reset()
	{
		playTime = 0;
		endIsPlayed = false;
		isPlaying = false;
		// Stops only the first three sources, so audioSources needs at least three entries, as
		// Update also indexes 2.
		for (int i=0; i<3; i++) audioSources[i].Stop();
		state = MusicPlayerState.Intro;
	}
	
	public void StartPlaying()
	{
		playTime = 0;
		endIsPlayed = false;
		for (int i=0; i<audioSources.Length; i++) audioSources[i].Stop();
		state = MusicPlayerState.Intro;
		audioSources[0].volume = 1f* masterVolume;
		audioSources[0].Play();
		isPlaying = true;
	}
}

public static class SoundKey
{
	// first of the jump sounds in the player's SfxPlayer
	public const int Playback = 4;
}

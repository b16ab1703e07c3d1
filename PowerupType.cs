/// <summary>
/// Three powerup kinds, HeadStart, Oil and Revive, numbered 0 to 2.
/// </summary>
public enum PowerupType
{
	HeadStart,
	Oil,
	Revive
}

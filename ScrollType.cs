/// <summary>
/// Two scroll modes, Free and Snap, numbered 0 and 1.
/// </summary>
public enum ScrollType
{
	Free,
	Snap
}

/// <summary>
/// Hat kinds; only None is declared, with the value -1.
/// </summary>
public enum HatType
{
	None = -1
}

/// <summary>
/// Names of stunts; None is the only member, with value 0.
/// </summary>
public enum Stunt
{
	None
}

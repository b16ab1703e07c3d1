/// <summary>
/// An enum with no members, so any value must come from a cast.
/// </summary>
public enum WheelModel
{
}

/// <summary>
/// An enum with no named members declared.
/// </summary>
public enum KartModel
{
}

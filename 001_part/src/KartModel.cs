public enum KartModel
{
}

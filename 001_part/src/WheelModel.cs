public enum WheelModel
{
}

public enum DriverType
{
}

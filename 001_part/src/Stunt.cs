public enum Stunt
{
	None
}

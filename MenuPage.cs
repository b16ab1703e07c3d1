/// <summary>
/// Two menu pages, Main and Shop, numbered 0 and 1.
/// </summary>
public enum MenuPage
{
	Main,
	Shop
}

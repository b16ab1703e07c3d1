/// <summary>
/// Two shop item states, Default and Flipped, numbered 0 and 1.
/// </summary>
public enum ShopItemState
{
	Default,
	Flipped
}

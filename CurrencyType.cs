/// <summary>
/// Three currency kinds, Soft, Hard and Money, numbered 0 to 2.
/// </summary>
public enum CurrencyType
{
	Soft,
	Hard,
	Money
}

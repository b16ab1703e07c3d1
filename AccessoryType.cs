/// <summary>
/// Accessory kinds; only None is declared, with the value -1.
/// </summary>
public enum AccessoryType
{
	None = -1
}

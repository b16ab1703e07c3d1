/// <summary>
/// Two activation moments for a powerup, AtStart and OnCrash.
/// </summary>
public enum PowerupActivationType
{
	AtStart,
	OnCrash
}

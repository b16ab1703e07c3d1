/// <summary>
/// Seven phases numbered 0 to 6, then their count and three aliases.
/// </summary>
public enum TutorialPhase
{
	Shop,
	Generic,
	Shake,
	ShopGameplay,
	Powerup,
	Challenge,
	DifficultyLevelup,
	NumTutorialPhases,
	Store = ShopGameplay,
	KartShop = Shop,
	Control = Generic
}

/// <summary>
/// Four tutorial pages, each given the value of a TutorialPhase member.
/// </summary>
public enum TutorialPage
{
	ShopGreetings = (int)TutorialPhase.ShopGameplay,
	KartShop = (int)TutorialPhase.Shop,
	Challenge = (int)TutorialPhase.Challenge,
	PowerUp = (int)TutorialPhase.Powerup
}

// Stand-in for the Tapjoy SDK's TapjoyPlugin (offer wall and tap-point currency): keeps the tap-point
// balance and counts how often the offer wall was shown.
public static class TapjoyPlugin
{
	public static int TapPoints { get; private set; }

	public static int OffersShown { get; private set; }

	public static void AwardTapPoints(int amount)
	{
		TapPoints += amount;
	}

	public static void SpendTapPoints(int amount)
	{
		TapPoints -= amount;
	}

	public static void ShowOffers()
	{
		OffersShown++;
	}
}

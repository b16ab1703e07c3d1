/*
 * Twelve goal kinds: flip counts, distances, combo results, landings, plus replay, connect and
 * purchase actions.
 */
namespace AppInfo
{
	public enum GoalType
	{
		BackFlipCount,
		FrontFlipCount,
		WheelieDistance,
		RunDistance,
		BiggestComboMultiplier,
		BiggestComboScore,
		FlipsInCurrentAir,
		PerfectLandingsInCurrentRun,
		WatchReplayInEveryplay,
		ConnectToGameCenter,
		ConnectToFaceBook,
		PurchaseItem
	}
}

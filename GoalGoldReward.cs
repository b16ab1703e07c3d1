using UnityEngine;

// Flies the coins won for a goal to the coin counter, as XPStar flies to the XP bar.
public class GoalGoldReward : XPStar
{
	public tk2dTextMesh text;
}

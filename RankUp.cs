/*
 * Holds the two leaderboard entries of a rank change; the constructor leaves challenge false.
 */
using UnityEngine;

public class RankUp {

	public bool challenge;
	public LBPlayer item1;
	public LBPlayer item2;

	public RankUp(LBPlayer item1_, LBPlayer item2_) {
		item1 = item1_;
		item2 = item2_;
	}
		
}

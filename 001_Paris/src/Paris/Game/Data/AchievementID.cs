/*
 * Enumerates achievement IDs; AllAchievements is fixed at 0, the rest are numbered in order, and
 * Count is 37.
 */
namespace Paris.Game.Data
{
	public enum AchievementID
	{
		AllAchievements = 0,
		
		ReachLevel10,
		ReachLevel25,
		ReachLevel50,
		ShipDestroyer,

		/// <summary>
		/// Each of the bounty groups A to C holds five entries, so BountyADefeated is 5 and
		/// BountyBDefeated is 10.
		/// </summary>
		BountyADefeated,
		BountyAHighScore1,
		BountyAHighScore2,
		BountyABestTime1,
		BountyABestTime2,

		BountyBDefeated,
		BountyBHighScore1,
		BountyBHighScore2,
		BountyBBestTime1,
		BountyBBestTime2,

		BountyCDefeated,
		BountyCHighScore1,
		BountyCHighScore2,
		BountyCBestTime1,
		BountyCBestTime2,

		/// <summary>
		/// Bounty D has six entries, 20 to 25, because its defeat achievement is split in two.
		/// </summary>
		BountyDDefeatedWrongWay,
		BountyDDefeatedRightWay,
		BountyDHighScore1,
		BountyDHighScore2,
		BountyDBestTime1,
		BountyDBestTime2,

		HardcoreBountiesDefeated,

		AllRelics,
		AllLore,
		AllPerks,
		AllBlackMarket,

		InfiniteRunHighScore1,
		InfiniteRunHighScore2,
		InfiniteRunHighScore3,

		GhostCaptainDefeated,
		GhostSquidDefeated,
		GhostLeoLeaDefeated,

		Count,
	}
}

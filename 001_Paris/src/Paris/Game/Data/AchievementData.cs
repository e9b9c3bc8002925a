/*
 * Maps each AchievementID to a table row holding a threshold, a comparison rule, a relic and a
 * leaderboard display type, and unlocks achievements through that row. A caller can test a value
 * with HasRequirement, or call UnlockOnRequirement, which unlocks only when that test passes.
 * Unlock reports the achievement to AchievementManager and then, on the host player's SaveGame,
 * flips the linked relic from Locked to Unlocked. Once every other achievement in that save is
 * unlocked, it also unlocks AllAchievements by calling itself. The table is indexed by the enum's
 * integer value, so its order must follow the enum.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Linq;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;

namespace Paris.Game.Data
{
	/// <summary>
	/// Static helpers around one shared table, with no per-instance state.
	/// </summary>
	public static class AchievementData
	{
		/// <summary>
		/// Returns true only when this call moved the linked relic from Locked to Unlocked; the
		/// platform unlock is not reflected in the result. So false can follow a successful unlock,
		/// for example when the relic was already unlocked or no SaveGame is available.
		/// </summary>
		public static bool Unlock(AchievementID achievement)
		{
			// Count serves below as the loop bound past the last real ID, so it is turned away
			// with false before it reaches the platform call or the table index.
			if (achievement == AchievementID.Count)
				return false;
			// With the NoAchievements cheat active, nothing is reported or saved, and the call
			// returns false.
			if (CheatManager.Singleton.IsActive(CheatManager.Cheats.NoAchievements))
				return false;
			// Runs before any save check, so the platform unlock happens even when there is no
			// host player or SaveGame.
			AchievementManager.Singleton.UnlockAchievementAll((int)achievement);

			// The row is found by the enum's integer value, so this relies on the table order
			// matching AchievementID.
			AchievementInfo info = ACHIEVEMENTINFO[(int)achievement];
			bool relicLockStateChanged = false;
			// The saves are loaded before anyone presses start, so there may be no host player
			// yet, and the host's save may not be a SaveGame; then the relic and the
			// all-achievements check are both skipped.
			PlayerInfo host = PlayerManager.Singleton.HostPlayer;
			SaveGame saveGame = host != null ? host.Save as SaveGame : null;
			if (saveGame != null)
			{
				// Only a change from Locked to Unlocked sets the flag; a second call for the same
				// achievement finds the relic already unlocked and returns false.
				if (saveGame.RelicLockState[(int)info.RelicToUnlock] == LockState.Locked)
				{
					saveGame.RelicLockState[(int)info.RelicToUnlock] = LockState.Unlocked;
					relicLockStateChanged = true;
				}
			}

			// Skipped when the argument is AllAchievements, which stops the nested call below from
			// recursing again. The check reads AchievementLockState, which this method does not
			// write.
			if (saveGame != null && achievement != AchievementID.AllAchievements)
			{
				bool allAchievementsUnlocked = true;
				// Walks every ID below Count except AllAchievements, which is the one being
				// decided, and stops at the first Locked entry. For example, with one entry still
				// Locked, allAchievementsUnlocked ends false and nothing more happens.
				for (int i = 0; i < (int)AchievementID.Count; i++)
				{
					if (i == (int)AchievementID.AllAchievements)
						continue;
					if (saveGame.AchievementLockState[i] == LockState.Locked)
					{
						allAchievementsUnlocked = false;
						break;
					}
				}
				// The nested call's result is dropped, so a relic unlocked for AllAchievements
				// does not change this call's return value.
				if (allAchievementsUnlocked)
					Unlock(AchievementID.AllAchievements);
			}

			return relicLockStateChanged;
		}

		/// <summary>
		/// Short-circuits: Unlock runs only when the value passes HasRequirement. The result is
		/// Unlock's, so false means the test failed or Unlock itself returned false, for example
		/// because the relic was already unlocked.
		/// </summary>
		public static bool UnlockOnRequirement(AchievementID achievement, int value)
		{
			return HasRequirement(achievement, value) && Unlock(achievement);
		}

		/// <summary>
		/// Extension method, so callers may write id.HasRequirement(value). The caller's value sits
		/// on the left of each comparison. For BountyABestTime1 (960, LessOrEquals), 900 passes and
		/// 1000 fails; for ReachLevel10 (10, GreaterOrEquals), 10 passes and 9 fails.
		/// </summary>
		public static bool HasRequirement(this AchievementID achievement, int value)
		{
			int requirement = ACHIEVEMENTINFO[(int)achievement].Requirement;

			switch (ACHIEVEMENTINFO[(int)achievement].CompareMethod)
			{
				case AchievementCompareMethod.Equals:
					return value == requirement;
				case AchievementCompareMethod.Greater:
					return value > requirement;
				case AchievementCompareMethod.Less:
					return value < requirement;
				case AchievementCompareMethod.GreaterOrEquals:
					return value >= requirement;
				case AchievementCompareMethod.LessOrEquals:
					return value <= requirement;
				// None, and any value outside the listed members, passes for every input, so
				// UnlockOnRequirement on such a row always goes on to Unlock.
				case AchievementCompareMethod.None:
				default:
					return true;
			}
		}

		/// <summary>
		/// Rows are found by the AchievementID's integer value. Adding, removing or reordering a
		/// row without the same change to the enum makes every later ID read the wrong threshold
		/// and relic. Rows with no threshold pass 0 with None and use the four-argument
		/// constructor, so they get the Default display type. The field is neither readonly nor
		/// copied, so a change to it or to a row affects every caller.
		/// </summary>
		public static AchievementInfo[] ACHIEVEMENTINFO = new AchievementInfo[]
		{
			new AchievementInfo("AllAchievements", 0, AchievementCompareMethod.None, RelicType.AchievementAllAchievements),
			new AchievementInfo("ReachLevel10", 10, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementReachLevel10, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("ReachLevel25", 25, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementReachLevel25, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("ReachLevel50", 50, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementReachLevel50, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("ShipDestroyer", 100, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementShipDestroyer, LeaderboardBase.DisplayType.SimpleMax),
			

			new AchievementInfo("BountyADefeated", 0, AchievementCompareMethod.None, RelicType.AchievementBountyADefeated),
			new AchievementInfo("BountyAHighScore1", 18000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyAHighScore1, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyAHighScore2", 22000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyAHighScore2, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyABestTime1", 960, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyABestTime1, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyABestTime2", 780, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyABestTime2, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyBDefeated", 0, AchievementCompareMethod.None, RelicType.AchievementBountyBDefeated),
			new AchievementInfo("BountyBHighScore1", 19000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyBHighScore1, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyBHighScore2", 24000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyBHighScore2, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyBBestTime1", 1140, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyBBestTime1, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyBBestTime2", 900, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyBBestTime2, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyCDefeated", 0, AchievementCompareMethod.None, RelicType.AchievementBountyCDefeated),
			new AchievementInfo("BountyCHighScore1", 30000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyCHighScore1, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyCHighScore2", 35000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyCHighScore2, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyCBestTime1", 1500, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyCBestTime1, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyCBestTime2", 1200, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyCBestTime2, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyDDefeatedWrongWay", 0, AchievementCompareMethod.None, RelicType.AchievementBountyDDefeatedWrongWay),
			new AchievementInfo("BountyDDefeatedRightWay", 0, AchievementCompareMethod.None, RelicType.AchievementBountyDDefeatedRightWay),
			new AchievementInfo("BountyDHighScore1", 55000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyDHighScore1, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyDHighScore2", 65000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementBountyDHighScore2, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("BountyDBestTime1", 3900, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyDBestTime1, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("BountyDBestTime2", 3000, AchievementCompareMethod.LessOrEquals, RelicType.AchievementBountyDBestTime2, LeaderboardBase.DisplayType.Time),
			new AchievementInfo("HardcoreBountiesDefeated", 0, AchievementCompareMethod.None, RelicType.AchievementHardcoreBountiesDefeated),

			new AchievementInfo("AllRelics", 0, AchievementCompareMethod.None, RelicType.AchievementAllRelics),
			new AchievementInfo("AllLore", 0, AchievementCompareMethod.None, RelicType.AchievementAllLore),
			new AchievementInfo("AllPerks", 0, AchievementCompareMethod.None, RelicType.AchievementAllPerks),
			new AchievementInfo("AllBlackMarket", 0, AchievementCompareMethod.None, RelicType.AchievementAllBlackMarket),

			new AchievementInfo("InfiniteRunHighScore1", 10000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementInfiteRunHighScore1, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("InfiniteRunHighScore2", 20000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementInfiteRunHighScore2, LeaderboardBase.DisplayType.SimpleMax),
			new AchievementInfo("InfiniteRunHighScore3", 30000, AchievementCompareMethod.GreaterOrEquals, RelicType.AchievementInfiteRunHighScore3, LeaderboardBase.DisplayType.SimpleMax),

			new AchievementInfo("GhostCaptainDefeated", 0, AchievementCompareMethod.None, RelicType.AchievementGhostCaptainDefeated),
			new AchievementInfo("GhostSquidDefeated", 0, AchievementCompareMethod.None, RelicType.AchievementGhostSquidDefeated),
			new AchievementInfo("GhostLeoLeaDefeated", 0, AchievementCompareMethod.None, RelicType.AchievementGhostLeoLeaDefeated)
		};

		/// <summary>
		/// Selects how HasRequirement compares the caller's value with Requirement; None skips the
		/// comparison entirely.
		/// </summary>
		public enum AchievementCompareMethod
		{
			None,
			Equals,
			Greater,
			Less,
			GreaterOrEquals,
			LessOrEquals
		}

		/// <summary>
		/// Mutable record for one table row; every field is public, and the constructors set all
		/// five.
		/// </summary>
		public class AchievementInfo
		{
			/// <summary>
			/// Used for rows given no display type; DisplayType falls back to Default.
			/// </summary>
			public AchievementInfo(string id, int requirement, AchievementCompareMethod compareMethod, RelicType relicToUnlock)
			{
				ID = id;
				Requirement = requirement;
				CompareMethod = compareMethod;
				RelicToUnlock = relicToUnlock;
				DisplayType = LeaderboardBase.DisplayType.Default;
			}

			public AchievementInfo(string id, int requirement, AchievementCompareMethod compareMethod, RelicType relicToUnlock, LeaderboardBase.DisplayType displayType)
			{
				ID = id;
				Requirement = requirement;
				CompareMethod = compareMethod;
				RelicToUnlock = relicToUnlock;
				DisplayType = displayType;
			}

			public string ID;
			public int Requirement;
			public RelicType RelicToUnlock;
			public AchievementCompareMethod CompareMethod;
			public LeaderboardBase.DisplayType DisplayType;
		}
	}
}

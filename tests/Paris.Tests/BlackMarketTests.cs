/*
 * Tests how a save's reward states change as its level and its beaten bounties rise, and when the
 * relic for owning the black market unlocks. Each test builds a fresh SaveGame inside a GameLists
 * scope made from its own reward list, then calls RefreshLevelRequirements after each change
 * before reading the states. The relic test empties PlayerManager's players and restores the old
 * ones in its finally block, so the tests that follow see the players they had.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Game;
using Paris.Game.Data;
using Paris.System.Input;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class BlackMarketTests
	{
		[Fact]
		public void RewardsComeInStockByLevelAndBountiesAndStayOnceBought()
		{
			RewardInfo byLevel = new RewardInfo { LevelRequired = 2 };
			RewardInfo byBounty = new RewardInfo { LevelRequired = 2, BountiesRequired = 1 };
			RewardInfo given = new RewardInfo { AlwaysUnlocked = true };
			// LevelRequired 0 is never met here: this reward stays Hidden even at level 2.
			RewardInfo neverByLevel = new RewardInfo { LevelRequired = 0 };
			using (new GameLists(new List<PerkInfo>(), new List<RewardInfo> { byLevel, byBounty, given, neverByLevel }))
			{
				SaveGame save = new SaveGame(0);
				// A fresh save shows only the AlwaysUnlocked reward, as UnlockedActive; the states
				// follow the order of the reward list.
				Assert.Equal(new[] { RewardLockState.Hidden, RewardLockState.Hidden, RewardLockState.UnlockedActive, RewardLockState.Hidden }, State(save));

				save.ExperienceLevel = 2;
				save.RefreshLevelRequirements();
				// Level 2 stocks byLevel as JustStocked, but byBounty also needs a bounty beaten,
				// and no reward is selected yet (-1).
				Assert.Equal(RewardLockState.JustStocked, save.RewardState[0]);
				Assert.Equal(RewardLockState.Hidden, save.RewardState[1]);
				Assert.Equal(-1, save.LastSelectedReward);

				// Epic does not count as a bounty beaten, bounty A does.
				save.RewardState[0] = RewardLockState.UnlockedActive;
				// BountyState is indexed by a bounty's place in BOUNTY_ORDER, not by its enum
				// value.
				save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.Epic)] = BountyLockState.Unlocked;
				save.RefreshLevelRequirements();
				Assert.Equal(RewardLockState.Hidden, save.RewardState[1]);
				save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyA)] = BountyLockState.Unlocked;
				save.RefreshLevelRequirements();

				// byBounty is now JustStocked, and the first reward, set to UnlockedActive above,
				// keeps that state through each refresh.
				Assert.Equal(new[] { RewardLockState.UnlockedActive, RewardLockState.JustStocked, RewardLockState.UnlockedActive, RewardLockState.Hidden }, State(save));
			}
		}

		[Fact]
		public void OwningEveryRewardButTheSecretOneUnlocksTheBlackMarketRelicOnceThereIsAHost()
		{
			RewardInfo owned = new RewardInfo { AlwaysUnlocked = true };
			RewardInfo secret = new RewardInfo { IsSecretReward = true, LevelRequired = 0 };
			AchievementManager.Singleton.Count = (int)AchievementID.Count;
			// A copy, so the finally block can restore the players after Clear.
			List<PlayerInfo> players = new List<PlayerInfo>(PlayerManager.Singleton.Players);
			PlayerManager.Singleton.Players.Clear();
			try
			{
				using (new GameLists(new List<PerkInfo>(), new List<RewardInfo> { owned, secret }))
				{
					// The game makes and loads its save slots before anyone presses start.
					SaveGame save = new SaveGame(0);
					// No player holds this save yet, so the relic stays Locked although the only
					// non-secret reward is owned.
					Assert.Equal(LockState.Locked, save.RelicLockState[(int)RelicType.AchievementAllBlackMarket]);

					// Giving a keyboard player this save supplies the host; the secret reward is
					// not needed for the relic.
					PlayerManager.Singleton.AddPlayer(ParisInputType.MKKeyboard).Save = save;
					save.RefreshLevelRequirements();
					Assert.Equal(LockState.Unlocked, save.RelicLockState[(int)RelicType.AchievementAllBlackMarket]);
				}
			}
			finally
			{
				PlayerManager.Singleton.Players.Clear();
				PlayerManager.Singleton.Players.AddRange(players);
			}
		}

		private static RewardLockState[] State(SaveGame save)
		{
			// Reads the first four states; only the first test, which has exactly four rewards,
			// calls this.
			return new[] { save.RewardState[0], save.RewardState[1], save.RewardState[2], save.RewardState[3] };
		}
	}
}

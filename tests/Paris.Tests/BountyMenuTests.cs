/*
 * Tests when bounties open in the bounty menu and when their hardcore difficulty can be toggled,
 * each against a fresh SaveGame. The tutorial is open from the start, and another bounty opens
 * once its own entry in BountyState is set. Hardcore opens through the bounty's HardcoreReward in
 * RewardState, or, while GameCheats.BountyCheat is set, for any bounty that has a hardcore
 * difficulty. The cheat is cleared in a finally block, so other tests never see it set.
 */
using System;
using System.Collections.Generic;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class BountyMenuTests
	{
		[Fact]
		public void EachBountyOpensOnlyOnceTheOneBeforeItIsUnlockedInTheSave()
		{
			using (new GameLists(new List<PerkInfo>(), new List<RewardInfo> { new RewardInfo() }))
			{
				SaveGame save = new SaveGame(0);

				Assert.True(BountyTypes.Tutorial.IsBountyUnlocked(save));
				Assert.False(BountyTypes.BountyA.IsBountyUnlocked(save));

				// Beating the tutorial unlocks the next bounty in the menu's order.
				BountyTypes next = BountyTypes.Tutorial.NextInUnlockOrder();
				// JustUnlocked already counts as unlocked; the entry goes at BountyA's place in
				// BOUNTY_ORDER.
				save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, next)] = BountyLockState.JustUnlocked;

				Assert.Equal(BountyTypes.BountyA, next);
				Assert.True(BountyTypes.BountyA.IsBountyUnlocked(save));
				Assert.False(BountyTypes.BountyB.IsBountyUnlocked(save));
				// Epic is last in the unlock order, so it has no successor.
				Assert.Equal(BountyTypes.None, BountyTypes.Epic.NextInUnlockOrder());
				// Daily does not open through the unlock order.
				Assert.False(BountyTypes.Daily.IsBountyUnlocked(save));
			}
		}

		[Fact]
		public void HardcoreCanBeToggledOnlyWithTheBountysRewardOrTheCheatAndHardcoreData()
		{
			using (new GameLists(new List<PerkInfo>(), new List<RewardInfo> { new RewardInfo() }))
			{
				SaveGame save = new SaveGame(0);
				// BOUNTIES is indexed by the enum value cast to int, unlike BountyState.
				BountyInfo bountyA = BountyData.BOUNTIES[(int)BountyTypes.BountyA];
				BountyInfo tutorial = BountyData.BOUNTIES[(int)BountyTypes.Tutorial];

				Assert.False(bountyA.IsHardcoreUnlocked(save));

				// Owning the bounty's hardcore reward is enough without the cheat.
				save.RewardState[(int)bountyA.HardcoreReward] = RewardLockState.UnlockedActive;
				Assert.True(bountyA.IsHardcoreUnlocked(save));

				CheatManager.Singleton.Set((int)GameCheats.BountyCheat, 1);
				try
				{
					// With the cheat set, BountyB opens hardcore although none of its rewards is
					// owned.
					Assert.True(BountyData.BOUNTIES[(int)BountyTypes.BountyB].IsHardcoreUnlocked(save));
					// The tutorial has no hardcore difficulty, so not even the cheat opens it.
					Assert.False(tutorial.IsHardcoreUnlocked(save));
				}
				finally
				{
					CheatManager.Singleton.Clear((int)GameCheats.BountyCheat);
				}
			}
		}
	}
}

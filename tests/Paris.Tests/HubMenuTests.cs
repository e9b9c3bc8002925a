/*
 * Checks the black market hub entry's two rules, which are read by reflection from TitleScreen's
 * private static tables. One rule says whether the entry can be unlocked and the other whether it
 * counts as unlocked. A fresh save has one field changed at a time, and each rule's answer is
 * asserted after each change. The cheat is cleared in a finally block because the "Game"
 * collection shares CheatManager's singleton.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Paris.Engine;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.Menu;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class HubMenuTests
	{
		/// <summary>
		/// The hub's per-entry rules, TitleScreen's private tables indexed by HubItems.
		/// </summary>
		private static Func<SaveGame, bool>[] Rules(string name)
		{
			// GetField returns null for a name that matches no private static field, so a renamed
			// table fails here with a NullReferenceException rather than at an assertion.
			return (Func<SaveGame, bool>[])typeof(TitleScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		[Fact]
		public void BlackMarketOpensAfterBountyAWithCoinsAndNoRunInProgress()
		{
			// Both tables are indexed by the HubItems value cast to int, so the two delegates come
			// from the same slot.
			Func<SaveGame, bool> canUnlock = Rules("HubCanBeUnlocked")[(int)HubItems.BlackMarket];
			Func<SaveGame, bool> isUnlocked = Rules("HubIsUnlocked")[(int)HubItems.BlackMarket];
			using (new GameLists(new List<PerkInfo>(), new List<RewardInfo> { new RewardInfo() }))
			{
				SaveGame save = new SaveGame(0);
				save.BlackMarketCoins = 5;
				Assert.False(canUnlock(save));

				// BountyState is indexed by position in BOUNTY_ORDER, not by the enum value, hence
				// the IndexOf.
				save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyA)] = BountyLockState.Unlocked;
				Assert.True(canUnlock(save));

				// With 5 coins and BountyA unlocked, a run in progress is enough to refuse the
				// unlock, and so is 0 coins with no run.
				save.HasSavedRunProgression = true;
				Assert.False(canUnlock(save));

				save.HasSavedRunProgression = false;
				save.BlackMarketCoins = 0;
				Assert.False(canUnlock(save));

				// Until the hub reveals it the entry stays locked, unless the black market cheat is on.
				Assert.False(isUnlocked(save));
				save.HubLockState[(int)HubItems.BlackMarket] = LockState.JustUnlocked;
				Assert.True(isUnlocked(save));
				// A null save is answered without throwing, so the cheat branch needs no save.
				Assert.False(isUnlocked(null));
				CheatManager.Singleton.Set((int)GameCheats.BlackMarket, 1);
				try
				{
					Assert.True(isUnlocked(null));
				}
				finally
				{
					CheatManager.Singleton.Clear((int)GameCheats.BlackMarket);
				}
			}
		}
	}
}

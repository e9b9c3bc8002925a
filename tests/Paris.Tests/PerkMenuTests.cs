using System.Collections.Generic;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class PerkMenuTests
	{
		[Fact]
		public void StartingPerksAreOfferedAndOnlyEquippedPerksUsePoints()
		{
			PerkInfo starter = new PerkInfo { AvailableFromStart = true, PerksPrice = 1 };
			PerkInfo locked = new PerkInfo { PerksPrice = 2 };
			PerkInfo other = new PerkInfo { AvailableFromStart = true, PerksPrice = 3 };
			using (new GameLists(new List<PerkInfo> { starter, locked, other }, new List<RewardInfo> { new RewardInfo() }))
			{
				SaveGame save = new SaveGame(0);
				Assert.Equal(PerkLockState.JustUnlockedInactive, save.PerkState[0]);
				Assert.Equal(PerkLockState.Hidden, save.PerkState[1]);
				Assert.Equal(0, save.UsedPP);

				save.PerkState[0] = PerkLockState.UnlockedActive;
				save.PerkState[2] = PerkLockState.UnlockedActive;
				save.RefreshEquippedPerks();
				Assert.Equal(4, save.UsedPP);

				save.PerkState[2] = PerkLockState.UnlockedInactive;
				save.RefreshEquippedPerks();
				Assert.Equal(1, save.UsedPP);
			}
		}
	}
}

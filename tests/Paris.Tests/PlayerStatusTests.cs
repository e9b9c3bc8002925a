/*
 * Checks how passive effects stack by their slot and how MaxHP and HP follow them. The constructor
 * loads the game data and resets the host save and run, so each test starts from the same shared
 * GameInfo.
 */
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class PlayerStatusTests
	{
		public PlayerStatusTests()
		{
			GameData.Load();
			GameData.HostSave.Reset();
			GameInfo.Singleton.IsHardcore = false;
			GameInfo.Singleton.RestartRun();
		}

		private static PerkInfo Perk(EffectSlot slot, int maxHP)
		{
			PerkInfo perk = new PerkInfo { Slot = slot, Stats = new EffectStats() };
			perk.Stats.MaxHP = maxHP;
			return perk;
		}

		[Fact]
		public void EffectsStackByTheirSlotAndMoveMaxHPWithThem()
		{
			PlayerStatus status = GameInfo.Singleton.PlayerStatuses[0];
			PerkInfo unique = Perk(EffectSlot.UniqueSlot, 20);
			PerkInfo stacking = Perk(EffectSlot.InfiniteSlot, 10);

			status.AddEffect(unique);
			// Adding the unique-slot perk twice counts it once, while the infinite-slot perk
			// counts twice. That gives 20 + 10 + 10 = 40 MaxHP from effects.
			status.AddEffect(unique);
			status.AddEffect(stacking);
			status.AddEffect(stacking);

			// 140 total with 40 from effects leaves a base of 100, and HP follows the new maximum.
			Assert.Equal(140, status.MaxHP);
			Assert.Equal(140, status.HP);
			Assert.Equal(40, (int)status.Stats.MaxHP);

			status.RemoveEffect(unique);

			// After the unique perk is removed: 100 + 10 + 10 = 120.
			Assert.Equal(120, status.MaxHP);
			Assert.Equal(120, status.HP);
			Assert.DoesNotContain(unique, status.PassiveEffects);
		}
	}
}

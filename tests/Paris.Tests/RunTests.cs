/*
 * Checks how GameInfo sets up a run: level counts, starting perks, the bounty's mission pool and
 * order, and difficulty as cores are collected. It also covers resuming a saved run, the demo
 * bounty and the boss stage cheat. The constructor loads the game data and resets the host save
 * and run for each test. Cheats and the current mission are cleared at the end because GameInfo
 * and CheatManager are shared singletons.
 */
using System.Linq;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// A run's set-up, difficulty, resuming and the demo and cheat variants of it, as GameInfo
	/// keeps them.
	/// </summary>
	[Collection("Game")]
	public class RunTests
	{
		private readonly GameInfo info = GameInfo.Singleton;

		public RunTests()
		{
			GameData.Load();
			GameData.HostSave.Reset();
			info.RestartRun();
			info.IsHardcore = false;
		}

		[Fact]
		public void InitCountsTheLevelsOfEachTypeAndTheDemoCheatSwitchesToTheDemoLevels()
		{
			// The counts come from the loaded level data: 2 traversal levels and 1 battle level
			// out of 3.
			Assert.Equal(2, info.LevelTypeCount[(int)LevelType.Traversal]);
			Assert.Equal(1, info.LevelTypeCount[(int)LevelType.Battle]);
			Assert.Equal(3, info.Levels.Count);

			// No re-init follows the cheat, yet Levels and the counts change, so they reflect the
			// cheat when read.
			CheatManager.Singleton.Set((int)GameCheats.DemoMode, (int)DemoModeSettings.DemoSingleMission);
			try
			{
				Assert.Equal("D", Assert.Single(info.Levels).Path);
				Assert.Equal(1, info.LevelTypeCount[(int)LevelType.Shop]);
				Assert.Equal(0, info.LevelTypeCount[(int)LevelType.Traversal]);
			}
			finally
			{
				CheatManager.Singleton.Clear((int)GameCheats.DemoMode);
			}
		}

		[Fact]
		public void StartingARunEquipsTheSavedPerksAndSetsUpTheBounty()
		{
			// The perk is marked active before RestartRun, which equips it as a starting effect.
			GameData.HostSave.PerkState[7] = PerkLockState.UnlockedActive;
			info.RestartRun();
			Assert.Contains(info.Perks[7], info.PlayerStatuses[0].StartingEffects);

			info.ResetBounty(BountyTypes.BountyA);

			Assert.Equal(BountyTypes.BountyA, info.BountyType);
			Assert.Equal(1, info.RunDifficulty);
			// The pool is sorted before comparing so the order in which missions are generated
			// doesn't matter. The result is one medium and three small missions.
			Assert.Equal(new[] { MissionTypes.RandomMedium, MissionTypes.RandomSmall, MissionTypes.RandomSmall, MissionTypes.RandomSmall }, info.MissionPool.Select(m => m.Type).OrderByDescending(t => t));
			// The mission order must be a permutation of 0 to 3.
			Assert.Equal(new[] { 0, 1, 2, 3 }, info.RunProgression.MissionOrder.OrderBy(i => i));
			Assert.True(DropManager.Singleton.DropSavingEnabled);
		}

		[Theory]
		[InlineData(BountyTypes.Epic, false, new[] { 1, 2, 3, 4, 0, 3, 4, 5, 5, 0, 3 })]
		[InlineData(BountyTypes.BountyA, false, new[] { 1, 2, 3, 3, 3 })]
		[InlineData(BountyTypes.BountyA, true, new[] { 2, 3, 5, 5, 5 })]
		public void RunDifficultyFollowsTheCoresCollected(BountyTypes bounty, bool hardcore, int[] difficultyByCores)
		{
			info.IsHardcore = hardcore;
			info.ResetBounty(bounty);
			info.CurrentMission = new Mission { Cores = 1, Info = new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums) };
			// Entry n is the difficulty with n cores collected. For example, BountyA on normal
			// gives 1, 2, then 3 from two cores on, while hardcore starts at 2 and reaches 5.
			// Epic's values go back to 0 at 4 and 9 cores.
			for (int cores = 0; cores < difficultyByCores.Length; cores++)
			{
				info.UpdateRunDifficulty();
				Assert.Equal(difficultyByCores[cores], info.RunDifficulty);
				info.AddCoreCollected();
			}
			// Cleared so later tests don't find this mission on the shared GameInfo.
			info.CurrentMission = null;
		}

		[Fact]
		public void ResumingASavedRunBringsBackItsChoicesAndCollectedPerks()
		{
			SaveGame save = GameData.HostSave;
			info.ResetBounty(BountyTypes.BountyB);
			info.CreateCurrentMissions();
			info.RunProgression.CollectedPerks.Add((PerkType)9);
			info.PlayerStatuses[0].AddEffect(info.Perks[9]);
			info.CurrentMission = info.RunProgression.CurrentMissions[0];
			info.CompleteMission();
			// A completed level stores the run in the save, which the resume below reads.
			info.PrepareResults(GameData.Player, GameInfo.GameCondition.LevelCompleted);
			int[] seeds = info.RunProgression.CurrentMissions.Select(m => m.LevelSeed).ToArray();
			Assert.True(save.HasSavedRunProgression);

			info.RestartRun();
			// Restarting on another bounty before restoring checks that the restore brings back
			// BountyB, the completed mission, the level seeds and the collected perk.
			info.ResetBounty(BountyTypes.BountyA);
			info.RestoreProgression(save.SavedRunProgression.Copy());

			Assert.Equal(BountyTypes.BountyB, info.BountyType);
			Assert.Equal(1, info.MissionsCompleted);
			Assert.Equal(seeds, info.Missions.Select(m => m.LevelSeed));
			Assert.Contains(info.Perks[9], info.PlayerStatuses[0].PassiveEffects);
			info.CurrentMission = null;
		}

		[Fact]
		public void DemoRunGoesStraightOnAfterTheTutorialAndRestartsAfterTheSecondMission()
		{
			info.ResetBounty(BountyTypes.DemoTutorialAndSingleMission);
			info.CreateCurrentMissions();
			info.CurrentMission = Assert.Single(info.RunProgression.CurrentMissions);
			Assert.Equal(MissionTypes.Tutorial, info.CurrentMission.Info.Type);
			info.CompleteMission();

			// After the tutorial the demo goes straight to its next mission. After the second
			// mission it returns to the menu and restarts the demo bounty.
			Assert.False(info.ShouldLoadMenuAfterMission());
			Assert.False(info.ShouldRestartDemoBounty());
			info.CurrentMission = Assert.Single(info.RunProgression.CurrentMissions);
			Assert.Equal(MissionTypes.Polygon, info.CurrentMission.Info.Type);
			info.CompleteMission();

			Assert.True(info.ShouldLoadMenuAfterMission());
			Assert.True(info.ShouldRestartDemoBounty());
			info.CurrentMission = null;
		}

		[Fact]
		public void BossStageCheatOffersOnlyThatBossAndItsWinEndsTheBounty()
		{
			CheatManager.Singleton.Set((int)GameCheats.BossStage, (int)BossStageCheat.VonGuu);
			try
			{
				info.ResetBounty(BountyTypes.BountyA);
				info.CreateCurrentMissions();
				Mission boss = Assert.Single(info.RunProgression.CurrentMissions);
				Assert.Equal(MissionTypes.BossVonGuu, boss.Info.Type);
				// The cheat changes BountyA's missions to the single VonGuu boss, named after
				// BountyC.
				Assert.Equal(BountyData.BOUNTIES[(int)BountyTypes.BountyC].Name, boss.Name);

				info.CurrentMission = boss;
				// Winning that boss under LevelCompleted turns the condition into BountyDefeated.
				info.PrepareResults(GameData.Player, GameInfo.GameCondition.LevelCompleted);
				Assert.Equal(GameInfo.GameCondition.BountyDefeated, info.Condition);
			}
			finally
			{
				CheatManager.Singleton.Clear((int)GameCheats.BossStage);
				info.CurrentMission = null;
			}
		}
	}
}

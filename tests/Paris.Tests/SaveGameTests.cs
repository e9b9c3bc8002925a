/*
 * Checks that a SaveGame survives persistence. One test has the save system write a fully filled
 * save, including a stored run, to its slot file and read it back into a fresh SaveGame. Another
 * checks which rewards RefreshLevelRequirements stocks, and a third writes two saves to memory
 * streams and merges each into the other. The round trip goes through the shared SaveSystemBase
 * singleton, so WriteAndReload keeps its saves in the system's list only for its two Update calls.
 */
using System.IO;
using System.Threading;
using Paris.Engine;
using Paris.Engine.Save;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// xUnit does not run tests of one collection in parallel with each other, which these tests
	/// rely on because they change shared singletons.
	/// </summary>
	[Collection("Game")]
	public class SaveGameTests
	{
		public SaveGameTests()
		{
			// xUnit builds a new instance for each test, so game data is loaded before every test
			// in this class.
			GameData.Load();
		}

		/// <summary>
		/// Has the save system write the save to its file, then reads it into a fresh save.
		/// </summary>
		private static SaveGame WriteAndReload(SaveGame save)
		{
			SaveSystemBase saves = SaveSystemBase.Singleton;
			// The fresh save takes the same player index and slot as the written one, so both
			// refer to the same slot file.
			SaveGame loaded = new SaveGame(save.PlayerIndex) { SaveSlot = save.SaveSlot };
			try
			{
				save.Used = true;
				saves.Saves.Add(save);
				save.RequestSave = true;
				// The first Update handles the write request; the second, after the fresh save is
				// added, is the one the fresh save's values are expected to come from.
				saves.Update();
				saves.Add(loaded);
				saves.Update();
			}
			finally
			{
				// Both saves leave the singleton's list even if a step throws, so later tests in
				// the collection do not find them there.
				saves.Saves.Remove(save);
				saves.Saves.Remove(loaded);
			}
			return loaded;
		}

		[Fact]
		public void SaveWithASavedRunIsReadBackFromItsFile()
		{
			GameInfo info = GameInfo.Singleton;
			info.RestartRun();
			info.ResetBounty(BountyTypes.BountyB);
			info.CreateCurrentMissions();
			info.RunProgression.CollectedLores.Add((LoreType)2);

			SaveGame save = new SaveGame(0) { SaveSlot = 1 };
			save.ExperienceLevel = 4;
			save.Experience = 321;
			save.BlackMarketCoins = 17;
			// Only this one perk is made active; UsedPP is never assigned, so the value of 1
			// checked after the reload is expected to follow from it.
			save.PerkState[5] = PerkLockState.UnlockedActive;
			save.LoreLockState[2] = LockState.Unlocked;
			save.RelicLockState[3] = LockState.Unlocked;
			save.RewardState[4] = RewardLockState.UnlockedActive;
			save.BestScores[(int)BountyTypes.BountyA] = 9000;
			save.HardcoreBestTimes[(int)BountyTypes.BountyB] = 600.5f;
			save.BountyState[2] = BountyLockState.Unlocked;
			save.HubLockState[1] = LockState.Unlocked;
			save.NpcDialogs[1].Add(LocID.npcMap02);
			save.LastSelectedRelic = 6;
			save.HasSavedRunProgression = true;
			save.SavedRunProgression = info.RunProgression.Copy();

			SaveGame loaded = WriteAndReload(save);

			Assert.True(File.Exists(Path.Combine(SaveSystemBase.Singleton.Folder, "GameSave0_1.sav")));
			Assert.True(loaded.Loaded);
			Assert.Equal(4, loaded.ExperienceLevel);
			Assert.Equal(321, loaded.Experience);
			Assert.Equal(17, loaded.BlackMarketCoins);
			Assert.Equal(PerkLockState.UnlockedActive, loaded.PerkState[5]);
			Assert.Equal(1, loaded.UsedPP);
			Assert.Equal(LockState.Unlocked, loaded.LoreLockState[2]);
			Assert.Equal(LockState.Unlocked, loaded.RelicLockState[3]);
			Assert.Equal(RewardLockState.UnlockedActive, loaded.RewardState[4]);
			Assert.Equal(9000, loaded.BestScores[(int)BountyTypes.BountyA]);
			Assert.Equal(600.5f, loaded.HardcoreBestTimes[(int)BountyTypes.BountyB]);
			Assert.Equal(BountyLockState.Unlocked, loaded.BountyState[2]);
			// Index 3 of BountyState is never set, so this checks that an untouched entry comes
			// back at its default rather than taking a neighbour's value.
			Assert.Equal(BountyLockState.Locked, loaded.BountyState[3]);
			Assert.Equal(LockState.Unlocked, loaded.HubLockState[1]);
			Assert.Equal(new[] { LocID.npcMap02 }, loaded.NpcDialogs[1]);
			Assert.Equal(6, loaded.LastSelectedRelic);

			Assert.True(loaded.HasSavedRunProgression);
			RunProgression run = loaded.SavedRunProgression;
			Assert.Equal(BountyTypes.BountyB, run.BountyType);
			Assert.Equal(info.RunProgression.RunSeed, run.RunSeed);
			Assert.Equal(new[] { (LoreType)2 }, run.CollectedLores);
			Assert.Equal(info.RunProgression.MissionOrder, run.MissionOrder);
			Assert.Equal(info.RunProgression.CurrentMissions.Count, run.CurrentMissions.Count);
			// Missions are compared field by field (seed, variants, name) rather than as whole
			// objects.
			for (int i = 0; i < run.CurrentMissions.Count; i++)
			{
				Assert.Equal(info.RunProgression.CurrentMissions[i].LevelSeed, run.CurrentMissions[i].LevelSeed);
				Assert.Equal(info.RunProgression.CurrentMissions[i].Variants, run.CurrentMissions[i].Variants);
				Assert.Equal(info.RunProgression.CurrentMissions[i].Name, run.CurrentMissions[i].Name);
			}
		}

		[Fact]
		public void RewardsAreStockedOnceTheLevelAndBountiesTheyNeedAreReached()
		{
			// Reward 1 needs level 3; reward 2 needs level 1 and a bounty unlocked past the first.
			SaveGame save = new SaveGame(0);
			// A new save starts with both rewards hidden, and nothing is stocked until
			// RefreshLevelRequirements runs.
			Assert.Equal(RewardLockState.Hidden, save.RewardState[1]);
			Assert.Equal(RewardLockState.Hidden, save.RewardState[2]);

			save.ExperienceLevel = 3;
			save.BountyState[2] = BountyLockState.Unlocked;
			save.RefreshLevelRequirements();

			Assert.Equal(RewardLockState.JustStocked, save.RewardState[1]);
			Assert.Equal(RewardLockState.JustStocked, save.RewardState[2]);
			// Stocking rewards is expected to leave the reward selection at -1, meaning nothing is
			// selected.
			Assert.Equal(-1, save.LastSelectedReward);

			// A reward already bought must stay UnlockedActive on a later refresh and must not
			// drop back to JustStocked.
			save.RewardState[1] = RewardLockState.UnlockedActive;
			save.RefreshLevelRequirements();
			Assert.Equal(RewardLockState.UnlockedActive, save.RewardState[1]);
		}

		[Fact]
		public void MergeKeepsWhicheverSaveWasWrittenLast()
		{
			SaveGame older = new SaveGame(0) { SaveSlot = 2, BlackMarketCoins = 1 };
			SaveGame newer = new SaveGame(0) { SaveSlot = 2, BlackMarketCoins = 2 };
			MemoryStream olderStream = new MemoryStream();
			older.Write(new BinaryWriter(olderStream));
			// The pause puts the two writes at clearly different times, so the merge can tell
			// which save was written last.
			Thread.Sleep(20);
			MemoryStream newerStream = new MemoryStream();
			newer.Write(new BinaryWriter(newerStream));

			// Each stream is rewound before it is read, because writing left its position at the
			// end.
			olderStream.Position = 0;
			newer.Merge(new BinaryReader(olderStream));
			newerStream.Position = 0;
			older.Merge(new BinaryReader(newerStream));

			Assert.Equal(2, newer.BlackMarketCoins);
			Assert.Equal(2, older.BlackMarketCoins);
		}
	}
}

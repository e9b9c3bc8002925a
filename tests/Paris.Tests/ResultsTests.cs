/*
 * Runs PrepareResults on prepared run data and checks the score, experience, best records, bounty
 * unlocks and leaderboard rows it leaves behind. The constructor resets the host save and the run.
 * It also gives the leaderboard user a fresh name so rows from earlier runs can't match. Dispose
 * restores that name and clears the current mission, which the tests set on the shared GameInfo.
 */
using System;
using Paris.Engine.Scene;
using Paris.Engine.System.Leaderboards;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The end of a run as GameInfo.PrepareResults settles it: score, experience, records,
	/// unlocks and the leaderboards.
	/// </summary>
	[Collection("Game")]
	public class ResultsTests : IDisposable
	{
		private readonly GameInfo info = GameInfo.Singleton;
		private readonly SaveGame save;
		private readonly string username;

		public ResultsTests()
		{
			GameData.Load();
			save = GameData.HostSave;
			save.Reset();
			info.RestartRun();
			info.IsHardcore = false;
			username = LeaderboardManagerBase.Singleton.Username;
			// The "N" format gives 32 hex digits with no hyphens, so each test instance posts
			// under its own name.
			LeaderboardManagerBase.Singleton.Username = "Player" + Guid.NewGuid().ToString("N");
		}

		public void Dispose()
		{
			LeaderboardManagerBase.Singleton.Username = username;
			info.CurrentMission = null;
		}

		private static LeaderboardBase Board(BountyTypes bounty, bool hardcore, LeaderboardData.LeaderboardType type)
		{
			// The bounty's own data picks the board's index from the hardcore flag and the board
			// type.
			return LeaderboardManagerBase.Singleton.Leaderboards[BountyData.BOUNTIES[(int)bounty].GetLeaderboard(hardcore, type)];
		}

		private static LeaderboardBase.HighScoreInfo Row(LeaderboardBase board, LeaderboardManagerBase.FilterType filter, string name)
		{
			// The query is queued and then read straight away, and the first row carrying the name
			// is taken.
			board.QueueQuery(new LeaderboardBase.QueryInfo(filter));
			return board.HighScores[(int)filter].Find(row => row.name == name);
		}

		[Fact]
		public void GameOverScoresTheRunRollsTheExperienceOverAndPostsTheScore()
		{
			LeaderboardBase board = Board(BountyTypes.BountyA, false, LeaderboardData.LeaderboardType.HighScore);
			string player = LeaderboardManagerBase.Singleton.Username;
			// The rival's 99999 is posted under another name before the player's name comes back,
			// so one board holds both entries.
			LeaderboardManagerBase.Singleton.Username = "Rival" + player;
			board.PostScore(99999);
			LeaderboardManagerBase.Singleton.Username = player;

			PerkInfo extraExperience = new PerkInfo { Stats = new EffectStats() };
			extraExperience.Stats.ExtraExperience.Value = 25;
			info.PlayerStatuses[0].AddEffect(extraExperience);
			info.ResetBounty(BountyTypes.BountyA);
			info.CompleteMission();
			RunProgression run = info.RunProgression;
			run.TotalBountyTime = 601.7f;
			run.CursesApplied = 1;
			run.CollectedRelics.Add((RelicType)0);
			run.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, 0, 800));
			GameData.Player.CreditsCollected = 100;
			info.ScoringStat[0] = 10;
			info.ScoringStat[1] = 40;
			info.ScoringStat[2] = 4;
			info.ScoringStat[3] = 2;
			save.Experience = 450;

			info.PrepareResults(GameData.Player, GameInfo.GameCondition.GameOver);

			// 100 credits + 1 mission * 2500 + 10 * 10 + 4 * 5 + 1 curse * 500 + 1 relic * 100
			// + 2 * 50 - 40 damage - 601 s / 2.
			Assert.Equal(3080, info.Results.TotalScore);
			// The best score is stored at the bounty's enum index.
			Assert.Equal(3080, save.BestScores[(int)BountyTypes.BountyA]);
			// 450 + 125 + 1000 experience: 500 to reach level 2, 750 to reach level 3.
			Assert.Equal(1125, info.Results.TotalExperience);
			Assert.Equal(3, save.ExperienceLevel);
			Assert.Equal(325, save.Experience);
			// Game over zeroes the collected credits and drops the saved run.
			Assert.Equal(0, GameData.Player.CreditsCollected);
			Assert.False(save.HasSavedRunProgression);

			LeaderboardBase.HighScoreInfo top = Row(board, LeaderboardManagerBase.FilterType.AroundTop, player);
			Assert.Equal(3080, top.value);
			// A smaller rank is a higher place, so the rival's 99999 must sit above the player's
			// 3080.
			Assert.True(Row(board, LeaderboardManagerBase.FilterType.AroundTop, "Rival" + player).rank < top.rank);
			Assert.Equal(top.rank, board.UserPositions[(int)LeaderboardManagerBase.FilterType.AroundTop]);
			Assert.NotNull(Row(board, LeaderboardManagerBase.FilterType.AroundUser, player));
		}

		private void DefeatBountyA()
		{
			// LastBountyOrderIndex starts at BountyA's position, and the defeat is expected to
			// advance it to BountyB's.
			save.LastBountyOrderIndex = Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyA);
			save.BountyState[save.LastBountyOrderIndex] = BountyLockState.Unlocked;
			info.ResetBounty(BountyTypes.BountyA);
			info.RunProgression.TotalBountyTime = 700.5f;
			// Only the mission's info is set, with a boss type. The LevelCompleted passed below
			// comes out as BountyDefeated.
			info.CurrentMission = new Mission { Info = new MissionInfo(MissionTypes.BossBullseye, EnvironmentTypes.Doldrums) };

			info.PrepareResults(GameData.Player, GameInfo.GameCondition.LevelCompleted);

			Assert.Equal(GameInfo.GameCondition.BountyDefeated, info.Condition);
		}

		[Fact]
		public void DefeatingABountyUnlocksTheNextInOrderAndRecordsItsTime()
		{
			DefeatBountyA();

			Assert.Equal(BountyLockState.JustUnlocked, save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyB)]);
			Assert.Equal(BountyLockState.Locked, save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyC)]);
			Assert.Equal(BountyLockState.Locked, save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.Epic)]);
			Assert.True(info.Results.BountyDefeatedForFirstTime);
			Assert.Equal(Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyB), save.LastBountyOrderIndex);
			Assert.Equal(700.5f, save.BestTimes[(int)BountyTypes.BountyA]);
			// float.MaxValue stands for "no time recorded", so the normal run left the hardcore
			// record untouched.
			Assert.Equal(float.MaxValue, save.HardcoreBestTimes[(int)BountyTypes.BountyA]);
			// The 700.5 s run appears as 700 on the best-time board, so times are posted in whole
			// seconds.
			Assert.Equal(700, Row(Board(BountyTypes.BountyA, false, LeaderboardData.LeaderboardType.BestTime), LeaderboardManagerBase.FilterType.AroundTop, LeaderboardManagerBase.Singleton.Username).value);
		}

		[Fact]
		public void DefeatingABountyOnHardcoreRecordsHardcoreProgressAndUnlocksNothing()
		{
			info.IsHardcore = true;
			DefeatBountyA();

			// Hardcore progress is indexed by position in HARDCORE_BOUNTIES, not by the enum
			// value.
			Assert.True(save.HardcoreBountyProgression[Array.IndexOf(BountyData.HARDCORE_BOUNTIES, BountyTypes.BountyA)]);
			Assert.Equal(700.5f, save.HardcoreBestTimes[(int)BountyTypes.BountyA]);
			Assert.Equal(float.MaxValue, save.BestTimes[(int)BountyTypes.BountyA]);
			// BountyB stays Locked, unlike the normal run where it becomes JustUnlocked.
			Assert.Equal(BountyLockState.Locked, save.BountyState[Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyB)]);
			Assert.Equal(700, Row(Board(BountyTypes.BountyA, true, LeaderboardData.LeaderboardType.BestTime), LeaderboardManagerBase.FilterType.AroundTop, LeaderboardManagerBase.Singleton.Username).value);
		}
	}
}

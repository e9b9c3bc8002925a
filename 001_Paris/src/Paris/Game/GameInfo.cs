using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Game.Actor;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.Game.Effects;
using Microsoft.Xna.Framework.Input;
using NLog;
using Paris.Engine.System.Helper;

namespace Paris.Game
{
	public class GameInfo
	{
		#region Misc.

		private static GameInfo singleton;

		public static GameInfo Singleton
		{
			// Created lazily on first access without locking. The constructor needs only engine
			// randomness, and content tables are loaded later by Init.
			get { singleton = singleton == null ? new GameInfo() : singleton; return singleton; }
		}

		private GameInfo()
		{
			RunRandom = new MersenneTwister(ParisMath.GetRandom(0, int.MaxValue - 1));
			LevelRandom = new MersenneTwister(ParisMath.GetRandom(0, int.MaxValue - 1));

			runProgression = new RunProgression();

			Missions = new List<Mission>();
			PlayerStatuses = new PlayerStatus[1];
			for (int i = 0; i < 1; ++i)
				PlayerStatuses[i] = new PlayerStatus();

			for (int i = 0; i < (byte)EnvironmentTypes.Count; ++i)
			{
				List<MissionVariantInfo>[] temp = new List<MissionVariantInfo>[3];
				for (int k = 0; k < 3; ++k)
					temp[k] = new List<MissionVariantInfo>();
				variantPerRarityPerEnvironmentMap.Add((EnvironmentTypes)i, temp);
			}

			for (int i =0; i < 3; ++i)
				variantPerRarityRunDaily[i] = new List<MissionVariantInfo>();

			Results = new ResultsInfo();

			Condition = GameCondition.None;

			// The table lists normal and elite paths in pairs. A duplicate normal path would make
			// Dictionary.Add throw, so each entry must be unique.
			for (int i = 0; i < NormalToEliteTable.Length / 2; i++)
			{
				string normal = NormalToEliteTable[i * 2];
				string elite = NormalToEliteTable[i * 2 + 1];
				Scene2d.NormalToEliteGameObjects.Add(normal, elite);
			}
		}

		public enum GameCondition
		{
			None,
			Title,
			InRun,
			GameOver,
			LevelCompleted,
			BountyDefeated,
			BackToHub,
			IntroCutscene,
		}

		public enum SongType
		{
			Normal,
			Level,
			Battle,
			Room,
		}

		/// <summary>
		/// The address the daily and weekly seed files are fetched from; a server on this machine
		/// unless set otherwise.
		/// </summary>
		public static string RANDOM_URL = "http://localhost/Random/";
		public const string DAILY_FILE = "Daily.dat";
		public const string WEEKLY_FILE = "Weekly.dat";
		public const int GAMEINFO_MAX_NB_PLAYERS = 4;
		private static NLog.Logger log = LogManager.GetCurrentClassLogger();
		public const int INVALID_MISSION = -1;
		public const string LEVEL_CONTEXT = "Paris.SPGameContext";
		public const int MAX_MISSION_CHOICES = 3;
		public const float MUSIC_STOP_QUICK_FADE_OUT_DURATION = 0.1f;
		public const float MUSIC_STOP_NOT_AS_QUICK_FADE_OUT_DURATION = 0.5f;
		public const float MUSIC_STOP_EXIT_LEVEL_FADE_OUT_DURATION = 1.5f;
		public const float MUSIC_STOP_LIGHTHOUSE_INTRO_FADE_OUT_DURATION = 1.5f;
		public const float MUSIC_SWITCH_FADE_OUT_DURATION = 0.4f;
		public const float MUSIC_PAUSE_FADE_OUT_DURATION = 0.5f;
		public const float MUSIC_UNPAUSE_FADE_IN_DURATION = 1.8f;
		public const float MUSIC_ALTERNATIVE_START_WEIGHT_BASE = -0.1f;
		public const float MUSIC_ALTERNATIVE_START_WEIGHT_RANDOM = -0.1f;
		public const float MUSIC_ALTERNATIVE_WEIGHT_INCREMENT = 0.30f;

		#endregion //Misc.

		#region Data

		private List<LevelInfo> levels;
		private List<LevelInfo> demoLevels;
		private List<PerkInfo> perks;
		private List<RewardInfo> rewards;
		private List<ItemInfo> items;
		private List<RuneInfo> runes;
		private List<RuneInfo> cursedRunes;
		private List<LoreInfo> lores;
		private List<RelicInfo> relics;
		private List<DropTableInfo> dropTables;
		private List<DropCategoryInfo> dropCategories;
		private List<MissionVariantInfo> missionVariants;


		private Dictionary<string, int> perkIndexByKey;
		private Dictionary<string, int> rewardIndexByKey;
		private Dictionary<string,int> itemIndexByKey;
		private Dictionary<string, int> runeIndexByKey;
		private Dictionary<string, int> cursedRuneIndexByKey;
		private Dictionary<string, int> loreIndexByKey;
		private Dictionary<string, int> relicIndexByKey;

		public List<LevelInfo> Levels
		{
			// The level set follows the demo cheat on every read, so toggling it switches the
			// tables right away.
			get { return CheatManager.Singleton.IsActive((int)GameCheats.DemoMode) ? demoLevels : levels; }
		}

		public int[] LevelTypeCount
		{
			get { return CheatManager.Singleton.IsActive((int)GameCheats.DemoMode) ? demoLevelTypeCount : levelTypeCount; }
		}

		public List<PerkInfo> Perks
		{
			get { return perks; }
		}

		public Dictionary<string,int> PerkIndexByKey
		{
			get
			{
				// The index maps are built lazily from the current lists and never rebuilt. Null
				// entries are skipped, and a duplicate EnumName keeps the last index.
				if (perkIndexByKey == null)
				{
					perkIndexByKey = new Dictionary<string,int>();

					List<PerkInfo> perkList = Perks;

					for (int i = 0; i < perkList.Count; ++i)
					{
						PerkInfo info = perkList[i];

						if (info != null)
							perkIndexByKey[info.EnumName] = i;
					}
				}

				return perkIndexByKey;
			}
		}

		public List<RewardInfo> Rewards
		{
			get { return rewards; }
		}

		public Dictionary<string, int> RewardIndexByKey
		{
			get
			{
				if (rewardIndexByKey == null)
				{
					rewardIndexByKey = new Dictionary<string, int>();

					List<RewardInfo> rewardList = Rewards;

					for (int i = 0; i < rewardList.Count; ++i)
					{
						RewardInfo info = rewardList[i];

						if (info != null)
							rewardIndexByKey[info.EnumName] = i;
					}
				}

				return rewardIndexByKey;
			}
		}

		public bool IsDailyWeekly
		{
			get { return BountyType == BountyTypes.Daily || BountyType == BountyTypes.Weekly; }
		}

		public List<ItemInfo> Items
		{
			get
			{
				return items;
			}
		}

		public Dictionary<string,int> ItemIndexByKey
		{
			get
			{
				if (itemIndexByKey == null)
				{
					itemIndexByKey = new Dictionary<string,int>();

					List<ItemInfo> itemList = Items;

					for (int i = 0; i < itemList.Count; ++i)
					{
						ItemInfo item = itemList[i];

						if (item != null)
							itemIndexByKey[item.EnumName] = i;
					}
				}

				return itemIndexByKey;
			}
		}

		public List<DropTableInfo> DropTables
		{
			get
			{
				return dropTables;
			}
		}

		public List<DropCategoryInfo> DropCategories
		{
			get { return dropCategories; }
		}

		public List<RuneInfo> Runes
		{
			get { return runes; }
		}
		public Dictionary<string, int> RuneIndexByKey
		{
			get
			{
				if (runeIndexByKey == null)
				{
					runeIndexByKey = new Dictionary<string, int>();

					List<RuneInfo> runeList = Runes;

					for (int i = 0; i < runeList.Count; ++i)
					{
						RuneInfo curse = runeList[i];

						if (curse != null)
							runeIndexByKey[curse.EnumName] = i;
					}
				}

				return runeIndexByKey;
			}
		}

		public List<RuneInfo> CursedRunes
		{
			get { return cursedRunes; }
		}
		public Dictionary<string, int> CursedRuneIndexByKey
		{
			get
			{
				if (cursedRuneIndexByKey == null)
				{
					cursedRuneIndexByKey = new Dictionary<string, int>();

					List<RuneInfo> runeList = CursedRunes;

					for (int i = 0; i < runeList.Count; ++i)
					{
						RuneInfo curse = runeList[i];

						if (curse != null)
							cursedRuneIndexByKey[curse.EnumName] = i;
					}
				}

				return cursedRuneIndexByKey;
			}
		}



		public List<LoreInfo> Lores
		{
			get { return lores; }
		}
		public Dictionary<string, int> LoreIndexByKey
		{
			get
			{
				if (loreIndexByKey == null)
				{
					loreIndexByKey = new Dictionary<string, int>();

					List<LoreInfo> loreList = Lores;
					for (int i = 0; i < loreList.Count; ++i)
					{
						LoreInfo info = loreList[i];

						if (info != null)
							loreIndexByKey[info.EnumName] = i;
					}
				}

				return loreIndexByKey;
			}
		}

		public List<RelicInfo> Relics
		{
			get { return relics; }
		}
		public Dictionary<string, int> RelicIndexByKey
		{
			get
			{
				if (relicIndexByKey == null)
				{
					relicIndexByKey = new Dictionary<string, int>();
					List<RelicInfo> relicList = Relics;
					for (int i = 0; i < relicList.Count; ++i)
					{
						RelicInfo info = relicList[i];

						if (info != null)
							relicIndexByKey[info.EnumName] = i;
					}
				}

				return relicIndexByKey;
			}
		}

		public List<MissionVariantInfo> MissionVariants
		{
			get { return missionVariants; }
		}

		public GameCondition Condition
		{
			get;
			set;
		}

		#endregion

		#region Run

		public BountyTypes BountyType
		{
			get { return runProgression.BountyType; }
			private set { runProgression.BountyType = value; }
		}

		public bool IsHardcore
		{
			get { return runProgression.IsHardcore; }
			set { runProgression.IsHardcore = value; }
		}

		public int RunDifficulty
		{
			get { return runProgression.RunDifficulty; }
			private set { runProgression.RunDifficulty = value; }
		}

		public int CoresCollected
		{
			get { return runProgression.CoresCollected; }
			private set { runProgression.CoresCollected = value; }
		}

		public int MissionsCompleted
		{
			get { return runProgression.MissionsCompleted; }
			private set { runProgression.MissionsCompleted = value; }
		}

		public float TotalBountyTime
		{
			get { return runProgression.TotalBountyTime; }
			private set { runProgression.TotalBountyTime = value; }
		}

		public List<MissionInfo> MissionPool
		{
			get { return runProgression.MissionPool; }
		}

		public List<Mission> Missions
		{
			get;
			private set;
		}

		public Mission CurrentMission
		{
			get;
			set;
		}

		public StarfieldView Background
		{
			get;
			set;
		}

		public ResultsInfo Results
		{
			get;
			private set;
		}

		public bool PreventMusicRestarting
		{
			get;
			set;
		}

		public Random LevelRandom
		{
			get;
			set;
		}

		public Random RunRandom
		{
			get;
			set;
		}

		public bool FirstRunOfDay
		{
			get;
			set;
		}

		public PlayerStatus[] PlayerStatuses
		{
			get;
			private set;
		}

		public PathDirections NextWipeDirection
		{
			get;
			set;
		}

		public int[] ScoringStat
		{
			get { return runProgression.ScoringStat; }
		}

		public SongType CurrentSongType
		{
			get;
			private set;
		}

		public RunProgression RunProgression
		{
			get { return runProgression; }
		}

		public bool IsBossHappy
		{
			get { return BountyType == BountyTypes.BountyD || BountyType == BountyTypes.Epic; }
		}

		public int? Daily
		{
			get { return dailyMission; }
		}

		public int? Weekly
		{
			get { return weeklyMission; }
		}

		public bool ChallengesSeedValid
		{
			get { return dailyMission.HasValue && weeklyMission.HasValue; }
		}

		#endregion //Run

		#region Runtime

		public void Init()
		{
			levels = ContextManager.Singleton.LoadContent<List<LevelInfo>>("LevelInfo\\LevelInfo");
			demoLevels = ContextManager.Singleton.LoadContent<List<LevelInfo>>("LevelInfo\\DemoLevelInfo");
			perks = ContextManager.Singleton.LoadContent<List<PerkInfo>>("Perks");
			rewards = ContextManager.Singleton.LoadContent<List<RewardInfo>>("Rewards");
			items = ContextManager.Singleton.LoadContent<List<ItemInfo>>("Items");
			dropTables = ContextManager.Singleton.LoadContent<List<DropTableInfo>>("DropTables");
			dropCategories = ContextManager.Singleton.LoadContent<List<DropCategoryInfo>>("DropCategories");
			runes = ContextManager.Singleton.LoadContent<List<RuneInfo>>("Runes");
			cursedRunes = ContextManager.Singleton.LoadContent<List<RuneInfo>>("CursedRunes");
			lores = ContextManager.Singleton.LoadContent<List<LoreInfo>>("Lores");
			relics = ContextManager.Singleton.LoadContent<List<RelicInfo>>("Relics");

			missionVariants = ContextManager.Singleton.LoadContent<List<MissionVariantInfo>>("MissionVariants");
			// Variants are bucketed once by rarity, per environment and for daily runs, and the
			// buckets are indexed by the DropRarity value. Init must run only once, or the buckets
			// fill up with duplicates.
			for (int i = 0; i < missionVariants.Count; ++i)
			{
				MissionVariantInfo variant = missionVariants[i];

				for (int k = 0; k < (byte)EnvironmentTypes.Count; ++k)
				{
					DropRarity rarity = variant.RarityPerEnvironment[k];
					if (rarity != DropRarity.None)
					{
						List<MissionVariantInfo>[] rarityList = variantPerRarityPerEnvironmentMap[(EnvironmentTypes)k];
						rarityList[(byte)rarity].Add(variant);
					}
				}

				if (variant.RarityRunDaily != DropRarity.None)
					variantPerRarityRunDaily[(byte)variant.RarityRunDaily].Add(variant);
			}

			Array.Clear(levelTypeCount, 0, levelTypeCount.Length);
			Array.Clear(demoLevelTypeCount, 0, demoLevelTypeCount.Length);
			for (int i = 0; i < levels.Count; ++i)
				levelTypeCount[(int)levels[i].LevelType]++;
			for (int i = 0; i < demoLevels.Count; ++i)
				demoLevelTypeCount[(int)demoLevels[i].LevelType]++;

			FirstRunOfDay = true;

			SetupBountiesLeaderboard();
			UpdateChallengeInfo();
		}

		public void UpdateChallengeInfo()
		{
			DateTime now = DateTime.Now;
			// The seeds are refetched once per calendar day or after a failed fetch, and never
			// while a fetch thread is still running.
			if (lastChallengeFetch.Day != now.Day || !ChallengesSeedValid)
			{
				if (challengeFetchThread == null || !challengeFetchThread.IsAlive)
				{
					challengeFetchThread = new Thread(doFetchDailyWeekly);
					challengeFetchThread.Start();

					lastChallengeFetch = now;

					// The leaderboard keys are set up right away, without waiting for the fetch
					// thread to finish.
					SetupChallengesLeaderboard();
				}
			}
		}

		private void doFetchDailyWeekly()
		{
			string d = string.Empty;
			string w = string.Empty;

			try
			{
				// The fetch runs on a worker thread. A missing or non-numeric response leaves both
				// seeds null, so daily and weekly runs then fall back to random seeds.
				d = WebServices.GetRequest(RANDOM_URL, DAILY_FILE);
				w = WebServices.GetRequest(RANDOM_URL, WEEKLY_FILE);

				if (d.Length > 0)
					dailyMission = Convert.ToInt32(d);
				if (w.Length > 0)
					weeklyMission = Convert.ToInt32(w);

				log.Debug($"Daily: {d}; Weekly: {w}");
			}
			catch (Exception)
			{
				dailyMission = null;
				weeklyMission = null;
			}
		}

		public static void SetupChallengesLeaderboard()
		{
			LeaderboardManagerBase lbManager = LeaderboardManagerBase.Singleton;
			if (lbManager == null)
				return;

			// Leaderboard keys combine the day or week number with the last digit of the year from
			// network time. The existing boards are renamed in place, and boards are added only on
			// first setup.
			DateTime now = DateHelper.GetNistTime();
			int day = now.DayOfYear;
			int week = now.GetWeekOfYear();
			string baseDaily = string.Format("Daily{0}", day);
			string baseWeekly = string.Format("Weekly{0}", week);

			for (int i = 0; i < 2; ++i)
			{
				LeaderboardData.LeaderboardInfo info = LeaderboardData.LEADERBOADS[i];

				string dailyKey = string.Format("{0}_{2}_{1}", baseDaily, info.Key, now.Year % 10);
				string weeklyKey = string.Format("{0}_{2}_{1}", baseWeekly, info.Key, now.Year % 10);

				if (BountyData.BOUNTIES[(int)BountyTypes.Daily].Leaderboards[i] != -1)
				{
					int existingIndex = BountyData.BOUNTIES[(int)BountyTypes.Daily].Leaderboards[i];
					((Leaderboard)lbManager.Leaderboards[existingIndex]).Key = dailyKey;
				}
				else
				{
					lbManager.Add(new Leaderboard((int)info.Name, dailyKey, info.SortMode, info.DisplayType));
					BountyData.BOUNTIES[(int)BountyTypes.Daily].Leaderboards[i] = lbManager.Leaderboards.Count - 1;
				}

				if (BountyData.BOUNTIES[(int)BountyTypes.Weekly].Leaderboards[i] != -1)
				{
					int existingIndex = BountyData.BOUNTIES[(int)BountyTypes.Weekly].Leaderboards[i];
					((Leaderboard)lbManager.Leaderboards[existingIndex]).Key = weeklyKey;
				}
				else
				{
					lbManager.Add(new Leaderboard((int)info.Name, weeklyKey, info.SortMode, info.DisplayType));
					BountyData.BOUNTIES[(int)BountyTypes.Weekly].Leaderboards[i] = lbManager.Leaderboards.Count - 1;
				}
			}
		}

		/// <summary>
		/// Registers the boards of each bounty that has them, one per LeaderboardType for the
		/// normal runs and one for the hardcore runs, keyed by the bounty's name.
		/// </summary>
		public static void SetupBountiesLeaderboard()
		{
			LeaderboardManagerBase lbManager = LeaderboardManagerBase.Singleton;
			if (lbManager == null)
				return;

			for (int b = 0; b < BountyData.BOUNTIES.Length; ++b)
			{
				BountyInfo bounty = BountyData.BOUNTIES[b];
				if (!bounty.HasLeaderboard)
					continue;

				for (int i = 0; i < LeaderboardData.LEADERBOADS_COUNT; ++i)
				{
					LeaderboardData.LeaderboardInfo info = LeaderboardData.LEADERBOADS[i];
					if (bounty.Leaderboards[i] == -1)
					{
						lbManager.Add(new Leaderboard((int)info.Name, string.Format("{0}_{1}", (BountyTypes)b, info.Key), info.SortMode, info.DisplayType));
						bounty.Leaderboards[i] = lbManager.Leaderboards.Count - 1;
					}
					if (bounty.HardcoreLeaderboards[i] == -1)
					{
						lbManager.Add(new Leaderboard((int)info.Name, string.Format("{0}Hardcore_{1}", (BountyTypes)b, info.Key), info.SortMode, info.DisplayType));
						bounty.HardcoreLeaderboards[i] = lbManager.Leaderboards.Count - 1;
					}
				}
			}
		}

		public void RestartRun()
		{
			List<PlayerInfo> players = PlayerManager.Singleton.Players;
			for (int i = 0; i < players.Count; ++i)
			{
				PlayerStatuses[i].Save = (SaveGame)players[i].Save;
				PlayerStatuses[i].Reset();
			}
		}

		public void UpdateRunDifficulty()
		{
			if (BountyType != BountyTypes.None)
			{
				if (!IsDailyWeekly)
				{
					if (BountyType == BountyTypes.Epic)
					{
						// An epic run follows the first-difficulty table while cores are fewer
						// than its length, then cycles the looping table by core count.
						if (CoresCollected < BountyData.INFINITE_RUN_FIRST_DIFFICULTY.Length)
							RunDifficulty = BountyData.INFINITE_RUN_FIRST_DIFFICULTY[CoresCollected % BountyData.INFINITE_RUN_FIRST_DIFFICULTY.Length];
						else
							RunDifficulty = BountyData.INFINITE_RUN_LOOPING_DIFFICULTY[CoresCollected % BountyData.INFINITE_RUN_LOOPING_DIFFICULTY.Length];
					}
					else
					{
						int[] difficultyTable = IsHardcore ? BountyData.BOUNTIES[(int)BountyType].DifficultyHardcore : BountyData.BOUNTIES[(int)BountyType].Difficulty;
						// Core counts past the end of the table hold at the last difficulty.
						RunDifficulty = difficultyTable[ParisMath.Clamp(CoresCollected, 0, difficultyTable.Length - 1)];
					}
				}
				else
					RunDifficulty = dailyDifficultyTable[ParisMath.Clamp(CoresCollected, 0, dailyDifficultyTable.Length - 1)];
			}
			else
				RunDifficulty = 0;
		}

		public void RestoreProgression(RunProgression progression)
		{
			runProgression = progression;

			// HP is saved before the effects are rebuilt and written back afterwards. Reset and
			// AddEffect may change HP, and the saved values must win.
			int savedHP = RunProgression.HP;
			int savedMaxHP = RunProgression.MaxHP;

			// Reseeding from RunSeed does not replay draws made before the save, so missions
			// generated after a restore may not match an uninterrupted run.
			Singleton.RunRandom = new MersenneTwister(RunProgression.RunSeed);

			PlayerStatuses[0].Reset();

			foreach (var perkID in RunProgression.CollectedPerks)
				PlayerStatuses[0].AddEffect(Perks[(int)perkID]);

			foreach (RuneType runeType in RunProgression.CollectedRunes)
				PlayerStatuses[0].AddEffect(Runes[(int)runeType]);

			int itemIndex;
			if (!string.IsNullOrEmpty(RunProgression.CurrentSubweapon))
			{
				itemIndex = -1;
				if (ItemIndexByKey.TryGetValue(RunProgression.CurrentSubweapon, out itemIndex))
				{
					PlayerStatuses[0].SlottedEffects[1] = Items[itemIndex];
				}
			}

			RunProgression.HP = savedHP;
			RunProgression.MaxHP = savedMaxHP;

			Missions.Clear();
			Missions.AddRange(RunProgression.CurrentMissions);

			if (!DropManager.Singleton.DropSavingEnabled)
			{
				DropManager.Singleton.RestoreFromBackupSequences();
				DropManager.Singleton.DropSavingEnabled = true;
			}
		}

		public void ResetBounty(BountyTypes bountyType)
		{
			this.RunProgression.Reset();

			BountyType = bountyType;

			bool dropRandomSeeding = false;
			// Daily and weekly runs use the fetched seed, so every player gets the same run. If
			// the fetch failed, they fall back to a random seed.
			if (bountyType == BountyTypes.Daily && Singleton.Daily.HasValue)
			{
				this.RunProgression.RunSeed = Singleton.Daily.Value;
				dropRandomSeeding = false;
			}
			else if (bountyType == BountyTypes.Weekly && Singleton.Weekly.HasValue)
			{
				this.RunProgression.RunSeed = Singleton.Weekly.Value;
				dropRandomSeeding = false;
			}
			else
			{
				this.RunProgression.RunSeed = ParisMath.GetRandom(0, int.MaxValue - 1);
				dropRandomSeeding = true;
			}

			// Fixed-seed runs must not disturb the player's saved drop sequences. Those sequences
			// are backed up and saving is disabled, then restored on the next randomly seeded run.
			if (!DropManager.Singleton.DropSavingEnabled && dropRandomSeeding == true)
			{
				DropManager.Singleton.RestoreFromBackupSequences();
				DropManager.Singleton.DropSavingEnabled = true;
			}
			else if (DropManager.Singleton.DropSavingEnabled && dropRandomSeeding == false)
			{
				DropManager.Singleton.SaveToBackupSequences();
				DropManager.Singleton.DropSavingEnabled = false;
			}

			Singleton.RunRandom = new MersenneTwister(RunProgression.RunSeed);

			if (IsDailyWeekly)
			{
				// The daily difficulty starts at 1..5, then rises by the two
				// smallest-after-shuffle increments in sorted order, and each step is clamped to
				// 1..7. For example, base 3 with increments 1 and 2 gives 3, 4, 6.
				int baseDifficulty = ParisMath.GetRandom(RunRandom, 1, 5);
				List<int> difficultyIncrements = new List<int>(LevelRandomizerSettings.DAILY_DIFFICULTY_INCREMENTS);
				Helpers.Shuffle(difficultyIncrements, RunRandom);
				difficultyIncrements.RemoveRange(2, difficultyIncrements.Count - 2);
				difficultyIncrements.Sort();
				int current = baseDifficulty;
				for (int i = 0; i < 3; ++i)
				{
					dailyDifficultyTable[i] = ParisMath.Clamp(current, 1, 7);
					current += difficultyIncrements[Math.Min(i, difficultyIncrements.Count - 1)];
				}
			}

			UpdateRunDifficulty();

			CurrentMission = null;

			Missions.Clear();
			UpdateMissionPool();

			if (CheatManager.Singleton.IsActive((int)GameCheats.GhostShip))
			{
				MissionPool.Add(new MissionInfo(MissionTypes.GhostShip, GetEnvironmentForGhostShip(BountyType)));
				RunProgression.MissionOrder.Add(MissionPool.Count - 1);
				RunProgression.MissionIndex = RunProgression.MissionOrder.Count - 1;
			}

			if (CheatManager.Singleton.IsActive((int)GameCheats.DesertLevel))
			{
				MissionPool.Add(new MissionInfo(MissionTypes.DesertLevel, EnvironmentTypes.Desert));
				RunProgression.MissionOrder.Add(MissionPool.Count - 1);
				RunProgression.MissionIndex = RunProgression.MissionOrder.Count - 1;
			}

			musicUsingAlternative = false;
			// The alternative-music weights start slightly below zero, so no environment can pick
			// alternative music on its first level.
			for (int i = 0; i < musicAlternativeRandomWeights.Length; ++i)
				musicAlternativeRandomWeights[i] = MUSIC_ALTERNATIVE_START_WEIGHT_BASE + ParisMath.GetRandom(RunRandom) * MUSIC_ALTERNATIVE_START_WEIGHT_RANDOM;
		}

		public void IncrementMissionCompletedCount()
		{
			MissionsCompleted++;
		}

		public void CompleteMission()
		{
			if (CurrentMission != null)
			{
				if (CurrentMission.Info.Type == MissionTypes.Tutorial)
					AddCoreCollected();

				SPGameContext context = ContextManager.Singleton.CurrentContext as SPGameContext;
				if (context != null)
					TotalBountyTime += context.TotalMissionTime;
			}

			UpdateRunDifficulty();

			// Daily and weekly runs do not count completed missions here. PrepareResults compares
			// MissionsCompleted against MAX_MISSION_CHOICES for those runs, so their count comes
			// from IncrementMissionCompletedCount.
			if (!IsDailyWeekly)
			{
				MissionsCompleted++;
			}

			UpdateMissionPool();

			bool ghostShipForced = false;
			BountyInfo bountyInfo = BountyType != BountyTypes.None ? BountyData.BOUNTIES[(int)BountyType] : null;
			// The ghost ship replaces the whole pool. It needs 3 or more curses, 2 completed
			// missions and a bounty that has one, and it happens at most once per run.
			if (((CheatManager.Singleton.IsActive((int)GameCheats.GhostShip)
				|| (RunProgression.CursesApplied >= 3 && !IsDailyWeekly && !RunProgression.GhostShipEncountered && MissionsCompleted >= 2 && bountyInfo != null && bountyInfo.HasGhostShip))) && !ghostShipForced)
			{
				MissionPool.Clear();
				RunProgression.MissionOrder.Clear();
				MissionPool.Add(new MissionInfo(MissionTypes.GhostShip, GetEnvironmentForGhostShip(BountyType)));
				RunProgression.MissionOrder.Add(MissionPool.Count - 1);
				RunProgression.MissionIndex = RunProgression.MissionOrder.Count - 1;
				RunProgression.GhostShipEncountered = true;
				RunProgression.WasSpecialMission = true;
				ghostShipForced = true;
			}

			// Desert access is decided only at exactly the second completed mission, using
			// ScoringStat[1] of 30 or less.
			if (MissionsCompleted == 2 && ScoringStat[1] <= 30)
				RunProgression.DesertRequirementsMet = true;

			if (CheatManager.Singleton.IsActive((int)GameCheats.DesertLevel)
				|| (RunProgression.DesertRequirementsMet && !IsDailyWeekly && !RunProgression.DesertEncountered && MissionPool.Count > 1 && !ghostShipForced))
			{
				MissionPool.Add(new MissionInfo(MissionTypes.DesertLevel, EnvironmentTypes.Desert));
				RunProgression.MissionOrder.Add(MissionPool.Count - 1);
				RunProgression.MissionIndex = RunProgression.MissionOrder.Count - 1;
				RunProgression.DesertEncountered = true;
				RunProgression.WasSpecialMission = true;
				// Reusing this flag has no later effect in this method, since it is only read
				// before this point.
				ghostShipForced = true;
			}

			CreateCurrentMissions();

			List<PlayerInfo> players = PlayerManager.Singleton.Players;
			for (int i = 0; i < players.Count; ++i)
				PlayerStatuses[i].CompleteMission();
		}

		public void CreateCurrentMissions()
		{
			int missionCount = Math.Min(RunProgression.MissionPool.Count, MAX_MISSION_CHOICES);

			if (IsDailyWeekly)
				missionCount = 1;

			RunProgression.CurrentMissions.Clear();
			for (int i = 0; i < missionCount; ++i)
				RunProgression.CurrentMissions.Add(CreateMission());
		}

		public void AddCoreCollected()
		{
			if (CurrentMission != null)
			{
				if ((BountyType != BountyTypes.DemoBounty && BountyType != BountyTypes.None) || (BountyType == BountyTypes.DemoBounty && CurrentMission.Info.Type != MissionTypes.Tutorial))
				{
					CoresCollected += CurrentMission.Cores;
				}
			}
		}

		private void RepopulateCursedVariantList()
		{
			cursedVariantIndexes.Clear();
			for (int i = 0; i < MissionVariants.Count; ++i)
			{
				MissionVariantInfo info = MissionVariants[i];

				if (info != null && info.HasCurse)
					cursedVariantIndexes.Add(i);
			}

			Helpers.Shuffle(cursedVariantIndexes, RunRandom);
		}

		private void UpdateMissionPool()
		{
			MissionTable[] missionTables = BountyType != BountyTypes.None ? BountyData.BOUNTIES[(int)BountyType].MissionTables : null;
			if (missionTables == null || missionTables.Length == 0)
			{
				MissionPool.Clear();
				RunProgression.MissionOrder.Clear();
				return;
			}

			// This is rerolled every time the pool updates, so the first curse can appear within 0
			// to 2 missions.
			RunProgression.CursedMissionNext = ParisMath.GetRandom(RunRandom, 0, 2);

			int coresCollected = CoresCollected;
			// In demo bounties the milestone is faked from progress. After the tutorial it acts as
			// 1 core, and after the next mission it acts as 2.
			if (BountyType == BountyTypes.DemoBounty)
			{
				if (CoresCollected == 0 && CurrentMission != null && CurrentMission.Info.Type == MissionTypes.Tutorial)
					coresCollected = 1;
				else if (CoresCollected == 1 && CurrentMission != null)
					coresCollected = 2;
			}
			else if (BountyType == BountyTypes.Epic)
				coresCollected = CoresCollected % BountyData.BOUNTIES[(int)BountyTypes.BountyD].CoresTotal;

			int newMissionMilestone = 0;
			MissionTable overrideExclusive = null;
			// Tables are assumed to be in ascending Cores order. The last table whose threshold
			// has been reached becomes the current milestone.
			for (int i = 0; i < missionTables.Length; ++i)
			{
				if (coresCollected >= missionTables[i].Cores)
				{
					overrideExclusive = missionTables[i];
					newMissionMilestone = overrideExclusive.Cores;
				}
			}

			// The pool is rebuilt only when the milestone changes or after a special mission
			// replaced it. Otherwise the shuffled order continues across missions.
			if (RunProgression.CurrentMissionMilestone != newMissionMilestone || RunProgression.WasSpecialMission)
			{
				RunProgression.WasSpecialMission = false;
				MissionPool.Clear();

				if (overrideExclusive != null && overrideExclusive.Exclusive)
				{
					for (int i = 0; i < overrideExclusive.Items.Length; ++i)
						MissionPool.Add(overrideExclusive.Items[i]);
				}
				else
				{
					for (int i = 0; i < missionTables.Length; ++i)
					{
						MissionTable missionTable = missionTables[i];

						if (newMissionMilestone >= missionTable.Cores)
						{
							// A table with RemovePreviousPool drops the missions collected from
							// lower milestones, so only the later tables contribute.
							if (missionTable.RemovePreviousPool)
								MissionPool.Clear();

							for (int k = 0; k < missionTable.Items.Length; ++k)
								MissionPool.Add(missionTable.Items[k]);
						}
					}
				}

				RunProgression.MissionIndex = 0;
				RunProgression.MissionOrder.Clear();

				for (int i = 0; i < RunProgression.MissionPool.Count; ++i)
					RunProgression.MissionOrder.Add(i);

				Helpers.Shuffle(RunProgression.MissionOrder, RunRandom);

				RunProgression.CurrentMissionMilestone = newMissionMilestone;
			}

			if (CheatManager.Singleton.IsActive((int)GameCheats.BossStage))
			{
				MissionPool.Clear();
				RunProgression.MissionOrder.Clear();

				switch ((BossStageCheat)CheatManager.Singleton.GetValue((int)GameCheats.BossStage))
				{
					case BossStageCheat.Bullseye:
						MissionPool.Add(new MissionInfo(MissionTypes.BossBullseye, EnvironmentTypes.WoodenShip));
						break;
					case BossStageCheat.Goldfeathers:
						MissionPool.Add(new MissionInfo(MissionTypes.BossMechanary, EnvironmentTypes.Factory));
						break;
					case BossStageCheat.VonGuu:
						MissionPool.Add(new MissionInfo(MissionTypes.BossVonGuu, EnvironmentTypes.Medieval));
						break;
					case BossStageCheat.Gwarlock:
						MissionPool.Add(new MissionInfo(MissionTypes.BossGwarlock, EnvironmentTypes.Medieval));
						break;
				}

				RunProgression.MissionOrder.Add(MissionPool.Count - 1);
				RunProgression.MissionIndex = RunProgression.MissionOrder.Count - 1;
			}
		}

		public BountyTypes GetPrecedingBounty(BountyTypes bountyType)
		{
			switch (bountyType)
			{
				case BountyTypes.BountyA: return BountyTypes.None;
				case BountyTypes.BountyB: return BountyTypes.BountyA;
				case BountyTypes.BountyC: return BountyTypes.BountyB;
				case BountyTypes.BountyD: return BountyTypes.BountyC;
			}
			return BountyTypes.None;
		}

		public BountyTypes GetBountyForMission(MissionTypes missionType)
		{
			switch (missionType)
			{
				case MissionTypes.BossBullseye: return BountyTypes.BountyA;
				case MissionTypes.BossMechanary: return BountyTypes.BountyB;
				case MissionTypes.BossVonGuu: return BountyTypes.BountyC;
				case MissionTypes.BossGwarlock: return BountyTypes.BountyD;
			}
			return BountyTypes.None;
		}

		public EnvironmentTypes GetEnvironmentForGhostShip(BountyTypes bountyType)
		{
			switch (bountyType)
			{
				case BountyTypes.BountyB: return EnvironmentTypes.WoodenShip;
				case BountyTypes.BountyC: return EnvironmentTypes.Factory;
				case BountyTypes.BountyD: return EnvironmentTypes.Medieval;
				default: return EnvironmentTypes.WoodenShip;
			}
		}

		public Mission CreateEndGameMission(MissionInfo missionInfo)
		{
			Mission mission = new Mission();
			Missions.Add(mission);

			mission.Cores = 0;
			mission.Info = missionInfo;
			mission.MissionGroupIndex = MissionsCompleted;
			mission.Name = LocID.Count;
			mission.Description = LocID.Count;
			mission.Difficulty = 0;
			mission.EnvironmentIcon = new EnvironmentIconInfo();

			return mission;
		}

		public Mission CreateMission()
		{
			BountyInfo bountyInfo = BountyType != BountyTypes.None ? BountyData.BOUNTIES[(int)BountyType] : null;

			// MissionOrder holds indices into MissionPool in shuffled order, and MissionIndex is
			// the cursor into that order. The two lists must always be rebuilt together.
			MissionInfo missionInfo = MissionPool[RunProgression.MissionOrder[RunProgression.MissionIndex]];
			RunProgression.MissionIndex++;

			if (missionInfo.Type == MissionTypes.GhostShip || missionInfo.Type == MissionTypes.DesertLevel)
			{
				// Ghost ship and desert missions are one-shot, so they are removed from the pool
				// once drawn. The order list holds pool indices, and the pool index is removed
				// from it by value.
				int occurrence = MissionPool.IndexOf(missionInfo);
				MissionPool.Remove(missionInfo);
				RunProgression.MissionOrder.Remove(occurrence);
			}

			// Once the order list is used up, it is sorted back to a canonical order before
			// reshuffling. This makes the next sequence depend only on RunRandom and not on the
			// previous shuffle.
			if (RunProgression.MissionIndex >= RunProgression.MissionOrder.Count)
			{
				RunProgression.MissionOrder.Sort();
				Helpers.Shuffle(RunProgression.MissionOrder, RunRandom);
				RunProgression.MissionIndex = 0;
			}

			// Missions is trimmed once it exceeds 32 entries, so old missions do not pile up. The
			// group look-back loops only ever need the current group.
			if (Missions.Count > 32)
				Missions.Clear();

			Mission mission = new Mission();
			Missions.Add(mission);

			mission.Cores = 1;
			mission.Info = missionInfo;
			mission.MissionGroupIndex = MissionsCompleted;

			EnvironmentInfo environmentInfo = EnvironmentData.INFO[(int)missionInfo.Environment];

			int totalDifficulty = 0;

			BountyTypes bossBounty = GetBountyForMission(missionInfo.Type);

			// Mission types below 4 are the generated level types. Their name table at index 0 is
			// shared, and the table at the type's own index is specific to that type.
			if ((byte)missionInfo.Type < 4)
			{
				int generalNameArraySize = environmentInfo.Names[0].Length;
				int typeNameArraySize = environmentInfo.Names[(byte)missionInfo.Type].Length;
				// Both name tables are treated as one combined range. For example, with 5 general
				// names and 3 type names, a roll of 0..4 picks a general name and 5..7 picks type
				// name 0..2.
				int sumArraySize = ParisMath.GetRandom(RunRandom, 0, generalNameArraySize + typeNameArraySize - 1);

				if (sumArraySize < generalNameArraySize)
					mission.Name = environmentInfo.Names[0][sumArraySize];
				else
					mission.Name = environmentInfo.Names[(byte)missionInfo.Type][sumArraySize - generalNameArraySize];

				// The lower bound is RunDifficulty / 2 clamped to 1..4 and the upper bound is
				// RunDifficulty clamped to 0..4. At difficulty 0 this asks for a value between 1
				// and 0, and the variant count comes from whatever ParisMath.GetRandom returns for
				// that inverted range. At difficulty 6 it picks 3 or 4.
				int variantCount = ParisMath.GetRandom(RunRandom, ParisMath.Clamp(RunDifficulty / 2, 1, 4), ParisMath.Clamp(RunDifficulty, 0, 4));
				// A zero-variant mission is allowed only once in a group. If an earlier mission in
				// the same group already showed no visible variants, this one gets one variant so
				// the choices differ.
				if (variantCount == 0 && Missions.Count > 1)
				{
					//Look for an older mission in this environmental set
					for (int i = Missions.Count - 2; i >= 0; --i)
					{
						Mission oldMission = Missions[i];

						if (oldMission.MissionGroupIndex != mission.MissionGroupIndex)
							break;		//We're past the previous set of three missions!

						int totalVariantsCount = 0;
						for (int k = 0; k < oldMission.Variants.Length; ++k)
						{
							// The index k walks this mission's variant counts, so
							// MissionVariants[k] is the variant that count belongs to; both arrays
							// are indexed by variant index.
							MissionVariantInfo oldVariantInfo = MissionVariants[k];
							if (!oldVariantInfo.IsHiddenVariant)
								if (!IsDailyWeekly && oldVariantInfo.Environment != EnvironmentTypeFlags.None
									|| (IsDailyWeekly && oldVariantInfo.AvailableInDaily == true))
									totalVariantsCount += oldMission.Variants[k];
						}

						if (totalVariantsCount == 0)
						{
							variantCount++;
							break;
						}
					}
				}
				bool dailyUniqueHack = false;
				if (BountyType == BountyTypes.DemoBounty)
				{
					variantCount = 0;
					dailyUniqueHack = true;
				}

				// The retry loop redraws the variants up to 50 times while this mission's visible
				// variant counts match those of another mission in its group. The flag doubles as
				// the loop exit: it is set to true after each draw and cleared again when a repeat
				// is found.
				for (int loop = 0; !dailyUniqueHack && loop < 50; loop++)
				{
					mission.ClearVariants();

					for (int i = 0; i < variantCount; ++i)
					{
						bool found = false;
						int attempts = 0;

						// Attempts are capped at the size of the variant table, so a rarity bucket
						// with no eligible or non-stacking variants cannot loop forever. In that
						// case the slot is simply left empty.
						while (!found && attempts < MissionVariants.Count)
						{
							double rnd = ParisMath.GetRandom(RunRandom);
							DropRarity rarity = DropRarity.None;
							// The rarity split is 15% Rare, 36% Uncommon and 49% Common. The
							// second test subtracts 0.15, so rnd values from 0.15 to 0.51 map to
							// Uncommon.
							if (rnd < 0.15f)
								rarity = DropRarity.Rare;
							else if (rnd - 0.15f < 0.36f)
								rarity = DropRarity.Uncommon;
							else
								rarity = DropRarity.Common;

							List<MissionVariantInfo>[] mercenaryList;
							if (IsDailyWeekly)
								mercenaryList = variantPerRarityRunDaily;
							else
								mercenaryList = variantPerRarityPerEnvironmentMap[missionInfo.Environment];

							// The pick assumes the chosen rarity bucket is not empty. With Count 0
							// the range becomes 0..-1, and indexing the bucket would then throw.
							int index = ParisMath.GetRandom(RunRandom, 0, mercenaryList[(int)rarity].Count - 1);
							int variantIndex = MissionVariants.IndexOf(mercenaryList[(int)rarity][index]);
							MissionVariantInfo info = MissionVariants[variantIndex];
							bool direct =
								IsDailyWeekly ?
								info.AvailableInDaily :
								(1 << (byte)missionInfo.Environment & (byte)info.Environment) != 0;
							if (direct && info.MinimumCoresRequired <= CoresCollected)
							{
								// A variant that is already present is added again only when it is
								// marked Stacking. Otherwise the draw counts as a failed attempt.
								if (mission.Variants[variantIndex] == 0 || info.Stacking)
								{
									mission.AddVariant(variantIndex);
									found = true;
								}
							}

							if (!found)
								attempts++;
						}
					}

					dailyUniqueHack = true;
					if (Missions.Count > 1)
					{
						//Look for an older mission in this environmental set
						for (int i = Missions.Count - 2; i >= 0; --i)
						{
							Mission oldMission = Missions[i];

							if (oldMission.MissionGroupIndex != mission.MissionGroupIndex)
								break;      //We're past the previous set of three missions!

							bool repeat = true;
							for (int k = 0; k < oldMission.Variants.Length; ++k)
							{
								MissionVariantInfo oldVariantInfo = MissionVariants[k];

								if (!oldVariantInfo.IsHiddenVariant &&
									oldMission.Variants[k] != mission.Variants[k])
								{
									repeat = false;
									break;
								}
							}

							if (repeat)
							{
								dailyUniqueHack = false;
								break;
							}
						}
					}
				}

				// CursedMissionNext counts down per generated mission. Setting it to 999 after a
				// curse effectively stops further curses until UpdateMissionPool rerolls it to
				// 0..2.
				if (RunProgression.CursedMissionNext == 0)
				{
					if (((bountyInfo != null && bountyInfo.HasGhostShip) && MissionsCompleted >= 1))
					{
						RunProgression.CursedMissionNext = 999;

						//Single or no variant will be cursed
						if (cursedVariantIndexes.Count == 0)
							RepopulateCursedVariantList();

						int randomCurse = cursedVariantIndexes[cursedVariantIndexes.Count - 1];
						cursedVariantIndexes.RemoveAt(cursedVariantIndexes.Count - 1);

						// The curse is not added a second time if the mission already rolled the
						// same variant.
						if (mission.Variants[randomCurse] == 0)
							mission.AddVariant(randomCurse);
					}
				}
				else
				{
					RunProgression.CursedMissionNext--;
				}

				if (MissionsCompleted < 1 || CheatManager.Singleton.IsActive((int)GameCheats.DemoMode) && MissionsCompleted < 2)
				{
					mission.AddVariant((int)MissionVariant.BridgeCards);
				}

				if (BountyType == BountyTypes.BountyA || CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
				{
					mission.AddVariant((int)MissionVariant.RelicShop);
					mission.AddVariant((int)MissionVariant.Library);
				}

				if (BountyType == BountyTypes.BountyB)
					mission.AddVariant((int)MissionVariant.Rich);

				if (MissionsCompleted % 2 != 0 && !CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
				{
					mission.AddVariant((int)MissionVariant.LessTreasure);
				}

				mission.VariantStats.LibraryRoom.Merge(PlayerStatuses[0].Stats.MoreLibraryVariant);
				mission.VariantStats.RelicShopRoom.Merge(PlayerStatuses[0].Stats.MoreRelicShops);

				// Difficulty is the run difficulty plus the variant-stat bonus plus each variant's
				// modifier times its count. The result is clamped at 0 further below, so negative
				// modifiers cannot push it under zero.
				totalDifficulty += (int)mission.VariantStats.Difficulty;

				for (int i = 0; i < mission.Variants.Length; ++i)
					totalDifficulty += mission.Variants[i] * MissionVariants[i].DifficultyModifier;

				AnimationData.DestinationscreenAnimList[] backgrounds = EnvironmentData.BACKGROUND_IMAGES[ParisMath.GetRandom(RunRandom, 0, EnvironmentData.BACKGROUND_IMAGES.Length - 1)];
				mission.BackgroundUnselected = backgrounds[0];
				mission.BackgroundSelected = backgrounds[1];

				mission.EnvironmentIcon = environmentInfo.Small;

				switch (missionInfo.Type)
				{
					case MissionTypes.RandomSmall:
						mission.EnvironmentIcon = environmentInfo.Small;
						break;
					case MissionTypes.RandomMedium:
						mission.EnvironmentIcon = environmentInfo.Medium;
						break;
					case MissionTypes.RandomLarge:
						mission.EnvironmentIcon = environmentInfo.Large;
						break;
				}
			}
			else if (bossBounty != BountyTypes.None)
			{
				BountyInfo bounty = BountyData.BOUNTIES[(int)bossBounty];

				AnimationData.DestinationscreenAnimList[] backgrounds = EnvironmentData.BACKGROUND_IMAGES[0];
				mission.BackgroundUnselected = backgrounds[0];
				mission.BackgroundSelected = backgrounds[1];

				mission.Name = bounty.Name;
				mission.Title = bounty.Title;
				mission.Description = bounty.Description;

				EnvironmentIconInfo missionIcon = null;
				if (!EnvironmentData.BOSS_SHIP_ICONS.TryGetValue(bossBounty, out missionIcon))
					missionIcon = EnvironmentData.BOSS_SHIP_ICONS[BountyTypes.BountyA];
				mission.EnvironmentIcon = missionIcon;
			}
			else if (mission.Info.Type == MissionTypes.GhostShip)
			{
				AnimationData.DestinationscreenAnimList[] backgrounds = EnvironmentData.BACKGROUND_IMAGES[ParisMath.GetRandom(RunRandom, 0, EnvironmentData.BACKGROUND_IMAGES.Length - 1)];
				mission.BackgroundUnselected = backgrounds[2];
				mission.BackgroundSelected = backgrounds[2];
				mission.Name = LocID.destinationGhostShip;
				mission.EnvironmentIcon = EnvironmentData.GHOST_SHIP_ICON;
				mission.Cores = 0;

				mission.AddVariant((int)MissionVariant.GhostShip);
			}
			else if (mission.Info.Type == MissionTypes.DesertLevel)
			{
				AnimationData.DestinationscreenAnimList[] backgrounds = EnvironmentData.BACKGROUND_IMAGES[ParisMath.GetRandom(RunRandom, 0, EnvironmentData.BACKGROUND_IMAGES.Length - 1)];
				mission.BackgroundUnselected = backgrounds[0];
				mission.BackgroundSelected = backgrounds[1];

				mission.Name = LocID.destinationDesertLarge;
				mission.EnvironmentIcon = EnvironmentData.INFO[(byte)EnvironmentTypes.Desert].Large;
				mission.Cores = 0;
			}

			mission.Difficulty = Math.Max(RunDifficulty + totalDifficulty, 0);
			// The level seed is drawn from RunRandom last, so given the run seed the whole
			// sequence of mission choices and their levels is reproducible. Daily and weekly runs
			// rely on this to give the same seed the same missions.
			mission.LevelSeed = ParisMath.GetRandom(RunRandom, 0, int.MaxValue - 1);

			return mission;
		}

		private void ApplyTestVariant(Mission mission)
		{
			string[] args = global::System.Environment.GetCommandLineArgs();
			foreach (string arg in args)
				if (arg.StartsWith("-testvariant="))
				{
					string[] variants = arg.Substring(arg.IndexOf('=') + 1).Split('+');
					foreach (string variant in variants)
					{
						int index = -1;
						foreach (MissionVariantInfo info in MissionVariants)
						{
							++index;
							if (info.EnumName.ToLower() == variant.ToLower())
								break;
						}
						if (index >= 0)
							mission.AddVariant(index);
					}
				}
		}

		public bool ShouldLoadMenuAfterMission()
		{
			if ((BountyType == BountyTypes.DemoTutorialAndSingleMission) && (MissionsCompleted == 1) ||
			     (BountyType == BountyTypes.DemoBounty) && (MissionsCompleted >= 1))
				return false;
			else
				return true;
		}

		public bool ShouldRestartDemoBounty()
		{
			if (CurrentMission != null)
			{
				if ((BountyType == BountyTypes.DemoSingleMission) && (MissionsCompleted >= 1) ||
					 (BountyType == BountyTypes.DemoTutorialAndSingleMission) && (MissionsCompleted >= 2) ||
					 (BountyType == BountyTypes.DemoBounty) && (MissionsCompleted >=3))
					return true;
				else
					return false;
			}
			// With no current mission the demo always restarts.
			return true;
		}
		

		public void AdvanceDemoBounty()
		{
			if (CurrentMission != null && CurrentMission.Info.Type == MissionTypes.Tutorial)
			{
				PlayerStatuses[0].MaxHP = 200;
				PlayerStatuses[0].HP = 200;
			}

			if (CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
			{
				int cheatValue = CheatManager.Singleton.GetValue((int)GameCheats.DemoMode);
				switch ((DemoModeSettings)cheatValue)
				{
					case DemoModeSettings.DemoRandomBounty:
						if (BountyType != BountyTypes.DemoBounty)
							ResetBounty(BountyTypes.DemoBounty);
						break;
					case DemoModeSettings.DemoSingleMission:
						if (BountyType != BountyTypes.DemoSingleMission)
							ResetBounty(BountyTypes.DemoSingleMission);
						break;
					case DemoModeSettings.DemoTutMission:
						if (BountyType != BountyTypes.DemoTutorialAndSingleMission)
							ResetBounty(BountyTypes.DemoTutorialAndSingleMission);
						break;
				}

				if (ShouldRestartDemoBounty())
				{
					Condition = GameCondition.Title;
					RestartRun();
					ResetBounty(BountyType);
					ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 1f, Color.Black);
				}
				else
				{
					LoadMission(CreateMission());
				}
			}
		}

		

		public void LoadMenu(bool fade)
		{
			PreventMusicRestarting = false;

			AudioManager.Singleton.PreventFutureSounds = false;

			if (Condition == GameCondition.GameOver || ShouldLoadMenuAfterMission())
			{
				GameContextManager manager = (GameContextManager)ContextManager.Singleton;

				manager.SetLoadingCutscene(GameLoadingCutscene.Standard);

				if (fade)
				{
					manager.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 1f, Color.Black);
				}
				else
				{
					manager.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 0f, Color.Transparent);
				}
			}
			else
			{
				AdvanceDemoBounty();
			}
		}

		public void LoadMission(Mission mission)
		{
			PreventMusicRestarting = false;

			CurrentMission = mission;
			// Each level's randomness comes from the mission's own seed, separate from RunRandom.
			// The level can then vary without changing the later mission choices.
			LevelRandom = new MersenneTwister(mission.LevelSeed);

			if (!DropManager.Singleton.DropSavingEnabled)
				DropManager.Singleton.RestartLiveSequences(LevelRandom);

			for (int i = 0; i < PlayerStatuses.Length; ++i)
			{
				PlayerStatus status = PlayerStatuses[i];

				// Starting stats, random perks and starting HP are applied only before the first
				// completed mission. Later missions keep the HP already carried over.
				if (MissionsCompleted == 0)
				{
					status.ApplyStats();

					status.ApplyRandomPerksIfEquipped();
					
					status.CalculateEffectiveStartingHP();				
				}

				foreach (TutorialRestrictionInfo info in TutorialRestrictionData.INFO)
				{
					if (mission.Info.Type == MissionTypes.Tutorial)
						status.AddEffect(info);
					else
						status.RemoveEffect(info);
				}
			}

			musicUsingAlternative = false;
			if (mission.Info != null && mission.Info.Environment < EnvironmentTypes.Count && mission.Info.Type != MissionTypes.Tutorial &&
				mission.Info.Type != MissionTypes.BossBullseye && mission.Info.Type != MissionTypes.BossVonGuu && mission.Info.Type != MissionTypes.BossMechanary && mission.Info.Type != MissionTypes.BossGwarlock)
			{
				if (ParisMath.GetRandom(LevelRandom) < musicAlternativeRandomWeights[(byte)mission.Info.Environment])
				{
					// After the alternative track plays, the weight resets to about the quick-fade
					// constant minus a small random amount. Each level that keeps the normal track
					// adds 0.30 to the weight.
					musicAlternativeRandomWeights[(byte)mission.Info.Environment] = MUSIC_STOP_QUICK_FADE_OUT_DURATION - ((float)ParisMath.GetRandom(LevelRandom) * MUSIC_ALTERNATIVE_START_WEIGHT_RANDOM);
					musicUsingAlternative = true;
				}
				else
					musicAlternativeRandomWeights[(byte)mission.Info.Environment] += MUSIC_ALTERNATIVE_WEIGHT_INCREMENT;
			}

			if (CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
				musicUsingAlternative = false;

			AudioManager.Singleton.ClearPausedMusic();
			GameContextManager manager = (GameContextManager)ContextManager.Singleton;
			manager.SetLoadingCutscene(GameLoadingCutscene.Standard);
			manager.SwitchToContext(GameConstants.PROJECT_GAME_CONTEXT, 0f, Color.Transparent);
		}

		public void PreloadMission(Mission mission)
		{
			CurrentMission = mission;
			ContextManager.Singleton.Preload(GameConstants.PROJECT_GAME_CONTEXT, true);
		}

		public void SwitchToPreloadedMission()
		{
			PreventMusicRestarting = false;

			GameContextManager manager = (GameContextManager)ContextManager.Singleton;
			ContextManager.Singleton.RequestFadeOut(0f, Color.Black);
			ContextManager.Singleton.SwitchToContextImmediately(GameConstants.PROJECT_GAME_CONTEXT);
		}

		public int ExperienceForLevel(int level)
		{
			return XPData.XP_REQUIREMENTS[ParisMath.Clamp(level, 0, XPData.XP_REQUIREMENTS.Length - 1)];
		}

		public void PrepareResults(Player player, GameCondition condition)
		{
			if (condition == GameCondition.LevelCompleted && CurrentMission != null)
			{
				if (GetBountyForMission(CurrentMission.Info.Type) == BountyType ||
					CurrentMission.Info.Type == MissionTypes.BadEnding ||
					CurrentMission.Info.Type == MissionTypes.GoodEnding ||
					BountyType == BountyTypes.None ||
					(GetBountyForMission(CurrentMission.Info.Type) != BountyTypes.None && (BountyType == BountyTypes.DemoBounty || BountyType == BountyTypes.DemoBossOnly)))
				{
					condition = GameCondition.BountyDefeated;
				}
			}

			// A daily or weekly run ends after MAX_MISSION_CHOICES missions.
			if (condition == GameCondition.LevelCompleted && IsDailyWeekly && MissionsCompleted >= MAX_MISSION_CHOICES)
				condition = GameCondition.BountyDefeated;

			if (condition == GameCondition.LevelCompleted && CheatManager.Singleton.IsActive((int)GameCheats.BossStage))
				condition = GameCondition.BountyDefeated;

			Condition = condition;

			if (CurrentMission != null)
				CurrentMission.Timer = -1;

			if (condition == GameCondition.GameOver)
			{
				SPGameContext context = ContextManager.Singleton.CurrentContext as SPGameContext;
				if (context != null)
					TotalBountyTime += context.TotalMissionTime;
			}

			player.Status.ChainCounter = 0;

			Results.Reset();
			Results.TotalTime = TimeSpan.FromSeconds(TotalBountyTime);


			SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
			if (condition == GameCondition.LevelCompleted)
			{
				if (save != null)
				{
					if (!IsDailyWeekly)
					{
						save.HasSavedRunProgression = true;
						// A level clear only snapshots the run for resuming. Scoring and
						// experience happen only on game over or bounty defeat.
						save.SavedRunProgression = RunProgression.Copy();
					}

					++save.ShipsDestroyed;
					if (AchievementData.UnlockOnRequirement(AchievementID.ShipDestroyer, save.ShipsDestroyed))
					{
						Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.ShipDestroyer].RelicToUnlock].AnimSelected, 0));
					}

					save.RequestSave = true;
				}
			}
			else
			{
				// ExtraExperience is a percentage. For example, 25 turns 100 credits into 125
				// experience.
				float bonusExperienceMultiplier = 1f + player.ExtraExperience / 100f;

				Results.CreditsCollected = player.CreditsCollected;
				Results.CreditExperienceBonus = (int)(player.CreditsCollected * bonusExperienceMultiplier);
				Results.StartExperience = player.Experience;
				Results.StartLevel = player.ExperienceLevel;
				Results.ExtraExperience = player.ExtraExperience;
				Results.Outcome = condition;

				ScoringStat[4] = this.RunProgression.CreditsCollected;
				ScoringStat[5] = this.RunProgression.MissionsCompleted;
				ScoringStat[7] = this.RunProgression.CursesApplied;
				ScoringStat[6] = this.RunProgression.CollectedRelics.Count + this.RunProgression.CollectedLores.Count;
				ScoringStat[8] = (int) Math.Floor(TotalBountyTime);

				Results.ScoringStatScoreModifiers[4] += player.CreditsCollected;
				Results.ScoringStatScoreModifiers[5] += MissionsCompleted * 2500;
				Results.ScoringStatScoreModifiers[0] += ScoringStat[0] * 10;
				Results.ScoringStatScoreModifiers[2] += ScoringStat[2] * 5;
				Results.ScoringStatScoreModifiers[7] += this.RunProgression.CursesApplied * 500;
				Results.ScoringStatScoreModifiers[6] += (this.RunProgression.CollectedRelics.Count + this.RunProgression.CollectedLores.Count) * 100;
				Results.ScoringStatScoreModifiers[3] += ScoringStat[3] * 50;
				Results.ScoringStatScoreModifiers[1] -= ScoringStat[1];
				// The time penalty is half the whole seconds played. For example, 601.7 seconds
				// costs 300 points.
				Results.ScoringStatScoreModifiers[8] -= (int)Math.Floor(TotalBountyTime) / 2;
				for (int i = 0; i < 9; ++i)
					Results.TotalScore += Results.ScoringStatScoreModifiers[i];

				// The total is floored at zero, so heavy penalties cannot post a negative score.
				Results.TotalScore = Math.Max(0, Results.TotalScore);

				player.Experience += Results.CreditExperienceBonus;
				player.CreditsCollected = 0;
				Results.TotalExperience += Results.CreditExperienceBonus;

				foreach (var item in this.RunProgression.TreasureDisplayItems)
				{
					if (item.ExperienceBonus > 0)
					{
						int experience = (int)(item.ExperienceBonus * bonusExperienceMultiplier);
						player.Experience += experience;
						Results.TotalExperience += experience;
					}
				}

				// Leftover experience carries over across several levels at once. Requirements
				// past the end of the table repeat the last entry.
				while (player.Experience >= ExperienceForLevel(player.ExperienceLevel))
				{
					player.Experience -= ExperienceForLevel(player.ExperienceLevel);
					player.ExperienceLevel++;
				}
				Results.EndExperience = player.Experience;
				Results.EndLevel = player.ExperienceLevel;

				int scoreLeaderboard = BountyData.BOUNTIES[(int)BountyType].GetLeaderboard(IsHardcore, Data.LeaderboardData.LeaderboardType.HighScore);
				if (scoreLeaderboard != -1)
				{
					LeaderboardManagerBase.Singleton.Leaderboards[scoreLeaderboard].PostScore(Results.TotalScore);
				}

				if (BountyData.BOUNTIES[(int)BountyType].HighScoreAchievements != null)
				{
					foreach (AchievementID id in BountyData.BOUNTIES[(int)BountyType].HighScoreAchievements)
					{
						if (AchievementData.UnlockOnRequirement(id, Results.TotalScore))
						{
							Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)id].RelicToUnlock].AnimSelected, 0));
						}
					}
				}

				// Achievement rewards added above are discarded by this clear. Only the run's
				// collected treasure items remain on display.
				Results.TreasureDisplayItems.Clear();

				foreach (var item in this.RunProgression.TreasureDisplayItems)
					Results.TreasureDisplayItems.Add(item);

				this.RunProgression.TreasureDisplayItems.Clear();

				Results.BountiesDefeated = 0;
				Results.BountyType = BountyType;
				Results.BountyDefeatedForFirstTime = false;

				if (save != null)
				{
					if (!IsDailyWeekly)
					{
						save.HasSavedRunProgression = false;

						if (IsHardcore)
							save.HardcoreBestScores[(int)BountyType] = Math.Max(save.HardcoreBestScores[(int)BountyType], Results.TotalScore);
						else
							save.BestScores[(int)BountyType] = Math.Max(save.BestScores[(int)BountyType], Results.TotalScore);
					}

					if (condition == GameCondition.BountyDefeated)
					{
						if (!IsDailyWeekly)
						{
							if (IsHardcore)
							{
								int bountyIndex = Array.IndexOf(Data.BountyData.HARDCORE_BOUNTIES, BountyType);
								if (bountyIndex != -1)
									save.HardcoreBountyProgression[bountyIndex] = true;

								save.HardcoreBestTimes[(int)BountyType] = Math.Min(save.HardcoreBestTimes[(int)BountyType], TotalBountyTime);

								bool allBountiesCompleted = true;
								for (int i = 0; i < Data.BountyData.HARDCORE_BOUNTIES.Length; ++i)
								{
									if (!save.HardcoreBountyProgression[i])
									{
										allBountiesCompleted = false;
										break;
									}
								}

								if (allBountiesCompleted && AchievementData.Unlock(AchievementID.HardcoreBountiesDefeated))
								{
									Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.HardcoreBountiesDefeated].RelicToUnlock].AnimSelected, 0));
								}
							}
							else
							{
								if (BountyData.IsNormalBounty(BountyType))
								{
									// The next entry in the bounty order is unlocked, based on the
									// last cleared index, clamped to the end of the list.
									int normalBountyIndex = ParisMath.Clamp(save.LastBountyOrderIndex + 1, 0, Data.BountyData.BOUNTY_ORDER.Length - 1);

									if (save.BountyState[normalBountyIndex] == Data.BountyLockState.Locked)
									{
										save.BountyState[normalBountyIndex] = Data.BountyLockState.JustUnlocked;
										Results.BountyDefeatedForFirstTime = true;
									}

									int epicBountyIndex = Array.IndexOf(Data.BountyData.BOUNTY_ORDER, BountyTypes.Epic);
									if (epicBountyIndex >= 0 && Data.BountyData.IsBountyUnlocked(BountyTypes.BountyC, save) && save.BountyState[epicBountyIndex] == Data.BountyLockState.Locked)
									{
										save.BountyState[epicBountyIndex] = Data.BountyLockState.JustUnlocked;
									}
								}

								Results.BountiesDefeated = save.UnlockedBounties - 1;
								save.BestTimes[(int)BountyType] = Math.Min(save.BestTimes[(int)BountyType], TotalBountyTime);
							}
						}

						int timeLeaderboard = BountyData.BOUNTIES[(int)BountyType].GetLeaderboard(IsHardcore, Data.LeaderboardData.LeaderboardType.BestTime);
						if (timeLeaderboard != -1)
						{
							LeaderboardManagerBase.Singleton.Leaderboards[timeLeaderboard].PostScore((int)TotalBountyTime);
						}

						if (BountyType == BountyTypes.BountyD)
						{
							//Only Bounty D has good ending
							if (save.HasGoodEndingRequirements)
							{
								if (AchievementData.Unlock(AchievementID.BountyDDefeatedRightWay))
								{
									Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.BountyDDefeatedRightWay].RelicToUnlock].AnimSelected, 0));
								}
							}
							else if (AchievementData.Unlock(AchievementID.BountyDDefeatedWrongWay))
							{
								Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.BountyDDefeatedWrongWay].RelicToUnlock].AnimSelected, 0));
							}
						}
						else if (AchievementData.Unlock(BountyData.BOUNTIES[(int)BountyType].DefeatedAchievement))
						{
							Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)BountyData.BOUNTIES[(int)BountyType].DefeatedAchievement].RelicToUnlock].AnimSelected, 0));
						}

						if (BountyData.BOUNTIES[(int)BountyType].BestTimeAchievements != null)
						{
							foreach (AchievementID id in BountyData.BOUNTIES[(int)BountyType].BestTimeAchievements)
							{
								if (AchievementData.UnlockOnRequirement(id, (int)TotalBountyTime))
								{
									Results.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)id].RelicToUnlock].AnimSelected, 0));
								}
							}
						}

						if (BountyData.IsNormalBounty(BountyType))
							save.LastBountyOrderIndex = ParisMath.Clamp(save.LastBountyOrderIndex + 1, 0, Data.BountyData.BOUNTY_ORDER.Length - 1);
					}

					Results.BountiesDefeated = save.UnlockedBounties - 1;
					save.RefreshLevelRequirements();
					save.RequestSave = true;
				}

				if (FirstRunOfDay)
				{
					if (condition == GameCondition.GameOver || condition == GameCondition.BountyDefeated)
						FirstRunOfDay = false;
				}
			}
		}

		public void SwitchMusic(SongType type, bool loop, string filename)
		{
			if (AudioManager.Singleton.CurrentSongName != filename)
			{
				// Moving from level music to room or battle music pauses the level track so it can
				// resume. Any other switch stops the current track.
				if (!(CurrentSongType == SongType.Level && (type == SongType.Room || type == SongType.Battle)))
					AudioManager.Singleton.StopMusic(MUSIC_SWITCH_FADE_OUT_DURATION);
				else
					AudioManager.Singleton.PauseMusic(MUSIC_PAUSE_FADE_OUT_DURATION, MUSIC_UNPAUSE_FADE_IN_DURATION);
				CurrentSongType = type;

				// The song type is updated even when restarting is blocked, so the next switch
				// still takes the pause-or-stop path.
				if (!PreventMusicRestarting)
					AudioManager.Singleton.PlayMusic(filename, loop, false);
			}
		}

		public void PauseMusic()
		{
			AudioManager.Singleton.PauseMusic(MUSIC_PAUSE_FADE_OUT_DURATION, MUSIC_UNPAUSE_FADE_IN_DURATION);
			CurrentSongType = SongType.Normal;
		}

		public void StopMusic(float duration)
		{
			AudioManager.Singleton.StopMusic(duration);
			CurrentSongType = SongType.Normal;
		}

		private EnvironmentTypes GetCurrentEnvironment()
		{
			if (Scene2d.Active != null)
				return Scene2d.Active.EnvironmentType;

			return EnvironmentTypes.Cave;
		}

		public void PlayLevelMusic()
		{
			Room currentRoom = Scene2d.Active != null ? Scene2d.Active.UserdataContext as Room : null;

			if (Scene2d.Active != null && Scene2d.Active.NoRoomMusic)
				return;

			if (Scene2d.Active != null && !string.IsNullOrEmpty(Scene2d.Active.CustomRoomMusic))
			{
				string music = Scene2d.Active.CustomRoomMusic;
				// Only the file name after the last backslash is passed to the audio manager.
				SwitchMusic(SongType.Room, true, music.Substring(music.LastIndexOf('\\') + 1));
				return;
			}

			if (CurrentMission != null && CurrentMission.Info.Type == MissionTypes.Tutorial)
			{
				SwitchMusic(SongType.Level, true, "00_Flinthook_Tutorial");
				return;
			}

			if (currentRoom != null && (currentRoom.Type == LevelType.GhostHardcore || currentRoom.Type == LevelType.Boss))
			{
				// During a boss lockdown the music is stopped, presumably so the boss encounter
				// can start its own track.
				if (currentRoom.IsLockdown && EnemyManager.Singleton.Boss != null)
				{
					StopMusic(MUSIC_STOP_NOT_AS_QUICK_FADE_OUT_DURATION);
					return;
				}

			}

			if (CurrentMission != null && CurrentMission.Info.Type == MissionTypes.GhostShip)
				SwitchMusic(SongType.Level, true, "00_Flinthook_Death_Dark");
			else switch (GetCurrentEnvironment())
			{
				case EnvironmentTypes.Medieval: SwitchMusic(SongType.Level, true, musicUsingAlternative ? "2_2_Medieval_Alternate" : "2_1_Medieval_Exploration"); break;
				case EnvironmentTypes.Factory: SwitchMusic(SongType.Level, true, musicUsingAlternative ? "3_2_Factory_Alternate" : "3_1_Factory_Exploration"); break;
				case EnvironmentTypes.Cave:
				default: SwitchMusic(SongType.Level, true, musicUsingAlternative ? "1_2_WoodenShip_Alternate" : "1_1_WoodenShip_Exploration"); break;
			}
		}

		public void PlayBattleMusic()
		{
			if (Scene2d.Active != null && !string.IsNullOrEmpty(Scene2d.Active.CustomBattleMusic))
			{
				string music = Scene2d.Active.CustomBattleMusic;
				SwitchMusic(SongType.Battle, true, music.Substring(music.LastIndexOf('\\') + 1));
				return;
			}

			if (CurrentMission != null && CurrentMission.Info.Type == MissionTypes.Tutorial)
			{
				SwitchMusic(SongType.Battle, true, "1_3_WoodenShip_Battle");
				return;
			}

			switch (GetCurrentEnvironment())
			{
				case EnvironmentTypes.Medieval: SwitchMusic(SongType.Battle, true, "2_3_Medieval_Battle"); break;
				case EnvironmentTypes.Factory: SwitchMusic(SongType.Battle, true, "3_3_Factory_Battle"); break;
				case EnvironmentTypes.Cave:
				default: SwitchMusic(SongType.Battle, true, "1_3_WoodenShip_Battle"); break;
			}
		}
		#endregion //Runtime

		#region Pri
		private RunProgression runProgression;
		private List<int> cursedVariantIndexes = new List<int>();
		private Dictionary<EnvironmentTypes, List<MissionVariantInfo>[]> variantPerRarityPerEnvironmentMap = new Dictionary<EnvironmentTypes, List<MissionVariantInfo>[]>();
		private List<MissionVariantInfo>[] variantPerRarityRunDaily = new List<MissionVariantInfo>[3];
		private int[] dailyDifficultyTable = new int[3];

		private bool musicUsingAlternative = false;
		private float[] musicAlternativeRandomWeights = new float[(int)EnvironmentTypes.Count];

		private int[] demoLevelTypeCount = new int[(int)LevelType.Count];
		private int[] levelTypeCount = new int[(int)LevelType.Count];

		//Daily/Weekly
		private int? dailyMission = null;
		private int? weeklyMission = null;
		private DateTime lastChallengeFetch = DateTime.MinValue;
		private Thread challengeFetchThread;
		private static readonly string[] NormalToEliteTable = new string []
		{
			"2d\\Actor2d\\Enemy\\Bomber", "2d\\Actor2d\\Enemy\\Elite\\GhostBomber",
			"2d\\Actor2d\\Enemy\\Bouncy", "2d\\Actor2d\\Enemy\\Elite\\GhostBouncy",
			"2d\\Actor2d\\Enemy\\Floater", "2d\\Actor2d\\Enemy\\Elite\\GhostFloater",
			"2d\\Actor2d\\Enemy\\FlyingBerserker", "2d\\Actor2d\\Enemy\\Elite\\GhostFlyingBerserker",
			"2d\\Actor2d\\Enemy\\FlyingChaser", "2d\\Actor2d\\Enemy\\Elite\\GhostFlyingChaser",
			"2d\\Actor2d\\Enemy\\FlyingChaserSmall", "2d\\Actor2d\\Enemy\\Elite\\GhostFlyingChaserSmall",
			"2d\\Actor2d\\Enemy\\FlyingDodger", "2d\\Actor2d\\Enemy\\Elite\\GhostFlyingDodger",
			"2d\\Actor2d\\Enemy\\FlyingShooter", "2d\\Actor2d\\Enemy\\Elite\\GhostFlyingShooter",
			"2d\\Actor2d\\Enemy\\Grenadier", "2d\\Actor2d\\Enemy\\Elite\\GhostGrenadier",
			"2d\\Actor2d\\Enemy\\KnifeThrower", "2d\\Actor2d\\Enemy\\Elite\\GhostKnifeThrower",
			"2d\\Actor2d\\Enemy\\PufferFish", "2d\\Actor2d\\Enemy\\Elite\\GhostPufferFish",
			"2d\\Actor2d\\Enemy\\Shaman", "2d\\Actor2d\\Enemy\\Elite\\GhostShaman",
			"2d\\Actor2d\\Enemy\\Sniper", "2d\\Actor2d\\Enemy\\Elite\\GhostSniper",
			"2d\\Actor2d\\Enemy\\SpinningBouncy", "2d\\Actor2d\\Enemy\\Elite\\GhostSpinningBouncy",
			"2d\\Actor2d\\Enemy\\SwarmSpawner", "2d\\Actor2d\\Enemy\\Elite\\GhostSwarmSpawner",
			"2d\\Actor2d\\Enemy\\Worm", "2d\\Actor2d\\Enemy\\Elite\\GhostWorm",
			"2d\\Actor2d\\Enemy\\WatcherSentinel\\Laser\\WatcherSentinelLaser", "2d\\Actor2d\\Enemy\\Elite\\GhostWatcherSentinelLaser"
		};

		#endregion //Pri
	}
}

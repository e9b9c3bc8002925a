/*
 * Holds the fixed bounty catalogue as static arrays, and answers a few questions about bounties
 * through extension methods on BountyTypes. BOUNTY_ORDER does most of the work: its positions
 * index a save's BountyState array in IsBountyUnlocked, it defines the chain that
 * NextInUnlockOrder walks, and it decides membership in IsNormalBounty. HARDCORE_BOUNTIES alone
 * decides IsHardcoreBounty. BOUNTIES describes each bounty's text, difficulty values, rewards,
 * menu art and the core-gated MissionTable pools its missions come from. None of the methods here
 * writes to this state, and all of it is built once, when the class is first used.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine.Scene;

namespace Paris.Game.Data
{
	/// <summary>
	/// Everything here is static and built by the type initializer, so reordering an array changes
	/// behaviour everywhere that array is read, with no other edit. The readonly modifier stops the
	/// arrays from being reassigned, but it does not stop writes to their elements. A caller that
	/// changes an element changes it for the whole program.
	/// </summary>
	public static class BountyData
	{
		/// <summary>
		/// The verbatim @ literal keeps each backslash as a path separator rather than an escape
		/// character. The path carries no file extension.
		/// </summary>
		public const string BOUNTY_SCREEN_ANIM_PROJECT = @"2d\Animations\Menu\BountyScreen\Bountyscreen";

		/// <summary>
		/// Order matters in three ways here. A position in this array is the slot read from
		/// SaveGame.BountyState, the following element is what NextInUnlockOrder returns, and
		/// membership makes IsNormalBounty true. Inserting or moving an entry therefore shifts
		/// which save slot each bounty reads. For example, putting a new bounty right after
		/// Tutorial would make BountyA read slot 2 instead of slot 1. The six entries match, in
		/// order, the first six entries of BOUNTIES.
		/// </summary>
		public static readonly BountyTypes[] BOUNTY_ORDER = new BountyTypes[]
		{
			BountyTypes.Tutorial,
			BountyTypes.BountyA,
			BountyTypes.BountyB,
			BountyTypes.BountyC,
			BountyTypes.BountyD,
			BountyTypes.Epic
		};

		/// <summary>
		/// Membership list for IsHardcoreBounty, holding only the four lettered bounties. Tutorial
		/// and Epic therefore answer false, even though Epic's BOUNTIES entry carries
		/// DifficultyHardcore, OverlayHardcore and a HardcoreReward. No shown method depends on the
		/// order of this list.
		/// </summary>
		public static readonly BountyTypes[] HARDCORE_BOUNTIES = new BountyTypes[]
		{
			BountyTypes.BountyA,
			BountyTypes.BountyB,
			BountyTypes.BountyC,
			BountyTypes.BountyD
		};

		/// <summary>
		/// Five values with a trailing 0, kept alongside INFINITE_RUN_LOOPING_DIFFICULTY at the
		/// same length. No method in this class reads either array. At each index the looping value
		/// is equal to or higher than this one: 1→3, 2→4, 3→5, 4→5 and 0→0.
		/// </summary>
		public static readonly int[] INFINITE_RUN_FIRST_DIFFICULTY = new int[]
		{
			1,
			2,
			3,
			4,
			0
		};

		/// <summary>
		/// Has the same length and the same final 0 as INFINITE_RUN_FIRST_DIFFICULTY. The values 3,
		/// 4, 5, 5 climb and then level off. The closing 0 mirrors the 0 that ends each group of
		/// four in bounty D's Difficulty array.
		/// </summary>
		public static readonly int[] INFINITE_RUN_LOOPING_DIFFICULTY = new int[]
		{
			3,
			4,
			5,
			5,
			0
		};

		/// <summary>
		/// Returns true only when three things hold: the bounty appears in BOUNTY_ORDER, a save is
		/// given, and the save's BountyState entry at that same position is anything other than
		/// Locked. A bounty outside the order, such as None, returns false, and a null save returns
		/// false instead of throwing. BountyState must hold at least six entries, one per
		/// BOUNTY_ORDER slot, or a lookup for Epic at position 5 goes out of range.
		/// </summary>
		public static bool IsBountyUnlocked(this BountyTypes bounty, SaveGame save)
		{
			// IndexOf scans linearly and returns -1 when the value is absent. For example, BountyC
			// gives 3 and BountyTypes.None gives -1.
			int i = Array.IndexOf<BountyTypes>(BountyData.BOUNTY_ORDER, bounty);
			// The operand order keeps this from throwing. The && stops at i >= 0 for unknown
			// bounties and at save != null for a missing save, so BountyState is indexed only with
			// a valid position on a real save. With BountyB and a save whose BountyState[2] is
			// Locked, the result is false; any other state at slot 2 gives true.
			return i >= 0 && save != null && save.BountyState[i] != BountyLockState.Locked;
		}

		/// <summary>
		/// Steps one place along BOUNTY_ORDER, so the chain runs Tutorial, BountyA, BountyB,
		/// BountyC, BountyD, Epic. Unknown bounties and the last entry both yield BountyTypes.None.
		/// Callers must read None as "nothing follows", not as a real bounty.
		/// </summary>
		public static BountyTypes NextInUnlockOrder(this BountyTypes bounty)
		{
			// Same lookup as in IsBountyUnlocked. A result of -1 means the bounty is not part of
			// the unlock chain, and the bounds check below turns that into None.
			int i = Array.IndexOf<BountyTypes>(BountyData.BOUNTY_ORDER, bounty);
			// Both bounds are needed. The check i >= 0 rejects unknown bounties, and i + 1 <
			// Length rejects the last entry. Tracing Epic: i = 5, and 5 + 1 = 6 is not below the
			// length of 6, so control falls through to None.
			if (i >= 0 && i + 1 < BountyData.BOUNTY_ORDER.Length)
			{
				// Tracing BountyD: i = 4, so this returns BOUNTY_ORDER[5], which is Epic. Tracing
				// Tutorial: i = 0, so this returns BountyA.
				return BountyData.BOUNTY_ORDER[i + 1];
			}
			// Both rejected cases share this result. A caller cannot tell an unknown input from
			// the end of the chain by the returned value alone.
			return BountyTypes.None;
		}

		/// <summary>
		/// True for every BOUNTY_ORDER member, which includes Tutorial and Epic as well as the four
		/// lettered bounties. Anything else, None included, gives false.
		/// </summary>
		public static bool IsNormalBounty(this BountyTypes bounty)
		{
			// Only membership matters here. The position IndexOf finds is thrown away, and any
			// non-negative value counts.
			return Array.IndexOf<BountyTypes>(BountyData.BOUNTY_ORDER, bounty) >= 0;
		}

		/// <summary>
		/// True only for BountyA through BountyD. It does not look at a save, so it reports whether
		/// a bounty is in the hardcore list, not whether hardcore play has been unlocked for it.
		/// </summary>
		public static bool IsHardcoreBounty(this BountyTypes bounty)
		{
			// Same linear scan as the other helpers, run against the four-entry hardcore list
			// instead of the six-entry order.
			return Array.IndexOf<BountyTypes>(BountyData.HARDCORE_BOUNTIES, bounty) >= 0;
		}

		/// <summary>
		/// Twelve entries. The first six follow BOUNTY_ORDER (Tutorial, A, B, C, D, Epic). After
		/// them come entries titled with the daily and weekly menu texts, then four tutorial-titled
		/// entries built from Tutorial, Polygon and boss missions. No shown code maps a BountyTypes
		/// value to a position here, so any caller that reads entries by position depends on this
		/// order. Among the lettered bounties, BountyReward climbs 3000, 4500, 6000, 10000, and
		/// MenuDifficulty climbs 1, 3, 5, 9 (hardcore 5, 7, 9, 15). Fields an initializer omits
		/// keep BountyInfo's defaults.
		/// </summary>
		public static readonly BountyInfo[] BOUNTIES = new BountyInfo[]
		{
			new BountyInfo
			{
				// The tutorial entry turns most features off. Difficulty holds a single 0;
				// DifficultyHardcore, OverlayHardcore, UnknownBountyCard and both achievement
				// arrays are null; CoresTotal and BountyReward are 0; and HasLeaderboard is false.
				// LocID.Count, AchievementID.Count and DropCategoryType.None fill the boss text,
				// achievement and drop slots, the same values the later non-lettered entries use.
				// Code that reads these fields has to cope with null arrays and with these values.
				Name = LocID.bountyTitleTutorial,
				Title = LocID.bountySubtitleTutorial,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = null,
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 0,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// A single table holding one Tutorial mission in RoughSeas, marked
						// Exclusive and opening at Cores 0, like the first table of every entry
						// here. It is the only mission this entry's tables provide.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.Tutorial, EnvironmentTypes.RoughSeas)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumTutorial,
				CardSelected = BountyscreenAnimList.MenusWindowBigTutorial,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleA,
				Title = LocID.bountySubtitleA,
				Description = LocID.bountyDescA,
				Difficulty = new int[]
				{
					1,
					2,
					3
				},
				DifficultyHardcore = new int[]
				{
					2,
					3,
					5
				},
				MenuDifficulty = 1,
				MenuDifficultyHardcore = 5,
				CoresTotal = 3,
				BountyReward = 3000,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Bounty A is set wholly in Doldrums. Difficulty has three values (1, 2,
						// 3) for CoresTotal 3, and each hardcore value is equal or higher (2, 3,
						// 5). Tables rise through Cores 0, 1, 2, 3, ending at CoresTotal with a
						// lone Exclusive BossBullseye. Each earlier pool has four items: three
						// RandomSmall and one RandomMedium at Cores 0, then three RandomMedium and
						// one RandomLarge at both Cores 1 and 2. Those last two pools are
						// identical and differ only in RemovePreviousPool, which is false at 1 and
						// true at 2.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 1,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 2,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 3,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossBullseye, EnvironmentTypes.Doldrums)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss01,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss01,
				OverlayHardcore = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss01Hardcore),
				UnknownBountyCard = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss01Unknown),
				UnknownBountyCardUnselected = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowMediumBoss01Unknown),
				BountyCardItem = "BountyCardBasic",
				HasLeaderboard = true,
				BossShipDescription = LocID.bountyBossShipDescriptionA,
				BossChestDropCategory = DropCategoryType.ChestBoss1,
				BossMinigameDropCategory = DropCategoryType.ShellBoss1,
				DefeatedAchievement = AchievementID.BountyADefeated,
				HighScoreAchievements = new AchievementID[]
				{
					AchievementID.BountyAHighScore1,
					AchievementID.BountyAHighScore2
				},
				BestTimeAchievements = new AchievementID[]
				{
					AchievementID.BountyABestTime1,
					AchievementID.BountyABestTime2
				},
				HasGhostShip = false,
				HardcoreReward = RewardType.HardcoreBasic,
				HardcorePopupDescription = LocID.popupHardcoreBasicUnlocked
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleB,
				Title = LocID.bountySubtitleB,
				Description = LocID.bountyDescB,
				Difficulty = new int[]
				{
					1,
					2,
					3,
					4
				},
				DifficultyHardcore = new int[]
				{
					2,
					3,
					5,
					6
				},
				MenuDifficulty = 3,
				MenuDifficultyHardcore = 7,
				CoresTotal = 4,
				BountyReward = 4500,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Bounty B is set wholly in BlackHoleFields. It has four Difficulty values
						// (1, 2, 3, 4) for CoresTotal 4, with hardcore values 2, 3, 5, 6. The
						// pools grow and tilt toward larger missions as Cores rises: six items at
						// Cores 0 (four small, two medium), seven at Cores 1 (two small, four
						// medium, one large) and eight at Cores 2 (one small, four medium, three
						// large). Cores 3 has no table, and BossMechanary sits at Cores 4, equal
						// to CoresTotal. RemovePreviousPool is set on the Cores 1 and 2 tables.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 1,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 2,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 4,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossMechanary, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss03Hardcore),
				UnknownBountyCard = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss03Unknown),
				UnknownBountyCardUnselected = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowMediumBoss03Unknown),
				BountyCardItem = "BountyCardMines",
				HasLeaderboard = true,
				BossShipDescription = LocID.bountyBossShipDescriptionB,
				BossChestDropCategory = DropCategoryType.ChestBoss2,
				BossMinigameDropCategory = DropCategoryType.ShellBoss2,
				DefeatedAchievement = AchievementID.BountyBDefeated,
				HighScoreAchievements = new AchievementID[]
				{
					AchievementID.BountyBHighScore1,
					AchievementID.BountyBHighScore2
				},
				BestTimeAchievements = new AchievementID[]
				{
					AchievementID.BountyBBestTime1,
					AchievementID.BountyBBestTime2
				},
				HasGhostShip = true,
				HardcoreReward = RewardType.HardcoreMines,
				HardcorePopupDescription = LocID.popupHardcoreMinesUnlocked
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleC,
				Title = LocID.bountySubtitleC,
				Description = LocID.bountyDescC,
				Difficulty = new int[]
				{
					3,
					3,
					4,
					4,
					5
				},
				DifficultyHardcore = new int[]
				{
					3,
					4,
					5,
					5,
					6
				},
				MenuDifficulty = 5,
				MenuDifficultyHardcore = 9,
				CoresTotal = 5,
				BountyReward = 6000,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Bounty C is set wholly in RoughSeas. It has five Difficulty values (3,
						// 3, 4, 4, 5) for CoresTotal 5, and its hardcore values (3, 4, 5, 5, 6)
						// are each at least the normal value at the same index. There is a table
						// for every core count from 0 to 5. The pools hold 7, 7, 11, 11 and 8
						// items, and their RandomLarge share grows from none at Cores 0 to six of
						// eleven at Cores 3, before BossVonGuu stands alone at Cores 5.
						// RemovePreviousPool is set only at Cores 2 and 4.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 1,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 2,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 3,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 4,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 5,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossVonGuu, EnvironmentTypes.RoughSeas)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss02,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss02,
				OverlayHardcore = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss02Hardcore),
				UnknownBountyCard = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss02Unknown),
				UnknownBountyCardUnselected = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowMediumBoss02Unknown),
				BountyCardItem = "BountyCardWarship",
				HasLeaderboard = true,
				BossShipDescription = LocID.bountyBossShipDescriptionC,
				BossChestDropCategory = DropCategoryType.ChestBoss3,
				BossMinigameDropCategory = DropCategoryType.ShellBoss3,
				DefeatedAchievement = AchievementID.BountyCDefeated,
				HighScoreAchievements = new AchievementID[]
				{
					AchievementID.BountyCHighScore1,
					AchievementID.BountyCHighScore2
				},
				BestTimeAchievements = new AchievementID[]
				{
					AchievementID.BountyCBestTime1,
					AchievementID.BountyCBestTime2
				},
				HasGhostShip = true,
				HardcoreReward = RewardType.HardcoreWarship,
				HardcorePopupDescription = LocID.popupHardcoreWarshipUnlocked
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleD,
				Title = LocID.bountySubtitleD,
				Description = LocID.bountyDescD,
				Difficulty = new int[]
				{
					3,
					5,
					5,
					0,
					3,
					5,
					5,
					0,
					3,
					5,
					6,
					0
				},
				DifficultyHardcore = new int[]
				{
					3,
					5,
					6,
					0,
					3,
					5,
					6,
					0,
					3,
					5,
					7,
					0
				},
				MenuDifficulty = 9,
				MenuDifficultyHardcore = 15,
				CoresTotal = 12,
				BountyReward = 10000,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Bounty D is the long run: twelve Difficulty values for CoresTotal 12, in
						// three groups of four. Zeros sit at indexes 3, 7 and 11, the same numbers
						// as the Cores of its first three boss tables. It revisits each earlier
						// boss in its own environment: BossBullseye in Doldrums at Cores 3,
						// BossMechanary in BlackHoleFields at 7 and BossVonGuu in RoughSeas at 11.
						// It then adds BossGwarlock at 12. The mixed pools hold 21, 26 and 24
						// items, and every table after the first sets RemovePreviousPool, boss
						// tables included.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 3,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossBullseye, EnvironmentTypes.Doldrums)
						},
						Exclusive = true,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 4,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 7,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossMechanary, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = true,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 8,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 11,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossVonGuu, EnvironmentTypes.RoughSeas)
						},
						Exclusive = true,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 12,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossGwarlock, EnvironmentTypes.RoughSeas)
						},
						Exclusive = true,
						RemovePreviousPool = true
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss04,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss04,
				OverlayHardcore = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss04Hardcore),
				UnknownBountyCard = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigBoss04Unknown),
				UnknownBountyCardUnselected = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowMediumBoss04Unknown),
				BountyCardItem = "BountyCardDesert",
				HasLeaderboard = true,
				BossShipDescription = LocID.bountyBossShipDescriptionD,
				BossChestDropCategory = DropCategoryType.ChestBoss4,
				BossMinigameDropCategory = DropCategoryType.ShellBoss4,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = new AchievementID[]
				{
					AchievementID.BountyDHighScore1,
					AchievementID.BountyDHighScore2
				},
				BestTimeAchievements = new AchievementID[]
				{
					AchievementID.BountyDBestTime1,
					AchievementID.BountyDBestTime2
				},
				HasGhostShip = true,
				HardcoreReward = RewardType.HardcoreDesert,
				HardcorePopupDescription = LocID.popupHardcoreDesertUnlocked
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleEpic,
				Title = LocID.bountySubtitleEpic,
				Description = LocID.bountyDescEpic,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 12,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Epic has a single table at Cores 0 and nothing gated on higher core
						// counts, although CoresTotal is 12. Difficulty and DifficultyHardcore
						// each hold a single 0. Its 39-item pool gives each of the three
						// environments the same mix of three RandomSmall, five RandomMedium and
						// five RandomLarge, and the pool is not Exclusive. No boss mission appears
						// in it, yet both boss drop categories name infinite-run categories. Epic
						// is the one entry with three HighScoreAchievements, no
						// BestTimeAchievements and no BountyCardItem.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas)
						},
						Exclusive = false,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowBigInfiniteUnselected,
				CardSelected = BountyscreenAnimList.MenusWindowBigInfiniteSelected,
				OverlayHardcore = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigInfiniteHardcore),
				UnknownBountyCard = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowBigInfiniteUnknown),
				UnknownBountyCardUnselected = new BountyscreenAnimList?(BountyscreenAnimList.MenusWindowMediumInfiniteUnknown),
				HasLeaderboard = true,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.ChestBossInfinite,
				BossMinigameDropCategory = DropCategoryType.ShellBossInfinite,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = new AchievementID[]
				{
					AchievementID.InfiniteRunHighScore1,
					AchievementID.InfiniteRunHighScore2,
					AchievementID.InfiniteRunHighScore3
				},
				BestTimeAchievements = null,
				HasGhostShip = true,
				HardcoreReward = RewardType.HardcoreInfinite,
				HardcorePopupDescription = LocID.popupHardcoreInfiniteUnlcoked
			},
			new BountyInfo
			{
				Name = LocID.mnuDaily,
				Title = LocID.mnuDaily,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 3,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// The daily entry has one pool of 51 items, seventeen per environment
						// (three RandomSmall, five RandomMedium and nine RandomLarge), listed in
						// the order Doldrums, RoughSeas, BlackHoleFields. Unlike Epic's pool, it
						// is marked Exclusive. Name and Title are both the daily menu text, and
						// Description reuses the tutorial text. CoresTotal is 3, with no table
						// above Cores 0. The card art reuses bounty B's Boss03 windows.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			},
			new BountyInfo
			{
				Name = LocID.mnuWeekly,
				Title = LocID.mnuWeekly,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 3,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// The weekly entry matches the daily one field for field, apart from Name
						// and Title, which use the weekly menu text. Its 51-item pool has the same
						// contents in the same order. Each entry builds its own arrays, so editing
						// one pool leaves the other unchanged.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.RoughSeas),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomMedium, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields),
							new MissionInfo(MissionTypes.RandomLarge, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleTutorial,
				Title = LocID.bountySubtitleTutorial,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 1,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// This tutorial-titled entry chains three stages. The Tutorial mission
						// stands alone at Cores 0, four RandomSmall Doldrums missions form the
						// pool at Cores 1, and BossMechanary in BlackHoleFields sits at Cores 2.
						// RemovePreviousPool is set on both later tables. CoresTotal is 1, and the
						// entry has no reward, leaderboard or hardcore overlay.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.Tutorial, EnvironmentTypes.RoughSeas)
						},
						Exclusive = true,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 1,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums),
							new MissionInfo(MissionTypes.RandomSmall, EnvironmentTypes.Doldrums)
						},
						Exclusive = false,
						RemovePreviousPool = true
					},
					new MissionTable
					{
						Cores = 2,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.BossMechanary, EnvironmentTypes.BlackHoleFields)
						},
						Exclusive = true,
						RemovePreviousPool = true
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleTutorial,
				Title = LocID.bountySubtitleTutorial,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 0,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// A tutorial-titled entry whose only table holds a single Exclusive
						// Polygon mission in Doldrums at Cores 0. CoresTotal and BountyReward are
						// 0, and every optional feature is off or null.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.Polygon, EnvironmentTypes.Doldrums)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleTutorial,
				Title = LocID.bountySubtitleTutorial,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 0,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Runs the Tutorial mission at Cores 0 and then a single Polygon mission
						// in Doldrums at Cores 1. Both tables are Exclusive, neither sets
						// RemovePreviousPool, and CoresTotal stays 0.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.Tutorial, EnvironmentTypes.RoughSeas)
						},
						Exclusive = true,
						RemovePreviousPool = false
					},
					new MissionTable
					{
						Cores = 1,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.Polygon, EnvironmentTypes.Doldrums)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			},
			new BountyInfo
			{
				Name = LocID.bountyTitleTutorial,
				Title = LocID.bountySubtitleTutorial,
				Description = LocID.bountyDescTutorial,
				Difficulty = new int[]
				{
					0
				},
				DifficultyHardcore = new int[]
				{
					0
				},
				MenuDifficulty = 0,
				MenuDifficultyHardcore = 0,
				CoresTotal = 0,
				BountyReward = 0,
				MissionTables = new MissionTable[]
				{
					new MissionTable
					{
						// Same content as the earlier Polygon-only entry: one Exclusive Polygon
						// mission in Doldrums at Cores 0, with CoresTotal 0 and every optional
						// feature off. The two entries share no arrays, so editing one leaves the
						// other unchanged.
						Cores = 0,
						Items = new MissionInfo[]
						{
							new MissionInfo(MissionTypes.Polygon, EnvironmentTypes.Doldrums)
						},
						Exclusive = true,
						RemovePreviousPool = false
					}
				},
				CardUnselected = BountyscreenAnimList.MenusWindowMediumBoss03,
				CardSelected = BountyscreenAnimList.MenusWindowBigBoss03,
				OverlayHardcore = null,
				UnknownBountyCard = null,
				BountyCardItem = string.Empty,
				HasLeaderboard = false,
				BossShipDescription = LocID.Count,
				BossChestDropCategory = DropCategoryType.None,
				BossMinigameDropCategory = DropCategoryType.None,
				DefeatedAchievement = AchievementID.Count,
				HighScoreAchievements = null,
				BestTimeAchievements = null
			}
		};
	}
}

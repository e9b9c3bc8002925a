/*
 * Data records describing a bounty: its localised texts, per-difficulty values for normal and
 * hardcore modes, leaderboard IDs, achievements, rewards, card animations, drop categories and a
 * list of mission tables. Leaderboard IDs are looked up by leaderboard type and start at -1.
 * Hardcore counts as unlocked through a cheat or an active hardcore reward, and only when hardcore
 * difficulty data exists. MissionInfo pairs a mission type with an environment and reads and
 * writes both as 32-bit ints.
 */
using Paris.AnimationData;
using System.IO;

namespace Paris.Game.Data
{
    public class BountyInfo
    {
        public LocID Name;
        public LocID Title;
        public LocID Description;
        public LocID BossShipDescription;
        public int[] Difficulty;
        public int[] DifficultyHardcore;
        public int MenuDifficulty;
        public int MenuDifficultyHardcore;
        public int CoresTotal;
        public int BountyReward;
        public MissionTable[] MissionTables;
        public bool HasGhostShip;
        public bool HasLeaderboard;
        /// <summary>
        /// Each array has two slots, indexed by (int)LeaderboardType, and holds -1 until a
        /// leaderboard ID is assigned.
        /// </summary>
        public int[] Leaderboards = new int[2];
        public int[] HardcoreLeaderboards = new int[2];
        public AchievementID DefeatedAchievement;
        public AchievementID[] HighScoreAchievements;
        public AchievementID[] BestTimeAchievements;
        /// <summary>
        /// Left at None, this makes IsHardcoreUnlocked depend on the cheat alone.
        /// </summary>
        public RewardType HardcoreReward = RewardType.None;
        public LocID HardcorePopupDescription = LocID.Count;

        public BountyscreenAnimList CardUnselected;
        public BountyscreenAnimList CardSelected;
        /// <summary>
        /// These card animations are nullable, so each may be absent.
        /// </summary>
        public BountyscreenAnimList? OverlayHardcore;
        public BountyscreenAnimList? UnknownBountyCard;
        public BountyscreenAnimList? UnknownBountyCardUnselected;

        public DropCategoryType BossChestDropCategory;
        public DropCategoryType BossMinigameDropCategory;
        public string BountyCardItem;

        public BountyInfo()
        {
            for (int i = 0; i < Leaderboards.Length; i++)
            {
                Leaderboards[i] = -1;
            }

            for (int i = 0; i < HardcoreLeaderboards.Length; i++)
            {
                HardcoreLeaderboards[i] = -1;
            }
        }

        public int GetLeaderboard(bool isHardcore, LeaderboardData.LeaderboardType type)
        {
            // For example, isHardcore true with type value 1 returns HardcoreLeaderboards[1],
            // which is -1 on a new instance.
            return isHardcore ? HardcoreLeaderboards[(int)type] : Leaderboards[(int)type];
        }

        public bool IsHardcoreUnlocked(SaveGame save)
        {
            // Unlocked when the bounty cheat is active, or when HardcoreReward is set and its
            // reward state is UnlockedActive; the None check comes first, so RewardState is never
            // indexed with None. In both cases DifficultyHardcore must be non-null.
            return ((CheatManager.Singleton.IsActive((int)GameCheats.BountyCheat) || (HardcoreReward != RewardType.None && save.RewardState[(int)HardcoreReward] == RewardLockState.UnlockedActive)) && DifficultyHardcore != null);
        }
    }

    public class MissionTable
    {
        public int Cores;
        public MissionInfo[] Items;
        public bool Exclusive;
        public bool RemovePreviousPool;
    }

    public class MissionInfo
    {
        public MissionTypes Type;
        public Paris.Engine.Scene.EnvironmentTypes Environment;

        public MissionInfo(MissionTypes type, Paris.Engine.Scene.EnvironmentTypes environment)
        {
            Type = type;
            Environment = environment;
        }

        /// <summary>
        /// Reads the type and then the environment as 32-bit ints, the same order Write uses.
        /// </summary>
        public static MissionInfo Read(BinaryReader reader)
        {
            var type = (MissionTypes)reader.ReadInt32();
            var environment = (Paris.Engine.Scene.EnvironmentTypes)reader.ReadInt32();

            return new MissionInfo(type, environment);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((int)Type);
            writer.Write((int)Environment);
        }
    }
}

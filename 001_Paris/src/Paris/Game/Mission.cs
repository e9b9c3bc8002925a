/*
 * Holds one mission's display IDs, mission info, difficulty and per-variant counters, and converts
 * it to and from a binary stream. Variants gets one slot per entry in
 * GameInfo.Singleton.MissionVariants, so that list must be filled before any Mission is built.
 * VariantStats is never stored directly: AddVariant merges the variant's stats each time a counter
 * rises, and Read calls AddVariant once per stored count to rebuild both. Write always emits
 * LevelSeed, while Read only reads it when the version is 9 or higher.
 */
using System;
using System.Linq;
namespace Paris.Game
{
    using Paris.AnimationData;
    using Paris.Engine;
    using Paris.Game.Data;
    using global::System.IO;

    /// <summary>
    /// Container class for mission data.
    /// </summary>
    public class Mission
    {
        #region PUBLIC

        #region Fields

        public LocID Name;
        public LocID Title;
        public LocID Description;
        public DestinationscreenAnimList BackgroundUnselected;
        public DestinationscreenAnimList BackgroundSelected;
        public EnvironmentIconInfo EnvironmentIcon;
        public MissionInfo Info;
        public int Timer = -1;
        public int[] Variants;
        public int Difficulty;
        public int Cores;
        public int MissionGroupIndex;
        public int LevelSeed;

        /// <summary>
        /// Stats from a run.
        /// </summary>
        public MissionVariantStats VariantStats = new MissionVariantStats();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new mission.
        /// </summary>
        public Mission()
        {
            // Name, Title and Description start at LocID.Count until they are assigned or read.
            Name = LocID.Count;
            Title = LocID.Count;
            Description = LocID.Count;
            // Slot i counts how often variant i of GameInfo.Singleton.MissionVariants was added.
            Variants = new int[GameInfo.Singleton.MissionVariants.Count];
        }

        /// <summary>
        /// Add another variant stat to the mission's counter array.
        /// </summary>
        /// <param name="variantIndex">Index of the variant to add.</param>
        public void AddVariant(int variantIndex)
        {
            // variantIndex must be a valid index into both MissionVariants and Variants, or the
            // lookup throws.
            MissionVariantInfo info = GameInfo.Singleton.MissionVariants[variantIndex];

            // Stats accumulate per call; adding variant 2 three times merges its stats three times
            // and leaves Variants[2] at 3.
            VariantStats.Merge(info.Stats);

            Variants[variantIndex]++;
        }

        public void ClearVariants()
        {
            // Zeroes the counts but keeps the array length, and empties the merged stats to match.
            Array.Clear(Variants, 0, Variants.Length);
            VariantStats.Clear();
        }

        #endregion

        #region LegacyVariantsStorage

        public static Mission Read(BinaryReader reader, int version)
        {
            Mission mission = new Mission();

            // On a string that names no LocID, TryParse sets the field to default(LocID),
            // replacing the constructor's Count.
            Enum.TryParse<LocID>(reader.ReadString(), out mission.Name);
            Enum.TryParse<LocID>(reader.ReadString(), out mission.Title);
            Enum.TryParse<LocID>(reader.ReadString(), out mission.Description);
            mission.BackgroundUnselected = (DestinationscreenAnimList)reader.ReadInt32();
            mission.BackgroundSelected = (DestinationscreenAnimList)reader.ReadInt32();

            mission.EnvironmentIcon = EnvironmentIconInfo.Read(reader, version);
            mission.Info = MissionInfo.Read(reader);
            mission.Difficulty = reader.ReadInt32();
            mission.Cores = reader.ReadInt32();
            mission.MissionGroupIndex = reader.ReadInt32();

            // Each variant index below numVariants is passed to AddVariant, so a stored count
            // larger than the current variant list throws.
            int numVariants = reader.ReadInt32();

            for (int i = 0; i < numVariants; i++)
            {
                int count = reader.ReadInt32();

                // A stored count of 3 calls AddVariant three times, so Variants[i] becomes 3 and
                // VariantStats is rebuilt from current GameInfo data.
                for (int j = 0; j < count; j++)
                {
                    mission.AddVariant(i);
                }
            }
            
            // Streams older than version 9 carry no seed, so LevelSeed stays 0.
            if (version >= 9)
            {
                mission.LevelSeed = reader.ReadInt32();
            }

            return mission;
        }

        public void Write(BinaryWriter writer)
        {
            // IDs are written as enum names so Read can parse them back with Enum.TryParse.
            writer.Write(Name.ToString());
            writer.Write(Title.ToString());
            writer.Write(Description.ToString());
            writer.Write((Int32)BackgroundUnselected);
            writer.Write((Int32)BackgroundSelected);
            EnvironmentIcon.Write(writer);
            Info.Write(writer);
            writer.Write(Difficulty);
            writer.Write(Cores);
            writer.Write(MissionGroupIndex);

            // The length prefix followed by one count per slot is the layout Read's loop consumes.
            writer.Write(Variants.Length);
            for (int i = 0; i < Variants.Length; i++)
            {
                writer.Write(Variants[i]);
            }

            writer.Write(LevelSeed);
        }



        #endregion
        #endregion

        public const int CURRENT_VERSION = 1;
    }
}

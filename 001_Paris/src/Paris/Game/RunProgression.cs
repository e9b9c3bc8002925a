namespace Paris.Game
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;

    using Paris.Game.Data;

    /// <summary>
    /// The run progression.
    /// </summary>
    public class RunProgression
    {
        #region Fields

        /// <summary>
        /// The scoring stat.
        /// </summary>
        private int[] scoringStat = new int[9];

        /// <summary>
        /// The mission pool.
        /// </summary>
        private List<MissionInfo> missionPool =new List<MissionInfo>();

        /// <summary>
        /// The mission order.
        /// </summary>
        private List<int> missionOrder =new List<int>();

        /// <summary>
        /// The collected lores.
        /// </summary>
        private List<LoreType> collectedLores =new List<LoreType>();

        /// <summary>
        /// The collected relics.
        /// </summary>
        private List<RelicType> collectedRelics =new List<RelicType>();

        /// <summary>
        /// The collected perks.
        /// </summary>
        private List<PerkType> collectedPerks =new List<PerkType>();

        /// <summary>
        /// The collected runes.
        /// </summary>
        private List<RuneType> collectedRunes =new List<RuneType>();

        /// <summary>
        /// Stored as plain strings, unlike the collected lists. Read only fills it for save version
        /// 22 and later.
        /// </summary>
        private List<string> randomPerks = new List<string>();

        /// <summary>
        /// The treasure display items.
        /// </summary>
        private List<TreasureDisplayItem> treasureDisplayItems =new List<TreasureDisplayItem>();

        private List<Mission> currentMissions = new List<Mission>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RunProgression"/> class.
        /// </summary>
        public RunProgression()
        {
            this.BountyType = BountyTypes.None;
            this.Reset();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the bounty type.
        /// </summary>
        public BountyTypes BountyType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is hardcore.
        /// </summary>
        public bool IsHardcore { get; set; }

        /// <summary>
        /// Gets or sets the missions completed.
        /// </summary>
        public int MissionsCompleted { get; set; }

        /// <summary>
        /// Gets or sets the cores collected.
        /// </summary>
        public int CoresCollected { get; set; }

        /// <summary>
        /// Gets or sets the run difficulty.
        /// </summary>
        public int RunDifficulty { get; set; }

        /// <summary>
        /// Gets or sets the total bounty time.
        /// </summary>
        public float TotalBountyTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ghost ship encountered.
        /// </summary>
        public bool GhostShipEncountered { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether desert requirements met.
        /// </summary>
        public bool DesertRequirementsMet { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether desert encountered.
        /// </summary>
        public bool DesertEncountered { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether was special mission.
        /// </summary>
        public bool WasSpecialMission { get; set; }

        /// <summary>
        /// Gets or sets the mission index.
        /// </summary>
        public int MissionIndex { get; set; }

        /// <summary>
        /// Gets or sets the current mission milestone.
        /// </summary>
        public int CurrentMissionMilestone { get; set; }

        /// <summary>
        /// Gets or sets the cursed mission next.
        /// </summary>
        public int CursedMissionNext { get; set; }

        /// <summary>
        /// Gets or sets the credits total.
        /// </summary>
        public int CreditsTotal { get; set; }

        /// <summary>
        /// Gets or sets the credits collected.
        /// </summary>
        public int CreditsCollected { get; set; }

        /// <summary>
        /// Gets or sets the curses applied.
        /// </summary>
        public int CursesApplied { get; set; }

        /// <summary>
        /// Gets or sets the current subweapon.
        /// </summary>
        public string CurrentSubweapon { get; set; }

        /// <summary>
        /// Gets or sets the hp.
        /// </summary>
        public int HP { get; set; }

        /// <summary>
        /// Gets or sets the max hp.
        /// </summary>
        public int MaxHP { get; set; }

        /// <summary>
        /// Gets or sets the temp hp.
        /// </summary>
        public int TempHP { get; set; }

        /// <summary>
        /// Gets or sets the run seed.
        /// </summary>
        public int RunSeed { get; set; }

        /// <summary>
        /// Gets the scoring stat.
        /// </summary>
        public int[] ScoringStat
        {
            // Returns the live array, not a copy. Its length stays at 9, and Read never grows it.
            get
            {
                return this.scoringStat;
            }
        }

        /// <summary>
        /// Gets the mission pool.
        /// </summary>
        public List<MissionInfo> MissionPool
        {
            get
            {
                return this.missionPool;
            }
        }

        /// <summary>
        /// Gets the mission order.
        /// </summary>
        public List<int> MissionOrder
        {
            get
            {
                return this.missionOrder;
            }
        }

        /// <summary>
        /// Gets the collected lores.
        /// </summary>
        public List<LoreType> CollectedLores
        {
            get
            {
                return this.collectedLores;
            }
        }

        /// <summary>
        /// Gets the collected relics.
        /// </summary>
        public List<RelicType> CollectedRelics
        {
            get
            {
                return this.collectedRelics;
            }
        }

        /// <summary>
        /// Gets the collected perks.
        /// </summary>
        public List<PerkType> CollectedPerks
        {
            get
            {
                return this.collectedPerks;
            }
        }

        /// <summary>
        /// Gets the collected runes.
        /// </summary>
        public List<RuneType> CollectedRunes
        {
            get
            {
                return this.collectedRunes;
            }
        }

        public List<string> RandomPerks
        {
            get
            {
                return this.randomPerks;
            }
        }

        /// <summary>
        /// Gets the treasure display items.
        /// </summary>
        public List<TreasureDisplayItem> TreasureDisplayItems
        {
            get
            {
                return this.treasureDisplayItems;
            }
        }

        public List<Mission> CurrentMissions
        {
            get
            {
                return this.currentMissions;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The reset.
        /// </summary>
        public void Reset()
        {
            // Reset clears everything except IsHardcore, HP, MaxHP and RunSeed, which keep their
            // values.
            this.BountyType = BountyTypes.None;
            this.MissionsCompleted = 0;
            this.CoresCollected = 0;
            this.RunDifficulty = 0;
            this.TotalBountyTime = 0.0f;
            this.GhostShipEncountered = false;
            this.DesertRequirementsMet = false;
            this.DesertEncountered = false;
            this.WasSpecialMission = false;
            this.MissionIndex = 0;
            this.CurrentMissionMilestone = -1;
            this.CursedMissionNext = 0;
            this.CreditsTotal = 0;
            this.CreditsCollected = 0;
            this.CursesApplied = 0;
            this.CurrentSubweapon = string.Empty;
            this.TempHP = 0;
            this.missionPool.Clear();
            this.missionOrder.Clear();
            this.collectedLores.Clear();
            this.collectedRelics.Clear();
            this.collectedPerks.Clear();
            this.collectedRunes.Clear();
            this.randomPerks.Clear();
            this.treasureDisplayItems.Clear();
            this.currentMissions.Clear();
            // Zeroes the stats in place, and the array keeps its 9 slots.
            Array.Clear(this.scoringStat, 0, this.scoringStat.Length);
        }

        /// <summary>
        /// The copy.
        /// </summary>
        /// <returns>
        /// The Paris.Game.RunProgression.
        /// </returns>
        public RunProgression Copy()
        {
            // MemberwiseClone copies the value properties and strings, but on its own it would
            // leave both objects sharing the same lists and array.
            RunProgression result = (RunProgression)this.MemberwiseClone();

            // Each collection and the stats array are rebuilt, so adding to or removing from the
            // copy leaves the original's collections unchanged, and the other way round.
            result.missionPool = new List<MissionInfo>(this.missionPool);
            result.missionOrder = new List<int>(this.missionOrder);
            result.collectedLores = new List<LoreType>(this.collectedLores);
            result.collectedRelics = new List<RelicType>(this.collectedRelics);
            result.collectedPerks = new List<PerkType>(this.collectedPerks);
            result.collectedRunes = new List<RuneType>(this.collectedRunes);
            result.randomPerks = new List<string>(this.randomPerks);
            result.treasureDisplayItems = new List<TreasureDisplayItem>(this.treasureDisplayItems);
            result.currentMissions = new List<Mission>(this.currentMissions);
            result.scoringStat = new int[9];
            Array.Copy(this.scoringStat, result.scoringStat, this.scoringStat.Length);

            return result;
        }

        /// <summary>
        /// The read.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        public void Read(BinaryReader reader, int version)
        {
            // Every collection is cleared before entries are appended. If a read throws partway,
            // the object is left partly filled.
            this.Reset();

            // Reset leaves these three alone, so they are set explicitly here.
            this.IsHardcore = false;
            this.HP = 0;
            this.MaxHP = 0;

            // The field order up to the scoring stats must match Write exactly, because every save
            // version shares this prefix.
            this.BountyType = (BountyTypes)reader.ReadInt32();
            this.IsHardcore = reader.ReadBoolean();
            this.MissionsCompleted = reader.ReadInt32();
            this.CoresCollected = reader.ReadInt32();
            this.RunDifficulty = reader.ReadInt32();
            this.TotalBountyTime = reader.ReadSingle();
            this.GhostShipEncountered = reader.ReadBoolean();
            this.WasSpecialMission = reader.ReadBoolean();
            this.MissionIndex = reader.ReadInt32();
            this.CurrentMissionMilestone = reader.ReadInt32();
            this.CursedMissionNext = reader.ReadInt32();
            this.CreditsTotal = reader.ReadInt32();
            this.CreditsCollected = reader.ReadInt32();
            this.CursesApplied = reader.ReadInt32();
            this.CurrentSubweapon = reader.ReadString();
            this.HP = reader.ReadInt32();
            this.MaxHP = reader.ReadInt32();
            this.TempHP = reader.ReadInt32();

            // Each list is stored as an Int32 count followed by that many entries. A count of zero
            // or less leaves the list empty.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                this.missionPool.Add(MissionInfo.Read(reader));
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                this.missionOrder.Add(reader.ReadInt32());
            }

            // Lores, relics, perks and runes are stored by enum name and mapped back through the
            // GameInfo lookups. A name that is missing from the lookup is read but dropped, so the
            // loaded list can be shorter than the stored count.
            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                string enumName = reader.ReadString();
                int index = -1;

                if (GameInfo.Singleton.LoreIndexByKey.TryGetValue(enumName, out index))
                {
                    this.collectedLores.Add((LoreType)index);
                }
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                string enumName = reader.ReadString();
                int index = -1;

                if (GameInfo.Singleton.RelicIndexByKey.TryGetValue(enumName, out index))
                {
                    this.collectedRelics.Add((RelicType)index);
                }
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                string enumName = reader.ReadString();
                int index = -1;

                if (GameInfo.Singleton.PerkIndexByKey.TryGetValue(enumName, out index))
                {
                    this.collectedPerks.Add((PerkType)index);
                }
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                string enumName = reader.ReadString();
                int index = -1;

                if (GameInfo.Singleton.RuneIndexByKey.TryGetValue(enumName, out index))
                {
                    this.collectedRunes.Add((RuneType)index);
                }
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                // TreasureDisplayItem and Mission receive the save version so their own layouts
                // can depend on it.
                this.treasureDisplayItems.Add(TreasureDisplayItem.Read(reader, version));
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                this.currentMissions.Add(Mission.Read(reader, version));
            }

            // Reads at most 9 values, which is the array's length. If fewer are stored, the
            // remaining entries stay zero from Reset.
            count = Math.Min(reader.ReadInt32(), this.scoringStat.Length);
            for (int i = 0; i < count; ++i)
            {
                this.scoringStat[i] = reader.ReadInt32();
            }

            // The blocks below only exist in later save versions. Older saves skip them, and any
            // field not read keeps its current value.
            if (version >= 9)
            {
                RunSeed = reader.ReadInt32();
            }

            if (version >= 15)
            {
                this.DesertRequirementsMet = reader.ReadBoolean();
                this.DesertEncountered = reader.ReadBoolean();
            }

            // Only version 16 saves hold this block: a count, that many Int32 values, then one
            // string list per count. All of it is read and discarded so the fields after it line
            // up.
            if (version >= 16 && version < 17)
            {
                int lockedChests = reader.ReadInt32();
                for (int i = 0; i < lockedChests; ++i)
                {
                    reader.ReadInt32();
                }

                for (int i = 0; i < lockedChests; ++i)
                {
                    int missionCount = reader.ReadInt32();
                    for (int j = 0; j < missionCount; ++j)
                    {
                        reader.ReadString();
                    }
                }
            }

            // From version 19 on, a float sits here, and it is read and discarded. Write fills
            // this slot with MaxHP.
            if (version >= 19)
            {
                reader.ReadSingle();
            }

            // Saves older than version 22 load with an empty RandomPerks list.
            if (version >= 22)
            {
                int perkCount = reader.ReadInt32();
                for (int i = 0; i < perkCount; ++i)
                {
                    string perk = reader.ReadString();
                    RandomPerks.Add(perk);
                }
            }
        }

        /// <summary>
        /// The write.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        public void Write(BinaryWriter writer)
        {
            // Write always produces the newest layout, in the same order Read consumes it.
            writer.Write((int)this.BountyType);
            writer.Write(this.IsHardcore);
            writer.Write(this.MissionsCompleted);
            writer.Write(this.CoresCollected);
            writer.Write(this.RunDifficulty);
            writer.Write(this.TotalBountyTime);
            writer.Write(this.GhostShipEncountered);
            writer.Write(this.WasSpecialMission);
            writer.Write(this.MissionIndex);
            writer.Write(this.CurrentMissionMilestone);
            writer.Write(this.CursedMissionNext);
            writer.Write(this.CreditsTotal);
            writer.Write(this.CreditsCollected);
            writer.Write(this.CursesApplied);
            writer.Write(this.CurrentSubweapon);
            writer.Write(this.HP);
            writer.Write(this.MaxHP);
            writer.Write(this.TempHP);

            writer.Write(this.missionPool.Count);
            for (int i = 0; i < this.missionPool.Count; ++i)
            {
                this.missionPool[i].Write(writer);
            }

            writer.Write(this.missionOrder.Count);
            for (int i = 0; i < this.missionOrder.Count; ++i)
            {
                writer.Write(this.missionOrder[i]);
            }

            writer.Write(this.collectedLores.Count);
            for (int i = 0; i < this.collectedLores.Count; ++i)
            {
                // The enum value indexes GameInfo.Singleton.Lores, and the name written is what
                // Read looks up in LoreIndexByKey. Relics, perks and runes below follow the same
                // pattern.
                writer.Write(GameInfo.Singleton.Lores[(int)this.collectedLores[i]].EnumName);
            }

            writer.Write(this.collectedRelics.Count);
            for (int i = 0; i < this.collectedRelics.Count; ++i)
            {
                writer.Write(GameInfo.Singleton.Relics[(int)this.collectedRelics[i]].EnumName);
            }

            writer.Write(this.collectedPerks.Count);
            for (int i = 0; i < this.collectedPerks.Count; ++i)
            {
                writer.Write(GameInfo.Singleton.Perks[(int)this.collectedPerks[i]].EnumName);
            }

            writer.Write(this.collectedRunes.Count);
            for (int i = 0; i < this.collectedRunes.Count; ++i)
            {
                writer.Write(GameInfo.Singleton.Runes[(int)this.collectedRunes[i]].EnumName);
            }

            writer.Write(this.treasureDisplayItems.Count);
            for (int i = 0; i < this.treasureDisplayItems.Count; ++i)
            {
                this.treasureDisplayItems[i].Write(writer);
            }

            writer.Write(this.currentMissions.Count);
            for (int i = 0; i < this.currentMissions.Count; ++i)
            {
                this.currentMissions[i].Write(writer);
            }

            // The length is written so Read knows how many values follow; Read caps it at 9.
            writer.Write(this.scoringStat.Length);
            for (int i = 0; i < this.scoringStat.Length; ++i)
            {
                writer.Write(this.scoringStat[i]);
            }

            writer.Write(this.RunSeed);
            writer.Write(this.DesertRequirementsMet);
            writer.Write(this.DesertEncountered);

            // Fills the float slot that Read skips for version 19 and later. MaxHP is cast to
            // float here, and its int value is also written above.
            writer.Write((float)this.MaxHP);

            writer.Write(this.randomPerks.Count);
            for (int i = 0; i < this.randomPerks.Count; ++i)
            {
                writer.Write(this.randomPerks[i]);
            }
        }

        #endregion
    }
}

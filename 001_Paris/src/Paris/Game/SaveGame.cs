/*
 * Holds one player's persistent progress and writes it to a versioned binary file. The progress
 * covers perk, lore, relic, reward, hub and bounty unlock states, best times and scores,
 * experience, settings, NPC dialog history and a saved run. The constructor and the start of Read
 * both call Reset, so any field an older file lacks keeps its default. Write emits fields in a
 * fixed order, and Read consumes them in the same order, gating later additions on the stored
 * version and finally raising version to the current value. After a load or reset,
 * RefreshLevelRequirements and RefreshEquippedPerks recompute reward stock and used perk points.
 * Merge reads a second copy and keeps whichever was written later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Paris.Game;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Game.Actor.Pickups;
using Paris.Engine.Save;

namespace Paris.Game
{
    [Serializable]
    public class SaveGame : PlayerSave
    {
        /// <summary>
        /// Format number that Read compares against the stored version; the last two ints,
        /// LastSelectedRelic and LastSelectedLore, are only read when the file's version is at
        /// least this value.
        /// </summary>
        public const int SAVEGAME_CURRENTVERSION = 22;

        #region Variables
        /// <summary>
        /// Backing field for HasSavedRunProgression, whose setter also resets the run data when it
        /// is cleared.
        /// </summary>
        private bool hasSavedRunProgression = false;
        /// <summary>
        /// UtcNow ticks taken at the last Write, or read back from the file; Merge compares two
        /// copies by this value to decide which is newer.
        /// </summary>
        private long timestamp;
        #endregion

        #region Public Variables
        /// <summary>
        /// Holds the version read from a file while Read is running, so later blocks can branch on
        /// it; Read sets it back to SAVEGAME_CURRENTVERSION before returning.
        /// </summary>
        public int version = 22;

        /// <summary>
        /// Indexed by PerkType; Reset and RefreshEquippedPerks walk GameInfo.Singleton.Perks with
        /// the same index, so the catalog order must match the enum order.
        /// </summary>
        private PerkLockState[] perkState = new PerkLockState[(int)PerkType.Count];
        private LockState[] loreLockState = new LockState[(int)LoreType.Count];
        private LockState[] relicLockState = new LockState[(int)RelicType.Count];

        /// <summary>
        /// Indexed by RewardType, matching GameInfo.Singleton.Rewards by position as
        /// RefreshLevelRequirements assumes.
        /// </summary>
        private RewardLockState[] rewardState = new RewardLockState[(int)RewardType.Count];

        /// <summary>
        /// Unset best times are float.MaxValue after Reset, so any real time is smaller.
        /// </summary>
        private float[] bestTimes = new float[(int)BountyTypes.Count];
		private float[] hardcoreBestTimes = new float[(int)BountyTypes.Count];

        private int[] bestScores = new int[(int)BountyTypes.Count];
        private int[] hardcoreBestScores = new int[(int)BountyTypes.Count];

        /// <summary>
        /// One flag per entry of BountyData.HARDCORE_BOUNTIES, written and read as a
        /// length-prefixed bool list.
        /// </summary>
        private bool[] hardcoreBountyProgression = new bool[BountyData.HARDCORE_BOUNTIES.Length];

        RunProgression runProgression = new RunProgression();

        /// <summary>
        /// Indexed by Menu.HubItems values; IsDailyAvailable and IsWeeklyAvailable read the
        /// Challenges slot.
        /// </summary>
        LockState[] hubLockState = new LockState[5];

        /// <summary>
        /// One state per entry of BountyData.BOUNTY_ORDER; Reset leaves only the first JustUnlocked
        /// and the rest Locked.
        /// </summary>
        BountyLockState[] bountyLockState = new BountyLockState[BountyData.BOUNTY_ORDER.Length];

        /// <summary>
        /// Per NPC type, an int kept alongside that type's list in npcDialogs; both are saved
        /// together from version 17 on.
        /// </summary>
        int[] npcDialogIndices = new int[(int)Actor.NPC.TalkNPC.NPCTypes.Count];
        /// <summary>
        /// Each list is created once in the constructor and only cleared afterwards, so the array
        /// never holds null entries after construction.
        /// </summary>
        List<LocID>[] npcDialogs = new List<LocID>[(int)Actor.NPC.TalkNPC.NPCTypes.Count];
        #endregion

        #region Properties
        public bool Vibration { get; set; }
        public bool PadSpeaker { get; set; }

        public int LastRedeemedPerkLevel { get; set; }
        public int UnredeemedSilverPerkPacks { get; set; }
        public int UnredeemedGoldPerkPacks { get; set; }

        public int UsedPP { get; private set; }

        // Written in the save game, so exposing a public variable is all we need to do
        public int ExperienceLevel { get; set; }
        public int Experience { get; set; }

        public int LastBountyOrderIndex { get; set; }

        public bool PerkHelpViewed { get; set; }
        public bool BlackMarketHelpViewed { get; set; }

        public int BlackMarketCoins { get; set; }
        public int LastSelectedPerk { get; set; }
        public int LastSelectedReward { get; set; }
        public int LastSelectedRelic { get; set; }
        public int LastSelectedLore { get; set; }

        public int ShipsDestroyed { get; set; }

        public bool HasUnsavedPerkUnlocks { get; set; }

        /// <summary>
        /// Setting this to false also resets the stored run, so a cleared flag never leaves stale
        /// run data behind.
        /// </summary>
        public bool HasSavedRunProgression
        {
            get { return hasSavedRunProgression; }
            set
            {
                hasSavedRunProgression = value;
                if (value == false)
                    runProgression.Reset();
            }
        }
        
        public float[] BestTimes { get { return bestTimes; } }
        public float[] HardcoreBestTimes { get { return hardcoreBestTimes; } }

        public int[] BestScores { get { return bestScores; } }
        public int[] HardcoreBestScores { get { return hardcoreBestScores; } }

        public bool[] HardcoreBountyProgression { get { return hardcoreBountyProgression; } }

        public PerkLockState[] PerkState { get { return perkState; } }
        public RewardLockState[] RewardState { get { return rewardState; } }
        public LockState[] LoreLockState { get { return loreLockState; } }

        public LockState[] RelicLockState { get { return relicLockState; } }

        public LockState[] HubLockState { get { return hubLockState; } }

        public BountyLockState[] BountyState { get { return bountyLockState; } }

        public override string Filename
        {
            get 
            { 
                // For example, PlayerIndex 0 and SaveSlot 1 give "GameSave0_1.sav".
                return string.Format("GameSave{0}_{1}.sav", PlayerIndex, SaveSlot); 
            }
        }

        public bool HasNewLore
        {
            get
            {
                // True as soon as any lore entry is in the JustUnlockedInactive state; false for
                // an all-hidden array.
                foreach (LockState l in LoreLockState)
                    if (l == LockState.JustUnlockedInactive)
                        return true;
                return false;
            }
        }

        public bool HasNewRelic
        {
            get
            {
                // Same test as HasNewLore, applied to relics.
                for (int i = 0; i < relicLockState.Length; i++)
                {
                    if (relicLockState[i] == LockState.JustUnlockedInactive)
                        return true;
                }
                return false;
            }
        }

        public bool HasNewPerk
        {
            get
            {
                foreach (PerkLockState perkLockState in perkState)
                    if (perkLockState == PerkLockState.JustUnlockedInactive)
                        return true;
                return false;
            }
        }

        public bool HasNewRewards
        {
            get
            {
                // Rewards count as new while they are in JustStocked, the state
                // RefreshLevelRequirements assigns when a reward first meets its requirements.
                foreach (RewardLockState r in RewardState)
                    if (r == RewardLockState.JustStocked)
                        return true;
                return false;
            }
        }

        public bool HasNewBounty
        {
            get
            {
                foreach (BountyLockState b in BountyState)
                    if (b == BountyLockState.JustUnlocked)
                        return true;
                return false;
            }
        }

        public int UnlockedRewards
        {
            get
            {
                int i = 0;
                // Counts only UnlockedActive rewards; JustStocked and UnlockedInactive entries are
                // excluded.
                foreach (RewardLockState r in RewardState)
                    if (r == RewardLockState.UnlockedActive)
                        i++;
                return i;
            }
        }

        public int UnlockedRelics
        {
            get
            {
                int i = 0;
                // Any state other than Hidden counts, including JustUnlockedInactive.
                foreach (LockState LockState in RelicLockState)
                    if (LockState != LockState.Hidden)
                        i++;
                return i;
            }
        }

        public int UnlockedLores
        {
            get
            {
                int i = 0;
                foreach (LockState l in LoreLockState)
                    if (l != LockState.Hidden)
                        i++;
                return i;
            }
        }

        public int UnlockedBounties  // we don't count Epic since it's not shown on the BountiesActiveScreen
        {
            get
            {
                int i = 0;
                // Counts every bounty that is not Locked and then takes one off if Epic is
                // unlocked. For example, four non-locked bounties with Epic among them give 3.
                foreach (BountyLockState bounty in BountyState)
                    if (bounty != BountyLockState.Locked)
                        i++;
                if (BountyData.IsBountyUnlocked(BountyTypes.Epic, this))
                    i--;
                return i;
            }
        }

        public RunProgression SavedRunProgression 
        {
            get { return runProgression; }
            set { runProgression = value; }
        }

        public bool HasGoodEndingRequirements
        {
            get
            {
                // Because && binds tighter than ||, this is true in two cases. The first is when
                // the GhostKeeperCollectedCheat is inactive and all three ghost rewards are
                // UnlockedActive. The second is when that cheat's value minus one is not below
                // LASTBOOTYI.
                return !CheatManager.Singleton.IsActive((int)GameCheats.GhostKeeperCollectedCheat) &&
                    rewardState[(int)RewardType.GhostCaptain] == RewardLockState.UnlockedActive &&
                    rewardState[(int)RewardType.GhostSquid] == RewardLockState.UnlockedActive &&
                    rewardState[(int)RewardType.GhostLeoLea] == RewardLockState.UnlockedActive ||
                    !(CheatManager.Singleton.GetValue((int)GameCheats.GhostKeeperCollectedCheat) - 1 <
                    (int)CheatManager.Cheats.LASTBOOTYI);
            }
        }

        /// <summary>
        /// The daily challenge can be played once the challenges are unlocked in the hub.
        /// </summary>
        public bool IsDailyAvailable
        {
            // Any hub state other than Locked counts, including Hidden.
            get { return hubLockState[(int)Menu.HubItems.Challenges] != LockState.Locked; }
        }

        /// <summary>
        /// The weekly challenge can be played once the challenges are unlocked in the hub.
        /// </summary>
        public bool IsWeeklyAvailable
        {
            get { return hubLockState[(int)Menu.HubItems.Challenges] != LockState.Locked; }
        }

        public int[] NpcDialogIndices { get { return npcDialogIndices; } }
        public List<LocID>[] NpcDialogs { get { return npcDialogs; } }
        #endregion

        /// <summary>
        /// The dialog lists must exist before Reset runs, because Reset clears each one rather than
        /// creating it.
        /// </summary>
        public SaveGame(int playerIndex)
            : base(playerIndex)
        {
            for (int i = 0; i < npcDialogs.Length; i++)
                npcDialogs[i] = new List<LocID>();
            Reset();
        }

        #region I/O

        /// <summary>
        /// Restores every field to a new-player default. Read also calls this first, so a partial
        /// or older file leaves unread fields at these values.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Load some defaults
            Vibration = true;
            PadSpeaker = true;

            UsedPP = 0;
            ExperienceLevel = 1;
            // A new profile starts at level 1 and has already redeemed that level, so level 1
            // grants no perk pack.
            LastRedeemedPerkLevel = ExperienceLevel;
            Experience = 0;

            LastBountyOrderIndex = 0;

            LastSelectedPerk = 0;
            LastSelectedReward = 0;

            BlackMarketCoins = 0;
            ShipsDestroyed = 0;

            // initialize data to defaults
            List<PerkInfo> perkInfoList = GameInfo.Singleton.Perks;
            // Perks flagged AvailableFromStart begin as JustUnlockedInactive, so they show as new;
            // all others are Hidden.
            for (int i = 0; i < perkInfoList.Count; i++)
            {
                if ( perkInfoList[i].AvailableFromStart )
                    perkState[i] = PerkLockState.JustUnlockedInactive;
                else
                    perkState[i] = PerkLockState.Hidden;
            }

            for (int i = 0; i < loreLockState.Length; i++)
                loreLockState[i] = LockState.Hidden;

            for (int i = 0; i < relicLockState.Length; i++)
                relicLockState[i] = LockState.Hidden;
            
            // Scores start at 0 and times at float.MaxValue, so the first finished run replaces
            // both.
            for (int i = 0; i < (int)BountyTypes.Count; i++)
            {
                bestTimes[i] = float.MaxValue;
                hardcoreBestTimes[i] = float.MaxValue;
                bestScores[i] = 0;
                hardcoreBestScores[i] = 0;
            }

            for (int i = 0; i < hubLockState.Length; i++)
                hubLockState[i] = LockState.Hidden;

            // Only the first bounty in BOUNTY_ORDER is playable on a fresh save; it starts as
            // JustUnlocked so HasNewBounty reports it.
            bountyLockState[0] = BountyLockState.JustUnlocked;
            for (int i = 1; i < bountyLockState.Length; i++)
                bountyLockState[i] = BountyLockState.Locked;

            for (int i = 0; i < rewardState.Length; i++)
                rewardState[i] = RewardLockState.Hidden;

            for (int i = 0; i < hardcoreBountyProgression.Length; i++)
                hardcoreBountyProgression[i] = false;

            Array.Clear(npcDialogIndices, 0, npcDialogIndices.Length);
            for (int i = 0; i < npcDialogs.Length; i++)
                npcDialogs[i].Clear();

            // The setter already resets the run when given false; the explicit Reset call does the
            // same work directly.
            HasSavedRunProgression = false;
            SavedRunProgression.Reset();

            // start perks help not shown in tutorial
            PerkHelpViewed = false;
            BlackMarketHelpViewed = false;

            // update level requirements
            RefreshLevelRequirements();

            // make sure perk stats are accurate
            RefreshEquippedPerks();

            HasUnsavedPerkUnlocks = false;
        }

        /// <summary>
        /// Promotes Hidden rewards to JustStocked once the player meets both their level and bounty
        /// requirements, forces AlwaysUnlocked rewards active, and unlocks the all-black-market
        /// achievement when every non-secret reward is owned.
        /// </summary>
        public void RefreshLevelRequirements()
        {
            bool allUnlocked = true;

            List<RewardInfo> rewardInfoList = GameInfo.Singleton.Rewards;
            // For example, if UnlockedBounties is 3, a reward needing 2 bounties qualifies and one
            // needing 3 does not.
            int bountiesUnlocked = UnlockedBounties - 1; // exclude the active bounty

            for (int i = 0; i < rewardInfoList.Count; i++)
            {
                RewardInfo info = rewardInfoList[i];

                // LevelRequired must be positive, so rewards with a level requirement of 0 are
                // never stocked by this path. Only Hidden rewards change, so stocked or owned ones
                // keep their state.
                if (info.LevelRequired > 0 && ExperienceLevel >= info.LevelRequired 
                    && bountiesUnlocked >= info.BountiesRequired && rewardState[i] == RewardLockState.Hidden)
                {
                    rewardState[i] = RewardLockState.JustStocked;
                    // -1 is set whenever anything new is stocked; the property comment marks it as
                    // the trigger for showing the stocked screen.
                    LastSelectedReward = -1;  // show stocked screen
                }

                // Applied after the stocking check, so an AlwaysUnlocked reward ends as
                // UnlockedActive whatever state it had.
                if (info.AlwaysUnlocked)
                    rewardState[i] = RewardLockState.UnlockedActive;

                // A non-secret reward counts as owned only in UnlockedInactive or UnlockedActive;
                // JustStocked or Hidden clears the flag. The non-short-circuit | still gives a
                // plain OR here.
                if (info.IsSecretReward == false && !(rewardState[i] == RewardLockState.UnlockedInactive | rewardState[i] == RewardLockState.UnlockedActive))
                    allUnlocked = false;
            }

            if (allUnlocked)
                AchievementData.Unlock(AchievementID.AllBlackMarket);
        }

        /// <summary>
        /// Reveals a hidden perk as JustUnlockedInactive, flags unsaved unlocks, and marks
        /// LastSelectedPerk with -1. It then checks whether every collectable perk is revealed.
        /// </summary>
        public void SetPerkJustUnlocked(PerkType perkType)
        {
            // A perk that is already revealed or equipped keeps its state, so repeated unlocks do
            // not reset equipment.
            if (perkState[(int)perkType] == PerkLockState.Hidden)
                perkState[(int)perkType] = PerkLockState.JustUnlockedInactive;

            HasUnsavedPerkUnlocks = true;
            
            LastSelectedPerk = -1;

            // check if we have unlocked all perks
            List<PerkInfo> perkInfoList = GameInfo.Singleton.Perks;
            bool allUnlocked = true;
            for (int i = 0; i < perkInfoList.Count; i++)
            {
                // Curses and perks with DropRarity.None are left out of the check, so they never
                // block the AllPerks achievement.
                if (perkInfoList[i].Category != PerkCategory.Curse && perkInfoList[i].Rarity != DropRarity.None && perkState[i] == PerkLockState.Hidden)
                {
                    allUnlocked = false;
                    break;
                }
            }
            if (allUnlocked)
            {
                AchievementData.Unlock(AchievementID.AllPerks);
            }
        }

        /// <summary>
        /// Sums PerksPrice over perks in UnlockedActive. For example, two equipped perks costing 2
        /// and 3 give UsedPP 5.
        /// </summary>
        public void RefreshEquippedPerks()
        {
            UsedPP = 0;
            for (int i = 0; i < GameInfo.Singleton.Perks.Count; i++)
            {
                if (perkState[i] == PerkLockState.UnlockedActive)
                    UsedPP += GameInfo.Singleton.Perks[i].PerksPrice;
            }
        }

        /// <summary>
        /// Lazily yields catalog indexes of UnlockedActive perks in ascending order, reading
        /// perkState afresh on each enumeration.
        /// </summary>
        public IEnumerable<int> GetEquippedPerkIndexes()
        {
            for (int i = 0; i < GameInfo.Singleton.Perks.Count; i++)
            {
                if (perkState[i] == PerkLockState.UnlockedActive)
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// Field order here must match the order Read consumes. Each later addition is appended
        /// after the older fields so that version checks in Read can skip what a file lacks.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(version);

            // The username is written only when a leaderboard manager exists, and Read applies the
            // same test. Writer and reader therefore need the same setup for the rest of the
            // stream to line up.
            if (LeaderboardManagerBase.Singleton != null)
            {
                writer.Write(LeaderboardManagerBase.Singleton.Username);
            }

            writer.Write(AchievementLockState.Length);

            // Achievement states are copied while holding the achievement manager's lock, so no
            // other holder of that lock can change them mid-write.
            lock (AchievementManager.Singleton.ThreadLock)
            {
                foreach (LockState achievementLockState in AchievementLockState)
                {
                    writer.Write((int)achievementLockState);
                }
            }

            //write telemetry        
            writer.Write(0);    //telemetry count

            writer.Write(playerName);

            // Stored as a single byte; Read clamps it back into the BOUNTY_ORDER range.
            writer.Write((byte)LastBountyOrderIndex);

            writer.Write(Vibration);
            writer.Write(PadSpeaker);

            writer.Write(LastRedeemedPerkLevel);
            writer.Write(LastSelectedPerk);

            writer.Write(ExperienceLevel);
            writer.Write(Experience);

			// Each perk is stored as its catalog EnumName plus a state byte, so Read can match
			// entries by name rather than by position.
			writer.Write((int)PerkType.Count);
            for (int i = 0; i < (int)PerkType.Count; i++)
            {
                writer.Write(GameInfo.Singleton.Perks[i].EnumName);
                writer.Write((byte)perkState[i]);
            }

            writer.Write((int)LoreType.Count);
            for (int i = 0; i < (int)LoreType.Count; i++)
            {
                writer.Write(GameInfo.Singleton.Lores[i].EnumName);
                writer.Write((byte)loreLockState[i]);
            }

            WriteStats(writer);
            
            // Pairs of float time and int score per bounty type, preceded by the count.
            writer.Write((int)BountyTypes.Count);
            for (int i = 0; i < (int)BountyTypes.Count; i++)
            {
                writer.Write(bestTimes[i]);
                writer.Write(bestScores[i]);
            }

            // The drop manager writes its own block here, and Read hands the same position to
            // DropManager.Read along with the version.
            DropManager.Singleton.Write(writer);

			writer.Write((int)RewardType.Count);
			for (int i = 0; i < (int)RewardType.Count; i++)
			{
				writer.Write(GameInfo.Singleton.Rewards[i].EnumName);
				writer.Write((byte)rewardState[i]);
			}

            writer.Write(BlackMarketCoins);
            writer.Write(LastSelectedReward);

            writer.Write((int)RelicType.Count);
            for (int i = 0; i < (int)RelicType.Count; i++)
            {
                writer.Write(GameInfo.Singleton.Relics[i].EnumName);
                writer.Write((byte)relicLockState[i]);
            }

            writer.Write(PerkHelpViewed);
            writer.Write(BlackMarketHelpViewed);

            writer.Write(UnredeemedSilverPerkPacks);
            writer.Write(UnredeemedGoldPerkPacks);
            writer.Write(ShipsDestroyed);

            // Length-prefixed so Read can accept a file whose hardcore list has a different
            // length.
            writer.Write(hardcoreBountyProgression.Length);
            for (int i = 0; i < hardcoreBountyProgression.Length; i++)
                writer.Write(hardcoreBountyProgression[i]);

            writer.Write((int)BountyTypes.Count);

            for (int i = 0; i < (int)BountyTypes.Count; i++)
            {
                writer.Write(hardcoreBestTimes[i]);
                writer.Write(hardcoreBestScores[i]);
            }

            // The flag comes before the run data, and the run data is written whether or not the
            // flag is set.
            writer.Write(HasSavedRunProgression);
            SavedRunProgression.Write(writer);

            writer.Write(hubLockState.Length);
            for (int i = 0; i < hubLockState.Length; i++)
                writer.Write((byte)hubLockState[i]);

            writer.Write(bountyLockState.Length);
            for (int i = 0; i < bountyLockState.Length; i++)
                writer.Write((byte)bountyLockState[i]);

            writer.Write(npcDialogIndices.Length);
            for (int i = 0; i < npcDialogIndices.Length; i++)
                writer.Write(npcDialogIndices[i]);

            // No separate outer count; Read reuses the npcDialogIndices count for this loop. Each
            // LocID is written by name.
            for (int i = 0; i < npcDialogs.Length; i++)
            {
                writer.Write(npcDialogs[i].Count);
                for (int j = 0; j < npcDialogs[i].Count; j++)
                    writer.Write(npcDialogs[i][j].ToString());
            }

            // Taken at write time and stored, so Merge can tell which of two copies is newer.
            timestamp = DateTime.UtcNow.Ticks;
            writer.Write(timestamp);

            writer.Write(LastSelectedRelic);
            writer.Write(LastSelectedLore);

            // A successful write also marks the save as loaded.
            loaded = true;
        }

        /// <summary>
        /// Returns false, leaving the freshly reset state, when base.Read rejects the stream.
        /// Otherwise it reads each block gated by the stored version and recomputes derived state.
        /// </summary>
        public override bool Read(BinaryReader reader)
        {
            // Starts from defaults so that every field missing from an older format keeps a known
            // value.
            Reset();
            
            if (base.Read(reader))
            {
                version = reader.ReadInt32();

                // read leaderboard username
                if (LeaderboardManagerBase.Singleton != null)
                {
                    LeaderboardManagerBase.Singleton.Username = reader.ReadString();
                }

                //read achievements
                int count = reader.ReadInt32();

                lock (AchievementManager.Singleton.ThreadLock)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Every stored value is consumed to keep the stream aligned, but only
                        // those that fit the current achievement array are kept.
                        LockState achievementLockState = (LockState)reader.ReadInt32();

                        if (i < AchievementLockState.Length)
                            AchievementLockState[i] = achievementLockState;
                    }
                }

                //read telemetry
                count = reader.ReadInt32();

                playerName = reader.ReadString();

                // The byte is clamped between 0 and BOUNTY_ORDER.Length - 1, so a stored index
                // past the end lands on the last bounty.
                LastBountyOrderIndex = ParisMath.Clamp(reader.ReadByte(), 0, BountyData.BOUNTY_ORDER.Length - 1);

                Vibration = reader.ReadBoolean();
                PadSpeaker = reader.ReadBoolean();

                // Pre-13 files stored a count here instead of bounty states; that many leading
                // bounties become Unlocked.
                if (version < 13)
                {
                    count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                        bountyLockState[i] = BountyLockState.Unlocked;
                }

                LastRedeemedPerkLevel = reader.ReadInt32();
                LastSelectedPerk = reader.ReadInt32();

                // Level is forced to at least 1, so a stored 0 or negative becomes 1.
                ExperienceLevel = Math.Max(reader.ReadInt32(), 1);
                Experience = reader.ReadInt32();

                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string str = reader.ReadString();
                    PerkLockState perkLockState = (PerkLockState)reader.ReadByte();

                    int id;
                    // Entries whose name is no longer in the catalog are dropped, but their state
                    // byte has already been read, so the stream stays aligned.
                    if (GameInfo.Singleton.PerkIndexByKey.TryGetValue(str, out id))
                        perkState[id] = perkLockState;
                }

                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string str = reader.ReadString();
                    LockState LoreLockState = (LockState)reader.ReadByte();

                    int id;
                    if (GameInfo.Singleton.LoreIndexByKey.TryGetValue(str, out id))
                        loreLockState[id] = LoreLockState;
                }

                ReadStats(reader);

                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // Scores were only stored from version 12; older files hold times alone here.
                    if (i < bestTimes.Length)
                    {
                        bestTimes[i] = reader.ReadSingle();
                        if (version >= 12)
                            bestScores[i] = reader.ReadInt32();
                    }
                }

                DropManager.Singleton.Read(reader, version);

				count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string str = reader.ReadString();
					RewardLockState rewardLockState = (RewardLockState)reader.ReadByte();

                    int id;
                    if (GameInfo.Singleton.RewardIndexByKey.TryGetValue(str, out id))
                        rewardState[id] = rewardLockState;
				}

                BlackMarketCoins = reader.ReadInt32();

                LastSelectedReward = reader.ReadInt32();

                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string str = reader.ReadString();
                    LockState LockState = (LockState)reader.ReadByte();

                    int id;
                    if (GameInfo.Singleton.RelicIndexByKey.TryGetValue(str, out id))
                        relicLockState[id] = LockState;
                }


                // Versions before 10 hold a flat string list here, and versions 10 to 15 hold a
                // list of string lists. Both are read and discarded.
                if (version < 10) // contraindication with the new separate save for Time Pieces
                {
                    count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                        reader.ReadString();
                }
                else if (version < 16) // these are in a separate save file as well
                {
                    count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        int count2 = reader.ReadInt32();
                        for (int j = 0; j < count2; j++)
                            reader.ReadString();
                    }
                }

                // this is reordering of PerkTypes, that was not bumped over with the version and now only conflicts
                // all we can do is read garbage from the file for those now obsolete perks
                if (version >= 3 && version < 13)
                    reader.ReadInt32();

                if (version >= 4)
                {
                    PerkHelpViewed = reader.ReadBoolean();
                    BlackMarketHelpViewed = reader.ReadBoolean();
                }

                if (version >= 5)
                {
                    UnredeemedSilverPerkPacks = reader.ReadInt32();
                    UnredeemedGoldPerkPacks = reader.ReadInt32();
                }

                if (version >= 6)
                {
                    ShipsDestroyed = reader.ReadInt32();
                }

                if (version >= 7)
                {
                    int count2 = reader.ReadInt32();

                    // Flags beyond the current hardcore array length are not read; within range
                    // each is taken as stored.
                    for (int i = 0; i < count2; i++)
                    {
                        if (i < hardcoreBountyProgression.Length)
                            hardcoreBountyProgression[i] = reader.ReadBoolean();
                    }

                    count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        if (i < hardcoreBestTimes.Length)
                        {
                            hardcoreBestTimes[i] = reader.ReadSingle();
                            if (version >= 12)
                                hardcoreBestScores[i] = reader.ReadInt32();
                        }
                    }                    
                }

                if (version >= 8)
                {
                    // Set through the property, so a false flag resets the run before
                    // SavedRunProgression.Read reads its block.
                    HasSavedRunProgression = reader.ReadBoolean();
                    SavedRunProgression.Read(reader, version);
                }

                if (version >= 13)
                {
                    int count2 = reader.ReadInt32();

                    for (int i = 0; i < count2; i++)
                        if (i < hubLockState.Length)
                            hubLockState[i] = (LockState)reader.ReadByte();

                    count = reader.ReadInt32();
                    // States are kept only for indexes inside BOUNTY_ORDER.
                    for (int i = 0; i < count; i++)
                        if (i < BountyData.BOUNTY_ORDER.Length)
                        bountyLockState[i] = (BountyLockState)reader.ReadByte();
                }

                if (version >= 17)
                {
                    int count4 = reader.ReadInt32();

                    for (int i = 0; i < count4; i++)
                        if (i < npcDialogIndices.Length)
                            npcDialogIndices[i] = reader.ReadInt32();

                    // Reuses count4 as the number of NPC dialog lists, mirroring Write, which
                    // writes one list per NPC type without a count.
                    for (int i = 0; i < count4; i++)
                    {
                        if (i < npcDialogs.Length)
                        {
                            var count3 = reader.ReadInt32();
                            for (int j = 0; j < count3; j++)
                            {
                                string str = reader.ReadString();

                                LocID locId = LocID.Count;
                                // Names that no longer parse as a LocID are skipped, so removed
                                // strings drop out of the history.
                                if (Enum.TryParse<LocID>(str, out locId))
                                    npcDialogs[i].Add(locId);
                            }
                        }
                    }
                }

                if (version >= 21)
                    timestamp = reader.ReadInt64();
                else
                    timestamp = DateTime.UtcNow.Ticks;

                if (version >= SAVEGAME_CURRENTVERSION)
                {
                    LastSelectedRelic = reader.ReadInt32();
                    LastSelectedLore = reader.ReadInt32();
                }

                // After this, the next Write produces the current format regardless of the version
                // just read.
                version = SAVEGAME_CURRENTVERSION;

                // update the unlocked level requirements
                RefreshLevelRequirements();

                // make sure perk stats are accurate
                RefreshEquippedPerks();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the incoming stream into a temporary save for the same player and slot. If that
        /// copy is newer, it rewinds the stream and loads it into this instance; otherwise this
        /// instance is kept. Both outcomes end up marked as loaded and merged.
        /// </summary>
        public override void Merge(BinaryReader reader)
        {
            SaveGame newSave = new SaveGame(playerIndex);
            newSave.SaveSlot = SaveSlot;

            newSave.Read(reader);

            if (newSave.timestamp > this.timestamp)
            {
                // The stream must be seekable, because the temporary read has already consumed it
                // to the end.
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
                Read(reader);
            }
            
            loaded = true;
            isMerged = true;
        }
        #endregion

        #region Networking
        public override void WritePacket(BinaryWriter writer, PlayerInfo playerInfo)
        {
            // The name goes before the base packet data, and ReadPacket reads it back in the same
            // order.
            writer.Write(PlayerName);
            base.WritePacket(writer, playerInfo);
        }

        public override void ReadPacket(BinaryReader reader)
        {
            playerName = reader.ReadString();
            base.ReadPacket(reader);
        }
        #endregion
    }
}

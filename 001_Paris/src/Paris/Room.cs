/*
 * Holds the state of one room of a generated map and runs its fight. Reset runs when the room's
 * scene is set up. It builds the target difficulty from run, mission, player and room values, then
 * picks an obstacle group and either one entity group or an ordered list of entity-group waves.
 * Tick runs each frame with the current enemies. It decides whether the room is cleared, loads the
 * next wave when the floor is empty, and sequences intro, battle, chest-drop and level music. Both
 * read and write shared singletons such as Scene2d.Active and GameInfo, and Tick relies on the
 * wave list Reset built.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Engine.System.Helper;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.NPC;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Paris.Engine.System.Helper;

namespace Paris
{
    /// <summary>
    /// Scene userdata; RenderDebug reads the scene's UserdataContext back as a Room.
    /// </summary>
    public class Room : SceneUserdata
    {
        /// <summary>
        /// Base wave count for generated battle rooms; a mission's EnemyWaves stat adds to it, and
        /// the total is capped by the number of entity groups the scene has.
        /// </summary>
        public const int BATTLE_WAVE_COUNT = 3;
        /// <summary>
        /// Base difficulty forced while the DifficultyDebug cheat is active, with the room modifier
        /// zeroed.
        /// </summary>
        public const int DEMO_MODE_DIFFICULTY = 2;
        /// <summary>
        /// Base difficulty on ghost ship missions; it replaces the run or mission difficulty and
        /// any player stat modifier, but the room's own modifier is still added.
        /// </summary>
        public const int GHOST_SHIP_DIFFICULTY = 5;

        //final battle
        public const int FINAL_BATTLE_WAVE_COUNT = 16;
        /// <summary>
        /// With these values, wave w of the final battle targets 1 + (w / 4) * 2 using integer
        /// division: waves 0–3 target 1, 4–7 target 3, 8–11 target 5 and 12–15 target 7.
        /// </summary>
        public const int FINAL_BATTLE_DIFFICULTY_START = 1;
        public const int FINAL_BATTLE_DIFFICULTY_INCREASE_EVERY = 4;
        public const int FINAL_BATTLE_DIFFICULTY_INCREASE_BY = 2;

        /// <summary>
        /// Per-wave roll bands for generated battle rooms: a roll below 0.3 gives modifier -2,
        /// below 0.6 gives -1 and below 1.0 gives 0; the three chances add up to 1.0.
        /// </summary>
        public const float ENEMY_WAVE_DIFFICULTY_VERY_EASY_CHANCE = 0.3f;
        public const float ENEMY_WAVE_DIFFICULTY_EASY_CHANCE = 0.3f;
        public const float ENEMY_WAVE_DIFFICULTY_NORMAL_CHANCE = 0.4f;

        //worked out by trial and errors
        public const float MUSIC_CHEST_DROP_PLAY_DELAY = 0.8f;
        /// <summary>
        /// Seconds given to the chest-drop jingle before Tick returns to level music; with the 0.8
        /// s delay, level music resumes about 4.3 s after the room is cleared.
        /// </summary>
        public const float MUSIC_CHEST_DROP_PLAY_DURATION = 3.5f;

        public int BranchNumber;
        public int Depth;
        public LevelInfo Level;
        public LevelType Type;
        public DiscoveryState Discovery;
        public DirectionFlags Directions;
        public PathDirections LockDirection;
        public int LockDepth;
        public bool HasKey;
        public PathDirections StashDirection;
        public bool StashDiscovered;
        public bool SpawnedKey;
        /// <summary>
        /// Added to the base difficulty in Reset when choosing obstacle and entity groups; it can
        /// be negative.
        /// </summary>
        public int DifficultyModifier;
        public DirectionFlags SwitchLockedDoorDirections;

        //door indices, used in scripted room
        public int LeftDoorIndex;
        public int RightDoorIndex;
        public int UpDoorIndex;
        public int DownDoorIndex;

        public bool Visited;

        /// <summary>
        /// Seconds the floor has been empty while a wave is still pending; a wave loads once this
        /// passes 0.5 s, and it is zeroed then.
        /// </summary>
        private float waveAdvanceTimer;
        /// <summary>
        /// Counts down first the gap before the chest-drop jingle and then the jingle's length,
        /// once the room is cleared.
        /// </summary>
        private float clearMusicTimer;
        /// <summary>
        /// Reset sets this to IsCleared, so re-entering a cleared room does not replay the jingle;
        /// it is set back to false when battle music starts.
        /// </summary>
        private bool playedClearTheme;
        private bool queuedClearTheme;

        /// <summary>
        /// Intro length in seconds; Tick counts it down only while the intro plays or the fight is
        /// not ready yet.
        /// </summary>
        private float introDelayTimer;

        /// <summary>
        /// Entity group indices to load in order, one per wave; CurrentWaveIndex counts how many
        /// have been loaded.
        /// </summary>
        private List<int> waveOrder = new List<int>();
        /// <summary>
        /// In generated battle rooms this first holds one sorted roll modifier per wave, and each
        /// chosen wave then appends its modifier after them; RenderDebug reads the entry at the
        /// loaded wave's position.
        /// </summary>
        private List<int> waveDifficultyModifiers = new List<int>();
        /// <summary>
        /// Scratch lists of scene group indices, refilled and shuffled in Reset; chosen entity
        /// groups are removed, so no group appears twice in one wave list.
        /// </summary>
        private List<int> entityGroupIndices = new List<int>();
        private List<int> obstacleGroupIndices = new List<int>();
        /// <summary>
        /// Challenge NPC in the room, or null; while it exists and is not Ready, the room is not
        /// locked down and Tick leaves IsCleared unchanged.
        /// </summary>
        private ChallengeNPC challengeNPC;

        //debug
        public bool debugDifficultyCheatEnabled;
        /// <summary>
        /// Debug values used in place of the computed difficulty while debugDifficultyCheatEnabled
        /// is set; Reset reloads them unless debugDifficultyRequestedReset was set.
        /// </summary>
        private int debugDifficultyCurrent = 1;
        private int debugDifficultyRoomModifier;
        private bool debugDifficultyChangedOnce;
        private bool debugDifficultyRequestedReset;

        public bool IsChallengeNPCLeaving
        {
            get
            {
                return challengeNPC != null && challengeNPC.Leaving;
            }
        }

        /// <summary>
        /// Checked in priority order: an unready challenge NPC means no lockdown, a scripted
        /// handler alone decides through its IsCleared, any boss locks the room, and otherwise the
        /// room locks when it is a battle room.
        /// </summary>
        public bool IsLockdown
        {
            get
            {
                if (challengeNPC != null && !challengeNPC.Ready)
                {
                    return false;
                }

                if (ScriptedLockdownHandler != null)
                {
                    return !ScriptedLockdownHandler.IsCleared;
                }

                if (EnemyManager.Singleton.Boss != null)
                {
                    return true;
                }

                return IsRoomWithBattle;
            }
        }

        /// <summary>
        /// Boss rooms count while their boss is ready, or, with no boss, once cleared; generated
        /// battle rooms need a non-empty wave list and no boss; hardcore rooms need only no boss; a
        /// ready challenge NPC or a ready boss also counts.
        /// </summary>
        public bool IsRoomWithBattle
        {
            get
            {
                if (Type == LevelType.Boss || Type == LevelType.GhostHardcore)
                {
                    if (EnemyManager.Singleton.Boss != null)
                    {
                        return EnemyManager.Singleton.Boss.IsReadyForBattle;
                    }
                    return IsCleared;
                }

                if ((Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Map2_GenerationRoom || Type == LevelType.Battle) && WaveOrder.Count > 0 && EnemyManager.Singleton.Boss == null)
                {
                    return true;
                }

                if ((Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Map3_Hardcore || Type == LevelType.Hardcore) && EnemyManager.Singleton.Boss == null)
                {
                    return true;
                }

                if (challengeNPC != null && challengeNPC.Ready)
                {
                    return true;
                }

                return EnemyManager.Singleton.Boss != null && EnemyManager.Singleton.Boss.IsReadyForBattle;
            }
        }

        public IScriptedLockdownHandler ScriptedLockdownHandler
        {
            get;
            set;
        }

        /// <summary>
        /// True only for a locked-down room on the final battle map.
        /// </summary>
        public bool ShouldPlayVictoryMusic
        {
            get
            {
                return IsLockdown && Scene2d.Active != null && Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Map4_FinalBattle;
            }
        }

        public bool IsCleared
        {
            get;
            set;
        }

        public bool CanAdvanceWave
        {
            get;
            set;
        }

        public List<int> WaveOrder
        {
            get
            {
                return waveOrder;
            }
        }

        public int LastMinimapRenderPass
        {
            get;
            set;
        }

        public int CurrentWaveIndex
        {
            get;
            private set;
        }

        public bool IsCurrentWaveCleared
        {
            get;
            private set;
        }

        public bool DisableAutomaticMusic
        {
            get;
            set;
        }

        /// <summary>
        /// True from the start of a locked, uncleared battle until introDelayTimer has run down to
        /// zero.
        /// </summary>
        public bool IsPlayingBattleIntro
        {
            get
            {
                return IsLockdown && IsRoomWithBattle && !IsCleared && introDelayTimer > 0;
            }
        }

        /// <summary>
        /// Door indices start at -1, meaning none is assigned; the room starts Hidden, with no
        /// lock, key or difficulty modifier.
        /// </summary>
        public Room(DirectionFlags directions, LevelType type, int branchNumber, int depth)
        {
            Directions = directions;
            BranchNumber = branchNumber;
            Depth = depth;
            Level = null;
            Type = type;
            Discovery = DiscoveryState.Hidden;
            LockDirection = PathDirections.None;
            LockDepth = 0;
            HasKey = false;
            SpawnedKey = false;
            DifficultyModifier = 0;
            LeftDoorIndex = -1;
            RightDoorIndex = -1;
            UpDoorIndex = -1;
            DownDoorIndex = -1;
            Visited = false;
        }

        /// <summary>
        /// Rebuilds per-visit state. It resolves the challenge NPC, restores the cleared and music
        /// flags, computes the target difficulty, picks the obstacle group and entity groups or
        /// waves, and queues any mission special layers.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            DisableAutomaticMusic = false;

            if (Type == LevelType.Challenge)
            {
                // Challenge rooms replace the placed chest: it is hidden, and a ChallengeNPC and a
                // TreasureRoomChest are spawned at its position.
                var chest = Scene2d.Active.GetGameObjectsOfType<TreasureChest>().FirstOrDefault();
                chest.Active = false;

                //spawn actual objects
                challengeNPC = (ChallengeNPC)GameObjectPoolManager.Singleton.SpawnObject("NPC\\ChallengeNPC", chest.Position, Guid.Empty);
                chest = (TreasureChest)GameObjectPoolManager.Singleton.SpawnObject("Objects\\TreasureRoomChest", chest.Position, Guid.Empty);
            }
            else
            {
                challengeNPC = Scene2d.Active.GetGameObjectsOfType<ChallengeNPC>().FirstOrDefault();
            }

            waveAdvanceTimer = 0;
            // A room that is already cleared stays cleared; otherwise it counts as cleared on
            // entry only when nothing locks it and any challenge NPC is already ready.
            IsCleared = IsCleared || (!IsLockdown && (challengeNPC == null || challengeNPC.Ready));
            CanAdvanceWave = true;
            if (Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Map4_FinalBattle)
            {
                // In the final battle, Tick loads no wave until CanAdvanceWave is set back to
                // true.
                CanAdvanceWave = false;
            }
            waveOrder.Clear();
            waveDifficultyModifiers.Clear();
            Visited = false;
            playedClearTheme = IsCleared;
            queuedClearTheme = false;
            clearMusicTimer = 0;

            // Challenge rooms get a 4.5 s intro and all others 2.8 s; debug group mode and the
            // difficulty cheat skip the intro.
            introDelayTimer = Type == LevelType.Challenge ? 4.5f : 2.8f;
            if (Scene2d.Active.DebugGroupEnabled || debugDifficultyCheatEnabled)
            {
                introDelayTimer = 0;
            }

            // A scene reset forces the room uncleared, even if it was cleared before.
            if (Scene2d.Active.ShouldReset)
            {
                IsCleared = false;
            }

            //debug difficulty
            if (debugDifficultyRequestedReset)
            {
                //just reset flag and dont reset values
                debugDifficultyRequestedReset = false;
            }
            else
            {
                // Seeds the debug difficulty from the mission, or from the run when there is no
                // mission, and the debug room modifier from DifficultyModifier.
                debugDifficultyCurrent = GameInfo.Singleton.CurrentMission != null ? GameInfo.Singleton.CurrentMission.Difficulty : GameInfo.Singleton.RunDifficulty;
                debugDifficultyRoomModifier = DifficultyModifier;
                debugDifficultyChangedOnce = false;
            }

            // Fills each list with 0..n-1 so the shuffles below permute every group of the scene.
            entityGroupIndices.Clear();
            for (int i = 0; i < Scene2d.Active.EntityGroupList.Count; i++)
            {
                entityGroupIndices.Add(i);
            }

            obstacleGroupIndices.Clear();
            for (int i = 0; i < Scene2d.Active.ObstacleGroupList.Count; i++)
            {
                obstacleGroupIndices.Add(i);
            }
            if (Scene2d.Active.DebugGroupEnabled)
            {
                // Debug group mode skips generation: the single wave is the entity group the scene
                // already has selected, with modifier 0.
                waveOrder.Add(Scene2d.Active.EntityGroupIndex);
                waveDifficultyModifiers.Add(0);
                CurrentWaveIndex = 0;
            }
            else
            {
                // The shuffle decides which group wins among groups of equal difficulty, because
                // the search keeps the first one it meets.
                entityGroupIndices.Shuffle(GameInfo.Singleton.LevelRandom);
                obstacleGroupIndices.Shuffle(GameInfo.Singleton.LevelRandom);

                // Difficulty starts at mission (or run) difficulty and adds the first player's
                // stat modifier outside daily/weekly runs. Ghost ship missions replace it with 5,
                // and the cheats replace it again; then the room modifier is added. Example:
                // mission 4, stat +1, room -1 gives 4.
                int baseDifficulty = GameInfo.Singleton.CurrentMission != null ? GameInfo.Singleton.CurrentMission.Difficulty : GameInfo.Singleton.RunDifficulty;
                if (GameInfo.Singleton.PlayerStatuses[0] != null)
                {
                    if (GameInfo.Singleton.PlayerStatuses[0].Stats.DifficultyModifier != 0 && !GameInfo.Singleton.IsDailyWeekly)
                    {
                        baseDifficulty += GameInfo.Singleton.PlayerStatuses[0].Stats.DifficultyModifier;
                    }
                }
                if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip)
                {
                    baseDifficulty = GHOST_SHIP_DIFFICULTY;
                }

                var thisRoomDifficultyModifier = DifficultyModifier;

                if (CheatManager.Singleton.IsActive((int)GameCheats.DifficultyDebug))
                {
                    //sometimes certain artifacts affect the difficulty, so we reset it to two here to let the cheat go through
                    thisRoomDifficultyModifier = 0;
                    baseDifficulty = DEMO_MODE_DIFFICULTY;
                }

                if (debugDifficultyCheatEnabled)
                {
                    baseDifficulty = debugDifficultyCurrent;
                    thisRoomDifficultyModifier = debugDifficultyRoomModifier;
                }
                baseDifficulty += thisRoomDifficultyModifier;

                //obstacle group
                if (obstacleGroupIndices.Count > 0)
                {
                    // Only one obstacle group is chosen; -1 is requested when no group suits the
                    // mission's environment.
                    int index = FindClosestGroupIndexByDifficulty(Scene2d.Active.ObstacleGroupList,
                        obstacleGroupIndices, baseDifficulty);
                    Scene2d.Active.RequestGroupSwitch(GameObjectGroup.GroupType.Obstacle, index >= 0 ? obstacleGroupIndices[index] : -1);
                }

                if (Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Map2_GenerationRoom)
                {
                    // Example: 3 base waves plus 1 from the mission variant gives 4, or fewer if
                    // the scene has fewer entity groups.
                    int wavesLeft = BATTLE_WAVE_COUNT;
                    if (GameInfo.Singleton.CurrentMission != null)
                    {
                        wavesLeft += (int)GameInfo.Singleton.CurrentMission.VariantStats.EnemyWaves;
                    }
                    wavesLeft = Math.Min(wavesLeft, entityGroupIndices.Count);
                    for (int waveIndex = 0; waveIndex < wavesLeft; waveIndex++)
                    {
                        // One roll per wave, mapped to a modifier through the three chance bands.
                        var roll = (float)ParisMath.GetRandom(GameInfo.Singleton.LevelRandom);
                        if (roll < ENEMY_WAVE_DIFFICULTY_VERY_EASY_CHANCE)
                        {
                            waveDifficultyModifiers.Add(-2);
                        }
                        else if (roll < ENEMY_WAVE_DIFFICULTY_VERY_EASY_CHANCE + ENEMY_WAVE_DIFFICULTY_EASY_CHANCE)
                        {
                            waveDifficultyModifiers.Add(-1);
                        }
                        else if (roll < ENEMY_WAVE_DIFFICULTY_VERY_EASY_CHANCE + ENEMY_WAVE_DIFFICULTY_EASY_CHANCE + ENEMY_WAVE_DIFFICULTY_NORMAL_CHANCE)
                        {
                            waveDifficultyModifiers.Add(0);
                        }
                    }

                    // Sorting ascending puts the -2 waves first, so a room's waves get harder or
                    // stay level as they go.
                    waveDifficultyModifiers.Sort();

                    // Rounds the base down to even and subtracts one, with a floor of 1: base 6
                    // gives 5, base 5 gives 3, base 1 gives max(-1, 1) = 1. So base 6 with a -2
                    // roll targets 5, not 4.
                    int minimumDifficulty = Math.Max(((baseDifficulty / 2) * 2) - 1, 1);
                    for (int wave = 0; wave < wavesLeft; wave++)
                    {
                        int comparedDifficulty = waveDifficultyModifiers[wave];
                        int index = FindClosestGroupIndexByDifficulty(Scene2d.Active.EntityGroupList,
                              entityGroupIndices, Math.Max(baseDifficulty + comparedDifficulty, minimumDifficulty));
                        // Stops early when no remaining group suits the environment, which leaves
                        // fewer waves.
                        if (index < 0)
                        {
                            break;
                        }
                        waveOrder.Add(entityGroupIndices[index]);
                        waveDifficultyModifiers.Add(comparedDifficulty);
                        // Removing by position keeps indices and entityGroupIndices aligned for
                        // the next search and prevents reuse.
                        entityGroupIndices.RemoveAt(index);
                    }

                    if (!Scene2d.Active.DebugGroupEnabled)
                    {
                        // The room starts with no entity group; Tick loads waveOrder[0] once the
                        // intro ends and the floor is empty.
                        Scene2d.Active.RequestGroupSwitch(GameObjectGroup.GroupType.Entity, -1);
                    }
                }
                else if (Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Map4_FinalBattle)
                {
                    // Up to 16 waves, each aimed at the stepped difficulty and never at the room
                    // or run difficulty.
                    var wavesLeft = Math.Min(FINAL_BATTLE_WAVE_COUNT, entityGroupIndices.Count);
                    for (int wave = 0; wave < wavesLeft; wave++)
                    {
                        //every four waves it increases, start at 1
                        int comparedDifficulty = FINAL_BATTLE_DIFFICULTY_START + (wave / FINAL_BATTLE_DIFFICULTY_INCREASE_EVERY) * FINAL_BATTLE_DIFFICULTY_INCREASE_BY;

                        int index = FindClosestGroupIndexByDifficulty(Scene2d.Active.EntityGroupList,
                              entityGroupIndices, comparedDifficulty);
                        if (index < 0)
                        {
                            break;
                        }
                        waveOrder.Add(entityGroupIndices[index]);
                        waveDifficultyModifiers.Add(123456789);
                        entityGroupIndices.RemoveAt(index);
                    }

                    if (!Scene2d.Active.DebugGroupEnabled)
                    {
                        Scene2d.Active.RequestGroupSwitch(GameObjectGroup.GroupType.Entity, -1);
                    }
                }
                else if (entityGroupIndices.Count > 0)
                {
                    // Other room types load one entity group at once and keep an empty wave list,
                    // so Tick has no waves to advance.
                    int index = FindClosestGroupIndexByDifficulty(Scene2d.Active.EntityGroupList,
                        entityGroupIndices, baseDifficulty);
                    Scene2d.Active.RequestGroupSwitch(GameObjectGroup.GroupType.Entity, index >= 0 ? entityGroupIndices[index] : -1);
                }

                CurrentWaveIndex = 0;
            }


            //scripted env
            var mission = GameInfo.Singleton.CurrentMission;
            // Each non-zero mission variant flag queues its own special layer, and several can be
            // queued together.
            if (mission != null)
            {
                if (mission.VariantStats.ActivateCreepLayer != 0)
                {
                    Scene2d.Active.QueueRequestSpecialLayer(SpecialLayerType.TileLayer);
                }
                if (mission.VariantStats.ActivateInfestedLayer != 0)
                {
                    Scene2d.Active.QueueRequestSpecialLayer(SpecialLayerType.ParticleLayer);
                }
                if (mission.VariantStats.ActivateLaserLayer != 0)
                {
                    Scene2d.Active.QueueRequestSpecialLayer(SpecialLayerType.LaserLayer);
                }
                if (mission.VariantStats.ActivateSpikesLayer != 0)
                {
                    Scene2d.Active.QueueRequestSpecialLayer(SpecialLayerType.SpikeLayer);
                }
            }
        }

        /// <summary>
        /// Returns a position in indices, not a group index. It picks the environment-valid group
        /// with the highest difficulty at or below the target, else the one with the lowest
        /// difficulty above it, else -1. Strict comparisons keep the first of equal difficulties.
        /// Example: valid difficulties 2, 4, 7 with target 5 give the 4; target 1 gives the 2.
        /// </summary>
        private static int FindClosestGroupIndexByDifficulty(List<GameObjectGroup> groups, List<int> indices, int difficulty)
        {
            var lessMaxDifficulty = 0;
            var moreMinDifficulty = 0;

            int lessIndex = -1;
            int moreIndex = -1;

            //find environment type, if any
            var mask = EnvironmentTypeFlags.Default;
            if (GameInfo.Singleton.CurrentMission != null)
            {
                // The mission's environment becomes a single bit, and a group qualifies only if
                // its ValidEnvironments contains that bit; with no mission, the Default flag must
                // be present.
                mask = (EnvironmentTypeFlags)(1 << (int)GameInfo.Singleton.CurrentMission.Info.Environment);
            }

            for (int i = 0; i < indices.Count; i++)
            {
                if (groups[indices[i]].ValidEnvironments.HasFlag(mask))
                {
                    var groupDifficulty = groups[indices[i]].Difficulty;

                    if (groupDifficulty <= difficulty)
                    {
                        if (lessMaxDifficulty < groupDifficulty || lessIndex < 0)
                        {
                            lessMaxDifficulty = groupDifficulty;
                            lessIndex = i;
                        }
                    }
                    if (groupDifficulty > difficulty)
                    {
                        if (moreMinDifficulty > groupDifficulty || moreIndex < 0)
                        {
                            moreMinDifficulty = groupDifficulty;
                            moreIndex = i;
                        }
                    }
                }
            }

            if (lessIndex >= 0)
            {
                return lessIndex;
            }
            return moreIndex;
        }

        /// <summary>
        /// Runs once per frame. It counts live enemies, updates IsCleared, then takes one of three
        /// paths: music after a cleared lockdown, level music outside lockdown, or the battle path
        /// that runs the intro and loads waves. Each path returns early.
        /// </summary>
        public void Tick(float deltaTime, List<Enemy> enemies)
        {
            int enemiesLeftCount = 0;
            foreach (var enemy in enemies)
            {
                // Only enemies that are vulnerable, active, not dead and processed by the scene
                // count toward the floor being empty.
                if (enemy != null && enemy.IsVulnerable && enemy.Active && !enemy.IsDead && Scene2d.Active.ShouldProcessGameObject(enemy))
                {
                    enemiesLeftCount++;
                }
            }

            bool nextWaveStarted = false;
            IsCurrentWaveCleared = false;

            // update IsCleared flag
            if (challengeNPC == null || challengeNPC.Ready)
            {
                // Boss rooms are cleared once no boss exists; other rooms when not locked down, or
                // when no scripted handler is set, every wave has been loaded and no counted enemy
                // remains.
                if (Type == LevelType.Boss || Type == LevelType.GhostHardcore)
                {
                    IsCleared = EnemyManager.Singleton.Boss == null;
                }
                else
                {
                    // has scripted lockdown
                    IsCleared = !IsLockdown
                        || (ScriptedLockdownHandler == null
                            && CurrentWaveIndex >= waveOrder.Count && enemiesLeftCount == 0 && !nextWaveStarted);
                }
            }

            // only in lockdown states
            if (IsLockdown && IsCleared)
            {
                // Switching the entity group to -1 stops further spawns, except while the level
                // generator debug cheat is active.
                int entityGroupIndex = Scene2d.Active.EntityGroupIndex;
                if (entityGroupIndex >= 0 && !CheatManager.Singleton.IsActive((int)GameCheats.LevelGeneratorDebug))
                    Scene2d.Active.RequestGroupSwitch(GameObjectGroup.GroupType.Entity, -1);//forbids further spawns

                clearMusicTimer -= deltaTime;
                // End rooms skip the jingle: with the flags marked as played, level music starts
                // as soon as clearMusicTimer is at or below zero.
                if (Type == LevelType.End)
                {
                    playedClearTheme = true;
                    queuedClearTheme = false;
                }

                // First cleared frame: fade the music out over 0.1 s and wait 0.8 s before the
                // jingle.
                if (!playedClearTheme && !queuedClearTheme)
                {
                    GameInfo.Singleton.StopMusic(0.1f);
                    clearMusicTimer = MUSIC_CHEST_DROP_PLAY_DELAY;
                    queuedClearTheme = true;
                    return;
                }
                // After the delay, the jingle plays unless the scene or DisableAutomaticMusic
                // suppresses it; the 3.5 s still runs, so level music returns about 4.3 s after
                // the clear either way.
                if (!playedClearTheme && queuedClearTheme && clearMusicTimer <= 0)
                {
                    if (!Scene2d.Active.NoBattleClearMusic && !DisableAutomaticMusic)
                    {
                        GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, false, "00_Flinthook_Chest_Drop");
                    }
                    clearMusicTimer = MUSIC_CHEST_DROP_PLAY_DURATION;//cloest to the music
                    playedClearTheme = true;
                    return;
                }
                else if (playedClearTheme && clearMusicTimer <= 0 && !DisableAutomaticMusic)
                {
                    GameInfo.Singleton.PlayLevelMusic();
                    return;
                }
                return;
            }
            else if (!IsLockdown && (challengeNPC == null || !challengeNPC.Leaving))
            {
                // Reached outside lockdown unless a challenge NPC is leaving; in that case the
                // frame falls through to the battle path below.
                if (!DisableAutomaticMusic)
                {
                    GameInfo.Singleton.PlayLevelMusic();
                }
                return;
            }

            //not if challenge is not ready
            var ready = challengeNPC == null || challengeNPC.Ready;

            //waiting for boss
            if (Type == LevelType.Boss || Type == LevelType.GhostHardcore)
            {
                // Boss rooms wait for a boss that exists and reports ready, whatever the challenge
                // NPC says.
                ready = EnemyManager.Singleton.Boss != null && EnemyManager.Singleton.Boss.IsReadyForBattle;
            }

            if (!IsPlayingBattleIntro && ready)
            {
                // IsCurrentWaveCleared is true only on frames with no counted enemy, since it is
                // reset to false at the start of every Tick.
                if (enemiesLeftCount == 0 && CurrentWaveIndex <= waveOrder.Count)
                {
                    IsCurrentWaveCleared = true;
                }

                //advance wave
                if (CurrentWaveIndex < waveOrder.Count && enemiesLeftCount == 0 && CanAdvanceWave)
                {
                    // The timer grows only on empty frames with a wave pending and is zeroed only
                    // when a wave loads.
                    waveAdvanceTimer += deltaTime;

                    if (waveAdvanceTimer > 0.5f)
                    {
                        // Loads the next wave's group, advances CurrentWaveIndex and plays the
                        // portal sound.
                        var groupIndexToLoad = waveOrder[CurrentWaveIndex];
                        Scene2d.Active.RequestGroupSwitch(GameObjectGroup.GroupType.Entity, groupIndexToLoad);
                        waveAdvanceTimer = 0;
                        CurrentWaveIndex++;
                        nextWaveStarted = true;

                        AudioManager.Singleton.PlaySound((int)SndID.EnemyWavePortal, -1);
                        return;
                    }
                }
            }
            else
            {
                //boss music
                if (!IsPlayingBattleIntro && !ready && (Type == LevelType.Boss || Type == LevelType.GhostHardcore))
                {
                    // Boss rooms whose boss is not ready keep playing level music once the intro
                    // is over.
                    GameInfo.Singleton.PlayLevelMusic();
                    return;
                }

                if (challengeNPC == null || !challengeNPC.Leaving)
                {
                    // Music is paused while the intro runs or the fight waits, except while a
                    // challenge NPC is leaving.
                    GameInfo.Singleton.PauseMusic();
                }

                // The intro counts down only on this path, that is, while it plays or the fight is
                // not ready.
                introDelayTimer -= deltaTime;
                //resume normal battle music
                if (!IsPlayingBattleIntro && IsLockdown && !IsCleared)
                {
                    // When the intro ends in an uncleared lockdown, the clear-theme flags are
                    // reset so the jingle plays again after this fight.
                    playedClearTheme = false;
                    queuedClearTheme = false;
                    if (!DisableAutomaticMusic)
                    {
                        GameInfo.Singleton.PlayBattleMusic();//we want some battle music but smooth transition
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Draws the difficulty overlay in the bottom corners, only while
        /// debugDifficultyCheatEnabled is set.
        /// </summary>
        public void RenderDebug()
        {
            if (debugDifficultyCheatEnabled)
            {
                if (Scene2d.Active.ObstacleGroup != null)
                {
                    Renderer.Singleton.DrawTextAligned(0, new Vector2(Constants.GAME_SCREENSIZE.X - 10, Constants.GAME_SCREENSIZE.Y - 40),
                        "Obstacle Difficulty = " + Scene2d.Active.ObstacleGroup.Difficulty, Color.Cyan, Color.Black, Renderer.Alignment.TopRight);
                }
                if (Scene2d.Active.EntityGroup != null)
                {
                    // The suffix shows the modifier at the most recently loaded wave's position,
                    // such as " (-2)" or " (+0)". It is empty before any wave loads, past the
                    // list, or under the level generator debug cheat.
                    string str = CheatManager.Singleton.IsActive((int)GameCheats.LevelGeneratorDebug) || CurrentWaveIndex <= 0 || CurrentWaveIndex > waveOrder.Count || CurrentWaveIndex >= waveDifficultyModifiers.Count ?
                        "" : " (" + (waveDifficultyModifiers[CurrentWaveIndex - 1] >= 0 ? "+" : "") + waveDifficultyModifiers[CurrentWaveIndex - 1] + ")";

                    Renderer.Singleton.DrawTextAligned(0, new Vector2(Constants.GAME_SCREENSIZE.X - 10, Constants.GAME_SCREENSIZE.Y - 30),
                        "Entity Difficulty = " + Scene2d.Active.EntityGroup.Difficulty + str, Color.Cyan, Color.Black, Renderer.Alignment.TopRight);
                }
                Renderer.Singleton.DrawTextAligned(0, new Vector2(Constants.GAME_SCREENSIZE.X - 10, Constants.GAME_SCREENSIZE.Y - 20),
                    "DEBUG Difficulty = " + debugDifficultyCurrent + ", Modifier " + (debugDifficultyRoomModifier >= 0 ? "+" : "") + debugDifficultyRoomModifier, Color.Cyan, Color.Black, Renderer.Alignment.TopRight);

                // The room modifier shown comes from the scene's current userdata, or 0 when that
                // is not a Room.
                var room = Scene2d.Active.UserdataContext as Room;
                var modifier = room != null ? room.DifficultyModifier : 0;
                Renderer.Singleton.DrawText(0, new Vector2(4, Constants.GAME_SCREENSIZE.Y - 36),
                    "Run = " + GameInfo.Singleton.RunDifficulty
                    + ", Mission = " + (GameInfo.Singleton.CurrentMission != null ? GameInfo.Singleton.CurrentMission.Difficulty : GameInfo.Singleton.RunDifficulty)
                    + ", Room " + (modifier >= 0 ? "+" : "") + modifier, Color.Cyan, Color.Black);
                Renderer.Singleton.DrawTextAligned(0, new Vector2(Constants.GAME_SCREENSIZE.X - 10, Constants.GAME_SCREENSIZE.Y - 10),
                    "CTRL +/- to set Difficulty, +/- to set Modifier", Color.Cyan, Color.Black, Renderer.Alignment.TopRight);
            }
        }
    }
}

/*
 * Fixed room layouts held as static data. Each LevelLayoutEntry places one LevelInfo at an integer
 * grid cell given as a Vector2; the LevelInfo carries a room asset path, a LevelType, the sides
 * the room opens on, and an environment flag. X grows to the right and negative Y is up, as
 * matching openings show: in TUTORIAL, (1,0) opens Up and the stash at (1,-1) opens Down.
 * Neighbouring entries pair opposite DirectionFlags, so one room's Right opening meets the next
 * room's Left. The dictionary and the single LevelInfo at the end carry no coordinates.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;

namespace Paris.Game.Data {
    /// <summary>
    /// Holds no state beyond its readonly fields. Readonly fixes only each field's reference, so
    /// any caller can still replace array elements or change dictionary entries, and every later
    /// reader sees that change.
    /// </summary>
    public static class LevelLayoutData {
        /// <summary>
        /// Asset path of the room placed between the Boss entry and the End entry in BOSS_BULLSEYE,
        /// BOSS_VON_GUU and BOSS_MECHANARY. In all three it is typed Traversal and opens Left and
        /// Right.
        /// </summary>
        public const string BOSS_KEEPER_ROOM = "Gym\\Boss\\BossKeeper";
        /// <summary>
        /// Asset path for the empty variant of the keeper room, in the same Boss folder as
        /// BOSS_KEEPER_ROOM.
        /// </summary>
        public const string BOSS_EMPTY_KEEPER_ROOM = "Gym\\Boss\\BossKeeper_Empty";

        /// <summary>
        /// A single chain from the Start room at (0,0). The room at (6,0) opens Up into (6,-1),
        /// which opens Down and Right, so the path moves to row y=-1 and runs right to the End room
        /// at (10,-1). That End room opens on both sides, leading on to the outro at (11,-1), which
        /// opens only Left. The stash at (1,-1) opens only Down, so it joins nothing but (1,0).
        /// </summary>
        public static readonly LevelLayoutEntry[] TUTORIAL = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Tutorial\\TutorialStartDoor02", LevelType.Start, DirectionFlags.Right , EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(Vector2.UnitX, new LevelInfo("Gym\\Tutorial\\TutorialPainting", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Up | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)) {
                SecretStashDirection = PathDirections.Up,
            },
            new LevelLayoutEntry(new Vector2(1, -1), new LevelInfo("Gym\\Tutorial\\TutorialSecret", LevelType.SecretStash,  DirectionFlags.Down , EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(2, 0), new LevelInfo("Gym\\Tutorial\\TutorialJump", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(3, 0), new LevelInfo("Gym\\Tutorial\\TutorialGun", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(4, 0), new LevelInfo("Gym\\Tutorial\\TutorialHookDanger", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(5, 0), new LevelInfo("Gym\\Tutorial\\TutorialSlowmo", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(6, 0), new LevelInfo("Gym\\Tutorial\\TutorialWalljump", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Up, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(6, -1), new LevelInfo("Gym\\Tutorial\\TutorialHookTall", LevelType.Traversal, DirectionFlags.Right| DirectionFlags.Down, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(7, -1), new LevelInfo("Gym\\Tutorial\\TutorialSubweapon", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(8, -1), new LevelInfo("Gym\\Tutorial\\TutorialAimLock", LevelType.Battle, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(9, -1), new LevelInfo("Gym\\Tutorial\\TutorialBattle", LevelType.Battle, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),
            new LevelLayoutEntry(new Vector2(10, -1), new LevelInfo("Gym\\Tutorial\\TutorialBigTreasure02", LevelType.End, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TUTORIAL)),

            new LevelLayoutEntry(new Vector2(11, -1), new LevelInfo("Gym\\Tutorial\\TutorialOutro", LevelType.Traversal, DirectionFlags.Left, EnvironmentTypeFlags.TUTORIAL)),
        };

        /// <summary>
        /// The Start room opens both ways; its Left side leads to the SecretStash room at (-1,0),
        /// which opens Right back toward it. The cutscene room sits at (5,0) and no entry fills
        /// (4,0), so its Left opening has no neighbour in this table. That room uses DEFAULT while
        /// the rest use OUTSKIRT.
        /// </summary>
        public static readonly LevelLayoutEntry[] BOSS_BULLSEYE = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Boss\\BossBasicStart", LevelType.Start, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT)) {
                // Points Left, toward the SecretStash entry at (-1,0). The Start room's Left flag
                // is what opens that side.
                SecretStashDirection = PathDirections.Left,
            },
            new LevelLayoutEntry(Vector2.UnitX, new LevelInfo("Gym\\Boss\\BossBasic", LevelType.Boss, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(2,0), new LevelInfo(BOSS_KEEPER_ROOM, LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(3, 0), new LevelInfo("Gym\\Boss\\BossBasicTreasure", LevelType.End, DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(-1, 0), new LevelInfo("Gym\\Other\\SecretStashTribute", LevelType.SecretStash, DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),

            new LevelLayoutEntry(new Vector2(5, 0), new LevelInfo("Gym\\Boss\\BossDefeatedShip", LevelType.UnconnectedCutsceneRoom, DirectionFlags.Left, EnvironmentTypeFlags.DEFAULT)),
        };

        /// <summary>
        /// The first step is vertical: the Start room opens only Up, into the Boss room at (0,-1).
        /// That room opens Down and Right, and row y=-1 then runs right through the keeper room to
        /// the End room. The cutscene room at (3,-1) sits right next to the End room at (2,-1). The
        /// End room opens only Left, so no opening faces it.
        /// </summary>
        public static readonly LevelLayoutEntry[] BOSS_VON_GUU = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Boss\\BossWarshipStart", LevelType.Start, DirectionFlags.Up, EnvironmentTypeFlags.DEFAULT)),
            new LevelLayoutEntry(new Vector2(0, -1), new LevelInfo("Gym\\Boss\\BossWarship", LevelType.Boss, DirectionFlags.Right | DirectionFlags.Down, EnvironmentTypeFlags.DEFAULT)),
            new LevelLayoutEntry(new Vector2(1,-1), new LevelInfo(BOSS_KEEPER_ROOM, LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.DEFAULT)),
            new LevelLayoutEntry(new Vector2(2, -1), new LevelInfo("Gym\\Boss\\BossWarshipTreasure", LevelType.End, DirectionFlags.Left, EnvironmentTypeFlags.DEFAULT)),

            new LevelLayoutEntry(new Vector2(3, -1), new LevelInfo("Gym\\Boss\\BossDefeatedShip", LevelType.UnconnectedCutsceneRoom, DirectionFlags.Left, EnvironmentTypeFlags.DEFAULT)),
        };

        /// <summary>
        /// Same shape as BOSS_BULLSEYE without a stash: Start, Boss, keeper room and End run along
        /// y=0, all typed TOWER. The cutscene room at (5,0) uses DEFAULT and again leaves (4,0)
        /// empty.
        /// </summary>
        public static readonly LevelLayoutEntry[] BOSS_MECHANARY = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Boss\\BossMineStart", LevelType.Start, DirectionFlags.Right, EnvironmentTypeFlags.TOWER)),
            new LevelLayoutEntry(Vector2.UnitX, new LevelInfo("Gym\\Boss\\BossMine", LevelType.Boss, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.TOWER)),
            new LevelLayoutEntry(new Vector2(2,0), new LevelInfo(BOSS_KEEPER_ROOM, LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.TOWER)),
            new LevelLayoutEntry(new Vector2(3, 0), new LevelInfo("Gym\\Boss\\BossMineTreasure", LevelType.End, DirectionFlags.Left, EnvironmentTypeFlags.TOWER)),

            new LevelLayoutEntry(new Vector2(5, 0), new LevelInfo("Gym\\Boss\\BossDefeatedShip", LevelType.UnconnectedCutsceneRoom, DirectionFlags.Left, EnvironmentTypeFlags.DEFAULT)),
        };

        /// <summary>
        /// The painting room at (1,0) opens Up into the Boss room at (1,-1), which opens only Down.
        /// The LastBoss room at (3,-1) also opens Down, but no entry fills (3,0) or (2,-1), so it
        /// adjoins nothing here. The table has no End entry. The painting room's stash points Up at
        /// the Boss cell, is already marked discovered, and locks its Right opening.
        /// </summary>
        public static readonly LevelLayoutEntry[] BOSS_GWARLOCK = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Boss\\BossFinalStart", LevelType.Start, DirectionFlags.Right, EnvironmentTypeFlags.DEFAULT)),
            new LevelLayoutEntry(Vector2.UnitX, new LevelInfo("Gym\\Boss\\BossFinalPainting", LevelType.Traversal, DirectionFlags.Right | DirectionFlags.Left | DirectionFlags.Up, EnvironmentTypeFlags.DEFAULT)) {
                SecretStashDirection = PathDirections.Up,
                StashDiscovered = true,
                SwitchLockedDirections = DirectionFlags.Right,
            },
            new LevelLayoutEntry(new Vector2(1, -1), new LevelInfo("Gym\\Boss\\BossFinalBattle", LevelType.Boss, DirectionFlags.Down, EnvironmentTypeFlags.DEFAULT)),
            new LevelLayoutEntry(new Vector2(3, -1), new LevelInfo("Gym\\Boss\\BossFinal", LevelType.LastBoss, DirectionFlags.Down, EnvironmentTypeFlags.DEFAULT)),
        };

        /// <summary>
        /// A one-room layout: an End room at the origin.
        /// </summary>
        public static readonly LevelLayoutEntry[] BOSS_GWARLOCK_FINAL_TREASURE_BAD = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Boss\\BossFinalTreasureBad", LevelType.End, DirectionFlags.Right | DirectionFlags.Left | DirectionFlags.Up, EnvironmentTypeFlags.DEFAULT)) {
                // Every one of the three sides the room opens on is listed as switch-locked. The
                // stash points Up and starts out discovered, but this table lists no room at
                // (0,-1).
                SecretStashDirection = PathDirections.Up,
                StashDiscovered = true,
                SwitchLockedDirections = DirectionFlags.Right | DirectionFlags.Left | DirectionFlags.Up,
            }
        };

        /// <summary>
        /// Two entries, at (0,0) and (3,3). They are three cells apart on both axes, so no opening
        /// of one faces the other. Here the origin holds a Start room rather than an End room.
        /// </summary>
        public static readonly LevelLayoutEntry[] BOSS_GWARLOCK_FINAL_TREASURE_GOOD = new LevelLayoutEntry[] {
            new LevelLayoutEntry(Vector2.Zero, new LevelInfo("Gym\\Boss\\BossFinalShrine", LevelType.Start, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.DEFAULT)) {
                // Locks both of the shrine's openings, matching its Right | Left flags exactly.
                // The End entry below does the same with its three openings.
                SwitchLockedDirections = DirectionFlags.Right | DirectionFlags.Left,
            },
            new LevelLayoutEntry(new Vector2(3, 3), new LevelInfo("Gym\\Boss\\BossFinalTreasureGood", LevelType.End, DirectionFlags.Right | DirectionFlags.Left | DirectionFlags.Up, EnvironmentTypeFlags.DEFAULT)) {
                SecretStashDirection = PathDirections.Up,
                StashDiscovered = true,
                SwitchLockedDirections = DirectionFlags.Right | DirectionFlags.Left | DirectionFlags.Up,

            }
        };

        /// <summary>
        /// One route from Start to End: (0,0) → (1,0) → crossroad (2,0) → up through (2,-1) →
        /// battle (2,-2) → right through (3,-2) and the Hardcore room at (4,-2) → End at (5,-2).
        /// Side branches lead from battle (3,0) down to the shop at (3,1), up to the cargo room at
        /// (3,-1), and right to the treasure at (4,0). From battle (2,-2), they lead left to the
        /// treasure at (0,-2) and up to the shrine at (2,-3). Each branch room opens only toward
        /// the cell it joins.
        /// </summary>
        public static readonly LevelLayoutEntry[] POLYGON_LEVEL = new LevelLayoutEntry[] {
            new LevelLayoutEntry(new Vector2(0, 0), new LevelInfo("Gym\\Other\\StartingRoomLRUD", LevelType.Start, DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(1, 0), new LevelInfo("Gym\\Rooms\\SmallLR005", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(2, 0), new LevelInfo("Gym\\Other\\Crossroads", LevelType.Crossroad, DirectionFlags.Left | DirectionFlags.Right | DirectionFlags.Up, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(3, 0), new LevelInfo("Gym\\Battle\\BattleSmall005", LevelType.Battle, DirectionFlags.Left | DirectionFlags.Right | DirectionFlags.Up | DirectionFlags.Down, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(4, 0), new LevelInfo("Gym\\Other\\TreasureBasicL002", LevelType.TreasureBasic, DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(3, 1), new LevelInfo("Gym\\Other\\ShopU001", LevelType.Shop, DirectionFlags.Up, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(3, -1), new LevelInfo("Gym\\Other\\Cargo001", LevelType.Cargo, DirectionFlags.Down, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(2, -1), new LevelInfo("Gym\\Rooms\\TallUD016", LevelType.Traversal, DirectionFlags.Up | DirectionFlags.Down, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(0, -2), new LevelInfo("Gym\\Other\\TreasureBasicR002", LevelType.TreasureBasic, DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(1, -2), new LevelInfo("Gym\\Rooms\\LargeLR008", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(2, -2), new LevelInfo("Gym\\Battle\\BattleSmall009", LevelType.Battle, DirectionFlags.Left | DirectionFlags.Right | DirectionFlags.Up | DirectionFlags.Down, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(3, -2), new LevelInfo("Gym\\Rooms\\SmallLR003", LevelType.Traversal, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(4, -2), new LevelInfo("Gym\\Hardcore\\Hardcore005", LevelType.Hardcore, DirectionFlags.Left | DirectionFlags.Right, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(5, -2), new LevelInfo("Gym\\Other\\TreasureBigL001", LevelType.End, DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT)),
            new LevelLayoutEntry(new Vector2(2, -3), new LevelInfo("Gym\\Other\\ShrineD001", LevelType.Shrine, DirectionFlags.Down, EnvironmentTypeFlags.OUTSKIRT)),
        };

        /// <summary>
        /// Keyed by BountyTypes, with exactly three keys: BountyB, BountyC and BountyD. Each maps
        /// to a GhostHardcore room that opens Left and Right, with a different environment. Reading
        /// any other key through the indexer throws KeyNotFoundException, while TryGetValue returns
        /// false.
        /// </summary>
        public static readonly Dictionary<BountyTypes, LevelInfo> GHOST_HARDCORES = new Dictionary<BountyTypes, LevelInfo>
            {
            { BountyTypes.BountyB, new LevelInfo("Gym\\Boss\\BossCaptain", LevelType.GhostHardcore, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT) },
            { BountyTypes.BountyC, new LevelInfo("Gym\\Boss\\BossOctopus", LevelType.GhostHardcore, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.TOWER) },
            { BountyTypes.BountyD, new LevelInfo("Gym\\Boss\\BossReapers", LevelType.GhostHardcore, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.DEFAULT) },
            };
        /// <summary>
        /// A lone Shrine room opening Left and Right in OUTSKIRT. It has no grid position, so the
        /// code that uses it must give it one.
        /// </summary>
        public static readonly LevelInfo GHOST_END_SHRINE = new LevelInfo("Gym\\Other\\ShrineGhost", LevelType.Shrine, DirectionFlags.Right | DirectionFlags.Left, EnvironmentTypeFlags.OUTSKIRT);
    }
}

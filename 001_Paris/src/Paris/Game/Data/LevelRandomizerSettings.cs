/*
 * Holds fixed tuning data for random level layout: scalar constants, per-mission-type tables of
 * room lists, branch counts, weights and chances, and sets that group LevelType values by trait.
 * No member runs logic; every field is a const or a static readonly collection built once when the
 * type is first used. Each table keyed by MissionTypes has entries for RandomSmall, RandomMedium,
 * RandomLarge, GhostShip and DesertLevel. Apart from its one-room mandatory list, the DesertLevel
 * entries are empty or zero. Readonly fixes only the reference, so any change made to a collection
 * at run time is seen by every reader.
 */
using System;
using System.Collections.Generic;

namespace Paris.Game.Data
{
    /// <summary>
    /// Has only const and static members; the class itself is not declared static, so an instance
    /// could be created, but it would carry no state.
    /// </summary>
    internal class LevelRandomizerSettings
    {
        /// <summary>
        /// The float chances here and in BRANCH_EXTRA_TRAVERSAL_CHANCES read as fractions of 1, so
        /// 0.55 is 55 in 100 and 0.15 is 15 in 100.
        /// </summary>
        public const float MAIN_PATH_OPTIONAL_ROOM_CHANCE = 0.55f;
        public const float VARIANT_RARE_CHANCE = 0.15f;
        public const float VARIANT_UNCOMMON_CHANCE = 0.36f;
        /// <summary>
        /// Normal and demo play carry separate counts, 1 and 2, under otherwise matching names.
        /// </summary>
        public const int VARIANT_CHEAP_ITEMS_MISSION_COUNT_NORMAL = 1;
        public const int VARIANT_CHEAP_ITEMS_MISSION_COUNT_DEMO = 2;
        public const int CHALLENGE_ROOM_DIFFICULTY_MODIFIER = 2;
        public const int GHOST_SHIP_MISSIONS_COMPLETED_REQUIREMENT = 2;
        public const int GHOST_SHIP_CURSES_APPLIED_REQUIREMENT = 3;
        public const int DESERT_MISSION_CONDITION = 2;
        public const int DESERT_DAMAGE_TAKEN_LIMIT = 30;
        /// <summary>
        /// The daily start range runs from 1 up to 5; if either bound changes, keep MIN at or below
        /// MAX.
        /// </summary>
        public const int DAILY_START_DIFFICULTY_MIN = 1;
        public const int DAILY_START_DIFFICULTY_MAX = 5;
        public const int DAILY_MISSION_MAX_COUNT = 3;
        public const int MAX_VARIANTS_LIMIT = 4;

        /// <summary>
        /// Arrays keep repeats, so RandomSmall lists Crossroad, Battle and Traversal twice each for
        /// 6 entries. RandomMedium and RandomLarge add a third Traversal for 7, GhostShip matches
        /// RandomSmall, and DesertLevel holds only DesertTraversal.
        /// </summary>
        public static readonly Dictionary<MissionTypes, LevelType[]> MAIN_PATH_ROOMS_MANDATORY = new Dictionary<MissionTypes, LevelType[]>
        {
            {
                MissionTypes.RandomSmall,
                new[]
                {
                    LevelType.Crossroad,
                    LevelType.Crossroad,
                    LevelType.Battle,
                    LevelType.Battle,
                    LevelType.Traversal,
                    LevelType.Traversal,
                }
            },
            {
                MissionTypes.RandomMedium,
                new[]
                {
                    LevelType.Crossroad,
                    LevelType.Crossroad,
                    LevelType.Battle,
                    LevelType.Battle,
                    LevelType.Traversal,
                    LevelType.Traversal,
                    LevelType.Traversal,
                }
            },
            {
                MissionTypes.RandomLarge,
                new[]
                {
                    LevelType.Crossroad,
                    LevelType.Crossroad,
                    LevelType.Battle,
                    LevelType.Battle,
                    LevelType.Traversal,
                    LevelType.Traversal,
                    LevelType.Traversal,
                }
            },
            {
                MissionTypes.GhostShip,
                new[]
                {
                    LevelType.Crossroad,
                    LevelType.Crossroad,
                    LevelType.Battle,
                    LevelType.Battle,
                    LevelType.Traversal,
                    LevelType.Traversal,
                }
            },
            {
                MissionTypes.DesertLevel,
                new[]
                {
                    LevelType.DesertTraversal,
                }
            }
        };

        /// <summary>
        /// RandomSmall offers 2 entries, and RandomMedium and RandomLarge offer 3, including a
        /// Crossroad. GhostShip lists Traversal twice. DesertLevel maps to an empty array rather
        /// than null, so a loop over it runs zero times.
        /// </summary>
        public static readonly Dictionary<MissionTypes, LevelType[]> MAIN_PATH_ROOMS_OPTIONAL = new Dictionary<MissionTypes, LevelType[]>
        {
            {
                MissionTypes.RandomSmall,
                new[]
                {
                    LevelType.Traversal,
                    LevelType.Battle,
                }
            },
            {
                MissionTypes.RandomMedium,
                new []
                {
                    LevelType.Crossroad,
                    LevelType.Traversal,
                    LevelType.Battle,
                }
            },
            {
                MissionTypes.RandomLarge,
                new []
                {
                    LevelType.Crossroad,
                    LevelType.Traversal,
                    LevelType.Battle,
                }
            },
            {
                MissionTypes.GhostShip,
                new[]
                {
                    LevelType.Traversal,
                    LevelType.Traversal,
                    LevelType.Battle,
                }
            },
            {
                MissionTypes.DesertLevel,
                new LevelType[]
                {
                }
            }
        };

        /// <summary>
        /// Read with MISSION_MAX_BRANCH_COUNT below: for every mission type the minimum is at most
        /// the maximum. That gives 3..4 for RandomSmall, 3..5 for RandomMedium, 4..5 for
        /// RandomLarge and GhostShip, and 0..0 for DesertLevel; keep that order when editing either
        /// table.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> MISSION_MIN_BRANCH_COUNT = new Dictionary<MissionTypes, int>
        {
            {MissionTypes.RandomSmall, 3},
            {MissionTypes.RandomMedium, 3},
            {MissionTypes.RandomLarge, 4},
            {MissionTypes.GhostShip, 4},
            {MissionTypes.DesertLevel, 0}
        };

        public static readonly Dictionary<MissionTypes, int> MISSION_MAX_BRANCH_COUNT = new Dictionary<MissionTypes, int>
        {
            {MissionTypes.RandomSmall, 4},
            {MissionTypes.RandomMedium, 5},
            {MissionTypes.RandomLarge, 5},
            {MissionTypes.GhostShip, 5},
            {MissionTypes.DesertLevel, 0}
        };

        /// <summary>
        /// Lock-key caps are 1 for RandomSmall, 2 for the larger and ghost missions, and 0 for
        /// DesertLevel. Reading a mission type absent from any of these dictionaries with the
        /// indexer throws KeyNotFoundException, while TryGetValue returns false, so a new
        /// MissionTypes value has to be added to each table to be looked up this way.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> MISSION_MAX_LOCK_KEY_COUNT = new Dictionary<MissionTypes, int>
        {
            {MissionTypes.RandomSmall, 1},
            {MissionTypes.RandomMedium, 2},
            {MissionTypes.RandomLarge, 2},
            {MissionTypes.GhostShip, 2},
            {MissionTypes.DesertLevel, 0}
        };

        /// <summary>
        /// Membership only: listed order has no effect, and a repeated item in a HashSet
        /// initializer is ignored instead of throwing. A repeated Dictionary key, unlike this,
        /// would throw during type initialization. Holds 20 types, Start among them.
        /// </summary>
        public static readonly HashSet<LevelType> LOOPABLE_LEVELS = new HashSet<LevelType>
        {
            LevelType.Battle,
            LevelType.Shop,
            LevelType.ShopMini,
            LevelType.ShopRelic,
            LevelType.Crossroad,
            LevelType.Helm,
            LevelType.Cargo,
            LevelType.Devil,
            LevelType.Tip,
            LevelType.GhostCrossroad,
            LevelType.ShopPerk,
            LevelType.ShopHeal,
            LevelType.ShopWeapon,
            LevelType.Library,
            LevelType.Shrine,
            LevelType.CursedShrine,
            LevelType.Start,
            LevelType.Executioner,
            LevelType.FreeFood,
            LevelType.Gambling,
        };

        /// <summary>
        /// Holds 22 types. Compared with LOOPABLE_LEVELS it adds Traversal, End, Boss and
        /// SecretStash and leaves out GhostCrossroad and ShopPerk, so the two sets are not
        /// interchangeable.
        /// </summary>
        public static readonly HashSet<LevelType> ADAPTABLE_LEVELS = new HashSet<LevelType>
        {
            LevelType.Traversal,
            LevelType.Start,
            LevelType.End,
            LevelType.Crossroad,
            LevelType.Battle,
            LevelType.Boss,
            LevelType.Shop,
            LevelType.ShopRelic,
            LevelType.ShopMini,
            LevelType.ShopHeal,
            LevelType.ShopWeapon,
            LevelType.Cargo,
            LevelType.Helm,
            LevelType.Shrine,
            LevelType.Library,
            LevelType.Devil,
            LevelType.Tip,
            LevelType.CursedShrine,
            LevelType.Executioner,
            LevelType.FreeFood,
            LevelType.Gambling,
            LevelType.SecretStash
        };

        /// <summary>
        /// Holds 14 types. TreasureBasic and TreasureTough appear here but in neither of the two
        /// sets above, while Battle, Crossroad and Start are absent.
        /// </summary>
        public static readonly HashSet<LevelType> LOCKABLE_LEVELS = new HashSet<LevelType>
        {
            LevelType.TreasureBasic,
            LevelType.TreasureTough,
            LevelType.Cargo,
            LevelType.Shop,
            LevelType.ShopHeal,
            LevelType.ShopMini,
            LevelType.ShopPerk,
            LevelType.ShopRelic,
            LevelType.ShopWeapon,
            LevelType.Shrine,
            LevelType.Devil,
            LevelType.Tip,
            LevelType.FreeFood,
            LevelType.Gambling,
        };

        /// <summary>
        /// One Contains check on this set covers both crossroad kinds.
        /// </summary>
        public static readonly HashSet<LevelType> CROSSROAD_LEVELS = new HashSet<LevelType>
        {
            LevelType.Crossroad,
            LevelType.GhostCrossroad,
        };

        public static readonly Dictionary<LevelType, LevelType> GHOST_REPLACEMENT_LEVELS = new Dictionary<LevelType, LevelType>
        {
        };

        /// <summary>
        /// Maps only Start to DesertStart and End to DesertEnd; for any other type, such as Battle,
        /// TryGetValue returns false and the indexer throws.
        /// </summary>
        public static readonly Dictionary<LevelType, LevelType> DESERT_REPLACEMENT_LEVELS = new Dictionary<LevelType, LevelType>
        {
            {LevelType.Start, LevelType.DesertStart},
            {LevelType.End, LevelType.DesertEnd}
        };

        /// <summary>
        /// The BRANCH_MIN_REQUIRED_ and BRANCH_MAX_REQUIRED_ tables come in pairs per room kind,
        /// and in every pair each mission type's min is at most its max. TreasureBasic, for
        /// example, is 0..0 for RandomSmall, 0..1 for RandomMedium and 1..1 for RandomLarge and
        /// GhostShip.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> BRANCH_MIN_REQUIRED_TREASURE_BASIC =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 0},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_MAX_REQUIRED_TREASURE_BASIC =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 1},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        /// <summary>
        /// TreasureTough is the only kind with a minimum of 1 in all four non-desert missions; its
        /// max rises to 2 outside RandomSmall.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> BRANCH_MIN_REQUIRED_TREASURE_TOUGH =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 1},
                {MissionTypes.RandomMedium, 1},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_MAX_REQUIRED_TREASURE_TOUGH =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 1},
                {MissionTypes.RandomMedium, 2},
                {MissionTypes.RandomLarge, 2},
                {MissionTypes.GhostShip, 2},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_MIN_REQUIRED_SHOP_BASIC =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 1},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_MAX_REQUIRED_SHOP_BASIC =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 1},
                {MissionTypes.RandomMedium, 1},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        /// <summary>
        /// ShopHeal minimums reach 1 only for RandomLarge and GhostShip, and every non-desert max
        /// is 1.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> BRANCH_MIN_REQUIRED_SHOP_HEAL =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 0},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_MAX_REQUIRED_SHOP_HEAL =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 1},
                {MissionTypes.RandomMedium, 1},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        /// <summary>
        /// Shrine minimums are 0 for every mission type, and only GhostShip's maximum is 1.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> BRANCH_MIN_REQUIRED_SHRINE =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 0},
                {MissionTypes.RandomLarge, 0},
                {MissionTypes.GhostShip, 0},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_MAX_REQUIRED_SHRINE =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 0},
                {MissionTypes.RandomLarge, 0},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        /// <summary>
        /// Weights are relative to their row total: RandomSmall sums to 9, so Cargo's 2 is 2/9 of
        /// it. RandomMedium sums to 15, RandomLarge to 20 and GhostShip to 13, where Shrine's 5 is
        /// the largest share. Every DesertLevel weight is 0, so that row's total is 0. Rows differ
        /// in which types they list; RandomSmall has no Challenge or ShopPerk entry.
        /// </summary>
        public static readonly Dictionary<MissionTypes, OrderedDictionary<LevelType, int>> BRANCH_FALLBACK_WEIGHTS_BY_LEVEL_TYPE = new Dictionary<MissionTypes, OrderedDictionary<LevelType, int>>
        {
            {
                MissionTypes.RandomSmall,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.ShopMini, 1},
                    {LevelType.ShopWeapon, 1},
                    {LevelType.Cargo, 2},
                    {LevelType.Battle, 2},
                    {LevelType.Shrine, 2},
                    {LevelType.Helm, 1},
                }
            },
            {
                MissionTypes.RandomMedium,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 1},
                    {LevelType.ShopWeapon, 1},
                    {LevelType.ShopMini, 1},
                    {LevelType.ShopPerk, 2},
                    {LevelType.Cargo, 2},
                    {LevelType.Battle, 2},
                    {LevelType.Shrine, 3},
                    {LevelType.Helm, 3},
                }
            },
            {
                MissionTypes.RandomLarge,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 2},
                    {LevelType.ShopWeapon, 2},
                    {LevelType.ShopMini, 2},
                    {LevelType.ShopPerk, 2},
                    {LevelType.Cargo, 3},
                    {LevelType.Battle, 2},
                    {LevelType.Shrine, 4},
                    {LevelType.Helm, 3},
                }
            },
            {
                MissionTypes.GhostShip,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Cargo, 4},
                    {LevelType.Battle, 2},
                    {LevelType.Shrine, 5},
                    {LevelType.Helm, 2},
                }
            },
            {
                MissionTypes.DesertLevel,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 0},
                    {LevelType.ShopMini, 0},
                    {LevelType.Cargo, 0},
                    {LevelType.Battle, 0},
                    {LevelType.Shrine, 0},

                }
            }
        };
        /// <summary>
        /// Per-type caps, listed independently of the fallback weights: Tip has caps here but no
        /// weight above, and ShopWeapon has a weight there but no cap here. Battle caps rise from 1
        /// for RandomSmall to 2, 3 and 5 for RandomMedium, RandomLarge and GhostShip, and all
        /// DesertLevel caps are 0.
        /// </summary>
        public static readonly Dictionary<MissionTypes, OrderedDictionary<LevelType, int>> BRANCH_MAX_COUNTS_BY_LEVEL_TYPE = new Dictionary<MissionTypes, OrderedDictionary<LevelType, int>>
        {
            {
                MissionTypes.RandomSmall,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 1},
                    {LevelType.Cargo, 1},
                    {LevelType.ShopMini, 1},
                    {LevelType.ShopPerk, 1},
                    {LevelType.Shrine, 1},
                    {LevelType.Tip, 1},
                    {LevelType.Battle, 1},
                }
            },
            {
                MissionTypes.RandomMedium,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 1},
                    {LevelType.Shrine, 1},
                    {LevelType.Cargo, 1},
                    {LevelType.ShopMini, 1},
                    {LevelType.ShopPerk, 1},
                    {LevelType.Tip, 1},
                    {LevelType.Battle, 2},
                    {LevelType.Helm, 1},
                }
            },
            {
                MissionTypes.RandomLarge,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 1},
                    {LevelType.Shrine, 1},
                    {LevelType.Cargo, 2},
                    {LevelType.ShopMini, 1},
                    {LevelType.ShopPerk, 1},
                    {LevelType.Tip, 1},
                    {LevelType.Battle, 3},
                    {LevelType.Helm, 1},
                }
            },
            {
                MissionTypes.GhostShip,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 1},
                    {LevelType.Shrine, 1},
                    {LevelType.ShopMini, 1},
                    {LevelType.ShopPerk, 1},
                    {LevelType.Tip, 1},
                    {LevelType.Battle, 5},
                    {LevelType.Helm, 1},
                }
            },
            {
                MissionTypes.DesertLevel,
                new OrderedDictionary<LevelType, int>
                {
                    {LevelType.Challenge, 0},
                    {LevelType.Shrine, 0},
                    {LevelType.ShopMini, 0},
                    {LevelType.ShopPerk, 0},
                    {LevelType.Tip, 0},
                    {LevelType.Battle, 0},

                }
            }
        };

        /// <summary>
        /// All five TreasureBasic bonus weights are 0, while the TreasureTough weights below are 1
        /// except for DesertLevel.
        /// </summary>
        public static readonly Dictionary<MissionTypes, int> BRANCH_BONUS_TREASURE_BASIC_WEIGHTS =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 0},
                {MissionTypes.RandomMedium, 0},
                {MissionTypes.RandomLarge, 0},
                {MissionTypes.GhostShip, 0},
                {MissionTypes.DesertLevel, 0}
            };

        public static readonly Dictionary<MissionTypes, int> BRANCH_BONUS_TREASURE_TOUGH_WEIGHTS =
            new Dictionary<MissionTypes, int>
            {
                {MissionTypes.RandomSmall, 1},
                {MissionTypes.RandomMedium, 1},
                {MissionTypes.RandomLarge, 1},
                {MissionTypes.GhostShip, 1},
                {MissionTypes.DesertLevel, 0}
            };

        /// <summary>
        /// 0.1 is one in ten for each non-desert mission; DesertLevel is 0.
        /// </summary>
        public static readonly Dictionary<MissionTypes, float> BRANCH_EXTRA_TRAVERSAL_CHANCES =
            new Dictionary<MissionTypes, float>
            {
                {MissionTypes.RandomSmall, 0.1f},
                {MissionTypes.RandomMedium, 0.1f},
                {MissionTypes.RandomLarge, 0.1f},
                {MissionTypes.GhostShip, 0.1f},
                {MissionTypes.DesertLevel, 0f}
            };

        /// <summary>
        /// Only Cargo and SecretStash are listed.
        /// </summary>
        public static readonly HashSet<LevelType> BRANCH_EXTRA_TRAVERSAL_DISALLOWED_BY_LEVEL_TYPE = new HashSet<LevelType>
        {
            LevelType.Cargo,
            LevelType.SecretStash,
        };

        /// <summary>
        /// Only eight level types have an entry, so the indexer throws for any other, such as Shop.
        /// Values run from 3 for Cargo up to 11 for Traversal and Battle, with TreasureTough at 10.
        /// </summary>
        public static readonly Dictionary<LevelType, int> RECENT_LEVEL_HISTORY_BY_TYPE = new Dictionary<LevelType, int>
        {
            {LevelType.Cargo , 3},
            {LevelType.Traversal, 11},
            {LevelType.Crossroad, 9},
            {LevelType.Battle, 11},
            {LevelType.TreasureBasic, 5},
            {LevelType.TreasureTough, 10},
            {LevelType.Hardcore, 5},
            {LevelType.DesertTraversal, 6}
        };

        /// <summary>
        /// Seven increments summing to 9: five steps of 1 followed by two of 2.
        /// </summary>
        public static readonly int[] DAILY_DIFFICULTY_INCREMENTS = {1, 1, 1, 1, 1, 2, 2};

        /// <summary>
        /// Keys are content paths in regular string literals, so each doubled backslash is a single
        /// backslash in the stored key. Lookups use the default ordinal, case-sensitive comparer,
        /// so different casing or forward slashes make a different key. All 16 entries map to 1.
        /// </summary>
        public static readonly Dictionary<String, int> GHOST_ACTOR_TEXTURES = new Dictionary<string, int>()
        {
            { "2d\\Actor2d\\Deco\\ClothesLine", 1 },
            { "2d\\Actor2d\\Deco\\BigCannon", 1 },
            { "2d\\Actor2d\\Deco\\WizorbArcade", 1 },
            { "2d\\Actor2d\\Objects\\Platforms\\BossPlatform", 1 },
            { "2d\\Actor2d\\Objects\\Platforms\\Hurt\\Hurt", 1 },
            { "2d\\Actor2d\\Objects\\Platforms\\Hurt\\HurtBig", 1 },
            { "2d\\Actor2d\\Objects\\BoostPad", 1 },
            { "2d\\Actor2d\\Objects\\Hazards\\BouncySpikedBall", 1 },
            { "2d\\Actor2d\\Objects\\Hazards\\Spikes", 1 },
            { "2d\\Actor2d\\Objects\\Hazards\\SpikesTrap", 1 },
            { "2d\\Actor2d\\Objects\\Hazards\\WallSaw", 1 },
            { "2d\\Actor2d\\Deco\\VegetationA", 1 },
            { "2d\\Actor2d\\Deco\\VegetationB", 1 },
            { "2d\\Actor2d\\Deco\\VegetationC", 1 },
            { "2d\\Actor2d\\Objects\\ShrinePedestal", 1 },
            { "2d\\Actor2d\\Objects\\WaterPump", 1 }
        };
    }
}

/*
 * Static tables and a small binary format describe how destinations are drawn on the destination
 * screen. EnvironmentIconInfo pairs destination-screen animations for the unselected and selected
 * states with ship idle animations, two of which are optional. Read and Write move an icon through
 * a stream, with version-gated flags for the optional parts. EnvironmentInfo groups localized
 * names with small, medium and large icons. EnvironmentData holds the fixed tables: background
 * triplets, one ghost ship icon, boss icons keyed by bounty type, and per-environment info indexed
 * by number with slot 0 left null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.Actor;
using Paris.Game.HUD;
using Paris.AnimationData;
using System.IO;

namespace Paris.Game.Data
{
    /// <summary>
    /// Contains all information needed to display an enironment icon
    /// </summary>
    public class EnvironmentIconInfo
    {
        /// <summary>
        /// Animation played when this environment is unselected
        /// </summary>
        public DestinationscreenAnimList Unselected;

        /// <summary>
        /// Animation played when this environment is selected
        /// </summary>
        public DestinationscreenAnimList Selected;

        /// <summary>
        /// Animated ship played when this environment is idle
        /// </summary>
        public EnemyshipAnimList AnimatedIdle;

        /// <summary>
        /// Optional friendly variant of the idle ship animation
        /// </summary>
        public EnemyshipAnimList? AnimatedIdleFriendly;

        /// <summary>
        /// Optional animation played on top of the idle ship animation
        /// </summary>
        public EnemyshipAnimList? ExtraForegroundIdle;

        /// <summary>
        /// Builds a new icon from the stream in the order Unselected, Selected, AnimatedIdle, each
        /// stored as a 32-bit int and cast to its enum. The version decides which optional blocks
        /// follow. Version 13 reads 12 bytes and stops. Versions 14 to 17 also read a flag and
        /// possibly one more int. Version 18 and later read a second flag and possibly a second
        /// int.
        /// </summary>
        public static EnvironmentIconInfo Read(BinaryReader reader, int version)
        {
            // A fresh instance leaves both nullable fields null, so any block skipped by version
            // or by a false flag stays absent.
            EnvironmentIconInfo info = new EnvironmentIconInfo();
            // The cast does not check the value, so an int with no matching enum member is kept as
            // it is.
            info.Unselected = (DestinationscreenAnimList)reader.ReadInt32();
            info.Selected = (DestinationscreenAnimList)reader.ReadInt32();
            info.AnimatedIdle = (EnemyshipAnimList)reader.ReadInt32();

            // Streams older than version 14 carry no foreground block at all, so nothing is
            // consumed here for them.
            if (version >= 14)
            {
                // A one-byte flag precedes the value. The int follows only when the flag is true;
                // otherwise the next field starts right after the flag byte.
                bool hasExtraForeGroundIdle = reader.ReadBoolean();
                if (hasExtraForeGroundIdle)
                {
                    info.ExtraForegroundIdle = (EnemyshipAnimList)reader.ReadInt32();
                }
            }

            // This block comes after the foreground block, and Write emits them in that same
            // order; swapping them would misalign every later read.
            if (version >= 18)
            {
                // This flag, read second, decides whether AnimatedIdleFriendly is present.
                bool hasBackgroundImageIdle = reader.ReadBoolean();
                if (hasBackgroundImageIdle)
                {
                    info.AnimatedIdleFriendly = (EnemyshipAnimList)reader.ReadInt32();
                }
            }

            // The caller gets an icon whose optional fields are set only where the stream had
            // them.
            return info;
        }

        /// <summary>
        /// Writes no version number and always emits both flag blocks, so the output matches the
        /// version 18 and later layout of Read. It must be read back with such a version. For
        /// example, GHOST_SHIP_ICON writes three ints followed by two false bytes, 14 bytes in
        /// total.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write((int)Unselected);
            writer.Write((int)Selected);
            writer.Write((int)AnimatedIdle);
            // The flag is written for a null value too, so a null field costs one byte and a set
            // field costs five.
            writer.Write((bool)ExtraForegroundIdle.HasValue);
            if (ExtraForegroundIdle.HasValue)
            {
                writer.Write((int)ExtraForegroundIdle.Value);
            }
            // The friendly block is written after the foreground block, the same order Read
            // expects.
            writer.Write((bool)AnimatedIdleFriendly.HasValue);
            if (AnimatedIdleFriendly.HasValue)
            {
                writer.Write((int)AnimatedIdleFriendly.Value);
            }
        }
    }

    /// <summary>
    /// Contains all information needed to display an environment
    /// </summary>
    public class EnvironmentInfo
    {

        /// <summary>
        /// Names presented to the user
        /// </summary>
        public LocID[][] Names;

        /// <summary>
        /// Information for how to represent the small version
        /// </summary>
        public EnvironmentIconInfo Small;

        /// <summary>
        /// Information for how to represent the medium version
        /// </summary>
        public EnvironmentIconInfo Medium;

        /// <summary>
        /// Information for how to represent the large version
        /// </summary>
        public EnvironmentIconInfo Large;
    }

    /// <summary>
    /// Contains all meta information about enviroments like size and types
    /// </summary>
    public static class EnvironmentData
    {
        /// <summary>
        /// The verbatim string keeps the backslashes literal; this is the animation project that
        /// the destination-screen animations belong to.
        /// </summary>
        public const string DESTINATION_SCREEN_ANIM_PROJECT = @"2d\Animations\Menu\DestinationScreen\Destinationscreen";

        /// <summary>
        /// Six rows, one per background. Each row is a triple ordered unselected, selected,
        /// selected ghost, so callers pick a row and then a state position from 0 to 2.
        /// </summary>
        public static readonly DestinationscreenAnimList[][] BACKGROUND_IMAGES = new DestinationscreenAnimList[][]{
            new DestinationscreenAnimList[]{
                DestinationscreenAnimList.DestinationBg01Unselected,
                DestinationscreenAnimList.DestinationBg01Selected,
                DestinationscreenAnimList.DestinationBg01SelectedGhost
            },
            new DestinationscreenAnimList[]{
                DestinationscreenAnimList.DestinationBg02Unselected,
                DestinationscreenAnimList.DestinationBg02Selected,
                DestinationscreenAnimList.DestinationBg02SelectedGhost
            },
            new DestinationscreenAnimList[]{
                DestinationscreenAnimList.DestinationBg03Unselected,
                DestinationscreenAnimList.DestinationBg03Selected,
                DestinationscreenAnimList.DestinationBg03SelectedGhost
            },
            new DestinationscreenAnimList[]{
                DestinationscreenAnimList.DestinationBg04Unselected,
                DestinationscreenAnimList.DestinationBg04Selected,
                DestinationscreenAnimList.DestinationBg04SelectedGhost
            },
            new DestinationscreenAnimList[]{
                DestinationscreenAnimList.DestinationBg05Unselected,
                DestinationscreenAnimList.DestinationBg05Selected,
                DestinationscreenAnimList.DestinationBg05SelectedGhost
            },
            new DestinationscreenAnimList[]{
                DestinationscreenAnimList.DestinationBg06Unselected,
                DestinationscreenAnimList.DestinationBg06Selected,
                DestinationscreenAnimList.DestinationBg06SelectedGhost
            }
        };

        /// <summary>
        /// Only the three required animations are set. Both optional fields stay null, so
        /// serializing this icon writes two false flags.
        /// </summary>
        public static readonly EnvironmentIconInfo GHOST_SHIP_ICON = new EnvironmentIconInfo() {
            Unselected = DestinationscreenAnimList.DestinationGhostshipUnselected,
            Selected = DestinationscreenAnimList.DestinationGhostshipSelected,
            AnimatedIdle = EnemyshipAnimList.DestinationGhostship
        };

        /// <summary>
        /// Holds four bounty types. Looking up any other key with the indexer throws
        /// KeyNotFoundException, while TryGetValue returns false instead. BountyD is the only entry
        /// with ExtraForegroundIdle, and its friendly variant is the same animation as its idle
        /// one.
        /// </summary>
        public static readonly Dictionary<BountyTypes, EnvironmentIconInfo> BOSS_SHIP_ICONS = new Dictionary<BountyTypes, EnvironmentIconInfo> {
            {
                BountyTypes.BountyA,
                new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationBasicBossUnselected,
                    Selected = DestinationscreenAnimList.DestinationBasicBossSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationBasicBoss,
                    AnimatedIdleFriendly  = EnemyshipAnimList.DestinationBasicBossFlinthooked,
                }
            },
            {
                BountyTypes.BountyB,
                new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationMinesBossUnselected,
                    Selected = DestinationscreenAnimList.DestinationMinesBossSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationMineBoss,
                    AnimatedIdleFriendly  = EnemyshipAnimList.DestinationMineBossFlinthooked,
                }
            },
            {
                BountyTypes.BountyC,
                new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationCastleBossUnselected,
                    Selected = DestinationscreenAnimList.DestinationCastleBossSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationCastleBoss,
                    AnimatedIdleFriendly  = EnemyshipAnimList.DestinationMineBossFlinthooked,
                }
            },
            {
                BountyTypes.BountyD,
                new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationLighthouseUnselected,
                    Selected = DestinationscreenAnimList.DestinationLighthouseSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationLighthouse,
                    AnimatedIdleFriendly  = EnemyshipAnimList.DestinationLighthouse,
                    ExtraForegroundIdle = EnemyshipAnimList.DestinationLighthouseBlackflagdown
                }
            }
        };

        /// <summary>
        /// Slot 0 is null, so index 0 yields no info and callers must check for null. Slots 1 to 4
        /// are filled, and any index of 5 or more is out of range. In each Names array, row 0 is
        /// empty and rows 1 to 3 each hold one name ID for the small, medium and large size,
        /// matching the Small, Medium and Large icons.
        /// </summary>
        public static readonly EnvironmentInfo[] INFO = new EnvironmentInfo[]{
            null,
            new EnvironmentInfo() {
                Names = new LocID[][] {
                    new LocID[]{},
                    new LocID[]{LocID.destinationBasicSmall},
                    new LocID[]{LocID.destinationBasicMedium},
                    new LocID[]{LocID.destinationBasicLarge},
                },
                Small = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationBasicSmallUnselected,
                    Selected = DestinationscreenAnimList.DestinationBasicSmallSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationBasicSmall
                },
                Medium = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationBasicMediumUnselected,
                    Selected = DestinationscreenAnimList.DestinationBasicMediumSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationBasicMedium
                },
                Large = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationBasicLargeUnselected,
                    Selected = DestinationscreenAnimList.DestinationBasicLargeSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationBasicLarge
                }
            },
            new EnvironmentInfo() {
                Names = new LocID[][] {
                    new LocID[]{},
                    new LocID[]{LocID.destinationWarshipSmall},
                    new LocID[]{LocID.destinationWarshipMedium},
                    new LocID[]{LocID.destinationWarshipLarge},
                },
                Small = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationCastleSmallUnselected,
                    Selected = DestinationscreenAnimList.DestinationCastleSmallSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationCastleSmall
                },
                Medium = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationCastleMediumUnselected,
                    Selected = DestinationscreenAnimList.DestinationCastleMediumSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationCastleMedium
                },
                Large = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationCastleLargeUnselected,
                    Selected = DestinationscreenAnimList.DestinationCastleLargeSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationCastleLarge
                }
            },
            new EnvironmentInfo() {
                Names = new LocID[][] {
                    new LocID[]{},
                    new LocID[]{LocID.destinationMiningSmall},
                    new LocID[]{LocID.destinationMiningMedium},
                    new LocID[]{LocID.destinationMiningLarge},
                },
                Small = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationMinesSmallUnselected,
                    Selected = DestinationscreenAnimList.DestinationMinesSmallSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationMinesSmall
                },
                Medium = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationMinesMediumUnselected,
                    Selected = DestinationscreenAnimList.DestinationMinesMediumSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationMinesMedium
                },
                Large = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationMinesLargeUnselected,
                    Selected = DestinationscreenAnimList.DestinationMinesLargeSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationMinesLarge
                }
            },
            new EnvironmentInfo() {
                Names = new LocID[][] {
                    new LocID[]{},
                    new LocID[]{LocID.destinationDesertSmall},
                    new LocID[]{LocID.destinationDesertMedium},
                    new LocID[]{LocID.destinationDesertLarge},
                },
                Small = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationDesertSmallUnselected,
                    Selected = DestinationscreenAnimList.DestinationDesertSmallSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationDesertSmall
                },
                Medium = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationDesertMediumUnselected,
                    Selected = DestinationscreenAnimList.DestinationDesertMediumSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationDesertMedium
                },
                Large = new EnvironmentIconInfo() {
                    Unselected = DestinationscreenAnimList.DestinationDesertLargeUnselected,
                    Selected = DestinationscreenAnimList.DestinationDesertLargeSelected,
                    AnimatedIdle = EnemyshipAnimList.DestinationDesertLarge
                }
            },
            
        };
    }
}

/*
 * Holds the fixed data for this boss: offset vectors for the intro, eyes, gem, sweepers, keepers
 * and death sequence, the tables of attack patterns and gem-shot sequences, and the enums for
 * attack, intro and death states. Two small mutable classes, CrusherAttack and SweeperAttack,
 * carry the per-attack state (sub-state, queue timer, time active) that moves through the
 * SubAttackState stages. The tables are static and shared by every instance, so changing an entry
 * changes it for all of them.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
    {
        #region Constants

        private static readonly Vector3 INTRO_GWARLOCK_START_OFFSET = new Vector3(0, 300, 0);
        private static readonly Color BACKGROUND_TINT_COLOR = FlinthookColors.SpaceBackground;
        private static readonly Vector3 GEM_CENTER_OFFSET = new Vector3(0, -16, 0);
        private static readonly Vector3 GEM_SHOOT_OFFSET = new Vector3(0, -18, 0);
        private static readonly Vector3 INTRO_EYE_OFFSET = new Vector3(0, 8, 0);
        /// <summary>
        /// Four eye positions set symmetrically: two columns at x = -23 and x = 23, and two rows at
        /// y = -45 and y = -3.
        /// </summary>
        private static readonly Vector3[] EYE_OFFSETS = {
            new Vector3(-23, -45, 0),
            new Vector3(23, -45, 0),
            new Vector3(-23, -3, 0),
            new Vector3(23, -3, 0)
        };
        /// <summary>
        /// Nineteen entries, with some types repeated. Each crusher variant appears once, each
        /// sweeper type three times and each gem shot four times. If an entry is picked by a
        /// uniform index, a type's chance equals its count over 19, so GemShotA would come up 4
        /// times in 19.
        /// </summary>
        private static readonly AttackPatternType[] ATTACKS = {
            AttackPatternType.CrusherLeft,
            AttackPatternType.CrusherRight,
            AttackPatternType.CrusherLeftThenRight,
            AttackPatternType.CrusherRightThenLeft,
            AttackPatternType.CrusherOutward,
            AttackPatternType.SweeperFloor,
            AttackPatternType.SweeperFloor,
            AttackPatternType.SweeperFloor,
            AttackPatternType.SweeperCeiling,
            AttackPatternType.SweeperCeiling,
            AttackPatternType.SweeperCeiling,
            AttackPatternType.GemShotA,
            AttackPatternType.GemShotA,
            AttackPatternType.GemShotA,
            AttackPatternType.GemShotA,
            AttackPatternType.GemShotB,
            AttackPatternType.GemShotB,
            AttackPatternType.GemShotB,
            AttackPatternType.GemShotB,
        };
        /// <summary>
        /// Normal is the first member and so the default value, which means an entry that never
        /// sets Delay counts as Normal.
        /// </summary>
        private enum AngryGemShotDelayType
        {
            Normal,
            Rapid,
        }

        private class AngryGemShotEntry
        {
            public AttackPatternType Attack;
            public AngryGemShotDelayType Delay;
        }

        /// <summary>
        /// Jagged table of gem-shot sequences whose rows grow in length: row 0 is empty, and rows
        /// 1, 2 and 3 hold 4, 12 and 16 shots. Each shot carries its own delay kind. Rows 2 and 3
        /// mix in Rapid entries, and row 3 alternates Rapid and Normal all the way through.
        /// </summary>
        private static readonly AngryGemShotEntry[][] ANGRY_GEM_ATTACKS = {
            new AngryGemShotEntry[0],

            new [] {
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
            },
            
            new [] {
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
            },

            new [] {
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotA, Delay = AngryGemShotDelayType.Normal },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Rapid },
                new AngryGemShotEntry() { Attack = AttackPatternType.GemShotB, Delay = AngryGemShotDelayType.Normal },
            },
        };

        /// <summary>
        /// A left and a right position, mirrored at x = -160 and x = 160 with the same y of 40.
        /// </summary>
        private static readonly Vector3[] SWEEPER_OFFSETS = {
            new Vector3(-160, 40, 0),
            new Vector3(160, 40, 0)
        };
        /// <summary>
        /// Six integer values ranging from 272 to 304 that rise to a peak and then fall back.
        /// </summary>
        private static readonly int[] CRUSHER_FLOOR_OFFSETS = {
            272, 288, 304,
            288, 272, 288
        };

        /// <summary>
        /// Count follows the nine real patterns and so equals 9, the number of members before it.
        /// It must stay the last member for that to hold.
        /// </summary>
        private enum AttackPatternType
        {
            CrusherLeft,
            CrusherRight,
            CrusherLeftThenRight,
            CrusherRightThenLeft,
            CrusherOutward,
            SweeperFloor,
            SweeperCeiling,
            GemShotA,
            GemShotB,
            Count,
        }

        /// <summary>
        /// Groups the nine AttackPatternType values into three families: the five crusher variants,
        /// the two sweepers and the two gem shots.
        /// </summary>
        private enum AttackPatternCategory
        {
            Crusher,
            Sweeper,
            GemShot,
        }

        #endregion

        #region States

        /// <summary>
        /// Numbering starts at 5, so Sweeper = 6, GemShot = 7, AngryShot = 8, IntroStart = 9 and so
        /// on up to IntroRelease = 16. Inserting or reordering members shifts every value that
        /// follows.
        /// </summary>
        public enum BossGwarlockFinalStates
        {
            // Attack sequence
            Crusher = 5,
            Sweeper,
            GemShot,
            AngryShot,

            // Battle intro
            IntroStart,
            IntroLeanDown,
            IntroGrabGem,
            IntroRaiseHandUp,
            IntroDropHandDown,
            IntroLiftGem,
            IntroSmashGem,
            IntroRelease,
        }

        /// <summary>
        /// The stages one sub-attack passes through. Reset on the attack classes puts an attack
        /// back to Inactive.
        /// </summary>
        private enum SubAttackState
        {
            Inactive,
            Queued,
            Preparing,
            Active,
            Finishing,
        }

        /// <summary>
        /// NotDeadYet is member 0, so a field of this type that has not been assigned reads as
        /// NotDeadYet. The members form two paths named Bad and Good, and both paths end at
        /// DeathFinished.
        /// </summary>
        public enum DeathStates
        {
            NotDeadYet,
            DeathStart,
            DeathKeeperSummon,
            DeathKeeperIdle,
            DeathKeeperRush,

            BadDeathKeeperBounce,
            BadDeathKeeperDisappear,
            BadDeathGwarlockExplode,

            BadDeathFalling,
            GoodDeathFalling,
            DeathFinished,
        }

        #endregion

        #region Private Fields

        private static readonly Vector3 DEATH_START_STATE_SWEEPER_EXTRA_OFFSET = new Vector3(0, 56, 0);
        private static readonly Vector3 DEATH_FALLING_HEAD_OFFSET = new Vector3(0, -16, 0);
        /// <summary>
        /// Two extra offsets, one 48 units along negative y and one zero. Which one applies depends
        /// on how the array is indexed elsewhere.
        /// </summary>
        private static readonly Vector3[] DEATH_FALLING_STATE_EXTRA_OFFSETS = {
            new Vector3(0, -48, 0),
            new Vector3(0, 0, 0),
        };
        /// <summary>
        /// Six keeper positions, read in step with KEEPER_HFLIPS by index, so both arrays must keep
        /// the same length and order.
        /// </summary>
        private static readonly Vector3[] KEEPER_OFFSETS = {
            new Vector3(-112, -16, 0),
            new Vector3(96, -48, 0),
            new Vector3(96, 16, 0),
            new Vector3(112, -16, 0),
            new Vector3(-96, -48, 0),
            new Vector3(-96, 16, 0),
        };
        /// <summary>
        /// Three reward types that make up the requirement set for ghost keepers.
        /// </summary>
        private static readonly RewardType[] GHOST_KEEPER_REQUIREMENT = {
            RewardType.GhostCaptain,
            RewardType.GhostLeoLea,
            RewardType.GhostSquid,
        };
        /// <summary>
        /// Flip flags paired by index with KEEPER_OFFSETS. An entry is true exactly where the
        /// matching offset has a positive x: indices 1, 2 and 3 at x = 96, 96 and 112.
        /// </summary>
        private static bool[] KEEPER_HFLIPS = {
            false,
            true,
            true,
            true,
            false,
            false,
        };
        private static readonly Vector3 DEATH_GOOD_FALLING_GWARLOCK_OFFSET = new Vector3(52, 24, 0);
        /// <summary>
        /// Together with DEATH_MAX_SHAKE this sets a shake range of 1 to 6 units on x and y, with
        /// no shake on z.
        /// </summary>
        private static readonly Vector3 DEATH_MIN_SHAKE = new Vector3(1, 1, 0);
        private static readonly Vector3 DEATH_MAX_SHAKE = new Vector3(6, 6, 0);

        /// <summary>
        /// Mutable state for one crusher attack. Reset lets the same instance be reused for the
        /// next attack.
        /// </summary>
        private class CrusherAttack
        {
            public SubAttackState State;
            public float QueueTimer;
            public float TimeActive;

            /// <summary>
            /// Puts the attack back to Inactive and clears both timers to zero.
            /// </summary>
            public void Reset()
            {
                State = SubAttackState.Inactive;
                QueueTimer = 0;
                TimeActive = 0;
            }
        }

        /// <summary>
        /// Mutable state for one sweeper attack. It holds the start and end of the attack path, a
        /// path start position, and a flag for whether it can deal damage.
        /// </summary>
        private class SweeperAttack
        {
            public SubAttackState State;
            public float QueueTimer;
            public float TimeActive;
            public Vector3 AttackStartPosition;
            public Vector3 AttackEndPosition;
            public Vector3 PathStartPosition;
            public bool DamageActive;

            /// <summary>
            /// Returns the attack to Inactive, zeroes the timers and the attack start and end
            /// positions, and turns damage off.
            /// </summary>
            public void Reset()
            {
                State = SubAttackState.Inactive;
                QueueTimer = 0;
                TimeActive = 0;
                AttackStartPosition = Vector3.Zero;
                AttackEndPosition = Vector3.Zero;
                DamageActive = false;
            }
        }
        #endregion
    }
}

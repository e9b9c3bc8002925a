/*
 * Declares the Player's nested data types: animation sets that pair body, flash and hook variants
 * with optional helmet and cape lists and per-mode arm lists, plus enums for air phase, buffered
 * actions, player states, animation indices, speech kinds and collection-animation steps.
 * PlayerStates reuses the numeric values of the base Character states so one state variable can
 * hold either. A small record ties a damage-over-time timer to a predicate delegate and an action.
 */
using System;
using Paris.AnimationData;

namespace Paris.Game.Actor
{
    public partial class Player : Character
    {
        #region Helper Classes
        /// <summary>
        /// Holds one arm animation list for each arm mode: normal, gun and hook.
        /// </summary>
        public class ArmAnimInfo
        {
            public JupiterAnimList NormalAnimation;
            public JupiterAnimList GunAnimation;
            public JupiterAnimList HookAnimation;
        }

        public class AnimInfo
        {
            public JupiterAnimList BodyAnimation;
            public JupiterAnimList BodyFlashAnimation;
            public JupiterAnimList BodyHookAnimation;
            public JupiterAnimList BodyHookFlashAnimation;

            /// <summary>
            /// Null means the set has no helmet or cape layer; the body and arm fields have no such
            /// default.
            /// </summary>
            public JupiterAnimList? HelmetAnimation = null;
            public JupiterAnimList? CapeAnimation = null;

            public ArmAnimInfo ArmAnimations;
        }

        #endregion Helper Classes

        #region Enums
        enum InAirPhase
        {
            B,
            C
        }

        enum BackBufferActions
        {
            UseItem,
            Hookshot,
            Jump,
            Shoot,
            Aim,
            BoostJump,
            Drop,
            /// <summary>
            /// Count equals the number of actions before it (7), so it can size per-action arrays
            /// or bound loops over them.
            /// </summary>
            Count
        }

        protected enum PlayerStates
        {
            /// <summary>
            /// These four take the base Character.States values, so casting between the two enums
            /// keeps Fall, Jump, Land and Hurt aligned.
            /// </summary>
            Fall = (int)Character.States.Fall,
            Jump = (int)Character.States.Jump,
            Land = (int)Character.States.Land,
            Hurt = (int)Character.States.Hurt,
            /// <summary>
            /// Run is Hurt's value plus one, and every later state counts on from there, so
            /// inserting or reordering entries shifts all following values.
            /// </summary>
            Run,
            HookAttach,
            HookPullBack,
            ExitRoom,
            EnterRoom,
            EndGameSwitchToGoodEnding,
            UseItem,
            AimFreeze,
            IntroWaitForAnchor,
            IntroSlideDown,
            IntroSpinJump,
            OutroStart,
            OutroCallAnchor,
            OutroWaitForAnchor,
            OutroSpinJump,
            OutroLand,
            OutroRideOff,
            CutsceneJump,
            CutsceneLand,
            CutsceneIdle,
            CutsceneScriptPlaying,
            InvoluntaryWhistle,
            Victory,
            WaitForGameLoad,
            FlyMode,
            RingAttach,


            Count,

            /// <summary>
            /// Custom equals Count, the first value past the built-in states.
            /// </summary>
            Custom = Count,             // This is a placeholder
        }


        public enum Anims
        {
            Idle = 0,
            Run = 1,
            Jump_B = 2,
            Jump_C = 3,
            Fall_B = 4,
            Fall_C = 5,
            Land = 6,
            JumpAimUp_B = 7,
            JumpAimUp_C = 8,
            FallAimUp_B = 9,
            FallAimUp_C = 10,
            LandAimUp = 11,
            JumpAimDown_B = 12,
            JumpAimDown_C = 13,
            FallAimDown_B = 14,
            FallAimDown_C = 15,
            LandAimDown = 16,
            Hurt = 17,
            Death = 18,
            ThrowGrenade = 19,
            ThrowGrenadeAir = 20,
            Intro = 21,
            Teleport = 22,
            Victory = 23,
            WallSlide = 24,
            Push = 25,
            AimLock = 26,
            HookPull = 27,
            Spin = 28,
            CloakClosing = 29,
            CloakClosedIdle = 30,
            CloakOpening = 31,
            Whistle = 32,
            WallSlideNoHook = 33,
            PushNoHook = 34,
            SurprisedIdle = 35,
            SurprisedIdleNotPointing = 36,
            DisappointedIdle = 37,
            RunBackwards = 38,

            /// <summary>
            /// Count is 39, one past RunBackwards.
            /// </summary>
            Count                                // this is a place holder.
        }

        public enum SpeechType
        {
            None,
            Recon,
            Mission,
            Talk,
        }

        enum CollectionAnimationPhase
        {
            Ready,
            Move,
            Pause,
            Flash,
            Hide
        }

        /// <summary>
        /// Bundles a float Timer with a CanUpdateDamageOverTimeTimer predicate and an Action, so
        /// one damage-over-time effect carries its own timing check and its effect.
        /// </summary>
        private class DamageOverTimeData
        {
            public float Timer;
            public CanUpdateDamageOverTimeTimer CanUpdateTimer;
            public Action Do;
        }

        delegate bool CanUpdateDamageOverTimeTimer();
        #endregion Enums
    }
}

/*
 * Declares the nested types the Player partial class works with: animation selections per body
 * layer, animation and state identifiers, a damage-over-time record, phase enums for collection
 * and in-air animation, indexes for buffered actions, speech kinds and a bool-returning delegate.
 * None of these types holds behaviour. What matters is their numeric layout: Anims,
 * BackBufferActions and PlayerStates each carry a Count member, and PlayerStates uses explicit
 * values, one of them shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using Paris;
using Paris.AnimationData;
using Paris.Engine.Types;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Game;
using Paris.Game.Actor;
using Paris.System;
using Paris.System.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Paris.Game.Actor
{
    [XmlInclude( typeof( List<PropertyVector2> ) )]
    [XmlInclude( typeof( Vector3 ) )]
    [XmlInclude( typeof( Rectangle ) )]
    [XmlInclude( typeof( List<Rectangle> ) )]
    [XmlInclude( typeof( List<Vector2> ) )]
    [XmlInclude( typeof( List<Vector3> ) )]
    [TypeConverter(typeof(GameObject2dConverter))]
	public partial class Player : Character
    {
        /// <summary>
        /// Groups one set of animation choices: helmet and cape are optional layers, the body has
        /// plain, flash, hook and hook-flash variants, and the arm choices are kept apart in an
        /// ArmAnimInfo.
        /// </summary>
        public class AnimInfo
        {
            /// <summary>
            /// Nullable, so null can mean no choice was given; both start null, while the
            /// non-nullable fields below start at JupiterAnimList's default value.
            /// </summary>
            public Nullable<JupiterAnimList> HelmetAnimation = null;
            public Nullable<JupiterAnimList> CapeAnimation = null;
            public JupiterAnimList           BodyAnimation;
            public JupiterAnimList           BodyFlashAnimation;
            public JupiterAnimList           BodyHookAnimation;
            public JupiterAnimList           BodyHookFlashAnimation;

            public ArmAnimInfo               ArmAnimations;
        }

        /// <summary>
        /// Holds one arm animation for each arm mode: normal, gun and hook.
        /// </summary>
        public class ArmAnimInfo
        {
            public JupiterAnimList NormalAnimation;
            public JupiterAnimList GunAnimation;
            public JupiterAnimList HookAnimation;
        }

        /// <summary>
        /// Count is kept last, so its value (39) equals the number of animations; new entries must
        /// go above it or they fall outside that count. The _B and _C suffixes pair with the two
        /// InAirPhase values.
        /// </summary>
        public enum Anims
        {
            Idle,                  // Idle			
            Run,                   // Run
            Jump_B,                // Jump Rising - A
            Jump_C,                // Jump Rising - B
            Fall_B,                // Jump Falling - A
            Fall_C,                // Jump Falling - B
            Land,                  // Land (full height)

            JumpAimUp_B,           // Jump Rising Up - A
            JumpAimUp_C,           // Jump Rising Up - B
            FallAimUp_B,           // Jump Falling Up - A
            FallAimUp_C,           // Jump Falling Up - B
            LandAimUp,             // Land Up

            JumpAimDown_B,         // Jump Rising Down - A
            JumpAimDown_C,         // Jump Rising Down - B
            FallAimDown_B,         // Jump Falling Down - A
            FallAimDown_C,         // Jump Falling Down - B
            LandAimDown,           // Land Down

            Hurt,                  // Damage
            Death,                 // Death
            
            ThrowGrenade,          // Throw Grenade
            ThrowGrenadeAir,       // Throw Grenade In Air

            Intro,                 // Intro - in Ship
            Teleport,              // Teleport - Enter Escape Pod
            Victory,               // Victory
            WallSlide,             // Wall Slide
            Push,                  // Push Against Wall
            AimLock,               // Aim Lock
            HookPull,              // Hook Pull
            Spin,                  // Spin Rotation
            CloakClosing,          // Cloaking Device Closing
            CloakClosedIdle,          // Cloaking Device Closed, Standing
            CloakOpening,          // Cloaking Device Opening
            Whistle,               // Whistle
            WallSlideNoHook,       // Wall Slide No Hook
            PushNoHook,            // Push No Hook
            SurprisedIdle,         // Surprised
            SurprisedIdleNotPointing,  //Surprised not pointing
            DisappointedIdle,      // Disappointed
            RunBackwards,          // RunBackwards


            Count

        }

        // ====================================================================
        // ====================================================================
        private class DamageOverTimeData
        {
            /// <summary>
            /// Starts at zero; CanUpdateTimer and Do start null, so each has to be assigned before
            /// it can be invoked.
            /// </summary>
            public float                    Timer         = 0;
            public CanUpdateDamageOverTimeTimer CanUpdateTimer = null;
            public Action                   Do            = null;
        }

        // ====================================================================
        // ====================================================================
        private enum CollectionAnimationPhase
        {
            /// <summary>
            /// Ready is fixed at 0, so a defaulted field of this type reads as Ready; the rest
            /// follow as 1 to 4 in the order listed.
            /// </summary>
            Ready = 0,
            Move,
            Pause,
            Flash,
            Hide
        }

        // ====================================================================
        // ====================================================================
        private enum BackBufferActions
        {
            /// <summary>
            /// Values are spelled out and run from 0 without gaps, so each can index an array of
            /// Count (7) entries; a new action needs the next number and Count raised with it.
            /// </summary>
            UseItem   = 0,
            Hookshot  = 1,
            Jump      = 2,
            Shoot     = 3,
            Aim       = 4,
            BoostJump = 5,
            Drop      = 6,

            Count     = 7
        }

        // ====================================================================
        // ====================================================================
        private enum InAirPhase
        {
            /// <summary>
            /// B is 0 and C is 1, matching the _B and _C variants in Anims.
            /// </summary>
            B = 0,
            C,
        }

        protected enum PlayerStates
        {
            /// <summary>
            /// Numbering starts at 2, so no state named here has the value 0 or 1, and a defaulted
            /// PlayerStates field holds a value that matches none of them.
            /// </summary>
            Fall                      = 2,
            Jump                      = 3,
            Land                      = 4,
            Hurt                      = 5,
            Run                       = 6,
            HookAttach                = 7,
            HookPullBack              = 8,
            ExitRoom                  = 9,
            EnterRoom                 = 10,
            EndGameSwitchToGoodEnding = 11,
            UseItem                   = 12,
            AimFreeze                 = 13,
            IntroWaitForAnchor        = 14,
            IntroSlideDown            = 15,
            IntroSpinJump             = 16,
            OutroStart                = 17,
            OutroCallAnchor           = 18,
            OutroWaitForAnchor        = 19,
            OutroSpinJump             = 20,
            OutroLand                 = 21,
            OutroRideOff              = 22,
            CutsceneJump              = 23,
            CutsceneLand              = 24,
            CutsceneIdle              = 25,
            CutsceneScriptPlaying     = 26,
            InvoluntaryWhistle        = 27,
            Victory                   = 28,
            WaitForGameLoad           = 29,
            FlyMode                   = 30,
            RingAttach                = 31,

            /// <summary>
            /// Count is one past RingAttach (31), not the number of named states (30), because the
            /// list begins at 2.
            /// </summary>
            Count                     = 32,

            /// <summary>
            /// Custom has the same value as Count, so an equality test cannot tell the two apart;
            /// the names after it continue implicitly from 33 to 41.
            /// </summary>
            Custom                    = 32,

            /// <summary>
            /// Named by the cutscene and priority checks; no state is registered under these, so
            /// the player is never in them.
            /// </summary>
            Collect,
            Teleport,
            Shop,
            SpeechBubble,
            MissionComplete,
            Blackhole,
            HpDrain,
            Respawn,
            Lying,
        }

        /// <summary>
        /// None is 0, so an unset SpeechType reads as None.
        /// </summary>
        public enum SpeechType
        {
            None,
            Recon,
            Mission,
            Talk
        }

        #region Private Delegates
        /// <summary>
        /// Type of DamageOverTimeData.CanUpdateTimer; it takes no arguments and returns a bool.
        /// </summary>
        private delegate bool CanUpdateDamageOverTimeTimer();
        #endregion
    }
}

/*
 * Holds the tuning and running state of the final Gwarlock boss, an Enemy made of several rigid
 * bodies. Constants fix its timings, its body slot layout and its keeper counts. Fields hold
 * hover, intro, attack and death-sequence state. The constructor writes default values into the
 * tunable properties, and some of those defaults are computed from properties or constants
 * assigned earlier. The fixed-size arrays take their lengths from BODY_COUNT, KEEPER_COUNT and
 * GHOST_KEEPER_COUNT, while IsPlayingIntro and AnimationOffset read the shared state machine and
 * the head-shake fields.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using System.Collections.Generic;
using Paris.System.FSM;
using System.Linq;
using Paris.System;
using Paris.Game.Effects;

namespace Paris.Game.Actor
{
    public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
    {
        #region Constants
        /// <summary>
        /// Asset path for the gem smash effect; the backslash is escaped, as in the FilePath
        /// attribute further down.
        /// </summary>
        private const string GEM_SMASH_EFFECT = "FX\\ParticlePatternShellBreak";
        /// <summary>
        /// The background tint tops out at an opacity of 0.65 rather than fully opaque, and it
        /// fades in and out at the same rate of 1.5.
        /// </summary>
        private const float BACKGROUND_TINT_FULL_OPACITY = 0.65f;
        private const float BACKGROUND_TINT_FADE_IN_SPEED = 1.5f;
        private const float BACKGROUND_TINT_FADE_OUT_SPEED = 1.5f;

        /// <summary>
        /// Counts of the boss's attack parts. The body offsets below match them: crushers start at
        /// slot 3 and 3 + 6 = 9, which is where the sweepers start.
        /// </summary>
        private const int EYE_COUNT = 4;
        private const int CRUSHER_COUNT = 6;
        private const int SWEEPER_COUNT = 2;

        /// <summary>
        /// Flat layout of the body slots: head 0, gem 1, mouth 2, crushers 3 through 8, sweepers 9
        /// and 10, so 9 + SWEEPER_COUNT 2 = 11 = BODY_COUNT. If CRUSHER_COUNT or SWEEPER_COUNT
        /// changes, the later offsets and BODY_COUNT must move with it. Otherwise the slot ranges
        /// overlap, or freezePreviousRigidBodyStates ends up too short for the last slots.
        /// </summary>
        private const int HEAD_BODY_OFFSET = 0;
        private const int GEM_BODY_OFFSET = 1;
        private const int MOUTH_BODY_OFFSET = 2;
        private const int CRUSHER_BODY_OFFSET = 3;
        private const int SWEEPER_BODY_OFFSET = 9;
        private const int BODY_COUNT = 11;

        /// <summary>
        /// Hover tuning: speed 100 and acceleration 80, with a pause of 0.5 and a reverse time of
        /// 0.35. The head and the sweepers each keep their own timer, pause timer and direction
        /// flag below.
        /// </summary>
        private const float HOVER_SPEED = 100f;
        private const float HOVER_ACCEL = 80f;
        private const float HOVER_PAUSE_DURATION = .5f;
        private const float HOVER_REVERSE_DURATION = 0.35f;
        private const float ANGRY_HURT_RESET_DURATION = 0.7f;

        /// <summary>
        /// The intro bounce moves by 2 units, or by 1 for the small bounce, over 0.1.
        /// </summary>
        private const float INTRO_BOUNCE_DURATION = 0.1f;
        private const float INTRO_BOUNCE_OFFSET = 2f;
        private const float INTRO_SMALL_BOUNCE_OFFSET = 1f;

        /// <summary>
        /// Length of the attack pattern history. attackPatternBuffer itself starts as an empty list
        /// and is not preallocated to this length.
        /// </summary>
        private const int ATTACK_PATTERN_BUFFER_SIZE = 3;

        /// <summary>
        /// Death-sequence timings. The names tie each value to one step: sweeper move, pause,
        /// keeper appear, idle, bad-keeper disappear, rush fling, bounce, good-ending fall, and the
        /// white flash.
        /// </summary>
        private const float DEATH_START_STATE_SWEEPER_MOVE_DURATION = 1f;
        private const float DEATH_START_STATE_PAUSE_DURATION = 3f;
        private const int NORMAL_KEEPER_COUNT = 3;
        private const int GHOST_KEEPER_COUNT = 3;
        /// <summary>
        /// 3 normal + 3 ghost = 6 keepers. This value sizes the four keeper arrays below. The ghost
        /// keepers' unlock flags use GHOST_KEEPER_COUNT alone, so they have 3 slots.
        /// </summary>
        private const int KEEPER_COUNT = NORMAL_KEEPER_COUNT + GHOST_KEEPER_COUNT;
        private const float DEATH_KEEPER_APPEAR_DURATION = 1.5f;
        private const float DEATH_KEEPER_APPEAR_DELAY_PER_KEEPER = 0.1f;
        private const float DEATH_KEEPER_IDLE_DURATION = 2f;
        private const float DEATH_BAD_KEEPER_DISAPPEAR_PRE_DELAY = 0.3f;
        private const float DEATH_BAD_KEEPER_DISAPPEAR_EFFECT_DELAY_PER_KEEPER = 0.35f;
        private const float DEATH_BAD_KEEPER_DISAPPEAR_HIDE_DELAY_PER_KEEPER = 0.5f;
        /// <summary>
        /// This is zero, so adding it to a wait changes nothing.
        /// </summary>
        private const float DEATH_BAD_KEEPER_DISAPPEAR_POST_DELAY = 0f;
        private const float DEATH_KEEPER_RUSH_FLING_DURATION = 0.5f;
        private const float DEATH_KEEPER_RUSH_FLING_POST_PAUSE_DURATION = 0.5f;
        private const float DEATH_KEEPER_RUSH_FLING_INTENSITY = 24f;
        private const float DEATH_KEEPER_RUSH_NORMAL_MOVE_DURATION = 0.3f;
        private const float DEATH_BAD_KEEPER_BOUNCE_DURATION = 0.7f;
        private const float DEATH_BAD_KEEPER_BOUNCE_POST_IDLE_DURATION = 2.3f;
        private const float DEATH_GOOD_FADE_IN_DELAY = 0.5f;
        private const float DEATH_GOOD_FALLING_DELAY = 0.5f;
        private const float DEATH_GOOD_FALLING_GEM_DURATION = 2.5f;
        private const float DEATH_GOOD_FALLING_GEM_BOUNCE_DURATION = 0.5f;
        private const float DEATH_GOOD_FALLING_GEM_BOUNCE_INTENSITY = 5f;
        private const float DEATH_GOOD_FALLING_GEM_BOUNCE_POST_PAUSE = 0.3f;
        private const float DEATH_GOOD_FALLING_GWARLOCK_DURATION = 2.2f;
        private const float DEATH_BAD_WHITE_FLASH_GEM_BREAK_DURATION = 0.12f;

        /// <summary>
        /// One frame at 60 frames per second: 1 / 60 ≈ 0.0167.
        /// </summary>
        private const float DEATH_SHAKE_DURATION = 1.000f / 60f;
        private const float DEATH_BAD_WHITE_FADE_DURATION = 3f;

        private const float DEATH_EXPLODE_DURATION = 3.5f;
        /// <summary>
        /// Seconds the music takes to fade out when the boss dies.
        /// </summary>
        private const float DEATH_STINGER_FADE_TIME = 0.5f;
        /// <summary>
        /// A player closer than this on x to the boss when it dies keeps facing its way.
        /// </summary>
        private const float FACE_PLAYER_OFFSET_RANGE = 16f;
        #endregion

        #region Fields
        /// <summary>
        /// The per-body lists start empty. Only freezePreviousRigidBodyStates is allocated up
        /// front, with one flag for each of the BODY_COUNT = 11 slots laid out by the offsets
        /// above.
        /// </summary>
        private List<RigidBody> bodyComponents = new List<RigidBody>();
        private List<AnimatedObject2d> animators = new List<AnimatedObject2d>();
        private List<Vector3> animationOffsets = new List<Vector3>();
        private List<float> bodyBackgroundTints = new List<float>();
        private List<float> bodyBlackTints = new List<float>();
        private bool[] freezePreviousRigidBodyStates = new bool[BODY_COUNT];

        /// <summary>
        /// Attack selection counters. All start at zero, so a fresh boss begins at the first angry
        /// table and the first item in it, with no crusher patterns counted.
        /// </summary>
        private int consecutiveCrusherPatterns = 0;
        private int angryAttackTableIndex = 0;
        private int angryAttackItemIndex = 0;

        /// <summary>
        /// The eye list starts empty even though EYE_COUNT is 4, and lastAliveEyeCount starts at 0.
        /// attackWarningTimer has no initializer, so like any float field it also starts at 0.
        /// </summary>
        private List<BossGwarlockFinalEye> eyes = new List<BossGwarlockFinalEye>();
        private float attackNextTimer = 0;
        private float attackWarningTimer;

        /// <summary>
        /// Attack pattern history, bounded in name by ATTACK_PATTERN_BUFFER_SIZE.
        /// </summary>
        private List<AttackPatternType> attackPatternBuffer = new List<AttackPatternType>();

        private List<CrusherAttack> crushers = new List<CrusherAttack>();

        private List<SweeperAttack> sweepers = new List<SweeperAttack>();

        /// <summary>
        /// The head-shake offset only reaches the rendered offset while headShaking is true; see
        /// AnimationOffset. When the flag is false, a leftover nonzero value here has no effect.
        /// </summary>
        private Vector3 headShakeOffset = Vector3.Zero;
        private float angryHurtResetTimer = 0;
        private int lastAliveEyeCount = 0;

        /// <summary>
        /// Head hover state. Both timers start at zero and the direction flag starts false; the
        /// sweepers keep a matching, separate set below.
        /// </summary>
        private float headHoverTimer = 0;
        private float headHoverPauseTimer = 0;
        private bool headHoverDirection = false;
        private bool headShaking = false;

        private float sweeperHoverTimer = 0;
        private float sweeperHoverPauseTimer = 0;
        private bool sweeperHoverDirection = false;

        /// <summary>
        /// Intro progress starts cleared: both message flags are false, and every timer and counter
        /// is zero. The intro gem and eye animators and the sparkle emitter are created together
        /// with the object, so they already exist before any intro step runs.
        /// </summary>
        private bool introSentMessage = false;
        private bool starfieldSetupMessageSent = false;
        private float introTimer = 0;
        private float introBounceTimer = 0;
        private bool introFacePalmed = false;
        private bool introGemHoverActive = false;
        private float introGemHoverTimer = 0;
        private float introHoverTimer = 0;
        private int introLaughLoopCount = 0;
        private AnimatedObject2d introGemAnimator = new AnimatedObject2d();
        private Vector3 introGemPosition = Vector3.Zero;
        private AnimatedObject2d introEyeAnimator = new AnimatedObject2d();
        private GemSparkleEmitter introGemSparkleEmitter = new GemSparkleEmitter();

        /// <summary>
        /// Death-sequence state. deathFSM is a separate state machine from the fsm used by
        /// IsPlayingIntro. deathFlashColor starts as Color.Transparent, whose alpha is zero.
        /// deathGoodEnding and deathFinished both start false.
        /// </summary>
        private float deathTimer = 0f;
        private FSM deathFSM = new FSM();
        /// <summary>
        /// This reference array starts with six null entries, and the constructor loop fills each
        /// one. The three Vector3 arrays hold start, end and direction per keeper and start at
        /// zero.
        /// </summary>
        private AnimatedObject2d[] keeperAnimators = new AnimatedObject2d[KEEPER_COUNT];
        private Vector3[] keeperMovementStart = new Vector3[KEEPER_COUNT];
        private Vector3[] keeperMovementEnd = new Vector3[KEEPER_COUNT];
        private Vector3[] keeperMovementDir = new Vector3[KEEPER_COUNT];
        private AnimatedObject2d normalGwarlockAnimator = new AnimatedObject2d();
        /// <summary>
        /// One unlock flag per ghost keeper; all three start false.
        /// </summary>
        private bool[] deathGhostKeeperUnlocked = new bool[GHOST_KEEPER_COUNT];
        private float deathGemBounceTimer = 0f;
        private Vector3 deathStartShakePosition = Vector3.Zero;
        private bool uncollectedKeeperVisible = false;
        private float uncollectedKeeperFlickerTimer = 0;
        private float uncollectedKeeperMasterOpacity = 0f;
        private Vector3 deathShakeCurrentOffset = Vector3.Zero;
        private bool deathGoodEnding = false;
        private float deathShakeTimer = 0f;
        private float deathScreenShakeTimer = 0f;
        private Color deathFlashColor = Color.Transparent;
        private float deathHandShakeTimer = 0f;
        private AnimatedObject2d punchImpactAnimator = new AnimatedObject2d();
        private bool deathFinished = false;

        /// <summary>
        /// Backs IsReadyForBattle, which stays false until this field is set. cameraHint starts
        /// null.
        /// </summary>
        private bool isReadyForBattle = false;
        private GameObject2d cameraHint;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets every tuning property that has a built-in default. The properties it skips keep
        /// zero, empty or null defaults: CrusherOffsetX, both collision boxes, SweeperMovementZone,
        /// the three AttackSpeedup values, IntroGemStartOffset, IntroGemEndOffset and
        /// CrushDebrisAnimationSet. Some assignments read values set earlier in the same body, so
        /// the order of lines matters.
        /// </summary>
        public BossGwarlockFinal()
        {
            // The boss is flagged not to disappear on death and not to respawn. This fits the
            // death-sequence state kept in the fields above.
            DisapearOnDeath = false;
            HasRespawn = false;

            // Setup keeper animators
            for (int i = 0; i < KEEPER_COUNT; i++)
            {
                // Without this loop, every slot of keeperAnimators would stay null, because a new
                // reference array only holds nulls.
                keeperAnimators[i] = new AnimatedObject2d();
            }

            // The boss waits 3.5 before its first attack, the same length as the 3.5 of the
            // DEATH_EXPLODE_DURATION constant, though the two are set independently.
            FirstAttackWaitDuration = 3.5f;
            // Crushers start at 1800, only 200 below their cap of 2000, so acceleration plays a
            // small part. The three pauses rise from 0.35 to 0.7 to 1.2. The normal and outward
            // warnings are both 2.5.
            CrusherAccel = 2000;
            CrusherStartSpeed = 1800;
            CrusherMaxSpeed = 2000;
            CrusherCooldown = 2.5f;
            CrusherShortPauseDuration = 0.35f;
            CrusherMediumPauseDuration = 0.7f;
            CrusherLongPauseDuration = 1.2f;
            CrusherActiveDuration = 0.5f;
            CrusherWarningDuration = 2.5f;
            CrusherOutwardAttackWarningDuration = 2.5f;
            CrusherRenderPriority = PrioritySettings.Priority.NME;

            // Sweepers start from rest (speed 0) and can reach 700 with an acceleration of 1200.
            // Their 0.8 warning is much shorter than the crushers' 2.5, and they stay active for
            // only 0.24.
            SweeperAccel = 1200;
            SweeperStartSpeed = 0;
            SweeperMaxSpeed = 700;
            SweeperCooldown = 1; // Cooldown after the sweeper attack ends, before doing other attacks
            SweeperWarningDuration = 0.8f;
            SweeperActiveDuration = 0.24f;
            SweeperRenderPriority = PrioritySettings.Priority.NME;

            // A gem shot fires 12 bullets. Its warning and its cooldown are both 1.5.
            // GemShotBulletCount is a float property, so the count is stored as 12f.
            GemShotBulletCount = 12;
            GemShotWarningDuration = 1.5f;
            GemShotCooldown = 1.5f;

            // In the angry gem shot, rapid shots come every 0.25 and normal shots every 0.55. The
            // final pattern is followed by a 1.5 pause, and the warning is 1.
            AngryGemShotNormalShotCooldown = 0.55f;
            AngryGemShotRapidShotCooldown = 0.25f;
            AngryGemShotFinalCooldown = 1.5f;
            AngryGemShotWarningDuration = 1f;

            // The camera hint sits 8 left of the boss and 49 down on y, with no z offset.
            IntroCameraHintOffset = new Vector3(-8, 49, 0);
            IntroGemRenderPriority = PrioritySettings.Priority.NME;
            IntroGemStarInterval = 0.2f;
            // With a start delay of 0, the gem's 10-long fall begins as soon as the intro does.
            IntroGemFallStartDelay = 0;
            IntroGemFallDuration = 10f;

            // Computed from IntroGemFallDuration, which is assigned just above: 10 - 3.5 = 6.5.
            // The appear delay therefore ends 3.5 before the fall duration does. If this line
            // moved above that assignment, it would read 0 and give -3.5.
            IntroGwarlockAppearDelay = IntroGemFallDuration - 3.5f;
            IntroGwarlockAppearHandExtraDelay = 1f;
            IntroGwarlockAppearOffset = new Vector3(0, -38, 0);
            IntroGwarlockAppearDuration = 8f;
            // The eye opens at 15, later than the fade-in delay of 9.5 set below.
            IntroGwarlockEyeOpenDelay = 15f;

            IntroGwarlockFadeInDelay = 9.5f;
            // Computed from IntroGwarlockAppearDuration, which is assigned just above: 8 - 2 = 6.
            // The same order dependency applies as for the appear delay.
            IntroGwarlockFadeInDuration = IntroGwarlockAppearDuration - 2;

            // Lean down: it starts after 1.0, lasts 0.4, moves 48, and is followed by a 0.8 wait.
            // The grab, raise, drop and lift steps below follow the same duration, offset and wait
            // pattern.
            IntroGwarlockLeanDownDelay = 1.0f;
            IntroGwarlockLeanDownDuration = 0.4f;
            IntroGwarlockLeanDownOffset = 48f;
            IntroGwarlockLeanDownPostWaitDuration = 0.8f;

            IntroGwarlockGrabGemDuration = 0.3f;
            IntroGwarlockGrabGemPostWaitDuration = 0.7f;
            // The right hand is raised 16 units on y for the grab, with no x or z change.
            IntroGwarlockGrabRightHandOffset = new Vector3(0, -16, 0);

            IntroGwarlockRaiseHandUpDuration = 0.4f;
            IntroGwarlockRaiseHandUpPostWaitDuration = 0.4f;
            IntroGwarlockRaiseHandUpOffset = 32f;

            IntroGwarlockDropHandDownDuration = 0.3f;
            IntroGwarlockDropHandDownOffset = 10f;

            IntroGwarlockLiftGemDuration = 0.3f;
            IntroGwarlockLiftGemHeadOffset = 10f;
            IntroGwarlockLiftGemRightHandOffset = 105f;

            // Copies DEATH_GOOD_FALLING_GEM_DURATION, which is 2.5. Changing that death constant
            // therefore also changes this intro wait.
            IntroGwarlockSmashGemPostWaitDuration = DEATH_GOOD_FALLING_GEM_DURATION;

            IntroGwarlockReleaseDuration = 1.0f;
            IntroGwarlockReleasePostWaitDuration = 2f; // Give some time for the ghost gem to break into the screen

            // The arms bob 8 units while hovering, as in the appear step; the lean, grab and smash
            // overshoot their rest positions and settle back over IntroGwarlockSpeakDurationRadio.
            IntroBoatHoverOffset = 8f;
            IntroGwarlockAdditionalCrusherOffset = 4f;
            IntroGwarlockAdditionalSmasherOffset = 16f;
            IntroGwarlockSpeakDurationRadio = 0.3f;
            // The gem shard flash lasts 1 and the camera track lasts 2; neither depends on another
            // value.
            IntroGemShardFlashDuration = 1f;
            IntroCameraTrackDuration = 2f;
        }
        #endregion

        #region Properties
        /// <summary>
        /// True while the main fsm is in any of the eight intro states, from IntroStart through
        /// IntroRelease. Each state is cast to byte because IsInState is called with a byte. A new
        /// intro state has to be added to this chain, or this property reports false while that
        /// state runs.
        /// </summary>
        public bool IsPlayingIntro
        {
            get
            {
                return fsm.IsInState((byte)BossGwarlockFinalStates.IntroStart)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroLeanDown)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroGrabGem)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroRaiseHandUp)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroDropHandDown)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroLiftGem)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroSmashGem)
                    || fsm.IsInState((byte)BossGwarlockFinalStates.IntroRelease);
            }
        }

        /// <summary>
        /// Reports the private flag, which starts false, so the boss counts as not ready until that
        /// field changes.
        /// </summary>
        public override bool IsReadyForBattle
        {
            get
            {
                return isReadyForBattle;
            }
        }

        /// <summary>
        /// Adds the head-shake offset on top of the base offset only while headShaking is true. For
        /// example, a base of (0,0,0) with a shake of (2,-1,0) gives (2,-1,0); with the flag off it
        /// gives (0,0,0), whatever value headShakeOffset holds.
        /// </summary>
        public override Vector3 AnimationOffset
        {
            get
            {
                if (headShaking)
                    return base.AnimationOffset + headShakeOffset;
                return base.AnimationOffset;
            }
        }

        /// <summary>
        /// The constructor sets this to 3.5.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset from the left edge of the screen to place the first crusher")]
        public float FirstAttackWaitDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Never set in the constructor, so it starts at 0.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset from the left edge of the screen to place the first crusher")]
        public float CrusherOffsetX
        {
            get;
            set;
        }

        /// <summary>
        /// Never set in the constructor, so it starts as an empty Rectangle with all four fields 0.
        /// The same holds for SweeperCollisionBox and SweeperMovementZone.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("The collision box on the crushers, used for a damage zone instead of attack boxes probably")]
        public Rectangle CrusherCollisionBox
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Cooldown after a crusher attack")]
        public float CrusherCooldown
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Acceleration of the crusher attack")]
        public float CrusherAccel
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Speed of the crusher attack")]
        public float CrusherStartSpeed
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Max speed of the crusher attack")]
        public float CrusherMaxSpeed
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Time duration for a short pause of the crusher attack")]
        public float CrusherShortPauseDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Time duration for a medium pause of the crusher attack")]
        public float CrusherMediumPauseDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Time duration for a long pause of the crusher attack")]
        public float CrusherLongPauseDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Time duration to hold a crusher before it disappears (includes time to move on screen, but not time to move off screen)")]
        public float CrusherActiveDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to warn before attacking.")]
        public float CrusherWarningDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to warn before doing the outward attack.")]
        public float CrusherOutwardAttackWarningDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Render priority of the crusher attack / tentacles.")]
        public PrioritySettings.Priority CrusherRenderPriority
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Animation set used when crushing stuff.")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        public string CrushDebrisAnimationSet
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Sweeper collision box")]
        public Rectangle SweeperCollisionBox
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("The range where the sweeper can move, relative to the boss. The outer perimiters are the place.")]
        public Rectangle SweeperMovementZone
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Cooldown after a sweeper attack")]
        public float SweeperCooldown
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Acceleration of the sweeper attack, in terms of left-to-right floor sweeper.")]
        public float SweeperAccel
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Speed of the sweeper attack, in terms of left-to-right floor sweeper.")]
        public float SweeperStartSpeed
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Max speed of the sweeper attack, in terms of left-to-right floor sweeper.")]
        public float SweeperMaxSpeed
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to warn before attacking.")]
        public float SweeperWarningDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Time duration to hold a sweeper punch before it releases (includes time to move to end position)")]
        public float SweeperActiveDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Render priority of the sweeper attack / hands.")]
        public PrioritySettings.Priority SweeperRenderPriority
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Cooldown after a gem shot attack.")]
        public float GemShotCooldown
        {
            get;
            set;
        }

        /// <summary>
        /// Declared as float even though it holds a count; the constructor stores 12.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Number of bullets to spawn in the gem shot attack.")]
        public float GemShotBulletCount
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to warn before attacking.")]
        public float GemShotWarningDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to pause between gem shot patterns in the angry gem shot (not used by the final pattern).")]
        public float AngryGemShotNormalShotCooldown
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to pause between gem shot patterns in the angry gem shot (not used by the final pattern).")]
        public float AngryGemShotRapidShotCooldown
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to pause after the final gem shot pattern in the angry gem shot.")]
        public float AngryGemShotFinalCooldown
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of time to warn before attacking.")]
        public float AngryGemShotWarningDuration
        {
            get;
            set;
        }

        /// <summary>
        /// None of the three speed-up values is set in the constructor, so each starts at 0 for the
        /// 75%, 50% and 25% HP thresholds described.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of speed up to apply on top of the normal attack timing, when HP <= 75% of MaxHP.")]
        public float AttackSpeedup75
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of speed up to apply on top of the normal attack timing, when HP <= 50% of MaxHP.")]
        public float AttackSpeedup50
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Amount of speed up to apply on top of the normal attack timing, when HP <= 25% of MaxHP.")]
        public float AttackSpeedup25
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset of the camera hint used for the intro.")]
        public Vector3 IntroCameraHintOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Neither gem offset is set in the constructor, so both start at Vector3.Zero.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset of the ghost gem before the cutscene.")]
        public Vector3 IntroGemStartOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset of the ghost gem after the cutscene, when it's worn.")]
        public Vector3 IntroGemEndOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Delay before he ghost gem begins to fall.")]
        public float IntroGemFallStartDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Duration for the ghost gem to take to fall to its destination.")]
        public float IntroGemFallDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Interval for the ghost gem to emit stars.")]
        public float IntroGemStarInterval
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Render priority of the intro gem.")]
        public PrioritySettings.Priority IntroGemRenderPriority
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset of gwarlock when first appearing.")]
        public Vector3 IntroGwarlockAppearOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Delay before gwarlock starts to appear.")]
        public float IntroGwarlockAppearDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Delay before gwarlock starts to appear (hands are slightly delayed).")]
        public float IntroGwarlockAppearHandExtraDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Duration for gwarlock to rise when appearing.")]
        public float IntroGwarlockAppearDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Delay before gwarlock starts to fade in.")]
        public float IntroGwarlockFadeInDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Duration for gwarlock to fade in.")]
        public float IntroGwarlockFadeInDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Delay before gwarlock opens eye.")]
        public float IntroGwarlockEyeOpenDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the properties above, these carry no GameObjectAttributes or Description. Every
        /// one of them gets its value in the constructor.
        /// </summary>
        public float IntroGwarlockLeanDownDelay { get; set; }
        public float IntroGwarlockLeanDownDuration { get; set; }
        public float IntroGwarlockLeanDownOffset { get; set; }
        public float IntroGwarlockLeanDownPostWaitDuration { get; set; }

        public float IntroGwarlockGrabGemDuration { get; set; }
        public Vector3 IntroGwarlockGrabRightHandOffset { get; set; }
        public float IntroGwarlockGrabGemPostWaitDuration { get; set; }

        public float IntroGwarlockRaiseHandUpDuration { get; set; }
        public float IntroGwarlockRaiseHandUpOffset { get; set; }
        public float IntroGwarlockRaiseHandUpPostWaitDuration { get; set; }

        public float IntroGwarlockDropHandDownDuration { get; set; }
        public float IntroGwarlockDropHandDownOffset { get; set; }

        public float IntroGwarlockLiftGemDuration { get; set; }
        public float IntroGwarlockLiftGemHeadOffset { get; set; }
        public float IntroGwarlockLiftGemRightHandOffset { get; set; }

        public float IntroGwarlockSmashGemPostWaitDuration { get; set; }
        public float IntroGwarlockReleaseDuration { get; set; }
        public float IntroGwarlockReleasePostWaitDuration { get; set; }

        /// <summary>
        /// IntroBoatHoverOffset is 8, and the crusher and smasher extras are 4 and 16.
        /// </summary>
        public float IntroBoatHoverOffset { get; set; }
        public float IntroGwarlockAdditionalCrusherOffset { get; set; }
        public float IntroGwarlockAdditionalSmasherOffset { get; set; }
        public float IntroGwarlockSpeakDurationRadio { get; set; }
        public float IntroGemShardFlashDuration { get; set; }
        public float IntroCameraTrackDuration { get; set; }
        #endregion

        #region Enums
        /// <summary>
        /// Maps each attack pattern to a category: nine entries, seven under Crusher (including
        /// both sweeper patterns) and two under GemShot. It is an instance field, so each boss
        /// builds its own copy. A pattern type without an entry here makes an indexer lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<AttackPatternType, AttackPatternCategory> ATTACK_CATEGORY = new Dictionary<AttackPatternType, AttackPatternCategory>()
        {
            { AttackPatternType.CrusherLeft, AttackPatternCategory.Crusher },
            { AttackPatternType.CrusherRight, AttackPatternCategory.Crusher },
            { AttackPatternType.CrusherLeftThenRight, AttackPatternCategory.Crusher },
            { AttackPatternType.CrusherRightThenLeft, AttackPatternCategory.Crusher },
            { AttackPatternType.CrusherOutward, AttackPatternCategory.Crusher },
            { AttackPatternType.SweeperCeiling, AttackPatternCategory.Crusher },
            { AttackPatternType.SweeperFloor, AttackPatternCategory.Crusher },
            { AttackPatternType.GemShotA, AttackPatternCategory.GemShot },
            { AttackPatternType.GemShotB, AttackPatternCategory.GemShot }
        };
        #endregion
    }
}

using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Data;
using Paris.System.FSM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Paris.Engine.System.Helper;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Boss made of two ghosts, Leo and Lea, each paired with a scythe. Index 0 of anims and bodies
    /// is the base actor's own Animator and BodyComponent, which is Leo; indices 1 to 3 are extra
    /// animators and bodies owned here. Only one ghost is "current" at a time, chosen by isLea, and
    /// the two alternate after every teleport out.
    /// </summary>
    internal class BossLeoLea : Enemy, IObjectWithMultipleBodyComponents
    {
        #region Global constants

        /// <summary>
        /// Indexed by Segments, so the order must match the enum: Leo, Lea, LeoScythe, LeaScythe.
        /// The values are animation ids in the shared animation set.
        /// </summary>
        private static readonly int[] START_ANIMATIONS = new int[] { 2 /* Leo */, 0 /* Lea */, 3 /* Leo scythe */, 1 /* Lea scythe */ };

        #endregion

        #region Enums

        private enum Segments
        {
            Leo = 0,
            Lea = 1,
            LeoScythe = 2,
            LeaScythe = 3,

            /// <summary>
            /// Array and list sizes come from Count, so a new segment must go before it and needs
            /// an entry in START_ANIMATIONS.
            /// </summary>
            Count = 4
        }

        private enum ReapersIntroStates
        {
            WaitBeforeFadeOut = 0,
            FadeOut,
            FadedOut,
            FadeIn,
            FadedIn,
            Teleport
        }

        private enum ReapersDeadStates
        {
            SingleReaperShake = 0,
            TeleportOut,
            TeleportIn,
            Shake,
            GhostSiren,
            Dead
        }

        /// <summary>
        /// Starts at 5 so these ids come after the core FSM states the base class registers. States
        /// are added in AddStates in this exact order, so the enum order and the AddState order
        /// must stay in step.
        /// </summary>
        private enum ReapersStates
        {
            Intro = 5,
            TeleportIn,
            WaitBeforeAttack,
            ScytheAttackWarning,
            ScytheAttack,
            SwoopAttackWarning,
            SwoopAttack,
            TeaseAttack,
            TeleportOut,
            WaitAfterTeleport,
        }

        private enum TeleportStates
        {
            Flash = 0,
            AppearFX
        }

        private enum PatternAttack
        {
            Scythe = 0,
            Swoop,
            Tease,
        }

        /// <summary>
        /// One turn of the fight. SpawnIndex and SwoopDestination index the teleport points sorted
        /// by PointIndex, and both are clamped to the list range when read. AttackDirection is only
        /// used by scythe attacks, where +1 and -1 pick the direction of the full circle.
        /// SwoopDestination is only used by swoops.
        /// </summary>
        private struct AttackPattern
        {
            public int SpawnIndex;
            public PatternAttack Attack;
            public int SwoopDestination;
            public int AttackDirection;
            public bool HorizontalFlip;
        }

        /// <summary>
        /// Copied into patterns on Reset and played in this order the first time through. After
        /// each full pass the list is shuffled, so later rounds use the same twelve entries in a
        /// random order.
        /// </summary>
        private static readonly AttackPattern[] PATTERNS = new AttackPattern[]
        {
            new AttackPattern { SpawnIndex = 0, Attack = PatternAttack.Scythe, AttackDirection = -1, HorizontalFlip = false },
            new AttackPattern { SpawnIndex = 0, Attack = PatternAttack.Tease, HorizontalFlip = false },
            new AttackPattern { SpawnIndex = 1, Attack = PatternAttack.Tease, HorizontalFlip = true },
            new AttackPattern { SpawnIndex = 1, Attack = PatternAttack.Scythe, AttackDirection = 1, HorizontalFlip = true },
            new AttackPattern { SpawnIndex = 2, Attack = PatternAttack.Scythe, AttackDirection = 1, HorizontalFlip = false },
            new AttackPattern { SpawnIndex = 3, Attack = PatternAttack.Scythe, AttackDirection = -1, HorizontalFlip = true },
            new AttackPattern { SpawnIndex = 0, Attack = PatternAttack.Swoop, SwoopDestination = 3, HorizontalFlip = false },
            new AttackPattern { SpawnIndex = 1, Attack = PatternAttack.Swoop, SwoopDestination = 2, HorizontalFlip = true },
            new AttackPattern { SpawnIndex = 1, Attack = PatternAttack.Tease, HorizontalFlip = true },
            new AttackPattern { SpawnIndex = 2, Attack = PatternAttack.Tease, HorizontalFlip = false },
            new AttackPattern { SpawnIndex = 2, Attack = PatternAttack.Swoop, SwoopDestination = 1, HorizontalFlip = false },
            new AttackPattern { SpawnIndex = 3, Attack = PatternAttack.Swoop, SwoopDestination = 0, HorizontalFlip = true }
        };

        #endregion

        #region Inspector

        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        [Description("Ghost Appear/Disappear FX animation")]
        public string AppearFXAnimationPath
        {
            get { return appearFX.AnimationSetPath; }
            set { appearFX.AnimationSetPath = value; }
        }

        [Category("Class")]
        [Description("Leo Start Offset")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 LeoStartOffset { get; set; }

        [Category("Class")]
        [Description("Lea Start Offset")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 LeaStartOffset { get; set; }

        [Category("Class")]
        [Description("Intro Wait before fade out Duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float IntroWaitBeforeFadeOut { get; set; }

        [Category("Class")]
        [Description("Intro Fade Out Duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float IntroFadeOutDuration { get; set; }

        [Category("Class")]
        [Description("Intro Faded Out Duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float IntroFadedOutDuration { get; set; }

        [Category("Class")]
        [Description("Intro Fade In Duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float IntroFadeInDuration { get; set; }

        [Category("Class")]
        [Description("Intro Faded In Duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float IntroFadedInDuration { get; set; }

        [Category("Class")]
        [Description("Time to wait after they teleported out to start the attack")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float IntroDelayBeforeStartingAttack { get; set; }

        [Category("Class")]
        [Description("Leo Scythe Speed")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeoScytheSpeed { get; set; }

        [Category("Class")]
        [Description("Lea Scythe Speed")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeaScytheSpeed { get; set; }

        [Category("Class")]
        [Description("Leo Fly Speed")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeoFlySpeed { get; set; }

        [Category("Class")]
        [Description("Lea Fly Speed")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeaFlySpeed { get; set; }

        [Category("Class")]
        [Description("Time to wait before attacking after teleport in")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float WaitBeforeAttack { get; set; }

        [Category("Class")]
        [Description("Time to wait after teleporting out")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float WaitAfterTeleportOut { get; set; }

        [Category("Class")]
        [Description("Speed of Leo Scythe Rotation")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeoScytheRotationSpeed { get; set; }

        [Category("Class")]
        [Description("Speed of Lea Scythe Rotation")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeaScytheRotationSpeed { get; set; }

        [Category("Class")]
        [Description("Death Duration before the siren appears")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float DeathDuration { get; set; }

        [Category("Class")]
        [Description("Death Fade In Duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float DeathFadeInDuration { get; set; }

        [Category("Class")]
        [Description("On last shot, single shake duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float DeathSingleShakeDuration { get; set; }

        [Category("Class")]
        [Description("On last shot, single shake fade-in duration")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float DeathSingleShakeFadeInDuration { get; set; }

        [Category("Class")]
        [Description("Min Shake")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 MinShake { get; set; }

        [Category("Class")]
        [Description("Max Shake")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 MaxShake { get; set; }

        [Category("Class")]
        [Description("Extra inflation for the attack zone")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector2 ScytheAttackExtraInflation { get; set; }

        [Category("Class")]
        [Description("(Leo) Factor to apply to speed to find acceleration when when doing the swoop attack warning")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeoSwoopAttackWarningAccelerationFactor { get; set; }

        [Category("Class")]
        [Description("(Lea) Factor to apply to speed to find acceleration when when doing the swoop attack warning")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float LeaSwoopAttackWarningAccelerationFactor { get; set; }

        [Category("Class")]
        [Description("Scythe attack warning pause")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float ScytheAttackWarningPause { get; set; }

        [Category("Class")]
        [Description("Swoop attack warning pause")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float SwoopAttackWarningPause { get; set; }

        [Category("Class")]
        [Description("Duration of the flash before and after teleport")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float TeleportFlashDuration { get; set; }

        #endregion

        #region Body components

        /// <summary>
        /// Exposes all four bodies so that collision code can query each segment through
        /// GetSecondaryAttackBox and GetSecondaryVulnerabilityBox with the same index.
        /// </summary>
        public List<RigidBody> BodyComponents
        {
            get
            {
                return bodies;
            }
        }

        #endregion

        #region Overrides

        public override bool IsBoss { get { return true; } }

        public override bool IsReadyForBattle { get { return isReadyForBattle; } }

        /// <summary>
        /// Anims face left when the actor faces right. The same rule is reapplied during the death
        /// sequence so that all four segments end up facing one way.
        /// </summary>
        public override bool FaceRightOnStart
        {
            get { return base.FaceRightOnStart; }
            set
            {
                base.FaceRightOnStart = value;
                for (int i = 0; i < anims.Count; ++i)
                    anims[i].HorizontalFlipped = !value;
            }
        }

        /// <summary>
        /// Damage numbers follow whichever ghost is current, not the actor's base position.
        /// </summary>
        public override Vector2 DamageDisplayPosition2D
        {
            get
            {
                return CurrentReaperPosition.ToVector2();
            }
        }

        #endregion

        #region Properties for animators

        /// <summary>
        /// Moving a ghost also moves its scythe, because the scythe shares its position. The getter
        /// reads the body rather than the animator.
        /// </summary>
        private Vector3 LeoPosition
        {
            get
            {
                return bodies[(int)Segments.Leo].Position;
            }
            set
            {
                anims[(int)Segments.Leo].SetPosition(value);
                anims[(int)Segments.LeoScythe].SetPosition(value);

                // Checked because a body can be null in Reset's loop, although index 0 is always
                // the base BodyComponent once Init has run.
                if (bodies[(int)Segments.Leo] != null)
                {
                    bodies[(int)Segments.Leo].Position = value;
                    bodies[(int)Segments.LeoScythe].Position = value;
                }
            }
        }

        private Vector3 LeaPosition
        {
            get
            {
                return bodies[(int)Segments.Lea].Position;
            }
            set
            {
                anims[(int)Segments.Lea].SetPosition(value);
                anims[(int)Segments.LeaScythe].SetPosition(value);

                bodies[(int)Segments.Lea].Position = value;
                bodies[(int)Segments.LeaScythe].Position = value;
            }
        }

        private Vector3 CurrentReaperPosition
        {
            get
            {
                if (!isLea)
                    return LeoPosition;

                return LeaPosition;
            }
            set
            {
                if (isLea)
                    LeaPosition = value;
                else
                    LeoPosition = value;
            }
        }

        /// <summary>
        /// Turning Lea on also turns on Leo's body. This keeps index 0, the base body, enabled
        /// while Lea fights. Turning Lea off leaves Leo's body as it was.
        /// </summary>
        private bool CurrentReaperBodyEnabled
        {
            get
            {
                if (!isLea)
                    return bodies[(int)Segments.Leo].Enabled;

                return bodies[(int)Segments.Lea].Enabled;
            }
            set
            {
                if (isLea)
                {
                    bodies[(int)Segments.Lea].Enabled = value;
                    bodies[(int)Segments.LeaScythe].Enabled = value;

                    if (value)
                        bodies[(int)Segments.Leo].Enabled = value;
                }
                else
                {
                    bodies[(int)Segments.Leo].Enabled = value;
                    bodies[(int)Segments.LeoScythe].Enabled = value;
                }
            }
        }

        private bool CurrentReaperVisible
        {
            get
            {
                if (!isLea)
                    return anims[(int)Segments.Lea].Visible;

                return anims[(int)Segments.Lea].Visible;
            }
            set
            {
                if (isLea)
                {
                    anims[(int)Segments.Lea].Visible = value;
                    anims[(int)Segments.LeaScythe].Visible = value;
                }
                else
                {
                    anims[(int)Segments.Leo].Visible = value;
                    anims[(int)Segments.LeoScythe].Visible = value;
                }
            }
        }

        private float CurrentReaperScytheSpeed
        {
            get
            {
                if (!isLea)
                    return LeoScytheSpeed;

                return LeaScytheSpeed;
            }
        }

        private float CurrentReaperFlySpeed
        {
            get
            {
                if (!isLea)
                    return LeoFlySpeed;

                return LeaFlySpeed;
            }
        }

        private float CurrentReaperScytheRotationSpeed
        {
            get
            {
                if (!isLea)
                    return LeoScytheRotationSpeed;

                return LeaScytheRotationSpeed;
            }
        }

        private float CurrentReaperScytheRotation
        {
            get
            {
                if (!isLea)
                    return anims[(int)Segments.LeoScythe].Rotation;

                return anims[(int)Segments.LeaScythe].Rotation;
            }
            set
            {
                if (isLea)
                    anims[(int)Segments.LeaScythe].Rotation = value;
                else
                    anims[(int)Segments.LeoScythe].Rotation = value;
            }
        }

        private bool CurrentReaperHorizontalFlip
        {
            get
            {
                if (!isLea)
                    return anims[(int)Segments.Leo].HorizontalFlipped;

                return anims[(int)Segments.Lea].HorizontalFlipped;
            }
            set
            {
                if (isLea)
                {
                    anims[(int)Segments.Lea].HorizontalFlipped = value;
                    anims[(int)Segments.LeaScythe].HorizontalFlipped = value;
                }
                else
                {
                    anims[(int)Segments.Leo].HorizontalFlipped = value;
                    anims[(int)Segments.LeoScythe].HorizontalFlipped = value;
                }
            }
        }

        /// <summary>
        /// Read from the scythe's body, because the scythe moves on its own during scythe and swoop
        /// attacks.
        /// </summary>
        private Vector3 CurrentReaperScythePosition
        {
            get
            {
                return bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Position;
            }
        }

        /// <summary>
        /// The clamp keeps a bad SpawnIndex inside the list. With no teleport points the upper
        /// bound becomes -1, so this must only be read after StateIdle has filled teleportPoints.
        /// </summary>
        private Vector3 PatternSpawnPosition
        {
            get
            {
                return teleportPoints[patterns[currentPattern].SpawnIndex.Clamp(0, teleportPoints.Count - 1)].Position;
            }
        }

        #endregion

        #region Local members

        private List<AnimatedObject2d> anims = new List<AnimatedObject2d>();
        private List<BossVonGuuTeleportationPoint> teleportPoints = new List<BossVonGuuTeleportationPoint>();
        private List<RigidBody> bodies = new List<RigidBody>();
        private bool isReadyForBattle;
        private AnimatedObject2d appearFX = new AnimatedObject2d();
        private ReapersIntroStates introState;
        private ReapersDeadStates deadState;
        private TeleportStates teleportState;
        private float stateDurationTimer;
        private float shakeTimer;
        private float tintRatio;
        /// <summary>
        /// Shake jitter is applied at most once per 1/60 s, whatever the frame rate.
        /// </summary>
        private const float SHAKE_TIME = 1.0f / 60.0f;

        private List<AttackPattern> patterns = new List<AttackPattern>();
        private int currentPattern;

        private Vector3 currentDestination;

        private bool isLea;

        private GhostSiren siren;

        private Rectangle scytheAttackZone;
        private Vector2 scytheAttackRadiuses;
        private float scytheAttackAngle;
        private float targetAttackAngle;
        private float scytheAttackSpeed;

        private float motionTrailTimer;
        private int scytheMotionIndex;
        private int reaperMotionIndex;
        /// <summary>
        /// Ring buffers for the afterimage trail. The index points to the next slot to write, so
        /// the newest entry sits just before it.
        /// </summary>
        private MotionBufferItem[] scytheMotionBuffer = new MotionBufferItem[8];
        private MotionBufferItem[] reaperMotionBuffer = new MotionBufferItem[8];

        private Vector3 startShakePosition;

        /// <summary>
        /// Index 0 is filled from the base class's freezePreviousRigidBodyState. Indices 1 to 3
        /// save the displacement of the extra bodies so they can be restored when the freeze ends.
        /// </summary>
        private bool[] freezePreviousRigidBodyStates = new bool[(int)Segments.Count];

        #endregion

        #region Constructor

        /// <summary>
        /// Only the Animator exists yet. The three extra animators are created here, but their
        /// animation set and the extra bodies are set up in Init.
        /// </summary>
        public BossLeoLea()
        {
            // Defaults
            IntroWaitBeforeFadeOut = 2.0f;
            IntroFadeOutDuration = 0.3f;
            IntroFadedOutDuration = 0.8f;
            IntroFadeInDuration = 0.3f;
            IntroFadedInDuration = 4.0f;
            IntroDelayBeforeStartingAttack = 0.7f;

            LeoScytheSpeed = 550.0f;
            LeoFlySpeed = 350.0f;
            LeoScytheRotationSpeed = MathHelper.TwoPi * 2.0f;

            LeaScytheSpeed = 500.0f;
            LeaFlySpeed = 300.0f;
            LeaScytheRotationSpeed = MathHelper.TwoPi * 2.0f;

            WaitBeforeAttack = 0.5f;
            WaitAfterTeleportOut = 0.5f;

            DeathDuration = 3.0f;
            DeathFadeInDuration = 2.5f;

            DeathSingleShakeDuration = 1.5f;
            DeathSingleShakeFadeInDuration = 1.0f;

            MinShake = new Vector3(1.0f, 1.0f, 0.0f);
            MaxShake = new Vector3(6.0f, 6.0f, 0.0f);

            ScytheAttackExtraInflation = new Vector2(40.0f, 28.0f);
            LeoSwoopAttackWarningAccelerationFactor = 3.5f;
            LeaSwoopAttackWarningAccelerationFactor = 4.2f;
            ScytheAttackWarningPause = 0.2f;
            SwoopAttackWarningPause = 0.2f;

            TeleportFlashDuration = 0.05f;

            anims.Capacity = (int)Segments.Count;
            bodies.Capacity = (int)Segments.Count;

            // Leo's segment is the base Animator, so anything that base Enemy does to Animator
            // applies to Leo.
            anims.Add(Animator);

            for (int i = 1; i < (int)Segments.Count; ++i)
                anims.Add(new AnimatedObject2d());
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// The extra animators copy the base animation set, so all four segments must live in one
        /// animation file.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Animators
            bodies.Clear();
            // The list is cleared first so that calling Init again does not stack extra bodies.
            bodies.Add(BodyComponent);

            for (int i = 1; i < (int)Segments.Count; ++i)
            {
                anims[i].AnimationSetPath = Animator.AnimationSetPath;
                anims[i].Init();
                bodies.Add(new RigidBody(this, Rectangle.Empty));
            }

            // Rest
            appearFX.Init();

            // The siren is allocated ahead of time so that GhostSiren.Spawn at the end of the
            // death sequence has an instance ready.
            GhostSiren.Allocate();

            for (int i = 0; i < scytheMotionBuffer.Length; ++i)
                scytheMotionBuffer[i] = new MotionBufferItem();

            for (int i = 0; i < reaperMotionBuffer.Length; ++i)
                reaperMotionBuffer[i] = new MotionBufferItem();
        }

        /// <summary>
        /// Reading FaceRightOnStart and setting it again reapplies the flip to every animator.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Reset data
            bool faceRightOnStart = FaceRightOnStart;
            FaceRightOnStart = faceRightOnStart;

            isReadyForBattle = false;

            introState = ReapersIntroStates.WaitBeforeFadeOut;
            // Set to TeleportOut here, but StateDead sets SingleReaperShake on Enter, so this
            // value only matters before death.
            deadState = ReapersDeadStates.TeleportOut;
            teleportState = TeleportStates.Flash;
            tintRatio = 1.0f;
            stateDurationTimer = 0.0f;

            currentPattern = 0;

            currentDestination = Vector3.Zero;

            isLea = false;

            siren = null;

            // Clearing the list makes the next Idle tick look up the teleport points again and
            // rebuild the scythe zone.
            teleportPoints.Clear();

            scytheAttackZone = Rectangle.Empty;
            scytheAttackAngle = 0.0f;
            targetAttackAngle = 0.0f;
            scytheAttackSpeed = 0.0f;

            startShakePosition = Vector3.Zero;

            for (int i = 0; i < (int)Segments.Count; ++i)
            {
                if (anims[i] != null)
                {
                    anims[i].CurrentAnimation = START_ANIMATIONS[i];
                    anims[i].SetPosition(InitialPosition);
                    anims[i].Rotation = 0.0f;

                    if (bodies[i] != null)
                    {
                        bodies[i].Reset();
                        bodies[i].Position = InitialPosition;
                        // The collision box is taken from the attack box of each segment's
                        // starting frame. The offset comes from CurrentFrame, the size from
                        // GetAttackBox.
                        bodies[i].CollisionRect = new Rectangle(
                            anims[i].CurrentFrame.AttackBox.X,
                            anims[i].CurrentFrame.AttackBox.Y,
                            anims[i].GetAttackBox().Width,
                            anims[i].GetAttackBox().Height);
                        bodies[i].CollideWithTiles = PlayfieldMask.NoMask;
                        bodies[i].Displacement.Enabled = false;
                    }
                }
            }

            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.None);
            // The damage id is set to int.MinValue so this damage info gets a fixed value.
            attackBoxDmgInfo.DamageID = int.MinValue;

            appearFX.Reset();

            StopZoneDamage();

            ResetMotionTrail();

            patterns.Clear();
            patterns.AddRange(PATTERNS);

            fsm.ChangeState((byte)FSM.CoreState.Idle);
        }

        /// <summary>
        /// Left empty so that base zone damage never starts for this boss. Damage comes only from
        /// segment bodies.
        /// </summary>
        protected override void StartZoneDamage()
        {
        }

        #endregion

        #region States

        #region State machine

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIntro));
            fsm.AddState(new FSM.State(StateTeleportIn));
            fsm.AddState(new FSM.State(StateWaitBeforeAttack));
            fsm.AddState(new FSM.State(StateScytheAttackWarning));
            fsm.AddState(new FSM.State(StateScytheAttack));
            fsm.AddState(new FSM.State(StateSwoopAttackWarning));
            fsm.AddState(new FSM.State(StateSwoopAttack));
            fsm.AddState(new FSM.State(StateTeaseAttack));
            fsm.AddState(new FSM.State(StateTeleportOut));
            fsm.AddState(new FSM.State(StateWaitAfterTeleport));
        }

        /// <summary>
        /// The base class only pauses the main body. Here the other three bodies save and then turn
        /// off their displacement, but only on the frame the freeze begins, so a longer freeze
        /// never overwrites the saved state.
        /// </summary>
        public override void Freeze(float duration, bool friendly)
        {
            bool lastFrozenVal = IsFrozen;

            base.Freeze(duration, friendly);

            if (IsFrozen && !lastFrozenVal)
            {
                freezePreviousRigidBodyStates[0] = freezePreviousRigidBodyState;

                for (int i = 1; i < (int)Segments.Count; ++i)
                {
                    freezePreviousRigidBodyStates[i] = bodies[i].Displacement.Enabled;
                    bodies[i].Displacement.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The early return means segments 1 to 3 and the FX do not animate while frozen. Segment 0
        /// is ticked by the base class.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            bool wasPreviouslyFrozen = IsFrozen;

            base.Tick(deltaTime);

            if (IsFrozen)
                return;

            // Reset speed when we go out of being frozen
            if (wasPreviouslyFrozen && !IsFrozen)
            {
                for (int i = 1; i < (int)Segments.Count; ++i)
                    bodies[i].Displacement.Enabled = freezePreviousRigidBodyStates[i];
            }

            for (int i = 1; i < (int)Segments.Count; ++i)
                anims[i].Tick(deltaTime);

            appearFX.Tick(deltaTime);
        }

        /// <summary>
        /// Bodies drive position, so the animators follow the bodies after physics has run. Segment
        /// 0 is synced by the base class.
        /// </summary>
        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);

            for (int i = 1; i < (int)Segments.Count; ++i)
                anims[i].SetPosition(bodies[i].Position);
        }

        public override void Render()
        {
            base.Render();

            for (int i = 1; i < (int)Segments.Count; ++i)
                anims[i].Render(this.GetRenderPriority());

            Vector2 auraOffset;
            Color auraColor1;
            Color auraColor2;
            Color auraColorOuter;

            // The aura and the color effect are drawn again only for Lea. Leo gets his through the
            // base Animator rendering.
            if (GetAuraFXFrameData(out auraOffset, out auraColor1, out auraColor2, out auraColorOuter)
                && anims[(int)Segments.Lea].Visible)
            {
                // Color 1 (left)
                anims[(int)Segments.Lea].Render(
                    anims[(int)Segments.Lea].Position2D - auraOffset,
                    this.GetRenderPriority(),
                    anims[(int)Segments.Lea].CurrentAnimation,
                    anims[(int)Segments.Lea].CurrentFrameID,
                    1,
                    anims[(int)Segments.Lea].HorizontalFlipped,
                    anims[(int)Segments.Lea].VerticalFlipped,
                    auraColor1);

                // Color 2 (right)
                anims[(int)Segments.Lea].Render(
                    anims[(int)Segments.Lea].Position2D + auraOffset,
                    this.GetRenderPriority(),
                    anims[(int)Segments.Lea].CurrentAnimation,
                    anims[(int)Segments.Lea].CurrentFrameID,
                    1,
                    anims[(int)Segments.Lea].HorizontalFlipped,
                    anims[(int)Segments.Lea].VerticalFlipped,
                    auraColor2);

                // Base color to create the outline
                anims[(int)Segments.Lea].Render(
                    this.GetRenderPriority(),
                    anims[(int)Segments.Lea].CurrentAnimation,
                    anims[(int)Segments.Lea].CurrentFrameID,
                    1,
                    auraColorOuter);
            }

            // Skip when white
            if (colorFXStep < 1.0f && anims[(int)Segments.Lea].Visible)
            {
                // Additive render
                anims[(int)Segments.Lea].Render(
                    this.GetRenderPriority(),
                    anims[(int)Segments.Lea].CurrentAnimation,
                    anims[(int)Segments.Lea].CurrentFrameID,
                    1,
                    colorFX);
            }

            // Use white to display the fade in/out of the reapers
            float fadeRatio = -1.0f;
            // A negative fadeRatio means no white overlay. The dying overlay grows from 0 to 1
            // over the matching fade-in time, and teleports draw it fully white.
            if (fsm.CurrentState == (byte)FSM.CoreState.Dying && deadState == ReapersDeadStates.Shake)
                fadeRatio = (float)ParisMath.Lerp(0.0, 1.0, stateDurationTimer / DeathFadeInDuration);
            else if (fsm.CurrentState == (byte)FSM.CoreState.Dying && deadState == ReapersDeadStates.SingleReaperShake)
                fadeRatio = (float)ParisMath.Lerp(0.0, 1.0, stateDurationTimer / DeathSingleShakeFadeInDuration);
            else if (fsm.CurrentState == (byte)ReapersStates.TeleportIn || fsm.CurrentState == (byte)ReapersStates.TeleportOut)
                fadeRatio = 1.0f;

            // Drawn on all four segments, including the hidden ones. Visibility is left to the
            // animator's Render.
            if (fadeRatio >= 0.0f)
            {
                for (int i = 0; i < anims.Count; ++i)
                {
                    anims[i].Render(
                        this.GetRenderPriority(),
                        anims[i].CurrentAnimation,
                        anims[i].CurrentFrameID,
                        1,
                        new Color(Color.White, fadeRatio));
                }
            }

            RenderReaperMotionTrail();
            RenderScytheMotionTrail();
        }

        public override void RenderDebug()
        {
            base.RenderDebug();

            RenderScytheAttackDebug();
        }

        private void RenderScytheAttackDebug()
        {
            Renderer.Singleton.DrawRectangle(scytheAttackZone, Color.Blue);

            Rectangle innerZone = scytheAttackZone;
            innerZone.Inflate(-(int)ScytheAttackExtraInflation.X, -(int)ScytheAttackExtraInflation.Y);
            Renderer.Singleton.DrawRectangle(innerZone, Color.Green);

            Renderer.Singleton.DrawEllipse(scytheAttackZone.Center.ToVector2(), scytheAttackZone.Size() / 2.0f, Color.Magenta);
        }

        /// <summary>
        /// Editor preview. It forces every segment visible and loads the teleport points once, so
        /// the scythe zone can be shown when the object is selected.
        /// </summary>
        public override void RenderEditor()
        {
            for (int i = 0; i < (int)Segments.Count; ++i)
                anims[i].Visible = true;

            // position0
            LeoPosition = Position + LeoStartOffset;
            LeaPosition = Position + LeaStartOffset;

            // Scythe zones
            if (teleportPoints.Count == 0)
            {
                IEnumerable<BossVonGuuTeleportationPoint> points = Scene2d.Active.GetGameObjectsOfType<BossVonGuuTeleportationPoint>();

                teleportPoints.AddRange(points);
                teleportPoints.Sort((x, y) => { return x.PointIndex.CompareTo(y.PointIndex); });
            }

            if (Selected)
            {
                // Find extreme points
                int minX = int.MaxValue;
                int minY = int.MaxValue;
                // Starting the max at 0 assumes point coordinates are not negative.
                int maxX = 0;
                int maxY = 0;
                foreach (BossVonGuuTeleportationPoint point in teleportPoints)
                {
                    Vector3 p = point.Position;

                    minX = Math.Min(minX, (int)p.X);
                    minY = Math.Min(minY, (int)p.Y);
                    maxX = Math.Max(maxX, (int)p.X);
                    maxY = Math.Max(maxY, (int)p.Y);
                }

                scytheAttackZone = new Rectangle(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
                scytheAttackZone.Inflate((int)ScytheAttackExtraInflation.X, (int)ScytheAttackExtraInflation.Y);

                RenderScytheAttackDebug();
            }

            base.RenderEditor();
        }

        /// <summary>
        /// When the Leo animator is hidden, a 1x1 box off screen stands in for the real attack box,
        /// so the base collision checks cannot hit anything.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            if (Animator.Visible)
                return base.GetAttackBox();

            // Return something very far away
            return new Rectangle((int)-Constants.GAME_SCREENSIZE.X, (int)-Constants.GAME_SCREENSIZE.Y, 1, 1);
        }

        public override Rectangle GetVulnerabilityBox()
        {
            if (Animator.Visible)
                return base.GetVulnerabilityBox();

            // Return something very far away
            return new Rectangle((int)-Constants.GAME_SCREENSIZE.X, (int)-Constants.GAME_SCREENSIZE.Y, 1, 1);
        }

        /// <summary>
        /// Boxes for a segment exist only while its body is enabled. An empty rectangle means no
        /// hit.
        /// </summary>
        public override Rectangle GetSecondaryAttackBox(int bodyIndex)
        {
            if (bodies[bodyIndex].Enabled)
                return anims[bodyIndex].GetAttackBox();

            return Rectangle.Empty;
        }

        public override Rectangle GetSecondaryVulnerabilityBox(int bodyIndex)
        {
            if (bodies[bodyIndex].Enabled)
                return anims[bodyIndex].GetVulnerabilityBox();

            return Rectangle.Empty;
        }

        public bool IsBodyVulnerable(int bodyIndex)
        {
            return true;
        }

        /// <summary>
        /// Only layers that already have a forced tint get changed, and StateIntro gives every
        /// layer one. Alpha is kept. For example, tintRatio 0.5 gives grey 127.
        /// </summary>
        private void UpdateLevelTint()
        {
            Playfield playfield = Scene2d.Active.Playfield;

            foreach (Layer layer in playfield.LayerList)
            {
                if (layer.Hidden)
                    continue;

                if (layer.ForcedTint.HasValue)
                {
                    byte c = (byte)(Color.White.R * tintRatio);
                    layer.ForcedTint = new Color(c, c, c, layer.ForcedTint.Value.A);
                }
            }
        }

        /// <summary>
        /// Lerps the grey from black up to white by tintRatio. Because Color.Black.R is 0, a ratio
        /// of 1 gives 255.
        /// </summary>
        private void UpdateLevelFadeInTint()
        {
            Playfield playfield = Scene2d.Active.Playfield;

            foreach (Layer layer in playfield.LayerList)
            {
                if (layer.Hidden)
                    continue;

                if (layer.ForcedTint.HasValue)
                {
                    byte c = (byte)(Color.Black.R + (byte)((255.0f - Color.Black.R) * tintRatio)).Clamp(0, 255);
                    layer.ForcedTint = new Color(c, c, c, layer.ForcedTint.Value.A);
                }
            }
        }

        /// <summary>
        /// The swoop target. As with the spawn point, it is clamped to the range of teleport
        /// points.
        /// </summary>
        private Vector3 DestinationPosition()
        {
            int index = patterns[currentPattern].SwoopDestination;
            return teleportPoints[index.Clamp(0, teleportPoints.Count - 1)].Position;
        }

        #region Motion trail helpers

        /// <summary>
        /// Takes a snapshot every 0.06 s. The scythe records during the scythe attack and both
        /// swoop states, the ghost only during the two swoop states. The oldest of the 8 slots is
        /// overwritten.
        /// </summary>
        private void UpdateMotionTrail(float deltaTime)
        {
            motionTrailTimer -= deltaTime;

            if (motionTrailTimer <= 0.0f)
            {
                int scytheAnimIndex = isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe;
                int reaperAnimIndex = isLea ? (int)Segments.Lea : (int)Segments.Leo;
                bool spawnScythePos = fsm.CurrentState == (byte)ReapersStates.ScytheAttack
                                        || fsm.CurrentState == (byte)ReapersStates.SwoopAttackWarning
                                        || fsm.CurrentState == (byte)ReapersStates.SwoopAttack;

                bool spawnReaperPos = fsm.CurrentState == (byte)ReapersStates.SwoopAttack
                                        || fsm.CurrentState == (byte)ReapersStates.SwoopAttackWarning;

                if (spawnScythePos)
                {
                    MotionBufferItem item = scytheMotionBuffer[scytheMotionIndex];
                    item.AnimationID = anims[scytheAnimIndex].CurrentAnimation;
                    item.FrameID = anims[scytheAnimIndex].CurrentFrameID;
                    item.Position2D = anims[scytheAnimIndex].Position2D;
                    item.HorizontalFlipped = anims[scytheAnimIndex].HorizontalFlipped;
                    item.Rotation = anims[scytheAnimIndex].Rotation;

                    scytheMotionIndex = (scytheMotionIndex + 1) % scytheMotionBuffer.Length;
                }

                if (spawnReaperPos)
                {
                    MotionBufferItem item = reaperMotionBuffer[reaperMotionIndex];
                    item.AnimationID = anims[reaperAnimIndex].CurrentAnimation;
                    item.FrameID = anims[reaperAnimIndex].CurrentFrameID;
                    item.Position2D = anims[reaperAnimIndex].Position2D;
                    item.HorizontalFlipped = anims[reaperAnimIndex].HorizontalFlipped;
                    item.Rotation = anims[reaperAnimIndex].Rotation;

                    reaperMotionIndex = (reaperMotionIndex + 1) % reaperMotionBuffer.Length;
                }

                motionTrailTimer = 0.06f;
            }
        }

        /// <summary>
        /// Clears one entry every 0.02 s, starting from the oldest filled slot, so an 8-entry trail
        /// is gone in about 0.16 s. If every slot is empty, the search stops back at the write
        /// index.
        /// </summary>
        private void FadeMotionTrail(float deltaTime)
        {
            motionTrailTimer -= deltaTime;

            if (motionTrailTimer <= 0.0f)
            {
                int scytheStartIndex = scytheMotionIndex;
                do
                {
                    scytheStartIndex = (scytheStartIndex + 1) % scytheMotionBuffer.Length;
                }
                while (scytheMotionBuffer[scytheStartIndex].AnimationID < 0 && scytheStartIndex != scytheMotionIndex);

                scytheMotionBuffer[scytheStartIndex].Reset();

                int reaperStartIndex = reaperMotionIndex;
                do
                {
                    reaperStartIndex = (reaperStartIndex + 1) % reaperMotionBuffer.Length;
                }
                while (reaperMotionBuffer[reaperStartIndex].AnimationID < 0 && reaperStartIndex != reaperMotionIndex);

                reaperMotionBuffer[reaperStartIndex].Reset();

                motionTrailTimer = 0.02f;
            }
        }

        /// <summary>
        /// The global forced tint is cleared while drawing so the trail keeps its own color, then
        /// it is restored. The newest entry is drawn first with alpha 160, and each older one loses
        /// about 18 alpha (150/8 in integer steps), down to 160-131=29 at the oldest.
        /// </summary>
        private void RenderScytheMotionTrail()
        {
            Color? currentForcedTint = Renderer.Singleton.ForcedTint;
            Renderer.Singleton.ForcedTint = null;

            int scytheAnimIndex = isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe;
            int renderIndex = 0;
            int indexIt = scytheMotionIndex;
            do
            {
                indexIt = (indexIt + scytheMotionBuffer.Length - 1) % scytheMotionBuffer.Length;

                MotionBufferItem item = scytheMotionBuffer[indexIt];

                if (item.AnimationID >= 0 && item.FrameID >= 0)
                {
                    float currentRotation = anims[scytheAnimIndex].Rotation;
                    bool currentVisible = anims[scytheAnimIndex].Visible;

                    // The shared scythe animator is borrowed for each ghost image and its rotation
                    // and visibility are put back afterwards, so the live scythe is left
                    // untouched.
                    anims[scytheAnimIndex].Rotation = item.Rotation;
                    anims[scytheAnimIndex].Visible = true;
                    Color color = new Color(FlinthookColors.CursedInner, 160 - renderIndex * 150 / reaperMotionBuffer.Length);
                    anims[scytheAnimIndex].Render(
                        item.Position2D,
                        PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Primitives1) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.BossLeoLeaScythe1),
                        item.AnimationID,
                        item.FrameID,
                        1,
                        item.HorizontalFlipped,
                        false,
                        color);

                    anims[scytheAnimIndex].Rotation = currentRotation;
                    anims[scytheAnimIndex].Visible = currentVisible;
                }

                ++renderIndex;
            }
            while (indexIt != scytheMotionIndex);

            Renderer.Singleton.ForcedTint = currentForcedTint;
        }

        private void RenderReaperMotionTrail()
        {
            Color? currentForcedTint = Renderer.Singleton.ForcedTint;
            Renderer.Singleton.ForcedTint = null;

            int reaperAnimIndex = isLea ? (int)Segments.Lea : (int)Segments.Leo;
            int renderIndex = 0;
            int indexIt = reaperMotionIndex;
            do
            {
                indexIt = (indexIt + reaperMotionBuffer.Length - 1) % reaperMotionBuffer.Length;

                MotionBufferItem item = reaperMotionBuffer[indexIt];

                if (item.AnimationID >= 0 && item.FrameID >= 0)
                {
                    bool currentVisible = anims[reaperAnimIndex].Visible;

                    anims[reaperAnimIndex].Visible = true;
                    Color color = new Color(FlinthookColors.CursedInner, 160 - renderIndex * 150 / reaperMotionBuffer.Length);
                    anims[reaperAnimIndex].Render(
                        item.Position2D,
                        PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Primitives1) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.BossLeoLeaScythe1),
                        item.AnimationID,
                        item.FrameID,
                        1,
                        item.HorizontalFlipped,
                        false,
                        color);

                    anims[reaperAnimIndex].Visible = currentVisible;
                }

                ++renderIndex;
            }
            while (indexIt != reaperMotionIndex);

            Renderer.Singleton.ForcedTint = currentForcedTint;
        }

        private void ResetMotionTrail()
        {
            for (int i = 0; i < scytheMotionBuffer.Length; ++i)
                scytheMotionBuffer[i].Reset();

            for (int i = 0; i < reaperMotionBuffer.Length; ++i)
                reaperMotionBuffer[i].Reset();

            scytheMotionIndex = 0;
            reaperMotionIndex = 0;
        }

        #endregion

        /// <summary>
        /// Waits in Idle until the teleport points can be found in the scene. The fight starts on
        /// the first tick that finds at least one.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        LeoPosition = InitialPosition + LeoStartOffset;
                        LeaPosition = InitialPosition + LeaStartOffset;

                        for (int i = 0; i < (int)Segments.Count; ++i)
                        {
                            anims[i].Visible = false;
                            bodies[i].Enabled = false;
                        }
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        // Find all teleport points
                        if (teleportPoints.Count == 0)
                        {
                            IEnumerable<BossVonGuuTeleportationPoint> points = Scene2d.Active.GetGameObjectsOfType<BossVonGuuTeleportationPoint>();

                            teleportPoints.AddRange(points);
                            // Points are sorted by PointIndex, so the indices in PATTERNS refer to
                            // PointIndex order, not scene order.
                            teleportPoints.Sort((x, y) => { return x.PointIndex.CompareTo(y.PointIndex); });

                            // Find extreme points
                            int minX = int.MaxValue;
                            int minY = int.MaxValue;
                            int maxX = 0;
                            int maxY = 0;
                            foreach (BossVonGuuTeleportationPoint point in teleportPoints)
                            {
                                Vector3 p = point.Position;

                                minX = Math.Min(minX, (int)p.X);
                                minY = Math.Min(minY, (int)p.Y);
                                maxX = Math.Max(maxX, (int)p.X);
                                maxY = Math.Max(maxY, (int)p.Y);
                            }

                            // The bounding box of all teleport points, grown by
                            // ScytheAttackExtraInflation, is the ellipse the scythe circles. For
                            // example, points spanning 400x200 with the default inflation of 40,28
                            // give 480x256 and radii 240,128.
                            scytheAttackZone = new Rectangle(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
                            scytheAttackZone.Inflate((int)ScytheAttackExtraInflation.X, (int)ScytheAttackExtraInflation.Y);
                            scytheAttackRadiuses = ParisMath.Size(scytheAttackZone) / 2.0f;

                            // Start the intro
                            fsm.ChangeState((byte)ReapersStates.Intro);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Intro order: wait, darken the stage, fade the ghosts in behind the player, fade the
        /// stage back, hold, then vanish. Each sub-state resets stateDurationTimer when it ends.
        /// </summary>
        private void StateIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    stateDurationTimer = 0.0f;
                    introState = ReapersIntroStates.WaitBeforeFadeOut;
                    tintRatio = 1.0f;

                    // Set background white
                    if (!ContextManager.Singleton.EditorMode)
                    {
                        Playfield playfield = Scene2d.Active.Playfield;
                        foreach (Layer layer in playfield.LayerList)
                            layer.ForcedTint = new Color?(Color.White);
                    }

                    // Activate boss sound & intro
                    CutsceneStartMessageInfo message = new CutsceneStartMessageInfo(15.0f);

                    SendMessageAll(MessageType.CutsceneStart, message);

                    break;

                case FSM.StateStep.Tick:
                    {
                        switch (introState)
                        {
                            case ReapersIntroStates.WaitBeforeFadeOut:
                                stateDurationTimer += deltaTime;
                                if (stateDurationTimer >= IntroWaitBeforeFadeOut)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaTeleportIn);

                                    introState = ReapersIntroStates.FadeOut;
                                    stateDurationTimer = 0.0f;
                                }
                                break;

                            case ReapersIntroStates.FadeOut:
                                stateDurationTimer += deltaTime;
                                tintRatio = (float)ParisMath.Lerp(1.0, 0.0, stateDurationTimer / IntroFadeOutDuration);

                                UpdateLevelTint();

                                if (stateDurationTimer >= IntroFadeOutDuration)
                                {
                                    for (int i = 0; i < (int)Segments.Count; ++i)
                                    {
                                        anims[i].AnimColor = new Color(Color.White, 0.0f);

                                        anims[i].Visible = true;
                                    }

                                    // While the stage is dark, the ghosts are put behind the
                                    // player so that the stage tint reveals them.
                                    InstancePriority = PrioritySettings.Priority.Player; // Put them at the back
                                    UpdatePriority();

                                    introState = ReapersIntroStates.FadedOut;
                                    stateDurationTimer = 0.0f;
                                }
                                break;

                            case ReapersIntroStates.FadedOut:
                                for (int i = 0; i < (int)Segments.Count; ++i)
                                    anims[i].AnimColor = new Color(Color.White, (float)ParisMath.Lerp(0.0, 1.0, stateDurationTimer / (IntroFadedOutDuration * 0.5)));

                                stateDurationTimer += deltaTime;
                                if (stateDurationTimer >= IntroFadedOutDuration)
                                {
                                    InstancePriority = PrioritySettings.Priority.Primitives1; // Put them in front again
                                    UpdatePriority();

                                    introState = ReapersIntroStates.FadeIn;
                                    stateDurationTimer = 0.0f;
                                }
                                break;

                            case ReapersIntroStates.FadeIn:
                                stateDurationTimer += deltaTime;
                                tintRatio = (float)ParisMath.Lerp(0.0, 1.0, stateDurationTimer / IntroFadeInDuration);

                                UpdateLevelFadeInTint();

                                if (stateDurationTimer >= IntroFadeInDuration)
                                {
                                    introState = ReapersIntroStates.FadedIn;
                                    stateDurationTimer = 0.0f;
                                }
                                break;

                            case ReapersIntroStates.FadedIn:
                                stateDurationTimer += deltaTime;

                                // Battle readiness is signalled 1 s into the faded-in hold, before
                                // the ghosts vanish.
                                if (stateDurationTimer >= 1.0f && !isReadyForBattle)
                                    isReadyForBattle = true;

                                if (stateDurationTimer >= IntroFadedInDuration)
                                {
                                    for (int i = 0; i < (int)Segments.Count; ++i)
                                        anims[i].Visible = false;

                                    stateDurationTimer = 0.0f;

                                    appearFX.CurrentAnimation = 1; // Disappear
                                    introState = ReapersIntroStates.Teleport;

                                    AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaTeleportOut);
                                }
                                break;

                            case ReapersIntroStates.Teleport:
                                // The delay timer only starts after the disappear FX has finished.
                                if (appearFX.Finished)
                                {
                                    appearFX.Visible = false;
                                    appearFX.Paused = true;

                                    // Additional wait before starting attack
                                    stateDurationTimer += deltaTime;
                                    if (stateDurationTimer >= IntroDelayBeforeStartingAttack)
                                        fsm.ChangeState((byte)ReapersStates.TeleportIn);
                                }
                                break;
                        }
                    }
                    break;

                // The intro sound and cutscene stop as soon as the first teleport in begins.
                case FSM.StateStep.Exit:
                    SendMessageAll(MessageType.StopBossMusic);
                    SendMessageAll(MessageType.CutsceneStop);
                    break;

                case FSM.StateStep.Render:
                    if (introState == ReapersIntroStates.Teleport)
                    {
                        if (appearFX.Visible)
                        {
                            appearFX.Render(LeoPosition.ToVector2(), this.GetRenderPriority(), appearFX.CurrentAnimation, appearFX.CurrentFrameID, 0, false, false, Color.White);
                            appearFX.Render(LeaPosition.ToVector2(), this.GetRenderPriority(), appearFX.CurrentAnimation, appearFX.CurrentFrameID, 0, false, false, Color.White);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The ghost is placed and flipped while still hidden. It only becomes visible and able to
        /// collide once the appear FX has finished, then it holds for TeleportFlashDuration.
        /// </summary>
        private void StateTeleportIn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        CurrentReaperVisible = false;
                        CurrentReaperPosition = PatternSpawnPosition;
                        CurrentReaperHorizontalFlip = patterns[currentPattern].HorizontalFlip;

                        appearFX.Visible = true;
                        appearFX.CurrentAnimation = 0; // Appear
                        appearFX.Replay();

                        stateDurationTimer = 0.0f;

                        CurrentReaperScytheRotation = 0.0f;

                        teleportState = TeleportStates.AppearFX;

                        AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaTeleportIn);
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        switch (teleportState)
                        {
                            case TeleportStates.AppearFX:
                                if (appearFX.Finished)
                                {
                                    appearFX.Visible = false;

                                    CurrentReaperVisible = true;
                                    CurrentReaperBodyEnabled = true;

                                    stateDurationTimer = 0.0f;
                                    teleportState = TeleportStates.Flash;
                                }
                                break;

                            case TeleportStates.Flash:
                                stateDurationTimer += deltaTime;
                                if (stateDurationTimer >= TeleportFlashDuration)
                                    fsm.ChangeState((byte)ReapersStates.WaitBeforeAttack);
                                break;
                        }
                    }
                    break;

                case FSM.StateStep.Exit:
                    {
                        appearFX.Visible = false;
                    }
                    break;

                case FSM.StateStep.Render:
                    {
                        appearFX.SetPosition(CurrentReaperPosition);
                        appearFX.Render(this.GetRenderPriority());
                    }
                    break;
            }
        }

        private void StateWaitBeforeAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    stateDurationTimer = 0.0f;
                    break;

                case FSM.StateStep.Tick:
                    {
                        stateDurationTimer += deltaTime;
                        if (stateDurationTimer >= WaitBeforeAttack)
                        {
                            // A pattern with an Attack value outside the three handled here would
                            // leave the boss stuck in this state.
                            switch (patterns[currentPattern].Attack)
                            {
                                case PatternAttack.Scythe:
                                    fsm.ChangeState((byte)ReapersStates.ScytheAttackWarning);
                                    break;

                                case PatternAttack.Swoop:
                                    fsm.ChangeState((byte)ReapersStates.SwoopAttackWarning);
                                    break;

                                case PatternAttack.Tease:
                                    fsm.ChangeState((byte)ReapersStates.TeaseAttack);
                                    break;
                            }
                        }
                    }
                    break;
            }
        }

        private void StateScytheAttackWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        CurrentReaperScytheRotation = 0.0f;

                        AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaPreAttack);

                        stateDurationTimer = 0.0f;
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        bool complete = false;
                        // Winds the scythe back 45 degrees, against the direction it will spin
                        // during the attack, then pauses.
                        float dir = 1.0f;
                        if (patterns[currentPattern].HorizontalFlip)
                        {
                            complete = CurrentReaperScytheRotation >= MathHelper.PiOver4;
                            dir = 1.0f;
                        }
                        else
                        {
                            complete = CurrentReaperScytheRotation <= -MathHelper.PiOver4;
                            dir = -1.0f;
                        }

                        if (!complete)
                            CurrentReaperScytheRotation += CurrentReaperScytheRotationSpeed * dir * deltaTime;

                        // Restart when the pause is over
                        if (complete)
                        {
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= ScytheAttackWarningPause)
                                fsm.ChangeState((byte)ReapersStates.ScytheAttack);
                        }
                    }
                    break;

                case FSM.StateStep.Exit:
                    break;
            }
        }

        private void StateScytheAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // Find the initial attack angle
                        Vector3 p0 = scytheAttackZone.Center.ToVector3();
                        int attackDir = patterns[currentPattern].AttackDirection;

                        int dirX = Math.Sign(CurrentReaperScythePosition.X - p0.X);
                        int dirY = Math.Sign(p0.Y - CurrentReaperScythePosition.Y);
                        if (dirX == -1 && dirY == 1)
                        {
                            dirX = 1;
                            dirY = -1;
                        }
                        else if (dirX == 1 && dirY == 1)
                        {
                            dirY = -1;
                        }
                        else if (dirX == -1 && dirY == -1)
                        {
                            dirX = 1;
                        }

                        Vector2 p = Vector2.Normalize(CurrentReaperScythePosition.ToVector2() - p0.ToVector2()) * new Vector2(dirX, dirY);
                        scytheAttackAngle = p.Angle();
                        targetAttackAngle = scytheAttackAngle + MathHelper.TwoPi * attackDir;

                        // Activate body
                        bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Displacement.Enabled = true;
                        bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Displacement.ResetSpeed();

                        // Turns linear speed into angular speed using the length of the radius
                        // vector. For example, 550 with radii 240,128 (length about 272) gives
                        // about 2.02 rad/s.
                        scytheAttackSpeed = CurrentReaperScytheSpeed / scytheAttackRadiuses.Length();
                        scytheAttackSpeed *= attackDir;

                        // SFX
                        AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaAttack);
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        UpdateMotionTrail(deltaTime);

                        float horFlip = patterns[currentPattern].HorizontalFlip ? -1.0f : 1.0f;
                        CurrentReaperScytheRotation += CurrentReaperScytheRotationSpeed * horFlip * deltaTime;

                        scytheAttackAngle += scytheAttackSpeed * deltaTime;

                        // Y is flipped because screen Y points down, so positive angles turn
                        // counterclockwise on screen.
                        Vector3 nextScythePosition = scytheAttackZone.Center.ToVector3() + ParisMath.Vector3FromAngle(scytheAttackAngle) * new Vector3(1.0f, -1.0f, 0.0f) * scytheAttackRadiuses.ToVector3();

                        Vector3 scytheFlyDir = nextScythePosition - CurrentReaperScythePosition;
                        // Speed and acceleration are both set to the step divided by deltaTime, so
                        // the body lands on the next point on the ellipse this frame. A zero
                        // MaxSpeed is taken to mean no cap.
                        bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Displacement.MaxSpeed = Vector3.Zero;
                        bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Displacement.Speed = scytheFlyDir / deltaTime;
                        bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Displacement.Acceleration = scytheFlyDir / deltaTime;

                        // Scythe complete angle
                        if ((targetAttackAngle > 0.0f && scytheAttackAngle >= targetAttackAngle)
                            || (targetAttackAngle < 0.0f && scytheAttackAngle <= targetAttackAngle))
                        {
                            fsm.ChangeState((byte)ReapersStates.TeleportOut);
                        }
                    }
                    break;

                case FSM.StateStep.Exit:
                    bodies[isLea ? (int)Segments.LeaScythe : (int)Segments.LeoScythe].Displacement.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// A wind-up. The ghost and scythe fly away from the destination while the acceleration
        /// pushes back toward it, and the next state starts once the ghost's speed reaches exactly
        /// zero and the pause has passed.
        /// </summary>
        private void StateSwoopAttackWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        CurrentReaperScytheRotation = 0.0f;

                        currentDestination = DestinationPosition();

                        // Move away from the destination first
                        Vector3 dir = -Vector3.Normalize(currentDestination - CurrentReaperPosition);
                        Vector3 scytheDir = -Vector3.Normalize(currentDestination - CurrentReaperScythePosition);

                        if (isLea)
                        {
                            bodies[(int)Segments.Lea].Displacement.Enabled = true;
                            bodies[(int)Segments.Lea].Displacement.ResetSpeed();
                            bodies[(int)Segments.Lea].Displacement.Speed = dir * LeaFlySpeed;
                            bodies[(int)Segments.Lea].Displacement.Acceleration = dir * -LeaFlySpeed * LeaSwoopAttackWarningAccelerationFactor;

                            bodies[(int)Segments.LeaScythe].Displacement.Enabled = true;
                            bodies[(int)Segments.LeaScythe].Displacement.ResetSpeed();
                            bodies[(int)Segments.LeaScythe].Displacement.Speed = scytheDir * LeaFlySpeed;
                            bodies[(int)Segments.LeaScythe].Displacement.Acceleration = scytheDir * -LeaFlySpeed * LeaSwoopAttackWarningAccelerationFactor;
                        }
                        else
                        {
                            bodies[(int)Segments.Leo].Displacement.Enabled = true;
                            bodies[(int)Segments.Leo].Displacement.ResetSpeed();
                            bodies[(int)Segments.Leo].Displacement.Speed = dir * LeoFlySpeed;
                            bodies[(int)Segments.Leo].Displacement.Acceleration = dir * -LeoFlySpeed * LeoSwoopAttackWarningAccelerationFactor;

                            bodies[(int)Segments.LeoScythe].Displacement.Enabled = true;
                            bodies[(int)Segments.LeoScythe].Displacement.ResetSpeed();
                            bodies[(int)Segments.LeoScythe].Displacement.Speed = scytheDir * LeoFlySpeed;
                            bodies[(int)Segments.LeoScythe].Displacement.Acceleration = scytheDir * -LeoFlySpeed * LeoSwoopAttackWarningAccelerationFactor;
                        }

                        AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaPreAttack);

                        stateDurationTimer = 0.0f;
                    }
                    break;

                case FSM.StateStep.Tick:
                    UpdateMotionTrail(deltaTime);

                    // Restart when the pause is over
                    if (bodies[isLea ? (int)Segments.Lea : (int)Segments.Leo].Displacement.Speed == Vector3.Zero)
                    {
                        stateDurationTimer += deltaTime;
                        if (stateDurationTimer >= SwoopAttackWarningPause)
                            fsm.ChangeState((byte)ReapersStates.SwoopAttack);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only MaxSpeed is set here, so the motion after the reset relies on Displacement moving
        /// toward that cap. The state ends when the ghost is within 4 units of the destination (16
        /// is the squared distance).
        /// </summary>
        private void StateSwoopAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        Vector3 dir = Vector3.Normalize(currentDestination - CurrentReaperPosition);
                        Vector3 scytheDir = Vector3.Normalize(currentDestination - CurrentReaperScythePosition);

                        if (isLea)
                        {
                            bodies[(int)Segments.Lea].Displacement.Enabled = true;
                            bodies[(int)Segments.Lea].Displacement.ResetSpeed();
                            bodies[(int)Segments.Lea].Displacement.MaxSpeed = dir * LeaFlySpeed;

                            bodies[(int)Segments.LeaScythe].Displacement.Enabled = true;
                            bodies[(int)Segments.LeaScythe].Displacement.ResetSpeed();
                            bodies[(int)Segments.LeaScythe].Displacement.MaxSpeed = scytheDir * LeaFlySpeed;
                        }
                        else
                        {
                            bodies[(int)Segments.Leo].Displacement.Enabled = true;
                            bodies[(int)Segments.Leo].Displacement.ResetSpeed();
                            bodies[(int)Segments.Leo].Displacement.MaxSpeed = dir * LeoFlySpeed;

                            bodies[(int)Segments.LeoScythe].Displacement.Enabled = true;
                            bodies[(int)Segments.LeoScythe].Displacement.ResetSpeed();
                            bodies[(int)Segments.LeoScythe].Displacement.MaxSpeed = scytheDir * LeoFlySpeed;
                        }

                        AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaAttack);
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        UpdateMotionTrail(deltaTime);

                        // Reached destination
                        if (Vector3.DistanceSquared(currentDestination, CurrentReaperPosition) <= 16.0f * 1.0f)
                            fsm.ChangeState((byte)ReapersStates.TeleportOut);
                    }
                    break;

                case FSM.StateStep.Exit:
                    {
                        if (isLea)
                        {
                            bodies[(int)Segments.Lea].Displacement.Enabled = false;
                            bodies[(int)Segments.LeaScythe].Displacement.Enabled = false;
                        }
                        else
                        {
                            bodies[(int)Segments.Leo].Displacement.Enabled = false;
                            bodies[(int)Segments.LeoScythe].Displacement.Enabled = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A feint. The ghost appears, waits, and then teleports out on its first tick without
        /// attacking.
        /// </summary>
        private void StateTeaseAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    break;

                case FSM.StateStep.Tick:
                    fsm.ChangeState((byte)ReapersStates.TeleportOut);
                    break;

                case FSM.StateStep.Exit:
                    break;
            }
        }

        private void StateTeleportOut(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // Collision is turned off right away, so a ghost that is leaving cannot
                        // hit or be hit during the flash and the FX.
                        CurrentReaperBodyEnabled = false;

                        stateDurationTimer = 0.0f;
                        teleportState = TeleportStates.Flash;

                        AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaTeleportOut);
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        FadeMotionTrail(deltaTime);

                        switch (teleportState)
                        {
                            case TeleportStates.Flash:
                                stateDurationTimer += deltaTime;
                                if (stateDurationTimer >= TeleportFlashDuration)
                                {
                                    CurrentReaperVisible = false;

                                    appearFX.Visible = true;
                                    appearFX.CurrentAnimation = 1; // Disappear
                                    appearFX.Replay();

                                    teleportState = TeleportStates.AppearFX;
                                }
                                break;

                            case TeleportStates.AppearFX:
                                if (appearFX.Finished)
                                {
                                    appearFX.Visible = false;
                                    fsm.ChangeState((byte)ReapersStates.WaitAfterTeleport);
                                }
                                break;
                        }
                    }
                    break;

                case FSM.StateStep.Exit:
                    {
                        appearFX.Visible = false;
                    }
                    break;

                case FSM.StateStep.Render:
                    {
                        appearFX.SetPosition(CurrentReaperPosition);
                        appearFX.Render(this.GetRenderPriority());
                    }
                    break;
            }
        }

        /// <summary>
        /// Switching ghosts and moving to the next pattern happens here, between disappearing and
        /// reappearing. The shuffle happens only after every pattern has been used once.
        /// </summary>
        private void StateWaitAfterTeleport(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        isLea = !isLea;

                        ++currentPattern;
                        if (currentPattern >= patterns.Count)
                        {
                            patterns.Shuffle(ParisMath.GetDefaultRandomStream());
                            currentPattern = 0;
                        }

                        stateDurationTimer = 0.0f;
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        FadeMotionTrail(deltaTime);

                        stateDurationTimer += deltaTime;
                        if (stateDurationTimer >= WaitAfterTeleportOut)
                            fsm.ChangeState((byte)ReapersStates.TeleportIn);
                    }
                    break;
            }
        }

        /// <summary>
        /// Death order: the current ghost shakes and brightens, both vanish, both reappear at their
        /// start points and shake together, then the siren spawns. The reward and achievement are
        /// granted once the siren is done.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        CurrentReaperBodyEnabled = false;
                        CurrentReaperScytheRotation = 0.0f;

                        // All bodies are turned off at once, so nothing collides during the death
                        // sequence.
                        for (int i = 0; i < (int)Segments.Count; ++i)
                            bodies[i].Enabled = false;

                        appearFX.Visible = false;

                        startShakePosition = CurrentReaperPosition;

                        deadState = ReapersDeadStates.SingleReaperShake;
                        stateDurationTimer = 0.0f;
                        shakeTimer = SHAKE_TIME;

                        SendMessageAll(MessageType.StopBossMusic);
                    }
                    break;

                case FSM.StateStep.Tick:
                    {
                        FadeMotionTrail(deltaTime);

                        switch (deadState)
                        {
                            case ReapersDeadStates.SingleReaperShake:
                                shakeTimer -= deltaTime;
                                if (shakeTimer <= 0.0f)
                                {
                                    // The shake amplitude grows from MinShake toward MaxShake over
                                    // the fade-in time. A random offset between 0 and that value
                                    // means the shake only moves toward positive X and Y.
                                    Vector3 min = MinShake.Lerp(MaxShake, stateDurationTimer / DeathSingleShakeFadeInDuration);
                                    Vector3 shake = new Vector3(ParisMath.GetRandom(0.0f, min.X), ParisMath.GetRandom(0.0f, min.Y), 0.0f);
                                    CurrentReaperPosition = startShakePosition + shake;
                                    shakeTimer = SHAKE_TIME;
                                }

                                stateDurationTimer += deltaTime;
                                if (stateDurationTimer >= DeathSingleShakeDuration)
                                {
                                    for (int i = 0; i < (int)Segments.Count; ++i)
                                    {
                                        anims[i].Visible = false;
                                        anims[i].Rotation = 0.0f;
                                        // Each segment gets the same facing as in
                                        // FaceRightOnStart, so the regroup looks consistent
                                        // whichever ghost died last.
                                        anims[i].HorizontalFlipped = !FaceRightOnStart;

                                        bodies[i].Enabled = false;
                                    }

                                    appearFX.Visible = true;
                                    appearFX.CurrentAnimation = 1; // Disappear
                                    appearFX.Replay();

                                    deadState = ReapersDeadStates.TeleportOut;

                                    AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaTeleportOut);
                                }
                                break;

                            case ReapersDeadStates.TeleportOut:
                                if (appearFX.Finished)
                                {
                                    // Move them at the center again
                                    LeoPosition = InitialPosition + LeoStartOffset;
                                    LeaPosition = InitialPosition + LeaStartOffset;

                                    // Unlike the earlier teleports, no Replay is called here, so
                                    // the Finished check below depends on what changing
                                    // CurrentAnimation does.
                                    appearFX.CurrentAnimation = appearFX.CurrentAnimation = 0; // Appear
                                    deadState = ReapersDeadStates.TeleportIn;

                                    AudioManager.Singleton.PlaySound((int)SndID.GhostLeoLeaTeleportIn);
                                }
                                break;

                            case ReapersDeadStates.TeleportIn:
                                if (appearFX.Finished)
                                {
                                    for (int i = 0; i < (int)Segments.Count; ++i)
                                        anims[i].Visible = true;

                                    stateDurationTimer = 0.0f;

                                    deadState = ReapersDeadStates.Shake;

                                    AudioManager.Singleton.PlaySound((int)SndID.GhostCaptain_FinalHit);
                                }
                                break;

                            case ReapersDeadStates.Shake:
                                shakeTimer -= deltaTime;
                                if (shakeTimer <= 0.0f)
                                {
                                    Vector3 min = MinShake.Lerp(MaxShake, stateDurationTimer / DeathFadeInDuration);
                                    Vector3 shake = new Vector3(ParisMath.GetRandom(0.0f, min.X), ParisMath.GetRandom(0.0f, min.Y), 0.0f);
                                    // Both ghosts take the same offset, so they shake as one.
                                    LeoPosition = InitialPosition + LeoStartOffset + shake;
                                    LeaPosition = InitialPosition + LeaStartOffset + shake;

                                    shakeTimer = SHAKE_TIME;
                                }

                                stateDurationTimer += deltaTime;

                                if (stateDurationTimer >= DeathDuration)
                                {
                                    AudioManager.Singleton.StopMusic(0.0f);

                                    siren = GhostSiren.Spawn(InitialPosition);

                                    for (int i = 0; i < (int)Segments.Count; ++i)
                                        anims[i].Visible = false;

                                    deadState = ReapersDeadStates.GhostSiren;
                                }
                                break;

                            case ReapersDeadStates.GhostSiren:
                                {
                                    // Spawn happened in the Shake step, so siren is set whenever
                                    // this state is reached.
                                    if (siren.IsDone)
                                    {
                                        UnlockGhostSiren(RewardType.GhostLeoLea);

                                        // The relic pickup display is only queued when Unlock
                                        // returns true.
                                        if (AchievementData.Unlock(AchievementID.GhostLeoLeaDefeated))
                                        {
                                            GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)GameInfo.Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.GhostLeoLeaDefeated].RelicToUnlock].AnimSelected, 0));
                                        }

                                        // Setting dead is the last step, and deadState stays Dead,
                                        // so the unlocks run only once.
                                        dead = true;

                                        deadState = ReapersDeadStates.Dead;
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case FSM.StateStep.Render:
                    {
                        switch (deadState)
                        {
                            case ReapersDeadStates.TeleportOut:
                                {
                                    appearFX.SetPosition(CurrentReaperPosition);
                                    appearFX.Render(this.GetRenderPriority());
                                }
                                break;

                            case ReapersDeadStates.TeleportIn:
                                {
                                    appearFX.Render(LeoPosition.ToVector2(), this.GetRenderPriority(), appearFX.CurrentAnimation, appearFX.CurrentFrameID, 0, false, false, Color.White);
                                    appearFX.Render(LeaPosition.ToVector2(), this.GetRenderPriority(), appearFX.CurrentAnimation, appearFX.CurrentFrameID, 0, false, false, Color.White);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        #endregion

        #endregion
    }
}

/*
 * Drives a level platform that can act as a solid ledge, a hookable ring or a damaging block, and
 * can stay still, slide along one axis, orbit an anchor, or sink and rise under player weight.
 * Init and Reset both reach SetupPlatform, which caches a ray, respawns pooled spikes, computes
 * orbit parameters and then either starts movement or parks the object in WaitForActivation. Each
 * Tick runs the state machine through the base class, swaps animations with ApplyAnimation,
 * repaints switch warnings and counts down summon or destroy effects. Messages from switches and
 * summon sequences only set flags and timers, which Tick and Render read later. Render raycasts
 * beam ends for a few frames after the platform moves, then draws beams, orbit chains, editor
 * spike previews and summon fades.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Engine.Context;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Audio;
using Paris.Damage;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.Actor.Projectiles;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// Implements IFreezable through Freeze, which pauses displacement and suspends most of Tick
    /// while the freeze timer runs.
    /// </summary>
    public class Platform : Paris.Engine.Actor2d, IFreezable
    {
        /// <summary>
        /// An inactive platform sorts to BACK unless it is a ring, any ring sorts to PROPS whether
        /// active or not, and an active solid or hurt platform sorts to MIDDLE.
        /// </summary>
        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                if (IsActivatedPlatform == false && PlatformType != PlatformTypes.Ring)
                    return GameRenderPriority.GamePriority.BACK;

                else if (PlatformType == PlatformTypes.Ring)
                    return GameRenderPriority.GamePriority.PROPS;

                return GameRenderPriority.GamePriority.MIDDLE;
            }
        }

        /// <summary>
        /// Callers pick states by casting these values to byte, and AddStates registers the
        /// callbacks in this same order, so the two lists have to stay in step. Custom shares the
        /// value of Count (8).
        /// </summary>
        public enum PlatformStates
        {
            Idle,
            MoveVertical,
            MoveHorizontal,
            MoveOrbit,
            Fall,
            MovingBack,
            WaitForActivation,
            WaitForSummon,
            Count,
            Custom = Count,
        }

        /// <summary>
        /// StartMoving turns this into the first movement state; NoMovement lands in Idle, where
        /// only the weight check can move the platform.
        /// </summary>
        public enum MovingPatterns { NoMovement, Horizontal, Vertical, Orbit }

        /// <summary>
        /// Used only by Idle, Fall and MovingBack: NoMovement never leaves Idle, Fall sinks toward
        /// the bottom of MovingZone, and Elevate rises toward its top.
        /// </summary>
        public enum FallPatterns { NoMovement, Fall, Elevate }

        /// <summary>
        /// ResetBody picks the collision masks from this value, and many render and damage paths
        /// branch on it as well.
        /// </summary>
        public enum PlatformTypes { Solid, Ring, Hurt }

        /// <summary>
        /// ApplyAnimation does nothing for Custom or any higher value, so custom visuals keep
        /// whatever animation was set on them.
        /// </summary>
        public enum PlatformVisuals
        {
            Default,
            RedBlueBlock,
            RedBlueLong,
            RedBlueCrate,
            NormalRing,
            OrbitRing,
            HurtBlockSmall,
            HurtBlockBig,
            Custom
        }

        /// <summary>
        /// Only non-orbiting Ring platforms keep a beam, because SetupPlatform forces None for the
        /// other combinations.
        /// </summary>
        public enum BeamVisuals { None, Up, LeftRight, UpDown }

        /// <summary>
        /// Normal is always active; Red and Blue are active only while the player spawner's switch
        /// colour matches.
        /// </summary>
        public enum ActivationColors { Normal = 0, Red = 1, Blue = 2 }

        /// <summary>
        /// Chooses between the fade-in and fade-out paths in Render, and Tick deactivates the
        /// object once a Destroy countdown drops below zero.
        /// </summary>
        public enum SummonTypes { None, Summon, Destroy }

        /// <summary>
        /// Shared by the orbit origin animator, which shows clip 0, and the chain connector
        /// animator, which shows clip 1.
        /// </summary>
        public const string ORBIT_RING_ANIM = "2d\\Animations\\GameObjects\\Objects\\Ring\\OrbitRing\\Orbitring";

        [Category("Class")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Animation set for the beam that connects to this platform.")]

        public string BeamAnimationSet
        {
            // Reads the path from the first beam's start animator, while the setter writes it to
            // both beams so they always draw from the same set.
            get { return beam.StartAnimator.AnimationSetPath; }
            set
            {
                beam.SetAnimationPaths(value);
                beam2.SetAnimationPaths(value);
            }
        }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Spacing for the first of the mid/fill assets above the main sprite.")]
        public float BeamStartSpacingAbove { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Spacing for the first of the mid/fill assets above the main sprite.")]
        public float BeamEndSpacingAbove { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Spacing for the first of the mid/fill assets below the main sprite.")]
        public float BeamStartSpacingBelow { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Spacing for the first of the mid/fill assets below the main sprite.")]
        public float BeamEndSpacingBelow { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Spacing between each of middle beam assets.")]
        public float BeamMidSpacing { get; set; }

        /// <summary>
        /// Render adds this along +Y for the Up beam, along −Y for the UpDown upper beam and along
        /// X for the left beam.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Offset of the beam that hangs this platform above, relative to the primary animator.")]
        public float BeamOffsetAbove { get; set; }

        /// <summary>
        /// Render uses this along +Y for the downward beam and probe, and along X for the
        /// right-hand beam.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Offset of the beam that hangs this platform below, relative to the primary animator.")]
        public float BeamOffsetBelow { get; set; }

        /// <summary>
        /// Render moves the spawner sprite this far past the beam end, away from the platform, when
        /// it marks where a moving beam is anchored; the constructor sets it to 8.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Offset for the chain at the end for the rendering")]
        public float ChainEndOffset { get; set; }

        /// <summary>
        /// One value feeds several paths: linear MaxSpeed for sliding, the orbit angular rate
        /// computed in SetupPlatform, and the base speed of falling, rising and moving back.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Movement speed.")]
        public float MoveSpeed { get; set; }

        /// <summary>
        /// ResetBody reads this only for Solid platforms and adds the JumpThru playfield flag, so
        /// players can pass up through the ledge.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("If true, platform will act as a fallthru physic.")]
        public bool JumpThrough { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Type of falling behaviour to apply for static platform")]
        public FallPatterns FallPattern { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Type of platform element behaviour that this object uses")]
        public PlatformTypes PlatformType { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Visual appearance of this platform class, needs to have the correct animation set to display correctly.")]
        public PlatformVisuals Visual
        {
            get
            {
                return visual;
            }
            set
            {
                visual = value;
                Animator.CurrentAnimation = GetActiveAnimation();
                SetupBeam();
            }
        }

        /// <summary>
        /// Compared with the number of Player bodies linked to the platform; falling starts only
        /// when that count is strictly greater, so the default 0 means a single player triggers it.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Total weight the platform can take before going down.")]
        public int FallingWeight { get; set; }

        /// <summary>
        /// Horizontal and vertical states stop at each edge until pauseTimer exceeds this many
        /// seconds.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Amount of time to pause when reaching edge of horizontal/vertical movement.")]
        public float PauseDuration { get; set; }

        /// <summary>
        /// Becomes the damage amount of the attack box that StartMoving builds for Hurt platforms.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Amount of damage for coming in contact with hurt block (does not apply to spikes, which have their own stat)")]
        public float ContactDamage { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Direction of this platform's beam/rope.")]
        public BeamVisuals BeamVisual
        {
            get
            {
                return beamVisual;
            }
            set
            {
                beamVisual = value;
                Animator.CurrentAnimation = GetActiveAnimation();
                SetupBeam();
            }
        }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Zone in which the platform will move.")]
        public Rectangle MovingZone { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Start state.")]
        public MovingPatterns MovePattern { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Angular offset to start on the orbit.")]
        public float OrbitAngleStart { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Hide the chains of the orbit ring entirely.")]
        public bool OrbitHideChains { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Hide the origin point of the orbit ring.")]
        public bool OrbitHideOrigin { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("If true, platform will move in the opposite direction.")]
        public bool ReverseDirection { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Has spikes on the left?")]
        public bool SpikeLeft { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Has spikes on the right?")]
        public bool SpikeRight { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Has spikes on the top?")]
        public bool SpikeTop { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Has spikes on the bottom?")]
        public bool SpikeBottom { get; set; }

        /// <summary>
        /// Holds the spikes this platform spawned from the pool; SetupPlatform clears and refills
        /// it on every reset.
        /// </summary>
        public List<HazardSpike> Spikes
        {
            get { return spikes; }
        }

        /// <summary>
        /// When set, a sliding platform disables its body and deactivates itself the first time it
        /// reaches an edge, and a scene suspend deactivates it instead of resetting it. It also
        /// changes the crate animation and the render priority.
        /// </summary>
        public bool DestroyWhenReversing { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Switch activation color (if applicable.)")]
        public ActivationColors ActivationColor
        {
            get
            {
                return activationColor;
            }
            set
            {
                activationColor = value;
                if (HasColorActivation == true)
                    Animator.CurrentAnimation = GetActiveAnimation();
            }
        }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [Description("Animation set for the beam that connects to this platform.")]
        public string SpawnerAnimationSet
        {
            // The spawner animator supplies the anchor sprites drawn at the free end of a moving
            // beam.
            get { return spawner.AnimationSetPath; }
            set { spawner.AnimationSetPath = value; }
        }

        /// <summary>
        /// SetupPlatform sets this from the switch colour; DeactivatePlatformBody clears it and
        /// ReactivatePlatformBody sets it. ApplyAnimation and GamePriority read it.
        /// </summary>
        public bool IsActivatedPlatform { get; set; }


        /// <summary>
        /// True for the three red/blue visuals and NormalRing; these are the only visuals whose
        /// animation follows ActivationColor.
        /// </summary>
        public bool HasColorActivation
        {
            get
            {
                if (Visual == PlatformVisuals.RedBlueBlock ||
                        Visual == PlatformVisuals.RedBlueLong ||
                            Visual == PlatformVisuals.RedBlueCrate ||
                            Visual == PlatformVisuals.NormalRing)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// SetupPlatform sets it back to true; when false, Render skips the beam refresh and
        /// SetupBeam keeps both beams hidden.
        /// </summary>
        public bool ShowBeam { get; set; }

        public override bool HasDynamicBoxes => true;

        /// <summary>
        /// Number of Render calls that recompute the beam layout after a change.
        /// </summary>
        private const int FORCE_REFRESH_FRAMES = 2;
        private int forceRefreshFrames;

        /// <summary>
        /// Any real change of position restarts the beam refresh countdown, so the next two renders
        /// raycast again from the new place; assigning the same value leaves the countdown alone.
        /// </summary>
        public override Vector3 Position
        {
            get { return base.Position; }
            set
            {
                if (base.Position != value)
                    forceRefreshFrames = FORCE_REFRESH_FRAMES;

                base.Position = value;
            }
        }

        /// <summary>
        /// True moves toward −X or −Y and increases the orbit angle. It is written to and read from
        /// network packets together with pauseTimer.
        /// </summary>
        private bool goingForward = true;

        private List<HazardSpike> spikes = new List<HazardSpike>();

        /// <summary>
        /// Initialised and reset only in editor mode, where it draws spike previews instead of
        /// pooled spikes.
        /// </summary>
        private BeamAnimator spikePreview = new BeamAnimator();

        /// <summary>
        /// The origin animator marks the orbit centre and the connector animator is drawn several
        /// times per frame to form the chain.
        /// </summary>
        private AnimatedObject2d orbitOriginAnim = new AnimatedObject2d();
        private AnimatedObject2d orbitConnectorAnim = new AnimatedObject2d();

        /// <summary>
        /// One animator that Render draws at more than one position per frame by changing its
        /// animation and position between Render calls.
        /// </summary>
        private AnimatedObject2d spawner = new AnimatedObject2d();

        /// <summary>
        /// beam holds the upper or left section; beam2 holds the lower or right section and is
        /// drawn only while beam is visible.
        /// </summary>
        private BeamAnimator beam = new BeamAnimator();
        private BeamAnimator beam2 = new BeamAnimator();

        private ActivationColors activationColor;
        private BeamVisuals beamVisual = BeamVisuals.Up;
        private PlatformVisuals visual;

        /// <summary>
        /// Counts seconds spent paused at an edge of a sliding movement.
        /// </summary>
        private float pauseTimer;

        /// <summary>
        /// These four are computed in SetupPlatform. For a 128 by 128 zone the X and Y radii are
        /// 64, and with no depth component the speed divisor is the length of (32,32), about 45.25,
        /// so the default MoveSpeed of 60 gives about 1.33 radians per second.
        /// </summary>
        private Vector3 orbitOrigin;
        private Vector3 orbitRadiuses;
        private float orbitSpeed;
        private float orbitAngle;

        /// <summary>
        /// Set by DetectBeamEnd when a ray in the negative (previous) or positive (next) direction
        /// lands on a compatible ring. They hide beam end caps and spawner anchors and change the
        /// ring animation choice.
        /// </summary>
        private bool previousConnection = false;
        private bool nextConnection = false;

        /// <summary>
        /// Set by SwitchWarning for coloured platforms and cleared by SwitchActivate; while set,
        /// Tick flashes the palette.
        /// </summary>
        private bool switchWarningActive = false;
        private float switchWarningTimer = 0.0f;

        /// <summary>
        /// Set by PlatformsHideImmediately and cleared by PlatformsSummon; while set, Render draws
        /// nothing.
        /// </summary>
        private bool hide = false;

        /// <summary>
        /// summonTimer counts down from summonDuration, and summonOrigin is where a summoned
        /// platform appears to start from while it slides into place.
        /// </summary>
        private SummonTypes summonType = SummonTypes.None;
        private float summonTimer = 0.0f;
        private float summonDuration = 0.0f;
        private Vector3 summonOrigin = Vector3.Zero;

        /// <summary>
        /// Created once in SetupPlatform and then reused by every DetectBeamEnd call, so Render's
        /// beam refresh depends on a setup having run.
        /// </summary>
        private RayCastInfo ray;

        /// <summary>
        /// Palette texture index that Tick applies every frame before any flash overrides it;
        /// SetupPlatform restores the default palette.
        /// </summary>
        public int NormalTexture { get; set; }

        // Constructor
        public Platform()
        {
            // The BeamVisual setter reads Animator and calls SetupBeam here; the beam fields
            // already exist because field initialisers run before the constructor body.
            BeamVisual = BeamVisuals.Up;
            FallingWeight = 0;
            FallPattern = FallPatterns.NoMovement;
            JumpThrough = true;
            MoveSpeed = 60.0f;
            MovePattern = MovingPatterns.NoMovement;
            MovingZone = new Rectangle(0, 0, 128, 128);
            OrbitAngleStart = 0.0f;
            PauseDuration = 0.5f;
            ContactDamage = 10.0f;
            ChainEndOffset = 8.0f;
            ShowBeam = true;
        }

        /// <summary>
        /// At runtime an orbiting platform is moved onto its ellipse at the start angle (zone
        /// centre plus half the zone size times the unit vector of that angle), so the first orbit
        /// step starts on the path. In every mode the position is then snapped to whole pixels by
        /// converting it to a Point.
        /// </summary>
        private void AdjustStartPosition()
        {
            if (ContextManager.Singleton.EditorMode == false && MovePattern == MovingPatterns.Orbit)
            {
                Rectangle zone = ParisMath.OffsetExt(MovingZone, InitialPosition);
                Position = ParisMath.ToVector3(zone.Center) +
                    ParisMath.ToVector3(ParisMath.Size(zone) / 2) *
                    ParisMath.Vector3FromAngle(ParisMath.DegreeToRadian(OrbitAngleStart));
            }

            Position = ParisMath.ToVector3(ParisMath.ToPoint(Position));
        }

        // Load
        public override void Init()
        {
            // Base initialisation runs first, so Animator and the body exist before the position,
            // animation and child animators are touched.
            base.Init();

            if (ContextManager.Singleton.EditorMode == true)
            {
                spikePreview.SetAnimationPaths("2d\\Animations\\GameObjects\\Objects\\Hazards\\Spikes\\Spikes");
                spikePreview.Init();
            }

            // Spikes are only reserved in the pool here; SetupPlatform spawns them during Reset.
            AdjustStartPosition();
            ReserveSpikes();

            Animator.CurrentAnimation = GetActiveAnimation();

            beam.Init();
            beam.SetAnimationPaths(BeamAnimationSet);

            orbitOriginAnim.AnimationSetPath = ORBIT_RING_ANIM;
            orbitOriginAnim.Init();

            orbitConnectorAnim.AnimationSetPath = ORBIT_RING_ANIM;
            orbitConnectorAnim.Init();

            spawner.AnimationSetPath = SpawnerAnimationSet;
            spawner.Init();
        }

        /// <summary>
        /// Subscribes to the switch, hide, summon, destroy and start-moving messages that
        /// ProcessMessage handles.
        /// </summary>
        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();

            LinkMessage((int)MessageType.PlatformsStartMoving);
            LinkMessage((int)MessageType.SwitchWarning);
            LinkMessage((int)MessageType.SwitchActivate);
            LinkMessage((int)MessageType.PlatformsHideImmediately);
            LinkMessage((int)MessageType.PlatformsSummon);
            LinkMessage((int)MessageType.PlatformsDestroy);
        }

        // Reset
        public override void Reset()
        {
            // All runtime setup lives in SetupPlatform, so every reset rebuilds spikes, orbit
            // state and activation.
            base.Reset();

            SetupPlatform();
        }

        /// <summary>
        /// The order matters: the position is adjusted before spikes spawn at offsets from it,
        /// orbit data is computed before StartMoving can enter MoveOrbit, and beams are reset
        /// before SetupBeam rebuilds them. Public so callers can rerun the full setup without a
        /// Reset.
        /// </summary>
        public void SetupPlatform()
        {
            if (ContextManager.Singleton.EditorMode == true)
                spikePreview.Reset();

            // Prohibited
            if (MovePattern == MovingPatterns.Orbit || Visual == PlatformVisuals.OrbitRing || PlatformType == PlatformTypes.Hurt || PlatformType == PlatformTypes.Solid)
                beamVisual = BeamVisuals.None;

            // Cache.
            if (ray == null)
            {
                // Scans all directions against solid playfield and Platform bodies; DetectBeamEnd
                // rewrites the start, end, test mask, collision mask and filter on every call.
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.All, PlayfieldMask.Solid, CollisionMask.Platform);
                ray.IgnoreFallThru = true;
                ray.IgnorePlayfieldBodies = true;
            }
            // Assigned on every setup, outside the cached block, so the ray always ignores the
            // platform's current body.
            ray.IgnoreBody = BodyComponent;

            ShowBeam = true;

            AdjustStartPosition();

            // Only spikes still owned by this platform are deactivated and released, because a
            // pooled spike may already have been handed to another creator.
            for (int i = 0; i < spikes.Count; i++)
            {
                if (spikes[i] != null && spikes[i].Creator == this)
                {
                    spikes[i].Active = false;
                    spikes[i].Creator = null;
                }
            }
            spikes.Clear();
            SpawnSpikes();

            summonType = SummonTypes.None;
            summonTimer = 0.0f;
            summonDuration = 0.0f;
            summonOrigin = Vector3.Zero;

            // The origin and radii come from the zone at InitialPosition, not from the current
            // position, so the orbit does not drift across resets.
            if (MovePattern == MovingPatterns.Orbit)
            {
                Rectangle zone = ParisMath.OffsetExt(MovingZone, InitialPosition);
                orbitOrigin = ParisMath.ToVector3(ParisMath.OffsetExt(MovingZone, InitialPosition).Center);
                orbitAngle = ParisMath.DegreeToRadian(OrbitAngleStart);
                orbitRadiuses = ParisMath.ToVector3(ParisMath.Size(zone)) / 2.0f;
                orbitSpeed = MoveSpeed / (orbitRadiuses / 2.0f).Length();
            }

            pauseTimer = 0.0f;
            // Without reversal, motion starts toward −X or −Y.
            goingForward = ReverseDirection == false;

            // Only moving solid platforms link bodies they touch; this is what lets riders appear
            // in LinkedChildren, which the weight checks count.
            if (MovePattern != MovingPatterns.NoMovement && PlatformType == PlatformTypes.Solid)
                BodyComponent.LinkWithCollidedObjects = true;

            if (ContextManager.Singleton.EditorMode == false)
            {
                // At runtime the switch colour decides whether the platform starts moving now or
                // waits, showing the inactive clip, until the colour matches.
                IsActivatedPlatform = ShouldActivatePlatform();

                if (IsActivatedPlatform == true)
                {
                    Animator.CurrentAnimation = GetActiveAnimation();
                    StartMoving();
                }
                else
                {
                    Animator.CurrentAnimation = GetInactiveAnimation();
                    fsm.SetState((byte)PlatformStates.WaitForActivation);
                }
            }

            else
            {
                // In the editor every platform is shown as active and no state is entered.
                IsActivatedPlatform = true;
                Animator.CurrentAnimation = GetActiveAnimation();
            }

            // The child animators are reset before SetupBeam so the clips it assigns are not
            // replaced by a later reset.
            beam.Reset();
            spawner.Reset();
            orbitOriginAnim.Reset();
            orbitConnectorAnim.Reset();
            SetupBeam();

            if (MovePattern == MovingPatterns.Orbit)
            {
                orbitConnectorAnim.Visible = true;
                // The connector shows clip 1 and the origin shows clip 0 of ORBIT_RING_ANIM.
                orbitConnectorAnim.CurrentAnimation = 1;

                orbitOriginAnim.Visible = true;
                orbitOriginAnim.CurrentAnimation = 0;
            }

            previousConnection = false;
            nextConnection = false;

            switchWarningActive = false;
            switchWarningTimer = 0.0f;

            // Assigning the field to its own property triggers the setter, refreshing the colour
            // animation now that the connection flags were cleared.
            ActivationColor = activationColor;

            // Makes the next two renders recompute the beam layout.
            forceRefreshFrames = FORCE_REFRESH_FRAMES;

            NormalTexture = (int)AnimationData.RedblueblockPaletteList.Default;
        }

        // Unload
        public override void Uninit()
        {
            // Every spike is uninitialised and released regardless of its current creator, and the
            // list is emptied.
            base.Uninit();

            for (int i = 0; i < spikes.Count; i++)
            {
                if (spikes[i] != null)
                {
                    spikes[i].Uninit();
                    spikes[i].Creator = null;
                }
            }
            spikes.Clear();

            // Clearing the ray's ignored body keeps the cached ray from pointing at this
            // platform's body.
            beam = null;
            beam2 = null;

            if (ray != null)
                ray.IgnoreBody = null;

            if (ContextManager.Singleton.EditorMode == true)
                spikePreview.Uninit();
        }

        /// <summary>
        /// Going backwards lets RemoveAt drop links to anything that is not one of this platform's
        /// spikes without skipping entries.
        /// </summary>
        public override void OnGroupRefresh()
        {
            if (BodyComponent != null)
            {
                for (int i = BodyComponent.LinkedChildren.Count - 1; i >= 0; i--)
                {
                    if (spikes.Contains<GameObject2d>(BodyComponent.LinkedChildren[i].Owner) == false)
                        BodyComponent.LinkedChildren.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Riders are unlinked first, then the platform either disables itself
        /// (DestroyWhenReversing) or runs a full Reset; the collision manager is told about the
        /// change in both cases.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            if (BodyComponent != null)
            {
                BodyComponent.LinkedChildren.Clear();

                if (DestroyWhenReversing == true)
                {
                    BodyComponent.Enabled = false;
                    Active = false;
                }
                else
                    Reset();

                Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
            }
        }

        /// <summary>
        /// Counts the enabled sides and asks the pool for that many spikes, from 0 to 4; for
        /// example SpikeLeft and SpikeTop reserve 2. Skipped in the editor, where spikePreview is
        /// drawn instead.
        /// </summary>
        public void ReserveSpikes()
        {
            if (ContextManager.Singleton.EditorMode == true)
                return;

            int spikesCount = 0;
            if (SpikeLeft == true)
                spikesCount++;

            if (SpikeRight == true)
                spikesCount++;

            if (SpikeTop == true)
                spikesCount++;

            if (SpikeBottom == true)
                spikesCount++;

            GameObjectPoolManager.Singleton.AddPool("Objects\\Hazards\\Spikes", spikesCount);
            spikes.Capacity = spikesCount;
        }

        /// <summary>
        /// Sides are spawned in the fixed order left, right, up, down; skipped in the editor.
        /// </summary>
        public void SpawnSpikes()
        {
            if (ContextManager.Singleton.EditorMode == true)
                return;

            if (SpikeLeft == true)
                SpawnSpike(PathDirections.Left);

            if (SpikeRight == true)
                SpawnSpike(PathDirections.Right);

            if (SpikeTop == true)
                SpawnSpike(PathDirections.Up);

            if (SpikeBottom == true)
                SpawnSpike(PathDirections.Down);
        }

        /// <summary>
        /// A new spike's body stays disabled until StartMoving enables it and links it to the
        /// platform body, so spikes neither hurt nor move while the platform waits.
        /// </summary>
        private void SpawnSpike(PathDirections direction)
        {
            var spike = GameObjectPoolManager.Singleton.SpawnObject("Objects\\Hazards\\Spikes", ParisMath.ToVector3(GetSpikePosition(Position2D, direction))) as HazardSpike;
            spike.Width = 2;
            spike.Direction = direction;
            spike.BodyComponent.Enabled = false;
            spike.BodyComponent.Displacement.Enabled = false;
            spike.Creator = this;
            spikes.Add(spike);
        }

        // Gets the current animation that should be used.
        public int GetActiveAnimation()
        {
            switch (Visual)
            {
                // Orbit Rings
                case PlatformVisuals.OrbitRing:
                    return 5;

                // Normal Rings
                case PlatformVisuals.NormalRing:
                    // A ring without a beam uses the same index as the orbit ring.
                    if (beamVisual == BeamVisuals.None)
                        return 5;

                    // An Up beam with no ring attached below uses its own group of clips.
                    if (nextConnection == false && beamVisual == BeamVisuals.Up)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 19;
                            default:
                                switch (MovePattern)
                                {
                                    case MovingPatterns.Horizontal:
                                    case MovingPatterns.Vertical:
                                        return 3;
                                    default: return 12;
                                }
                        }
                    }

                    // LeftRight beams use a separate group of clips whatever the connection flags
                    // are.
                    if (beamVisual == BeamVisuals.LeftRight)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 32;
                            default:
                                switch (MovePattern)
                                {
                                    case MovingPatterns.Horizontal:
                                    case MovingPatterns.Vertical:
                                        return 25;
                                    default: return 30;
                                }
                        }
                    }


                    // Reached by UpDown beams and by Up beams that have a ring attached below.
                    switch (activationColor)
                    {
                        case ActivationColors.Red:
                        case ActivationColors.Blue: return 14;
                        default:
                            switch (MovePattern)
                            {
                                case MovingPatterns.Horizontal:
                                case MovingPatterns.Vertical:
                                    return 1;
                                default: return 10;
                            }
                    }


                // Block
                case PlatformVisuals.RedBlueBlock:
                    switch (activationColor)
                    {
                        case ActivationColors.Red: return 2;
                        case ActivationColors.Blue: return 0;
                        default: return 4; // Gone
                    }

                // Long
                case PlatformVisuals.RedBlueLong:
                    switch (activationColor)
                    {
                        case ActivationColors.Red: return 2;
                        case ActivationColors.Blue: return 0;
                        default:
                            switch (MovePattern)
                            {
                                case MovingPatterns.Horizontal:
                                case MovingPatterns.Vertical:
                                    return 5;
                                case MovingPatterns.Orbit: return 6;
                                default: return 4; // None
                            }
                    }

                // Crate
                case PlatformVisuals.RedBlueCrate:
                    switch (activationColor)
                    {
                        case ActivationColors.Red: return 2;
                        case ActivationColors.Blue: return 0;
                        default:
                            switch (MovePattern)
                            {
                                case MovingPatterns.Horizontal:
                                // Sliding crates that destroy themselves at an edge use clip 4
                                // instead of 5.
                                case MovingPatterns.Vertical: return DestroyWhenReversing ? 4 : 5;
                                case MovingPatterns.Orbit: return 6;
                                default: return 4; // None
                            }
                    }

                case PlatformVisuals.HurtBlockSmall: return 1;
                case PlatformVisuals.HurtBlockBig: return 0;

                // Default, Custom and any unlisted visual fall back to clip 0.
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the transition clip played when a coloured NormalRing becomes active; every
        /// other case returns the active clip, so ApplyAnimation plays no transition for them.
        /// </summary>
        public int GetTurnActiveAnimation()
        {
            switch (Visual)
            {
                // Normal Rings
                case PlatformVisuals.NormalRing:
                    if (beamVisual == BeamVisuals.None)
                        return GetActiveAnimation();

                    if (nextConnection == false && beamVisual == BeamVisuals.Up)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 23;
                            default: return GetActiveAnimation();
                        }
                    }

                    if (beamVisual == BeamVisuals.LeftRight)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 36;
                            default: return GetActiveAnimation();
                        }
                    }

                    switch (activationColor)
                    {
                        case ActivationColors.Red:
                        case ActivationColors.Blue: return 18;
                        default: return GetActiveAnimation();
                    }

                default: return GetActiveAnimation();
            }
        }

        /// <summary>
        /// Mirrors GetTurnActiveAnimation for a coloured NormalRing turning inactive; other
        /// coloured visuals go straight to their inactive clip, and a ring without a beam returns
        /// the active clip.
        /// </summary>
        public int GetTurnInactiveAnimation()
        {
            switch (Visual)
            {
                // Normal Rings
                case PlatformVisuals.NormalRing:
                    if (beamVisual == BeamVisuals.None)
                        return GetActiveAnimation();

                    if (nextConnection == false && beamVisual == BeamVisuals.Up)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 22;
                            default: return GetInactiveAnimation();
                        }
                    }

                    if (beamVisual == BeamVisuals.LeftRight)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 35;
                            default: return GetInactiveAnimation();
                        }
                    }

                    switch (activationColor)
                    {
                        case ActivationColors.Red:
                        case ActivationColors.Blue: return 17;
                        default: return GetInactiveAnimation();
                    }

                default: return GetInactiveAnimation();
            }
        }

        /// <summary>
        /// Only NormalRing and the three red/blue visuals have an inactive clip that differs from
        /// the active one, and only for Red or Blue; ApplyAnimation uses that equality to decide
        /// whether a transition is needed.
        /// </summary>
        public int GetInactiveAnimation()
        {
            switch (Visual)
            {
                // Normal Rings
                case PlatformVisuals.NormalRing:
                    if (beamVisual == BeamVisuals.None)
                        return GetActiveAnimation();

                    if (nextConnection == false && beamVisual == BeamVisuals.Up)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 20;
                            default: return GetActiveAnimation();
                        }
                    }

                    if (beamVisual == BeamVisuals.LeftRight)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 33;
                            default: return GetActiveAnimation();
                        }
                    }

                    switch (activationColor)
                    {
                        case ActivationColors.Red:
                        case ActivationColors.Blue: return 15;
                        default: return GetActiveAnimation();
                    }

                // Block
                // 1 = Blue
                // 3 = Red
                case PlatformVisuals.RedBlueBlock:
                    switch (activationColor)
                    {
                        case ActivationColors.Red: return 3;
                        case ActivationColors.Blue: return 1;
                        default: return GetActiveAnimation();
                    }

                // Long
                // 3 = Red
                // 1 = Blue
                case PlatformVisuals.RedBlueLong:
                    switch (activationColor)
                    {
                        case ActivationColors.Red: return 3;
                        case ActivationColors.Blue: return 1;
                        default: return GetActiveAnimation();
                    }

                // Crate
                // 3 = Red
                // 1 = Blue
                case PlatformVisuals.RedBlueCrate:
                    switch (activationColor)
                    {
                        case ActivationColors.Red: return 3;
                        case ActivationColors.Blue: return 1;
                        default: return GetActiveAnimation();
                    }

                default: return GetActiveAnimation();
            }
        }

        /// <summary>
        /// Shake clips exist only for rings; all other visuals keep their active clip, so for them
        /// ApplyAnimation's shake swap changes nothing.
        /// </summary>
        public int GetShakeAnimation()
        {
            switch (Visual)
            {
                // Orbit Rings
                case PlatformVisuals.OrbitRing: return 6;

                // Normal Rings
                case PlatformVisuals.NormalRing:
                    if (beamVisual == BeamVisuals.None)
                        return 6;

                    if (nextConnection == false && beamVisual == BeamVisuals.Up)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 21;
                            default:
                                switch (MovePattern)
                                {
                                    case MovingPatterns.Horizontal:
                                    case MovingPatterns.Vertical: return 4;
                                    default: return 13;
                                }
                        }
                    }

                    if (beamVisual == BeamVisuals.LeftRight)
                    {
                        switch (activationColor)
                        {
                            case ActivationColors.Red:
                            case ActivationColors.Blue: return 34;
                            default:
                                switch (MovePattern)
                                {
                                    case MovingPatterns.Horizontal:
                                    case MovingPatterns.Vertical: return 26;
                                    default: return 31;
                                }
                        }
                    }

                    switch (activationColor)
                    {
                        case ActivationColors.Red:
                        case ActivationColors.Blue: return 16;
                        default:
                            switch (MovePattern)
                            {
                                case MovingPatterns.Horizontal:
                                case MovingPatterns.Vertical: return 2;
                                default: return 11;
                            }
                    }

                default: return GetActiveAnimation();
            }
        }

        /// <summary>
        /// Chooses which beam animators are visible and which clips they use; only a NormalRing
        /// that does not orbit gets a beam. Render calls it again before each refresh, then
        /// overrides spacing, positions and end-cap visibility per direction.
        /// </summary>
        public void SetupBeam()
        {
            if (beamVisual == BeamVisuals.None)
            {
                beam.Visible = false;
                beam2.Visible = false;
                return;
            }

            switch (Visual)
            {
                case PlatformVisuals.NormalRing:
                    switch (MovePattern)
                    {
                        case MovingPatterns.NoMovement:
                        case MovingPatterns.Horizontal:
                        case MovingPatterns.Vertical:
                            // Moving and still rings use different middle clips, and end caps are
                            // shown only when the ring does not move.
                            bool hasMovement = MovePattern != MovingPatterns.NoMovement;

                            beam.Visible = ShowBeam;
                            beam.RepeatedAxis = BeamAnimator.Axis.Y;
                            beam.StartAnimator.Visible = false;
                            beam.MidAnimator.CurrentAnimation = hasMovement ? 0 : 7;
                            beam.MidAnimator.Visible = true;
                            beam.EndAnimator.CurrentAnimation = 8;
                            beam.EndAnimator.Visible = !hasMovement;

                            beam2.Visible = false;

                            // UpDown adds a second beam hanging below using the same middle clip.
                            if (beamVisual == BeamVisuals.UpDown)
                            {
                                beam2.Visible = ShowBeam;
                                beam2.RepeatedAxis = BeamAnimator.Axis.Y;
                                beam2.EndAnimator.CurrentAnimation = 9;
                                beam2.EndAnimator.Visible = !hasMovement;
                                beam2.MidAnimator.Visible = true;
                                beam2.MidAnimator.CurrentAnimation = hasMovement ? 0 : 7;
                            }
                            else if (beamVisual == BeamVisuals.LeftRight)
                            {
                                beam.EndAnimator.Visible = !hasMovement;
                                beam.RepeatedAxis = BeamAnimator.Axis.X;
                                beam.MidAnimator.CurrentAnimation = hasMovement ? 24 : 29;

                                if (hasMovement == false)
                                {
                                    beam.EndAnimator.CurrentAnimation = 28;
                                    beam2.EndAnimator.CurrentAnimation = 27;
                                }

                                beam2.Visible = ShowBeam;
                                beam2.EndAnimator.Visible = !hasMovement;
                                beam2.RepeatedAxis = BeamAnimator.Axis.X;
                                // The right beam copies the left beam's middle clip so both sides
                                // match.
                                beam2.MidAnimator.CurrentAnimation = beam.MidAnimator.CurrentAnimation;
                            }
                            break;

                        // An orbiting NormalRing shows no beam.
                        default:
                            beam.Visible = false;
                            beam2.Visible = false;
                            break;
                    }
                    break;

                default:
                    beam.Visible = false;
                    beam2.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Places a spike beside the collision rectangle at pos, with the position truncated to
        /// whole pixels. For a rectangle (0,0,32,16) at (100,50): Left gives (92,50), Right
        /// (132,50), Up (108,42) and Down (108,66).
        /// </summary>
        private Vector2 GetSpikePosition(Vector2 pos, PathDirections direction)
        {
            Rectangle rect = BodyComponent.CollisionRect;
            rect.X += (int)pos.X;
            rect.Y += (int)pos.Y;

            switch (direction)
            {
                case PathDirections.Left: return new Vector2(rect.X - 8, rect.Y + rect.Height / 2 - 8);
                case PathDirections.Right: return new Vector2(rect.X + rect.Width, rect.Y + rect.Height / 2 - 8);
                case PathDirections.Up: return new Vector2(rect.X + rect.Width / 2 - 8, rect.Y - 8);
                case PathDirections.Down: return new Vector2(rect.X + rect.Width / 2 - 8, rect.Y + rect.Height);
            }

            // Any other direction gives the origin.
            return Vector2.Zero;
        }

        /// <summary>
        /// The &amp;= keeps only the Ring bit, so a ring platform keeps Ring and every other type
        /// loses all collision types; the body stops colliding and moving, the attack info is
        /// cleared and spikes are disabled. The collision manager is invalidated so the new masks
        /// are used.
        /// </summary>
        public void DeactivatePlatformBody()
        {
            BodyComponent.CollisionType &= CollisionMask.Ring;
            BodyComponent.CollideWith = CollisionMask.None;
            BodyComponent.Displacement.Enabled = false;
            attackBoxDmgInfo = null;

            IsActivatedPlatform = false;

            for (int i = 0; i < spikes.Count; i++)
            {
                HazardSpike spike = spikes[i];
                spike.BodyComponent.Enabled = false;
            }

            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
            Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
        }

        /// <summary>
        /// Restores the type's masks and re-enables displacement; the spikes and the hurt attack
        /// box come back only when StartMoving runs.
        /// </summary>
        public void ReactivatePlatformBody()
        {
            IsActivatedPlatform = true;
            ResetBody();
            BodyComponent.Displacement.Enabled = true;

            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
            Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
        }

        /// <summary>
        /// Enables and permanently links every spike so spikes ride with the platform, builds the
        /// contact damage for Hurt platforms, then enters the state that matches MovePattern.
        /// Called both from WaitForActivation and from the PlatformsStartMoving message.
        /// </summary>
        public void StartMoving()
        {
            for (int i = 0; i < spikes.Count; i++)
            {
                HazardSpike spike = spikes[i];
                spike.BodyComponent.Enabled = true;
                spike.BodyComponent.LinkIsPermanent = true;
                spike.BodyComponent.LinkParent = BodyComponent;
                if (BodyComponent.LinkedChildren.Contains(spike.BodyComponent) == false)
                    BodyComponent.LinkedChildren.Add(spike.BodyComponent);
            }

            if (PlatformType == PlatformTypes.Hurt)
            {
                // The DamageID of int.MinValue is kept on every attack info this method builds.
                attackBoxDmgInfo = new DamageInfo(this, ContactDamage, DamageFlag.AreaOfEffect)
                {
                    DamageID = int.MinValue
                };

                Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
            }

            if (MovePattern == MovingPatterns.Horizontal)
                fsm.ChangeState((byte)PlatformStates.MoveHorizontal);

            else if (MovePattern == MovingPatterns.Vertical)
                fsm.ChangeState((byte)PlatformStates.MoveVertical);

            else if (MovePattern == MovingPatterns.Orbit)
                fsm.ChangeState((byte)PlatformStates.MoveOrbit);

            else
                fsm.ChangeState((byte)PlatformStates.Idle);
        }

        /// <summary>
        /// Registration order must match the PlatformStates values, since states are chosen by
        /// those values cast to byte.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateMoveVertical));
            fsm.AddState(new FSM.State(StateMoveHorizontal));
            fsm.AddState(new FSM.State(StateMoveOrbit));
            fsm.AddState(new FSM.State(StateFall));
            fsm.AddState(new FSM.State(StateMoveBack));
            fsm.AddState(new FSM.State(StateWaitForActivation));
            fsm.AddState(new FSM.State(StateWaitForSummon));
        }

        /// <summary>
        /// Solid platforms are playfield (optionally jump-through) and collide with nothing; rings
        /// are hookable and react to hooks; hurt blocks are hookable spikes that collide with
        /// players. Only the Solid case sets PlayfieldType.
        /// </summary>
        public void ResetBody()
        {
            switch (PlatformType)
            {
                case PlatformTypes.Solid:
                    BodyComponent.PlayfieldType = (JumpThrough == true) ?
                        PlayfieldMask.Normal | PlayfieldMask.JumpThru :
                        PlayfieldMask.Normal;
                    BodyComponent.CollisionType = CollisionMask.Platform;
                    BodyComponent.CollideWithTiles = PlayfieldMask.None;
                    BodyComponent.CollideWith = CollisionMask.None;
                    break;

                case PlatformTypes.Ring:
                    BodyComponent.CollisionType = CollisionMask.Hookable | CollisionMask.Ring;
                    BodyComponent.CollideWith = CollisionMask.Hook;
                    BodyComponent.CollideWithTiles = PlayfieldMask.None;
                    break;

                case PlatformTypes.Hurt:
                    BodyComponent.CollisionType = CollisionMask.Hookable | CollisionMask.Spikes;
                    BodyComponent.CollideWithTiles = PlayfieldMask.None;
                    BodyComponent.CollideWith = CollisionMask.Player;
                    break;
            }
        }

        // Fetch Content
        public override void CreateBody()
        {
            // The body has to exist before ResetBody can write its masks.
            base.CreateBody();

            ResetBody();
        }

        // Optional network prototype
        public override void WritePacket(BinaryWriter writer)
        {
            writer.Write(goingForward);
            writer.Write(pauseTimer);

            base.WritePacket(writer);
        }

        // Optional network prototype
        public override bool ReadPacket(BinaryReader reader)
        {
            goingForward = reader.ReadBoolean();
            pauseTimer = reader.ReadSingle();

            return base.ReadPacket(reader);
        }

        /// <summary>
        /// Draws the movement zone at pos: a one-pixel line for sliding, or crosshair, box and
        /// ellipse for orbits, followed by the attack box.
        /// </summary>
        public void RenderBoxes(Vector3 pos)
        {
            // Draw the moving zone.
            if (MovePattern == MovingPatterns.Horizontal)
            {
                Rectangle rect = ParisMath.OffsetExt(MovingZone, pos);
                rect.Height = 1;
                Renderer.Singleton.DrawRectangle(rect, Color.Plum);
            }
            else if (MovePattern == MovingPatterns.Vertical)
            {
                Rectangle rect = ParisMath.OffsetExt(MovingZone, pos);
                rect.Width = 1;
                Renderer.Singleton.DrawRectangle(rect, Color.Plum);
            }
            else if (MovePattern == MovingPatterns.Orbit)
            {
                Rectangle circle = ParisMath.OffsetExt(MovingZone, pos);
                Rectangle cross = circle;
                cross.Y += cross.Height / 2;
                cross.Height = 1;
                Renderer.Singleton.DrawRectangle(cross, Color.DarkViolet);

                cross = circle;
                cross.X += cross.Width / 2;
                cross.Width = 1;
                Renderer.Singleton.DrawRectangle(cross, Color.DarkViolet);

                Renderer.Singleton.DrawRectangle(circle, Color.DarkViolet);
                Renderer.Singleton.DrawEllipse(ParisMath.ToVector2(circle.Center), ParisMath.Size(circle) / 2, Color.Plum);

                // As a side effect, the orbit origin, angle and radii are recomputed from the
                // current Position rather than InitialPosition.
                orbitOrigin = ParisMath.ToVector3(ParisMath.OffsetExt(MovingZone, Position).Center);
                orbitAngle = ParisMath.DegreeToRadian(OrbitAngleStart);
                orbitRadiuses = ParisMath.ToVector3(ParisMath.Size(ParisMath.OffsetExt(MovingZone, Position))) / 2.0f;
            }

            // Draw the atk box visual.
            var rectA = GetAttackBox();
            Renderer.Singleton.DrawRectangle(rectA, Color.Orange);
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Platform;
        }

        /// <summary>
        /// Debug boxes are drawn around InitialPosition because the moving zone is anchored there
        /// at runtime.
        /// </summary>
        public override void RenderDebug()
        {
            base.RenderDebug();

            RenderBoxes(InitialPosition);

            // With the HELLFIRE cheat on, a platform that has a Creator shows that creator's id.
            if (Creator != null && CheatManager.Singleton.IsActive(CheatManager.Cheats.HELLFIRE))
                Renderer.Singleton.DrawText(0, Position2D, Creator.Id.ToString(), Color.White, Color.Black);
        }

        /// <summary>
        /// Platforms that do not destroy themselves sort slightly in front of self-destroying ones;
        /// beams use half of this offset.
        /// </summary>
        public override void UpdatePriority()
        {
            base.UpdatePriority();
            priority += DestroyWhenReversing ? 0.0f : 0.00078125f;
        }

        /// <summary>
        /// Priority is updated before the hide check, so a hidden platform keeps a current sort
        /// value.
        /// </summary>
        public override void Render()
        {
            UpdatePriority();

            if (hide == true)
                return;

            Vector3 renderPos = Position;

            // In the editor the active clip is reapplied every frame and orbit platforms are
            // previewed at their start angle; the beam refresh also stays on so edits show at
            // once.
            if (ContextManager.Singleton.EditorMode == true)
            {
                Animator.CurrentAnimation = GetActiveAnimation();

                if (MovePattern == MovingPatterns.Orbit)
                {
                    Rectangle zone = ParisMath.OffsetExt(MovingZone, Position);
                    Vector2 newPosition = ParisMath.ToVector2(zone.Center) +
                        ParisMath.Size(zone) / 2 *
                        ParisMath.Vector2FromAngle(ParisMath.DegreeToRadian(OrbitAngleStart));
                    Animator.SetPosition(newPosition);
                    renderPos = ParisMath.ToVector3(newPosition);
                }

                forceRefreshFrames = FORCE_REFRESH_FRAMES;
            }

            // Animate the beam.
            bool hasMovement = MovePattern != MovingPatterns.NoMovement;
            if (ShowBeam == false || hasMovement == true)
                forceRefreshFrames = FORCE_REFRESH_FRAMES;

            if (ShowBeam == true && forceRefreshFrames > 0)
            {
                forceRefreshFrames--;

                // Measured from last frame's beam positions, before this frame's update; the end
                // cap is allowed only when the beam is at least 12 units tall.
                bool canShowEndAnim = Math.Abs(beam.StartPosition.Y - beam.EndPosition.Y) >= 12;
                // Restores visibility and clips before the per-direction overrides below.
                SetupBeam();

                switch (beamVisual)
                {
                    case BeamVisuals.None:
                        break;
                    case BeamVisuals.Up:
                        beam.StartSpacing = hasMovement ? 33 : 35;
                        beam.EndSpacing = hasMovement ? 0 : 7;
                        // The beam starts BeamOffsetAbove along +Y and is cast upward to find its
                        // anchor.
                        beam.StartPosition = Position2D + BeamOffsetAbove * Vector2.UnitY;
                        beam.EndPosition = DetectBeamEnd(beam.StartPosition, -Vector2.UnitY);
                        // The downward result is discarded; the cast only refreshes
                        // nextConnection. It passes doPlayfield false, so the ray's collision mask
                        // is not reassigned.
                        DetectBeamEnd(Position2D + BeamOffsetBelow * Vector2.UnitY, Vector2.UnitY, false);
                        beam.EndAnimator.Visible = hasMovement == false && canShowEndAnim == true && previousConnection == false;
                        // A moving ring draws an anchor sprite past the beam end unless another
                        // ring already joins it there.
                        if (hasMovement == true && canShowEndAnim == true && previousConnection == false)
                        {
                            spawner.CurrentAnimation = 7;
                            spawner.SetPosition(beam.EndPosition + ChainEndOffset * -Vector2.UnitY);
                            spawner.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.ADD) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MIDDLE_BACK));
                        }
                        break;
                    // The upper beam runs up from BeamOffsetAbove above the platform and the lower
                    // beam runs down from BeamOffsetBelow; each end cap is hidden when a ring is
                    // attached on that side.
                    case BeamVisuals.UpDown:
                        beam.StartSpacing = hasMovement ? 33 : 35;
                        beam.EndSpacing = hasMovement ? 0 : 7;
                        beam.StartPosition = Position2D + BeamOffsetAbove * -Vector2.UnitY;
                        beam.EndPosition = DetectBeamEnd(beam.StartPosition, -Vector2.UnitY);
                        beam.EndAnimator.Visible = hasMovement == false && canShowEndAnim == true && previousConnection == false;
                        beam2.StartSpacing = hasMovement ? 30 : 27;
                        beam2.EndSpacing = hasMovement ? -48 : 5;
                        beam2.StartPosition = Position2D + BeamOffsetBelow * Vector2.UnitY;
                        beam2.EndPosition = DetectBeamEnd(beam2.StartPosition, Vector2.UnitY);
                        beam2.StartAnimator.Visible = false;
                        beam2.EndAnimator.Visible = hasMovement == false && canShowEndAnim == true && nextConnection == false;
                        // The lower beam's middle and end sprites are flipped so it mirrors the
                        // upper beam.
                        beam2.MidAnimator.HorizontalFlipped = true;
                        beam2.MidAnimator.VerticalFlipped = true;
                        beam2.EndAnimator.VerticalFlipped = true;
                        // Anchors for an UpDown ring are drawn only when neither side is joined to
                        // another ring.
                        if (hasMovement == true && canShowEndAnim == true && previousConnection == false && nextConnection == false)
                        {
                            spawner.CurrentAnimation = 7;
                            spawner.SetPosition(beam.EndPosition + ChainEndOffset * -Vector2.UnitY);
                            spawner.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.ADD) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MIDDLE_BACK));
                            spawner.CurrentAnimation = 6;
                            spawner.SetPosition(beam2.EndPosition + ChainEndOffset * Vector2.UnitY);
                            spawner.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.ADD) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MIDDLE_BACK));
                        }
                        break;
                    // The left beam runs from BeamOffsetAbove along X and is cast toward −X; the
                    // right beam starts at BeamOffsetBelow along X and is cast toward +X.
                    case BeamVisuals.LeftRight:
                        beam.StartSpacing = hasMovement ? 38 : 35;
                        beam.EndSpacing = hasMovement ? -48 : 5;
                        beam.StartPosition = Position2D + BeamOffsetAbove * Vector2.UnitX;
                        beam.EndPosition = DetectBeamEnd(beam.StartPosition, -Vector2.UnitX);
                        beam.EndAnimator.Visible = hasMovement == false && previousConnection == false;
                        beam.StartAnimator.Visible = false;
                        beam.NoMiddleRotation = true;
                        beam.NoEndRotation = true;
                        beam2.StartSpacing = 24;
                        beam2.EndSpacing = BeamEndSpacingBelow;
                        beam2.StartPosition = Position2D + BeamOffsetBelow * Vector2.UnitX;
                        beam2.EndPosition = DetectBeamEnd(beam2.StartPosition, Vector2.UnitX);
                        beam2.StartAnimator.Visible = false;
                        beam2.EndAnimator.Visible = hasMovement == false && nextConnection == false;
                        // A moving LeftRight ring always gets both anchors, whatever its
                        // connections are.
                        if (hasMovement == true)
                        {
                            spawner.CurrentAnimation = 4;
                            spawner.SetPosition(beam.EndPosition + ChainEndOffset * -Vector2.UnitX);
                            spawner.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.ADD) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MIDDLE_BACK));
                            spawner.CurrentAnimation = 5;
                            spawner.SetPosition(beam2.EndPosition + ChainEndOffset * Vector2.UnitX);
                            spawner.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.ADD) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MIDDLE_BACK));
                        }
                        break;
                }
            }

            // beam2 is drawn only inside this block, so it never shows without beam; both share
            // the platform priority plus half the offset used in UpdatePriority.
            if (beam.Visible == true)
            {
                beam.Priority = GetRenderPriority() + 0.000390625f;
                beam.MidSpacing = BeamMidSpacing;
                beam.Render();
                if (beam2.Visible == true)
                {
                    beam2.Priority = GetRenderPriority() + 0.000390625f;
                    beam2.MidSpacing = BeamMidSpacing;
                    beam2.Render();
                }
            }

            // Animate the chain connecting the orbit ring to anchor point.
            if (MovePattern == MovingPatterns.Orbit && OrbitHideChains == false)
            {
                if (OrbitHideOrigin == false)
                {
                    orbitOriginAnim.SetPosition(orbitOrigin);
                    orbitOriginAnim.Render(GetRenderPriority() + 0.000390625f);
                }

                float segmentSize = 16.0f;
                // A big hurt block trims 4 units from the radius so the chain starts at its edge.
                int radiusShrink = Visual == PlatformVisuals.HurtBlockBig ? 4 : 0;
                // With 64 by 64 radii and 16-unit segments linkCount is 4, and the loop draws 3
                // links at 16, 32 and 48 units from the ring toward the centre; with linkCount 1
                // or less no link is drawn.
                int linkCount = (int)(Math.Max(orbitRadiuses.X - radiusShrink, orbitRadiuses.Y - radiusShrink) / segmentSize);
                Vector3 direc = ParisMath.Vector3FromAngle(orbitAngle);
                for (int i = 0; i < linkCount - 1; i++)
                {
                    orbitConnectorAnim.CurrentAnimation = 1;
                    orbitConnectorAnim.SetPosition(renderPos - direc * radiusShrink - direc * (orbitRadiuses / linkCount) * (i + 1));
                    orbitConnectorAnim.Render(GetRenderPriority() + 0.000390625f);
                }
            }

            // Animate the spike preview.
            if (ContextManager.Singleton.EditorMode == true)
            {
                if (SpikeLeft == true)
                {
                    HazardSpike.ApplyAnimation(spikePreview, GetSpikePosition(Animator.Position2D, PathDirections.Left), 2, PathDirections.Left);
                    spikePreview.Render();
                }

                if (SpikeRight == true)
                {
                    HazardSpike.ApplyAnimation(spikePreview, GetSpikePosition(Animator.Position2D, PathDirections.Right), 2, PathDirections.Right);
                    spikePreview.Render();
                }

                if (SpikeTop == true)
                {
                    HazardSpike.ApplyAnimation(spikePreview, GetSpikePosition(Animator.Position2D, PathDirections.Up), 2, PathDirections.Up);
                    spikePreview.Render();
                }

                if (SpikeBottom == true)
                {
                    HazardSpike.ApplyAnimation(spikePreview, GetSpikePosition(Animator.Position2D, PathDirections.Down), 2, PathDirections.Down);
                    spikePreview.Render();
                }
            }

            // Moves the sprite from summonOrigin toward Position as the timer runs down. With a
            // duration of 1 and 0.25 left, progress is 0.75, so the sprite is a quarter of the way
            // from Position back toward the origin.
            if (summonType == SummonTypes.Summon)
            {
                if (summonTimer > 0.0f && summonDuration > 0.0f)
                {
                    float progress = 1.0f - ParisMath.Clamp(summonTimer / summonDuration, 0.0f, 1.0f);
                    Animator.SetPosition((1.0f - progress) * summonOrigin + progress * Position);
                }
            }

            base.Render();

            // Draws a black overlay over the sprite and beams. For Summon its alpha falls with the
            // timer, and for Destroy the ratio is inverted so it rises: a Destroy with a duration
            // of 2 and 0.5 left gives 0.75 and an alpha of 191.
            if (summonTimer > 0.0f && summonDuration > 0.0f && summonType != SummonTypes.None)
            {
                float progress = ParisMath.Clamp(summonTimer / summonDuration, 0.0f, 1.0f);
                if (summonType == SummonTypes.Destroy)
                    progress = 1.0f - progress;
                Color color = new Color(0, 0, 0, (int)(255 * progress));

                if (beam.Visible == true)
                    DrawBeamFlash(beam, color);

                if (beam2.Visible == true)
                    DrawBeamFlash(beam2, color);

                Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, color);
            }
        }

        /// <summary>
        /// Saves the beam's flash flags and colours, renders once with every part flashing in the
        /// given colour, then restores them so normal rendering is unaffected.
        /// </summary>
        private void DrawBeamFlash(BeamAnimator ba, Color color)
        {
            bool canStart = ba.DoStartAnimatorFlash;
            bool canMid = ba.DoMidAnimatorFlash;
            bool canEnd = ba.DoEndAnimatorFlash;
            Color colorStart = ba.StartAnimatorFlashColor;
            Color colorMid = ba.MidAnimatorFlashColor;
            Color colorEnd = ba.EndAnimatorFlashColor;

            ba.DoStartAnimatorFlash = true;
            ba.DoMidAnimatorFlash = true;
            ba.DoEndAnimatorFlash = true;
            ba.StartAnimatorFlashColor = color;
            ba.MidAnimatorFlashColor = color;
            ba.EndAnimatorFlashColor = color;
            ba.Render();
            ba.DoStartAnimatorFlash = canStart;
            ba.DoMidAnimatorFlash = canMid;
            ba.DoEndAnimatorFlash = canEnd;
            ba.StartAnimatorFlashColor = colorStart;
            ba.MidAnimatorFlashColor = colorMid;
            ba.EndAnimatorFlashColor = colorEnd;
        }

        /// <summary>
        /// Zones are shown in the editor only for the selected platform, around its current
        /// position.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected == true)
            {
                RenderBoxes(Position);
            }
        }

        /// <summary>
        /// Each linked Player body counts as one unit of weight; other linked bodies, such as
        /// spikes, add nothing.
        /// </summary>
        public int GetTotalWeightOnPlatform()
        {
            int weight = 0;
            foreach (RigidBody child in BodyComponent.LinkedChildren)
            {
                if (child.Owner as Player != null)
                    weight++;
            }

            return weight;
        }

        // Optional Overridables
        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            if (otherBody.Owner != null && ((otherBody.CollideWith & CollisionMask.Hookable) != 0))
            {
                if (BodyComponent.Enabled == true && PlatformType == PlatformTypes.Ring)
                {
                    SendMessage(otherBody.Owner, (int)MessageType.HookAttached, new HookMessageInfo(childBody));
                }
                else if (otherBody.Owner is HookShot)
                {
                    if (PlatformType == PlatformTypes.Hurt)
                        ((HookShot)otherBody.Owner).Deflect();
                    else
                        ((HookShot)otherBody.Owner).DeflectFromWall();
                }
            }

            return base.OnCollision(childBody, otherBody);
        }

        // Overridable for GetAttackBox()
        public override Rectangle GetAttackBox()
        {
            // Delegate which determines attack box.
            if (PlatformType == PlatformTypes.Hurt)
            {
                Rectangle result = base.GetAttackBox();
                if (result.IsEmpty == false)
                    return result;
                else if (BodyComponent != null)
                    return BodyComponent.GetCollisionAtWorldPos();
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Hurt platforms hit players and swinging players; other types hit nothing.
        /// </summary>
        public override CollisionMask GetAttackBoxType()
        {
            // Delegate attack box type.
            if (PlatformType == PlatformTypes.Hurt)
                return CollisionMask.Player | CollisionMask.Swing;
            else
                return CollisionMask.None;
        }

        /// <summary>
        /// Only Hurt platforms expose a vulnerability, typed as Spikes, so they can take part in
        /// deflection.
        /// </summary>
        public override CollisionMask GetVulnerabilityType()
        {
            // Delegate attack box type.
            if (PlatformType == PlatformTypes.Hurt)
                return CollisionMask.Spikes;
            else
                return CollisionMask.None;
        }

        // Returns true if the damage manager should check for overlapping atk/vuln boxes.
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Each damage id is processed once. The platform never takes damage (it always returns
            // false); a hurt platform only deflects deflectable attackers, with an effect and a
            // sound when the deflect succeeds.
            if (HitAlreadyProcessed(dmg.DamageID) == true)
                return false;

            AddHitToProcessed(dmg.DamageID);
            if (PlatformType == PlatformTypes.Hurt && hurtFrom is IDeflectable && ((IDeflectable)hurtFrom).Deflect() == true)
            {
                GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                AudioManager.Singleton.PlaySound((int)SndID.HookHitObstacle_gen);
            }

            return false;
        }

        /// <summary>
        /// Normal, and any unknown value, is always active; Red and Blue read the switch colour
        /// from the active scene's player spawner.
        /// </summary>
        public bool ShouldActivatePlatform()
        {
            switch (ActivationColor)
            {
                case ActivationColors.Red: return (Scene2d.Active.PlayerSpawner as PlayerSpawner).SwitchColor == RedBlueSwitch.SwitchColor.Red;
                case ActivationColors.Blue: return (Scene2d.Active.PlayerSpawner as PlayerSpawner).SwitchColor == RedBlueSwitch.SwitchColor.Blue;
                case ActivationColors.Normal: return true;
                default: return true;
            }
        }

        /// <summary>
        /// Runs every tick to move between clips. An active platform shakes while a player or spike
        /// touches the ring, or plays the turn-active transition and then settles on the active
        /// clip once it finishes. An inactive platform plays the turn-inactive transition until it
        /// finishes, then holds the inactive clip.
        /// </summary>
        public void ApplyAnimation()
        {
            if ((int)Visual >= (int)PlatformVisuals.Custom)
                return;

            // Update the colors of non-moving platforms.
            if (IsActivatedPlatform == true)
            {
                // The shake check runs only while the plain active clip is showing, so a shake
                // clip keeps playing until the other branch returns it to active after it
                // finishes.
                if (Animator.CurrentAnimation == GetActiveAnimation())
                {
                    // If there are any Hooks in the ring, shake the platform.
                    if (PlatformType == PlatformTypes.Ring && Scene2d.Active.CollisionManager.IsContactedByAny(BodyComponent.GetCollisionAtWorldPos(), CollisionMask.Player | CollisionMask.Spikes, CollisionMask.Swing, 1.0f))
                        Animator.CurrentAnimation = GetShakeAnimation();
                }
                else
                {
                    // The transition is started only if this visual has a distinct inactive clip
                    // and is still showing it.
                    if (GetActiveAnimation() != GetInactiveAnimation())
                    {
                        if (Animator.CurrentAnimation == GetInactiveAnimation())
                            Animator.CurrentAnimation = GetTurnActiveAnimation();
                    }

                    if (Animator.Finished == true)
                        Animator.CurrentAnimation = GetActiveAnimation();
                }
            }
            else
            {
                // Setting the turn clip again each tick while the inactive clip is not yet showing
                // lets the Finished check move on once the transition completes.
                if (Animator.CurrentAnimation != GetInactiveAnimation())
                {
                    Animator.CurrentAnimation = GetTurnInactiveAnimation();
                    if (Animator.Finished == true)
                        Animator.CurrentAnimation = GetInactiveAnimation();
                }
            }
        }

        /// <summary>
        /// Lets an Up ring and an UpDown ring chain to each other only when the ray was cast upward
        /// (negative Y); for example a = Up, b = UpDown and a displacement of (0,−3000) gives true.
        /// Any other pairs must match exactly.
        /// </summary>
        private static bool IsCompatibleBeamVisual(Vector2 displacement, BeamVisuals a, BeamVisuals b)
        {
            switch (a)
            {
                case BeamVisuals.Up:
                    return b == a || (b == BeamVisuals.UpDown && displacement.Y < 0.0f);
                case BeamVisuals.UpDown:
                    // Arbitrary distinction of which ring gets precedence.
                    return b == a || (b == BeamVisuals.Up && displacement.Y < 0.0f);
                default:
                    return a == b;
            }
        }

        /// <summary>
        /// Used as the ray's body filter: it accepts another NormalRing whose beam direction is
        /// compatible with the casting platform (held in Userdata) and whose MovePattern is exactly
        /// the same.
        /// </summary>
        private static bool RingAttachFilter(RayCastInfo ray, RigidBody body)
        {
            Platform a = ray.Userdata as Platform;
            Platform b = body?.Owner as Platform;

            // Not ourselves, and a Normal Ring.
            if (b != null && b != a && (b.Visual == PlatformVisuals.NormalRing) &&
                // Compatible beam visuals.
                IsCompatibleBeamVisual(ray.End - ray.Start, b.BeamVisual, a.BeamVisual) &&
                // Motion must be compatible.
                b.MovePattern == a.MovePattern)
                return true;
            return false;
        }

        /// <summary>
        /// Casts from startPos up to 3000 units in direction and returns the hit point. The
        /// connection flag for that side is cleared first and set again only when a compatible ring
        /// is hit. For NormalRing rays the Ring mask and filter are added, so beams can end on
        /// neighbouring rings.
        /// </summary>
        private Vector2 DetectBeamEnd(Vector2 startPos, Vector2 direction, bool doPlayfield = true)
        {
            Vector2 foundPos = startPos + direction * 3000.0f;

            if (direction.X < 0.0f || direction.Y < 0.0f)
                previousConnection = false;
            else if (direction.X > 0.0f || direction.Y > 0.0f)
                nextConnection = false;

            ray.Start = startPos;
            ray.End = foundPos;

            // Horizontal rays test left/right contacts and vertical rays test up/down contacts.
            ray.TestMask = (direction.X != 0.0f ? DirectionTests.LeftRight : 0) |
                (direction.Y != 0.0f ? DirectionTests.UpDown : 0);

            if (doPlayfield == true)
                ray.CollisionMask = CollisionMask.Platform;

            ray.BodyFilter = null;
            ray.Userdata = null;

            if (Visual == PlatformVisuals.NormalRing)
            {
                ray.CollisionMask |= CollisionMask.Ring;
                ray.BodyFilter = RingAttachFilter;
                ray.Userdata = this;
            }

            Vector2 result;
            RigidBody rayHit;
            if (Scene2d.Active.CollisionManager.RayCast(ray, out result, out rayHit) == true)
            {
                foundPos = result;

                // The hit is checked again here, and a still ring also counts as a connection.
                if (Visual == PlatformVisuals.NormalRing)
                {
                    Platform platform = rayHit?.Owner as Platform;
                    if (platform != null && (platform.Visual == PlatformVisuals.NormalRing) &&
                            IsCompatibleBeamVisual(ray.End - ray.Start, platform.BeamVisual, BeamVisual) &&
                            // Motion must be compatible.
                            (platform.MovePattern == MovePattern || platform.MovePattern == MovingPatterns.NoMovement))
                    {
                        if (direction.X < 0.0f || direction.Y < 0.0f)
                            previousConnection = true;
                        else if (direction.X > 0.0f || direction.Y > 0.0f)
                            nextConnection = true;
                    }
                }
            }
            else
            {
                // Bounds checking.
                var tileLayer = Scene2d.Active.Playfield.CollisionLayer;
                // On a miss the far point is clamped to the tile layer plus a 64-unit margin; for
                // a layer 100 tiles wide at scale 16 the X range is −64 to 1664.
                foundPos.X = ParisMath.Clamp(foundPos.X, -64.0f, tileLayer.Width * (float)tileLayer.TileScale + 64.0f);
                foundPos.Y = ParisMath.Clamp(foundPos.Y, -64.0f, tileLayer.Height * (float)tileLayer.TileScale + 64.0f);
            }

            // The reference to this platform is dropped from the shared ray after each cast.
            ray.Userdata = null;
            return foundPos;
        }

        /// <summary>
        /// freezePreviousRigidBodyState holds the displacement flag from before the freeze so Tick
        /// can restore it when the timer expires.
        /// </summary>
        private float freezeTimer = 0.0f;
        private bool freezePreviousRigidBodyState;

        /// <summary>
        /// Only friendly freezes with a positive duration apply, and never during a summon or
        /// destroy. The displacement flag is saved only when no freeze is running, so extending a
        /// freeze cannot save the already disabled state; each call resets the timer to the new
        /// duration.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            if (duration > 0.0f && friendly)
            {
                if (summonType == SummonTypes.None)
                {
                    if (freezeTimer <= 0.0f)
                    {
                        freezePreviousRigidBodyState = BodyComponent.Displacement.Enabled;
                        BodyComponent.Displacement.Enabled = false;
                    }
                    freezeTimer = duration;
                }
            }
        }

        /// <summary>
        /// While frozen, only the animation logic and the shake clip advance; the state machine,
        /// beams, switch repaint and summon countdown all wait.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            if (freezeTimer > 0.0f && summonType == SummonTypes.None)
            {
                freezeTimer -= deltaTime;
                if (freezeTimer <= 0.0f)
                    BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;

                // Important to do this because the contact shake checks also freeze all motion until the hook is released.
                ApplyAnimation();
                if (Animator.CurrentAnimation == GetShakeAnimation())
                    Animator.Tick(deltaTime);

                // Returning here skips base.Tick, which keeps the state machine and movement
                // paused for the rest of the freeze.
                return;
            }

            base.Tick(deltaTime);

            beam.Tick(deltaTime);
            beam2.Tick(deltaTime);

            if (MovePattern == MovingPatterns.Orbit)
            {
                orbitOriginAnim.Tick(deltaTime);
                orbitConnectorAnim.Tick(deltaTime);
            }

            // A platform spawned by another object deactivates once the scene stops processing
            // that creator.
            if (Creator != null)
            {
                if (Scene2d.Active.ShouldProcessGameObject(Creator) == false)
                    Active = false;
            }

            if (ContextManager.Singleton.EditorMode == false)
            {
                ApplyAnimation();

                // When the switch colour stops matching, any state except WaitForActivation is
                // dropped, which disables the body through that state's ENTER step.
                if (ShouldActivatePlatform() == false && fsm.CurrentState != (byte)PlatformStates.WaitForActivation)
                    fsm.ChangeState((byte)PlatformStates.WaitForActivation);

                // Repaint switches.
                Animator.CurrentAnimationTexture = NormalTexture;
                Animator.AnimColor = Color.White;
                if (switchWarningActive == true)
                {
                    switchWarningTimer += deltaTime;
                    // The flash has a 0.1 second period and is shown in its first half: at 0.23
                    // seconds the remainder 0.03 shows the flash, at 0.27 the remainder 0.07 shows
                    // the normal look. Platforms about to activate flash the palette; ones about
                    // to turn off blink translucent.
                    if (switchWarningTimer % 0.1f < 0.05f)
                    {
                        if (ShouldActivatePlatform() == true)
                        {
                            Animator.CurrentAnimationTexture = (int)AnimationData.RedblueblockPaletteList.Flash;
                            Animator.AnimColor = Color.White;
                        }
                        else
                        {
                            Animator.CurrentAnimationTexture = NormalTexture;
                            Animator.AnimColor = new Color(255, 255, 255, 64);
                        }
                    }
                }
                else if (ShouldActivatePlatform() == false)
                {
                    // Inactive crates and blocks are drawn at 40% opacity when no warning is
                    // running.
                    if (Visual == PlatformVisuals.RedBlueCrate || Visual == PlatformVisuals.RedBlueBlock)
                        Animator.AnimColor = new Color(1, 1, 1, 0.4f);
                }
            }

            // The timer counts down every tick even with no summon; only a Destroy countdown
            // deactivates the platform once it goes below zero.
            summonTimer -= deltaTime;
            if (summonType == SummonTypes.Destroy && summonTimer < 0.0f)
                Active = false;
        }

        /// <summary>
        /// The base class handles the message first; each case here only sets fields or states that
        /// Tick and Render act on later.
        /// </summary>
        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                case MessageType.SwitchWarning:
                    // Normal platforms ignore switch warnings because their state never depends on
                    // the colour.
                    if (ActivationColor != ActivationColors.Normal)
                    {
                        switchWarningActive = true;
                        switchWarningTimer = 0.0f;
                    }
                    break;

                case MessageType.SwitchActivate:
                    switchWarningActive = false;
                    switchWarningTimer = 0.0f;
                    break;

                // Hides the platform and parks it in WaitForSummon, whose ENTER step disables the
                // body.
                case MessageType.PlatformsHideImmediately:
                    hide = true;
                    fsm.ChangeState((byte)PlatformStates.WaitForSummon);
                    break;

                case MessageType.PlatformsSummon:
                    // The extra info is cast through object to the summon payload, which carries
                    // the duration and start point.
                    PlatformsSummonMessageInfo mSumm = (PlatformsSummonMessageInfo)(object)param;
                    summonType = SummonTypes.Summon;
                    summonDuration = mSumm.Duration;
                    summonTimer = summonDuration;
                    summonOrigin = mSumm.Origin;
                    // Unhides the platform but leaves its state alone; collision returns only when
                    // another message or state change leaves WaitForSummon.
                    hide = false;
                    break;

                case MessageType.PlatformsDestroy:
                    PlatformsDestroyMessageInfo mDest = (PlatformsDestroyMessageInfo)(object)param;
                    summonType = SummonTypes.Destroy;
                    summonDuration = mDest.Duration;
                    summonTimer = summonDuration;
                    break;

                // Only a still Solid platform is blocked from starting, and only while another
                // platform or the playfield overlaps it, so it cannot appear inside something.
                case MessageType.PlatformsStartMoving:
                    // Check for intersections...
                    if (MovePattern != MovingPatterns.NoMovement || PlatformType != PlatformTypes.Solid ||
                            Scene2d.Active.CollisionManager.IsObstructingAny(BodyComponent.GetCollisionAtWorldPos(),
                                                                            CollisionMask.Platform, BodyComponent.PlayfieldType) == false)
                    {
                        StartMoving();
                    }
                    break;
            }
        }

        // Call-back for StateIdle updating.
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            // Idle clears MaxSpeed on entry and then only watches the weight on the platform.
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;

                case FSM.StateStep.DURING:
                    // Check if it should start falling.
                    if (PlatformType == PlatformTypes.Solid && FallPattern != FallPatterns.NoMovement && BodyComponent.LinkedChildren.Count > 0 && GetTotalWeightOnPlatform() > FallingWeight)
                        fsm.ChangeState((byte)PlatformStates.Fall);
                    break;

                case FSM.StateStep.EXIT:
                case FSM.StateStep.ABORT:
                    break;
            }
        }

        // Call-back for MoveVertical state.
        public void StateMoveVertical(FSM.StateStep stateStep, float deltaTime)
        {
            // goingForward moves up (−Y); the edge test below flips direction and zeroes MaxSpeed,
            // which the DURING step treats as a pause.
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Vector3 velocity = BodyComponent.Displacement.MaxSpeed;
                    velocity.Y = goingForward ? -MoveSpeed : MoveSpeed;
                    BodyComponent.Displacement.MaxSpeed = velocity;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    break;

                case FSM.StateStep.DURING:
                    // A zero MaxSpeed marks the pause at an edge; once pauseTimer passes
                    // PauseDuration, motion restarts in the new direction.
                    if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
                    {
                        pauseTimer += deltaTime;
                        if (pauseTimer > PauseDuration)
                        {
                            Vector3 vel = BodyComponent.Displacement.MaxSpeed;
                            vel.Y = goingForward ? -MoveSpeed : MoveSpeed;
                            BodyComponent.Displacement.MaxSpeed = vel;
                        }
                    }
                    else if ((goingForward == true && Position.Y < ParisMath.OffsetExt(MovingZone, InitialPosition).Top) ||
                        (goingForward == false && Position.Y > ParisMath.OffsetExt(MovingZone, InitialPosition).Bottom))
                    {
                        // A self-destroying platform is disabled here but still runs the flip
                        // below in the same step.
                        if (DestroyWhenReversing == true)
                        {
                            BodyComponent.Enabled = false;
                            Active = false;
                        }
                        goingForward = !goingForward;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        pauseTimer = 0.0f;
                    }
                    break;

                case FSM.StateStep.EXIT:
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;

                case FSM.StateStep.ABORT:
                    break;
            }
        }

        /// <summary>
        /// Works like the vertical state on X: goingForward moves left, and the zone's Left and
        /// Right edges trigger the pause and reversal.
        /// </summary>
        public void StateMoveHorizontal(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Vector3 velocity = BodyComponent.Displacement.MaxSpeed;
                    velocity.X = goingForward ? -MoveSpeed : MoveSpeed;
                    BodyComponent.Displacement.MaxSpeed = velocity;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    break;

                case FSM.StateStep.DURING:
                    if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
                    {
                        pauseTimer += deltaTime;
                        if (pauseTimer > PauseDuration)
                        {
                            Vector3 vel = BodyComponent.Displacement.MaxSpeed;
                            vel.X = goingForward ? -MoveSpeed : MoveSpeed;
                            BodyComponent.Displacement.MaxSpeed = vel;
                        }
                    }
                    else if ((goingForward == true && Position.X < ParisMath.OffsetExt(MovingZone, InitialPosition).Left) ||
                        (goingForward == false && Position.X > ParisMath.OffsetExt(MovingZone, InitialPosition).Right))
                    {
                        if (DestroyWhenReversing == true)
                        {
                            BodyComponent.Enabled = false;
                            Active = false;
                        }
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        pauseTimer = 0.0f;
                        goingForward = !goingForward;
                    }
                    break;

                case FSM.StateStep.EXIT:
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;

                case FSM.StateStep.ABORT:
                    break;
            }
        }

        /// <summary>
        /// Each tick advances orbitAngle and sets speed to the gap between the current position and
        /// the next point on the ellipse divided by deltaTime, so the body covers it in one step.
        /// With a 0.5 unit gap and a step of 1/60 s, the speed is 30 units per second.
        /// </summary>
        public void StateMoveOrbit(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    BodyComponent.Displacement.ResetSpeed();
                    break;

                case FSM.StateStep.DURING:
                    {
                        orbitAngle += (goingForward ? 1.0f : -1.0f) * orbitSpeed * deltaTime;
                        Vector3 circle = orbitOrigin + ParisMath.Vector3FromAngle(orbitAngle) * orbitRadiuses;
                        Vector3 displacement = circle - Position;

                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Speed = displacement / deltaTime;
                        BodyComponent.Displacement.Acceleration = displacement / deltaTime;
                    }
                    break;

                case FSM.StateStep.EXIT:
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;

                case FSM.StateStep.ABORT:
                    break;
            }
        }

        /// <summary>
        /// Entry sets gravity acceleration and a cap, or a fixed upward speed for Elevate; each
        /// tick then scales speed with excess weight and stops at the zone edge, or moves back once
        /// the weight is no longer too much.
        /// </summary>
        public void StateFall(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                    if (FallPattern == FallPatterns.Elevate)
                        BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * -MoveSpeed;
                    else
                        BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                    break;

                case FSM.StateStep.DURING:
                    int excessWeigth = GetTotalWeightOnPlatform() - FallingWeight;
                    if (excessWeigth <= 0)
                    {
                        fsm.ChangeState((byte)PlatformStates.MovingBack);
                    }
                    else if (FallPattern == FallPatterns.Fall)
                    {
                        if (Position.Y < ParisMath.OffsetExt(MovingZone, InitialPosition).Bottom)
                        {
                            // With MoveSpeed 60 and two riders over the limit, the speed is 60 ×
                            // 1.3 = 78, capped at the gravity maximum.
                            float velocity = Math.Min(MoveSpeed * (1.0f + excessWeigth * 0.15f), PlayerSettings.GRAVITY_MAX.Y);
                            BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * velocity;
                        }
                        else
                            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    }
                    else if (FallPattern == FallPatterns.Elevate)
                    {
                        if (Position.Y > ParisMath.OffsetExt(MovingZone, InitialPosition).Top)
                        {
                            float velocity = Math.Max(-MoveSpeed * (1.0f + excessWeigth * 0.15f), -PlayerSettings.GRAVITY_MAX.Y);
                            BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * velocity;
                        }
                        else
                            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    }
                    else
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;

                case FSM.StateStep.EXIT:
                case FSM.StateStep.ABORT:
                    break;
            }
        }

        /// <summary>
        /// Moves opposite to the fall direction at MoveSpeed: up after Fall, down after Elevate.
        /// </summary>
        public void StateMoveBack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * -MoveSpeed;
                    if (FallPattern == FallPatterns.Elevate)
                        BodyComponent.Displacement.MaxSpeed *= -1;
                    break;

                case FSM.StateStep.DURING:
                    // Back at or past the start height it returns to Idle; adding enough weight
                    // again restarts the fall.
                    if ((FallPattern == FallPatterns.Fall && Position.Y <= InitialPosition.Y) ||
                        (FallPattern == FallPatterns.Elevate && Position.Y >= InitialPosition.Y))
                    {
                        fsm.ChangeState((byte)PlatformStates.Idle);
                    }
                    else if (BodyComponent.LinkedChildren.Count > 0 && GetTotalWeightOnPlatform() > FallingWeight)
                    {
                        fsm.ChangeState((byte)PlatformStates.Fall);
                    }
                    break;

                case FSM.StateStep.EXIT:
                case FSM.StateStep.ABORT:
                    break;
            }
        }

        /// <summary>
        /// ENTER strips collision; DURING polls the switch colour and starts moving when it matches
        /// and the spot is clear; EXIT restores the body through ReactivatePlatformBody.
        /// </summary>
        public void StateWaitForActivation(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    DeactivatePlatformBody();
                    break;

                case FSM.StateStep.DURING:
                    // Cleared every tick so the animation logic keeps showing the inactive clips
                    // while waiting.
                    IsActivatedPlatform = false;

                    // If seen the platform should be activated, and they can, transition to starting.
                    if (ShouldActivatePlatform() == true)
                    {
                        // Check for intersections...
                        if (MovePattern != MovingPatterns.NoMovement || PlatformType != PlatformTypes.Solid ||
                                Scene2d.Active.CollisionManager.IsObstructingAny(BodyComponent.GetCollisionAtWorldPos(),
                                                                                CollisionMask.Platform, BodyComponent.PlayfieldType) == false)
                        {
                            StartMoving();
                        }
                    }
                    break;

                case FSM.StateStep.EXIT:
                    ReactivatePlatformBody();
                    break;

                case FSM.StateStep.ABORT:
                    break;
            }
        }

        /// <summary>
        /// Has no exit of its own: the body stays off until some other path, such as the
        /// PlatformsStartMoving message, changes the state and the EXIT step reactivates it.
        /// </summary>
        public void StateWaitForSummon(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    DeactivatePlatformBody();
                    break;

                case FSM.StateStep.DURING:
                case FSM.StateStep.ABORT:
                    break;

                case FSM.StateStep.EXIT:
                    ReactivatePlatformBody();
                    break;
            }
        }
    }
}

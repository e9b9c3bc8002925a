/*
 * A boss machine actor driven by a finite-state machine. It slides along a vertical axis between
 * lowered and raised stops, fires mirrored sine bullets from its bellows, and in its middle
 * position alternates horizontal beams with vertical electric crushers. It also opens and closes a
 * door and plays a timed explosion before falling into a crashed pose. An outside controller
 * requests states through the public methods such as GoingLowered, GoingMiddle and OpenDoor, then
 * polls IsStateDone or IsReadyForLaserScan to learn when a request has finished. Besides its main
 * body the machine keeps four hazard bodies whose collision rectangles are resized every tick
 * during the middle attacks and reported through GetSecondaryAttackBox. Init must run before
 * Reset, because Reset indexes the body list that Init fills.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Microsoft.Xna.Framework;

using Paris;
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
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.System.FSM;
using Paris.AnimationData;

namespace Paris.Game.Actor
{

internal class BossVonGuuMachine : SPActor, IObjectWithMultipleBodyComponents, Paris.Game.Actor.Objects.IFreezable
{
    /// <summary>
    /// Four corner offsets of ±31 on each axis around the machine's position. Render draws the
    /// single trap animator once at each corner, and FindEggSpawnPosition picks the corner nearest
    /// a given point.
    /// </summary>
    private static readonly Vector2[] TRAP_OFFSETS = new Vector2[]
    {
        new Vector2(-31, -31),
        new Vector2(-31,  31),
        new Vector2( 31, -31),
        new Vector2( 31,  31),
    };

    /// <summary>
    /// Offset of a beam's end from its start before it expands: (44, 0) for the right beam, negated
    /// for the left. It can use BEAM_START_SPACING although that constant is declared further down,
    /// because C# resolves constants at compile time.
    /// </summary>
    private static readonly Vector2 BEAM_START = new Vector2(BEAM_START_SPACING, 0);
    /// <summary>
    /// Half-intensity gray tint. MachineExplode and GoingCrashed apply it to the tinted parts,
    /// StateDisabled fades toward it from white, and FromDisabledToNormal fades back from it.
    /// </summary>
    private static readonly Color DARK_COLOR = new Color(128, 128, 128, 255);


    /// <summary>
    /// Start, middle and end piece spacings that Reset hands to both beam animators.
    /// </summary>
    private const float BEAM_START_SPACING = 44;
    private const float BEAM_MIDDLE_SPACING = 64;
    private const float BEAM_END_SPACING = 0;


    private const float CRUSHER_MIDDLE_SPACING = 32;
    private const float CRUSHER_END_SPACING = 0;
    
    private const float TRACK_START_SPACING = 0;
    private const float TRACK_MIDDLE_SPACING = 4;
    private const float TRACK_END_SPACING = 0;

    /// <summary>
    /// Length of the probe ray cast by FindCollisionEnd. When nothing is hit within this distance,
    /// the end point is clamped to the collision layer bounds instead.
    /// </summary>
    private const float MAX_RAYCAST_LENGTH = 1000f;

    /// <summary>
    /// Seconds handed to MegaBigExplosionFX.SpawnWithTimer. It is also the point in MachineExplode
    /// after which the second big explosion sound plays and the small explosion sounds stop.
    /// </summary>
    private const float DEATH_EXPLOSION_DURATION = 3f;

    /// <summary>
    /// One slot per body segment (five, matching BodySegments.Count) that holds each body's
    /// Displacement.Enabled from just before a freeze, so Tick can put it back when the freeze
    /// ends.
    /// </summary>
    private bool[] freezePreviousRigidBodyStates = new bool[5];
    /// <summary>
    /// Positive while the machine is frozen. Tick counts it down and skips every other update until
    /// it reaches zero.
    /// </summary>
    private float freezeTimer;
    /// <summary>
    /// Shared timer for every state and sub-phase. Each state's Enter resets it, and the
    /// MiddleBeam, MiddleElectricity and explosion sub-phases reset it again at each step.
    /// </summary>
    private float stateDurationTimer;
    /// <summary>
    /// Sub-phase of MiddleBeam and MiddleElectricity. MiddleBeam begins at Warning,
    /// MiddleElectricity begins at Expand, and MiddleStateRetract_Enter can force either into
    /// Retract.
    /// </summary>
    private BossVonGuuMachine.MiddleState middleState;
    /// <summary>
    /// Set by GetReadyForLaserScan and cleared by GoingMiddle and Reset. While it is set, the
    /// Retract phase of either middle attack ends in Idle instead of moving on to the other attack.
    /// </summary>
    private bool needToGetReadyForLaserScan;
    /// <summary>
    /// Flash sequence stage during MachineExplode. Render reads it to choose the overlay tint, so
    /// it has to be back at BrokenMachineVisible for no overlay to be drawn.
    /// </summary>
    private BossVonGuuMachine.ExplosionState explosionState;
    /// <summary>
    /// Time spent in the current explosionState. It only advances once MachineExplode has passed
    /// half of MachineExplosionDuration.
    /// </summary>
    private float explosionStateDuration;
    
    /// <summary>
    /// Damage carried by the two beam bodies and by the sine bullets that ShootSine spawns.
    /// </summary>
    private DamageInfo projectileDamageInfo;
    /// <summary>
    /// Damage carried by the two crusher bodies, built with DamageFlag.Laser in Init.
    /// </summary>
    private DamageInfo crusherDamageInfo;


    /// <summary>
    /// Every AnimatedObject2d part below takes the main Animator's animation set path in Init. Each
    /// part is positioned relative to the machine in Render every frame.
    /// </summary>
    private AnimatedObject2d doorAnim = new AnimatedObject2d();


    private AnimatedObject2d leftBellowsAnim = new AnimatedObject2d();
    private AnimatedObject2d rightBellowsAnim = new AnimatedObject2d();
    /// <summary>
    /// A single animator that Render draws four times, once at each TRAP_OFFSETS corner, so all
    /// four traps always show the same frame.
    /// </summary>
    private AnimatedObject2d trap = new AnimatedObject2d();
    
    private AnimatedObject2d topCrusher = new AnimatedObject2d();
    private AnimatedObject2d bottomCrusher = new AnimatedObject2d();
    /// <summary>
    /// Electric overlays drawn at the same positions as the plain crushers. They are visible only
    /// while MiddleElectricity is running.
    /// </summary>
    private AnimatedObject2d electricTopCrusher = new AnimatedObject2d();
    private AnimatedObject2d electricBottomCrusher = new AnimatedObject2d();

    private AnimatedObject2d leftLight = new AnimatedObject2d();
    private AnimatedObject2d rightLight = new AnimatedObject2d();


    private BeamAnimator leftBeam = new BeamAnimator();
    private BeamAnimator rightBeam = new BeamAnimator();

    /// <summary>
    /// Rail drawn at InitialPosition plus TrackOffset, so it stays in place while the machine moves
    /// along it.
    /// </summary>
    private AnimatedObject2d track = new AnimatedObject2d();

    /// <summary>
    /// Body position captured when GoingMiddleIntro or GoingMiddle is entered, used as the start
    /// point of the eased return to InitialPosition.
    /// </summary>
    private Vector3 startPosition = Vector3.Zero;

    /// <summary>
    /// Current offsets of each beam's end from its start position. They begin at ±BEAM_START and
    /// are eased toward leftBeamCollision and rightBeamCollision.
    /// </summary>
    private Vector2 leftBeamEnd = Vector2.Zero;
    private Vector2 rightBeamEnd = Vector2.Zero;
    /// <summary>
    /// Raycast hit points expressed relative to each beam's start position, measured when
    /// MiddleBeam is entered.
    /// </summary>
    private Vector2 leftBeamCollision = Vector2.Zero;
    private Vector2 rightBeamCollision = Vector2.Zero;


    /// <summary>
    /// Current crusher offsets from their rest positions. The top one grows in -Y and the bottom
    /// one in +Y, and Render adds them to the crusher offsets.
    /// </summary>
    private Vector2 topCrusherEnd = Vector2.Zero;
    private Vector2 bottomCrusherEnd = Vector2.Zero;
    /// <summary>
    /// Crusher offsets captured when retraction begins, so the retract ease starts from wherever
    /// the crushers actually stopped.
    /// </summary>
    private Vector2 topCrusherStartPosition = Vector2.Zero;
    private Vector2 bottomCrusherStartPosition = Vector2.Zero;
    /// <summary>
    /// Raycast targets for the crushers relative to the crusher sprites, each pulled back 8 pixels
    /// from the hit.
    /// </summary>
    private Vector2 topCrusherCollision = Vector2.Zero;
    private Vector2 bottomCrusherCollision = Vector2.Zero;


    /// <summary>
    /// The offset properties below are added to Position2D in Render to place each part. Their
    /// Prototype scope marks them as per-prototype values set alongside the constructor defaults.
    /// </summary>
    [Category("Class"), Description("Offset of the door for rendering."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 DoorOffset { get; set; }


    [Category("Class"), Description("Offset of the left bellows for rendering"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 LeftBellowsOffset { get; set; }

    [Category("Class"), Description("Offset of the right bellows for rendering"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 RightBellowsOffset { get; set; }

    [Category("Class"), Description("Offset of the top crusher for rendering"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 TopCrusherOffset { get; set; }

    [Category("Class"), Description("Offset of the bottom crusher for rendering"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 BottomCrusherOffset { get; set; }

    /// <summary>
    /// Damage amount read in Init when the three DamageInfo objects are built.
    /// </summary>
    [Category("Class"), Description("Damage to deliver when the player touch the machine"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float RawDamage { get; set; }

    /// <summary>
    /// Seconds of quadratic easing back to InitialPosition, used by both GoingMiddleIntro and
    /// GoingMiddle.
    /// </summary>
    [Category("Class"), Description("Time to go back to the middle"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float GotoMiddleDuration { get; set; }
    
    /// <summary>
    /// Vertical acceleration, speed and max speed set when GoingLowered is entered. The defaults
    /// are positive, which moves toward +Y, the same direction the bottom crusher probes.
    /// </summary>
    [Category("Class"), Description("Lowered Acceleration"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float LoweredAcceleration { get; set; }

    [Category("Class"), Description("Lowered Speed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float LoweredSpeed { get; set; }

    [Category("Class"), Description("Lowered MaxSpeed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float LoweredMaxSpeed { get; set; }


    /// <summary>
    /// Vertical motion set when GoingRaised is entered. The defaults are negative, so the machine
    /// travels opposite to the lowered move.
    /// </summary>
    [Category("Class"), Description("Raised Acceleration"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float RaisedAcceleration { get; set; }

    [Category("Class"), Description("Raised Speed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float RaisedSpeed { get; set; }

    [Category("Class"), Description("Raised MaxSpeed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float RaisedMaxSpeed { get; set; }


    /// <summary>
    /// Vertical motion for the fall in GoingCrashed. The defaults are 1.5 times the lowered values,
    /// giving a faster drop in the same direction.
    /// </summary>
    [Category("Class"), Description("Crashed Acceleration"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float CrashedAcceleration { get; set; }

    [Category("Class"), Description("Crashed Speed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float CrashedSpeed { get; set; }

    [Category("Class"), Description("Crashed MaxSpeed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float CrashedMaxSpeed { get; set; }


    /// <summary>
    /// Length of the velocity vector that ShootSine gives to each bullet.
    /// </summary>
    [Category("Class"), Description("Speed of the bullet in the Lowered state"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float SineBulletSpeed { get; set; }

    [Category("Class"), Description("Offset to where to start shoot sine bullets"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 SineShootOffset { get; set; }

    /// <summary>
    /// Half-width of the random firing cone in degrees. With the default of 20, each shot picks an
    /// angle between -20° and +20°, which the left bullet then mirrors.
    /// </summary>
    [Category("Class"), Description("Range of Bullet Angle, will be positive and negative"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float BulletAngle { get; set; }

    /// <summary>
    /// Mirrored shift for the beam start: subtracted on the left side and added on the right. The
    /// default (-1, 0) moves both starts one pixel toward the centre.
    /// </summary>
    [Category("Class"), Description("Offset to where to start shoot beam"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 BeamShootOffset { get; set; }


    /// <summary>
    /// Besides timing the warning, this value and the expand and retract durations are subtracted
    /// from a quarter of MiddleDuration to size the beam's Active phase.
    /// </summary>
    [Category("Class"), Description("Duration of the Beam warning"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float BeamWarningDuration { get; set; }

    [Category("Class"), Description("Duration for expanding the beam"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float BeamExpandDuration { get; set; }

    [Category("Class"), Description("Duration for retracting the beam"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float BeamRetractDuration { get; set; }


    /// <summary>
    /// Easing times for the crushers. Together they are also subtracted from a quarter of
    /// MiddleDuration to size the crushers' Active phase.
    /// </summary>
    [Category("Class"), Description("Duration for expanding the crusher"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float CrusherExpandDuration { get; set; }

    [Category("Class"), Description("Duration for retracting the crusher"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float CrusherRetractDuration { get; set; }


    /// <summary>
    /// Added to both Position and the body position on every Reset outside editor mode.
    /// GoingMiddleIntro later eases the machine back to InitialPosition.
    /// </summary>
    [Category("Class"), Description("Position of the machine for the intro"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector3 IntroPositionOffset { get; set; }

    /// <summary>
    /// Added to the left beam's end and subtracted from the right one in Render, shifting each
    /// splash outward along its own side.
    /// </summary>
    [Category("Class"), Description("Offset for the end of the beam"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 BeamEndRenderOffset { get; set; }

    /// <summary>
    /// Dust spawn offset for the lowered landing. GoingRaised spawns its dust at the negation of
    /// this value plus 8 in Y, on the opposite side.
    /// </summary>
    [Category("Class"), Description("Offset for dust spawning"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector3 DustOffset { get; set; }

    /// <summary>
    /// Total length of MachineExplode. The flash sequence waits until half of it has passed, and
    /// reaching the full length switches to GoingCrashed.
    /// </summary>
    [Category("Class"), Description("Duration of the Machine Explosion state"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float MachineExplosionDuration { get; set; }

    /// <summary>
    /// Lengths of the three flash stages, run one after another once MachineExplode is halfway
    /// through. With the defaults they span 0.2 + 0.3 + 0.5 = 1 second.
    /// </summary>
    [Category("Class"), Description("Duration of the Explosion Flashing In state"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float ExplosionFlashingInDuration { get; set; }

    [Category("Class"), Description("Duration of the Explosion Flashed In state"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float ExplosionFlashedDuration { get; set; }

    [Category("Class"), Description("Duration of the Explosion Flashed Out state"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float ExplosionFlashingOutDuration { get; set; }

    [Category("Class"), Description("Offset of the track"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector2 TrackOffset { get; set; }

    /// <summary>
    /// Pauses measured from the moment the machine stops at a lowered or raised stop.
    /// MiddlePauseDuration instead runs after the eased return in GoingMiddle.
    /// </summary>
    [Category("Class"), Description("Lowered Pause Duration"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float LoweredPauseDuration { get; set; }

    [Category("Class"), Description("Middle Pause Duration"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float MiddlePauseDuration { get; set; }

    [Category("Class"), Description("Raised Pause Duration"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float RaisedPauseDuration { get; set; }

    
    /// <summary>
    /// Length of the white-to-dark fade in StateDisabled and of the reverse fade in
    /// FromDisabledToNormal.
    /// </summary>
    [Category("Class"), Description("Fade out duration for setting the machine to disabled"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public float DisabledFadeDuration { get; set; }


    /// <summary>
    /// Smoke spawn points relative to Position, used by MiddleElectricityWarning. When the object
    /// is selected, RenderEditor marks each one with a magenta circle.
    /// </summary>
    [Category("Class"), Description("TopLeftWarningSmokePosition"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector3 TopLeftWarningSmokePosition { get; set; }

    [Category("Class"), Description("TopRightWarningSmokePosition"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector3 TopRightWarningSmokePosition { get; set; }

    [Category("Class"), Description("BottomLeftWarningSmokePosition"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector3 BottomLeftWarningSmokePosition { get; set; }

    [Category("Class"), Description("BottomRightWarningSmokePosition"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Prototype)]
    public Vector3 BottomRightWarningSmokePosition { get; set; }

    /// <summary>
    /// Not an editor property. A quarter of it, minus the attack's fixed durations, sets each
    /// Active phase. For example, with MiddleDuration 8 and the default beam timings, the beam
    /// stays active for 2 - (0.5 + 0.6 + 0.6) = 0.3 s. With the default crusher timings the result
    /// is 2 - 2.6 = -0.6, so the crushers start retracting on their first Active tick.
    /// </summary>
    public float MiddleDuration { get; set; }

    /// <summary>
    /// Returns the live list itself, indexed by BodySegments, with the main body at index 0.
    /// </summary>
    public List<RigidBody> BodyComponents { get { return this.bodies; } }
    public bool IsMiddleStateElectricity { get { return this.fsm.CurrentState == (byte)States.MiddleElectricity; } }

    /// <summary>
    /// Filled by Init in BodySegments order: the existing BodyComponent first, then four bodies
    /// with empty rectangles for the beams and crushers.
    /// </summary>
    private List<RigidBody> bodies = new List<RigidBody>();

    /// <summary>
    /// Indices into bodies and the bodyIndex values accepted by GetSecondaryAttackBox and
    /// GetSecondaryAttackBoxDamageInfo. Count sizes the list.
    /// </summary>
    private enum BodySegments : int
    {
        Machine,
        LeftBeam,
        RightBeam,
        TopCrusher,
        BottomCrusher,

        Count
    }

    /// <summary>
    /// State values are cast to byte for fsm.ChangeState and fsm.CurrentState, and AddStates
    /// registers the handlers in this same order.
    /// </summary>
    public enum States : int
    {
        Idle,
        GoingLowered,
        Lowered,
        GoingRaised,
        Raised,
        GoingMiddleIntro,
        GoingMiddle,
        MiddleBeam,
        MiddleElectricityWarning,
        MiddleElectricity,
        OpenDoorIntro,
        OpenDoor,
        CloseDoor,
        MachineExplode,
        GoingCrashed,
        Crashed,
        Disabled
    }

    /// <summary>
    /// Sub-phases shared by both middle attacks. The electricity attack skips Warning, since it
    /// gets its own warning state.
    /// </summary>
    public enum MiddleState : int
    {
        Warning,
        Expand,
        Active,
        Retract
    }

    /// <summary>
    /// Stages of the white flash drawn over the machine while it explodes. BrokenMachineVisible is
    /// both the reset value and the final stage, and it draws no overlay.
    /// </summary>
    public enum ExplosionState : int
    {
        BrokenMachineVisible,
        FlashingIn,
        Flashed,
        FlashingOut
    }

    /// <summary>
    /// Hits that are deflected off the machine use the invincibility hit effect.
    /// </summary>
    public override GameFX.Types DeflectFXType
    {
        get { return GameFX.Types.HitInvincibility; }
    }

    public AnimatedObject2d Door
    {
        get { return doorAnim; }
    }

    /// <summary>
    /// Sets the prototype defaults and reserves list capacity for the five body segments before
    /// Init adds them.
    /// </summary>
    public BossVonGuuMachine()
    {
        RawDamage = 10;
        GotoMiddleDuration = 1.3f;
        
        LoweredAcceleration = 250f;
        LoweredSpeed = 150f;
        LoweredMaxSpeed = 400f;

        RaisedAcceleration = -100f;
        RaisedSpeed = -50f;
        RaisedMaxSpeed = -300f;

        CrashedAcceleration = 375f;
        CrashedSpeed = 225f;
        CrashedMaxSpeed = 600f;

        SineBulletSpeed = 145f;
        BeamShootOffset = new Vector2(-1, 0);
        SineShootOffset = new Vector2(0, 0);
        BulletAngle = 20;

        BeamWarningDuration = .5f;
        BeamExpandDuration = .6f;
        BeamRetractDuration = .6f;

        CrusherExpandDuration = 1.3f;
        CrusherRetractDuration = 1.3f;

        IntroPositionOffset = new Vector3(0, 60, 0);
        BeamEndRenderOffset = new Vector2(8, 0);
        DustOffset = new Vector3(0, 86, 0);

        TrackOffset = new Vector2(0, 6f);

        MachineExplosionDuration = 4f;
        ExplosionFlashingInDuration = .2f;
        ExplosionFlashedDuration = .3f;
        ExplosionFlashingOutDuration = .5f;

        LoweredPauseDuration = 1f;
        MiddlePauseDuration = .7f;
        RaisedPauseDuration = .5f;

        DisabledFadeDuration = .5f;

        bodies.Capacity = (int)BodySegments.Count;
    }

	/// <summary>
	/// Sets up every part animator and beam, builds the three damage infos, reserves pooled bullets
	/// and effects ahead of use, and adds the four extra bodies. It must run once before Reset,
	/// which indexes those bodies.
	/// </summary>
	public override void Init()
	{
		base.Init();

        
        doorAnim.AnimationSetPath = Animator.AnimationSetPath;
        doorAnim.Init();

        leftBellowsAnim.AnimationSetPath = Animator.AnimationSetPath;
        leftBellowsAnim.Init();

        rightBellowsAnim.AnimationSetPath = Animator.AnimationSetPath;
        rightBellowsAnim.Init();

        trap.AnimationSetPath = Animator.AnimationSetPath;
        trap.Init();

        // Each beam is built from a spout, a repeated middle and a splash animator. MiddleBeam
        // later swaps the middle and end animations for the attack and death variants.
        leftBeam.SetAnimationPaths(Animator.AnimationSetPath);

        leftBeam.StartAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamSpoutCycle;
        leftBeam.MidAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamMiddleCycle;
        leftBeam.EndAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamSplashCycle;

        leftBeam.Init();
        
        rightBeam.SetAnimationPaths(Animator.AnimationSetPath);

        rightBeam.StartAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamSpoutCycle;
        rightBeam.MidAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamMiddleCycle;
        rightBeam.EndAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamSplashCycle;

        rightBeam.Init();
        
        topCrusher.AnimationSetPath = Animator.AnimationSetPath;
        topCrusher.Init();
        topCrusher.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuStomperTop;
        
        bottomCrusher.AnimationSetPath = Animator.AnimationSetPath;
        bottomCrusher.Init();
        bottomCrusher.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuStomperBottom;

        // The electric crusher overlays start hidden. MiddleElectricity shows them on Enter and
        // hides them again on Exit.
        electricTopCrusher.AnimationSetPath = Animator.AnimationSetPath;
        electricTopCrusher.Init();
        electricTopCrusher.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuStomperElecarcstop;
        electricTopCrusher.Visible = false;
        
        electricBottomCrusher.AnimationSetPath = Animator.AnimationSetPath;
        electricBottomCrusher.Init();
        electricBottomCrusher.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuStomperElecarcsbottom;
        electricBottomCrusher.Visible = false;

        track.AnimationSetPath = Animator.AnimationSetPath;
        track.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuRail;
        track.Init();

        leftLight.AnimationSetPath = Animator.AnimationSetPath;
        leftLight.Init();

        rightLight.AnimationSetPath = Animator.AnimationSetPath;
        rightLight.Init();

        // The main body's contact damage uses its own flags, and GetSecondaryAttackBoxDamageInfo
        // returns it for segment Machine.
        attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.WardroidBullet | DamageFlag.CriticalOnly);
		attackBoxDmgInfo.DamageID = int.MinValue;

        projectileDamageInfo = new DamageInfo(this, RawDamage, DamageFlag.None);
		projectileDamageInfo.DamageID = int.MinValue;

        crusherDamageInfo = new DamageInfo(this, RawDamage, DamageFlag.Laser);
		crusherDamageInfo.DamageID = int.MinValue;
		
        // Reserves 16 pooled sine bullets (ShootSine spawns two per call), plus dust, smoke and
        // explosion effects used by the landing, warning and explosion states.
        GameObjectPoolManager.Singleton.AddPool(@"Bullets\VonGuuSine", 16);
        GameFX.AllocateFX(GameFX.Types.DesertDust, 2);
        GameFX.AllocateFX(GameFX.Types.MachineSmoke, 4);
        MegaBigExplosionFX.AllocateInstances(3);

        // The main body goes first so that index 0 matches BodySegments.Machine. The others start
        // with empty rectangles and stay disabled until an attack sizes and enables them.
        bodies.Add(this.BodyComponent);        
        for (int i = 1; i < (int)BodySegments.Count; ++i)
        {
            bodies.Add(new RigidBody(this, Rectangle.Empty));
        }
        
    }

    /// <summary>
    /// Subscribes to VonGuuSwitch so ProcessMessage receives the door lamp updates.
    /// </summary>
    protected override void AddMessageLinks()
    {
        base.AddMessageLinks();
        LinkMessage((int)MessageType.VonGuuSwitch);
    }

    /// <summary>
    /// Registers one handler per States value, in enum order.
    /// </summary>
    protected override void AddStates()
    {
        fsm.AddState(new FSM.State(this.StateIdle));
        fsm.AddState(new FSM.State(this.StateGoingLowered));
        fsm.AddState(new FSM.State(this.StateLowered));
        fsm.AddState(new FSM.State(this.StateGoingRaised));
        fsm.AddState(new FSM.State(this.StateRaised));
        fsm.AddState(new FSM.State(this.StateGoingMiddleIntro));
        fsm.AddState(new FSM.State(this.StateGoingMiddle));
        fsm.AddState(new FSM.State(this.StateMiddleBeam));
        fsm.AddState(new FSM.State(this.StateMiddleElectricityWarning));
        fsm.AddState(new FSM.State(this.StateMiddleElectricity));
        fsm.AddState(new FSM.State(this.StateOpenDoorIntro));
        fsm.AddState(new FSM.State(this.StateOpenDoor));
        fsm.AddState(new FSM.State(this.StateCloseDoor));
        fsm.AddState(new FSM.State(this.StateMachineExplode));
        fsm.AddState(new FSM.State(this.StateGoingCrashed));
        fsm.AddState(new FSM.State(this.StateCrashed));
        fsm.AddState(new FSM.State(this.StateDisabled));
    }

    public override CollisionMask GetAttackBoxType()
    {
        return CollisionMask.Attack;
    }

    public override CollisionMask GetVulnerabilityType()
    {
        return CollisionMask.Vulnerability;
    }

    /// <summary>
    /// The main body counts as a friendly actor and collides with the playfield and with attacks.
    /// GoingLowered and GoingRaised rely on that playfield contact to detect when the machine
    /// lands.
    /// </summary>
    public override void CreateBody()
    {
        base.CreateBody();

        if (this.BodyComponent != null)
        {
            this.BodyComponent.CollisionType = CollisionMask.Actor | CollisionMask.Friendly;
            this.BodyComponent.CollideWith = CollisionMask.Playfield | CollisionMask.Attack;
        }
    }

    /// <summary>
    /// Every body index is reported as vulnerable.
    /// </summary>
    public bool IsBodyVulnerable(int bodyIndex)
    {
        return true;
    }

    /// <summary>
    /// Returns the machine to its starting look and state. It zeroes motion, rewinds every part,
    /// sets idle animations and lamps-off, configures both beams and hides them, clears all offsets
    /// and timers, disables the hazard bodies, moves to the intro offset, prepares the shared ray
    /// and enters Idle.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
        this.BodyComponent.Displacement.Speed = Vector3.Zero;
        this.BodyComponent.Displacement.Acceleration = Vector3.Zero;

        doorAnim.Reset();
        leftBellowsAnim.Reset();
        rightBellowsAnim.Reset();
        trap.Reset();
        leftBeam.Reset();
        rightBeam.Reset();

        Animator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuMachineIdle;
        doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorClose;
        leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftIdle;
        rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightIdle;
        trap.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuTrapClosed;

        leftLight.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorlampleftoffIdle;
        rightLight.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorlamprightoffIdle;
        
        freezeTimer = 0f;

        leftBeam.StartAnimator.Visible = true;
        leftBeam.MidAnimator.Visible = true;
        leftBeam.EndAnimator.Visible = true;

        leftBeam.StartSpacing = BEAM_START_SPACING;
        leftBeam.MidSpacing = BEAM_MIDDLE_SPACING;
        leftBeam.EndSpacing = BEAM_END_SPACING;

        // The left beam is mirrored horizontally along the X axis with rotation turned off. The
        // right beam keeps normal orientation and only disables rotation of its end piece.
        leftBeam.StartAnimator.HorizontalFlipped = true;
        leftBeam.MidAnimator.HorizontalFlipped = true;
        leftBeam.EndAnimator.HorizontalFlipped = true;
        
        leftBeam.RepeatedAxis = BeamAnimator.Axis.X;
        leftBeam.NoRotation = true;
        leftBeam.Visible = false;
        
        rightBeam.StartAnimator.Visible = true;
        rightBeam.MidAnimator.Visible = true;
        rightBeam.EndAnimator.Visible = true;

        rightBeam.StartSpacing = BEAM_START_SPACING;
        rightBeam.MidSpacing = BEAM_MIDDLE_SPACING;
        rightBeam.EndSpacing = BEAM_END_SPACING;

        rightBeam.NoEndRotation = true;
        rightBeam.Visible = false;
        
        topCrusher.Visible = true;
        bottomCrusher.Visible = true;

        stateDurationTimer = 0f;

        leftBeamEnd = Vector2.Zero;
        rightBeamEnd = Vector2.Zero;
        leftBeamCollision = Vector2.Zero;
        rightBeamCollision = Vector2.Zero;
        topCrusherEnd = Vector2.Zero;
        bottomCrusherEnd = Vector2.Zero;
        topCrusherStartPosition = Vector2.Zero;
        bottomCrusherStartPosition = Vector2.Zero;
        topCrusherCollision = Vector2.Zero;
        bottomCrusherCollision = Vector2.Zero;

        needToGetReadyForLaserScan = false;
        explosionState = ExplosionState.BrokenMachineVisible;
        explosionStateDuration = 0f;

        explodeSoundTimer = 0f;
        explodeBigSoundPlayed = false;

        fadeTimer = 0f;
        topRectStartY = 0f;

        doorAnim.Visible = true;
        SetAnimColor(Color.White);

        bodies[(int)BodySegments.LeftBeam].Enabled = false;
        bodies[(int)BodySegments.RightBeam].Enabled = false;
        bodies[(int)BodySegments.TopCrusher].Enabled = false;
        bodies[(int)BodySegments.BottomCrusher].Enabled = false;
        
        // Skipped in editor mode, so the editor shows the authored position. In play the machine
        // begins displaced and GoingMiddleIntro eases it back to InitialPosition.
        if (this.BodyComponent != null && ContextManager.Singleton.EditorMode == false)
        {
            this.BodyComponent.Position = this.Position + IntroPositionOffset;
            this.Position = this.Position + IntroPositionOffset;
        }

        // The ray is created only once and reused by every FindCollisionEnd call. IgnoreBody is
        // refreshed on each Reset so the cast skips the machine's own body.
        if (ray == null)
        {
            ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.All, PlayfieldMask.CollisionLayer, CollisionMask.Playfield | CollisionMask.Attack);
            ray.IgnoreFallThru = true;
            ray.IgnorePlayfieldBodies = false;
        }
        ray.IgnoreBody = this.BodyComponent;

        fsm.ChangeState((byte)States.Idle);            
    }

    /// <summary>
    /// Hook shots that reach the machine are deflected and the collision goes no further. Every
    /// other contact falls through to the base handling.
    /// </summary>
    public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
    {
        if (otherBody.Owner != null
            && (otherBody.CollideWith & CollisionMask.Attack) != 0
            && otherBody.Owner is HookShot)
        {
            HookShot hook = (HookShot)otherBody.Owner;
            hook.Deflect();
            return false;
        }

        return base.OnCollision(childBody, otherBody);
    }

    /// <summary>
    /// When the base accepts the damage, the hit is deflected back unless the machine is crashing
    /// or crashed. Either way the method returns false to its caller.
    /// </summary>
    public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
    {
        if (base.DoDamage(hurtFrom, dmg) == false)
        {
            return false;
        }

        if (fsm.CurrentState != (byte)States.GoingCrashed &&
            fsm.CurrentState != (byte)States.Crashed)
        {
            DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
        }
        return false;
    }

    /// <summary>
    /// Contact damage from the main box stops once the machine starts its crash fall.
    /// </summary>
    public override Rectangle GetAttackBox()
    {
        if (fsm.CurrentState == (byte)States.GoingCrashed ||
            fsm.CurrentState == (byte)States.Crashed)
        {
            return Rectangle.Empty;
        }
        else
        {
            return base.GetAttackBox();
        }
    }

    /// <summary>
    /// A hazard body only has a hit box while it is enabled, and never during the crash states.
    /// Disabled beams and crushers therefore deal no damage even though their rectangles keep their
    /// last size.
    /// </summary>
    public override Rectangle GetSecondaryAttackBox(int bodyIndex)
    {
        if (bodies[bodyIndex].Enabled && fsm.CurrentState != (byte)States.GoingCrashed && fsm.CurrentState != (byte)States.Crashed)
        {
            return bodies[bodyIndex].GetCollisionAtWorldPos();
        }
        else
        {
            return Rectangle.Empty;
        }
    }

    /// <summary>
    /// Maps each body segment to its damage: contact for the machine, projectile damage for the
    /// beams and laser-flagged damage for the crushers. Any other index defers to the base.
    /// </summary>
    public override DamageInfo GetSecondaryAttackBoxDamageInfo(int bodyIndex)
    {
        switch (bodyIndex)
        {

        case (int)BodySegments.Machine:
            return attackBoxDmgInfo;

        case (int)BodySegments.LeftBeam:
        case (int)BodySegments.RightBeam:
            return projectileDamageInfo;

        case (int)BodySegments.TopCrusher:
        case (int)BodySegments.BottomCrusher:
            return crusherDamageInfo;
        default:
            return base.GetSecondaryAttackBoxDamageInfo(bodyIndex);
        }
    }
	
	/// <summary>
	/// Only friendly freezes with a positive duration take effect. Body states are saved only when
	/// no freeze is running, so a second freeze cannot overwrite the saved values with the
	/// already-disabled ones. A later freeze replaces the remaining time, even with a shorter
	/// duration.
	/// </summary>
	public void Freeze(float duration, bool friendly)
	{
		if (duration <= 0)
		{
			return;
		}
		
		if (friendly == true)
		{
			if (freezeTimer <= 0)
			{
				for (int i = 0; i < 5; ++i)
				{
					this.freezePreviousRigidBodyStates[i] = this.bodies[i].Displacement.Enabled;
					this.bodies[i].Displacement.Enabled = false;
				}
			}
			
			freezeTimer = duration;
		}
	}

	/// <summary>
	/// While frozen, the base tick, the FSM and every animation are skipped. On the tick where the
	/// timer reaches zero the saved Displacement.Enabled values are restored, and that tick still
	/// returns early.
	/// </summary>
	public override void Tick(float deltaTime)
	{
		if (freezeTimer > 0)
		{
			freezeTimer -= deltaTime;
			
			if (freezeTimer <= 0)
			{
				for (int i = 0; i < 5; ++i)
				{
					this.bodies[i].Displacement.Enabled = this.freezePreviousRigidBodyStates[i];
				}
			}
			
			return;
		}

        base.Tick(deltaTime);
        doorAnim.Tick(deltaTime);
        leftBellowsAnim.Tick(deltaTime);
        rightBellowsAnim.Tick(deltaTime);
        trap.Tick(deltaTime);
        leftBeam.Tick(deltaTime);
        rightBeam.Tick(deltaTime);
        topCrusher.Tick(deltaTime);
        electricTopCrusher.Tick(deltaTime);
        electricBottomCrusher.Tick(deltaTime);
        bottomCrusher.Tick(deltaTime);
        track.Tick(deltaTime);
        leftLight.Tick(deltaTime);
        rightLight.Tick(deltaTime);

        // Bellows set to post-shoot by Lowered, MiddleBeam or its Exit return to idle here once
        // the animation finishes, whatever state is running.
        if (leftBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPostshoot &&
            leftBellowsAnim.Finished)
        {
            leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftIdle;
        }

        if (rightBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPostshoot &&
            rightBellowsAnim.Finished)
        {
            rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightIdle;
        }

        // Requests the broken machine sound on every tick that shows frame 0 of the broken
        // animation.
        if (Animator.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuMachineBrocken &&
            Animator.CurrentFrameID == 0)
        {
            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_BrockenMachine, -1, CueReadyCheck.Resume);
        }

    }
    /// <summary>
    /// Positions each part from the current Position2D every frame. The beams and crushers reuse
    /// positions set here: MiddleBeam and MiddleElectricity read the StartPosition and Position2D
    /// values from the previous Render when they size their hit boxes. After the normal draw, the
    /// explosion stages draw the tinted parts a second time with a white overlay color.
    /// </summary>
    public override void Render()
    {
        base.Render();

        doorAnim.SetPosition(Position2D + DoorOffset);
        doorAnim.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Actor));

        leftBellowsAnim.SetPosition(Position2D + LeftBellowsOffset);
        leftBellowsAnim.Render(GetRenderPriority());

        rightBellowsAnim.SetPosition(Position2D + RightBellowsOffset);
        rightBellowsAnim.Render(GetRenderPriority());

        // A single animator is moved and drawn four times, once per corner.
        for (int i = 0; i < TRAP_OFFSETS.Length; ++i)
        {
            trap.SetPosition(Position2D + TRAP_OFFSETS[i]);
            trap.Render(GetRenderPriority());
        }

        // The left beam starts at the left bellows minus BeamShootOffset and ends at that start
        // plus leftBeamEnd (negative X) plus BeamEndRenderOffset.
        leftBeam.StartPosition = Position2D + LeftBellowsOffset - BeamShootOffset;
        leftBeam.EndPosition = Position2D + LeftBellowsOffset - BeamShootOffset + leftBeamEnd + BeamEndRenderOffset;
        leftBeam.Priority = GetRenderPriority();
        leftBeam.Render();

        // Mirror of the left beam: BeamShootOffset is added and BeamEndRenderOffset subtracted,
        // with rightBeamEnd growing in +X.
        rightBeam.StartPosition = Position2D + RightBellowsOffset + BeamShootOffset;
        rightBeam.EndPosition = Position2D + RightBellowsOffset + BeamShootOffset + rightBeamEnd + -BeamEndRenderOffset;
        rightBeam.Priority = GetRenderPriority();
        rightBeam.Render();

        // Crushers and their electric overlays share positions and draw 0.1 above the machine's
        // priority. The track draws at +0.2.
        topCrusher.SetPosition(Position2D + TopCrusherOffset + topCrusherEnd);
        topCrusher.Render(GetRenderPriority() + 0.1f);

        bottomCrusher.SetPosition(Position2D + BottomCrusherOffset + bottomCrusherEnd);
        bottomCrusher.Render(GetRenderPriority() + 0.1f);

        electricTopCrusher.SetPosition(Position2D + TopCrusherOffset + topCrusherEnd);
        electricTopCrusher.Render(GetRenderPriority() + 0.1f);

        electricBottomCrusher.SetPosition(Position2D + BottomCrusherOffset + bottomCrusherEnd);
        electricBottomCrusher.Render(GetRenderPriority() + 0.1f);

        // The track is anchored at InitialPosition rather than the current position, so it stays
        // put while the machine slides.
        track.SetPosition(InitialPosition.ToVector2() + TrackOffset);
        track.Render(GetRenderPriority() + 0.2f);

        leftLight.SetPosition(Position2D);
        leftLight.Render(GetRenderPriority());

        rightLight.SetPosition(Position2D);
        rightLight.Render(GetRenderPriority());

        Color c;

        switch (explosionState)
        {
        case ExplosionState.FlashingIn:

            // Overlay alpha rises linearly from 0 to 1 over the stage. For example, 0.1 s into the
            // default 0.2 s gives 0.5.
            c = new Color(Color.White, ParisMath.Lerp(0.0, 1.0, explosionStateDuration / ExplosionFlashingInDuration));

            Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, c);
            leftBellowsAnim.Render(GetRenderPriority(), leftBellowsAnim.CurrentAnimation, leftBellowsAnim.CurrentFrameID, 1, c);
            rightBellowsAnim.Render(GetRenderPriority(), rightBellowsAnim.CurrentAnimation, rightBellowsAnim.CurrentFrameID, 1, c);
            topCrusher.Render(GetRenderPriority() + 0.1f,
                topCrusher.CurrentAnimation,
                topCrusher.CurrentFrameID, 1, c);
            bottomCrusher.Render(GetRenderPriority() + 0.1f,
                bottomCrusher.CurrentAnimation,
                bottomCrusher.CurrentFrameID, 1, c);
            leftLight.Render(GetRenderPriority(), leftLight.CurrentAnimation, leftLight.CurrentFrameID, 1, c);
            rightLight.Render(GetRenderPriority(), rightLight.CurrentAnimation, rightLight.CurrentFrameID, 1, c);
            break;
        // Full white overlay on every tinted part for the whole Flashed stage.
        case ExplosionState.Flashed:

            c = Color.White;

            Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, c);
            leftBellowsAnim.Render(GetRenderPriority(), leftBellowsAnim.CurrentAnimation, leftBellowsAnim.CurrentFrameID, 1, c);
            rightBellowsAnim.Render(GetRenderPriority(), rightBellowsAnim.CurrentAnimation, rightBellowsAnim.CurrentFrameID, 1, c);
            topCrusher.Render(GetRenderPriority() + 0.1f,
                topCrusher.CurrentAnimation,
                topCrusher.CurrentFrameID, 1, c);
            bottomCrusher.Render(GetRenderPriority() + 0.1f,
                bottomCrusher.CurrentAnimation,
                bottomCrusher.CurrentFrameID, 1, c);
            leftLight.Render(GetRenderPriority(), leftLight.CurrentAnimation, leftLight.CurrentFrameID, 1, c);
            rightLight.Render(GetRenderPriority(), rightLight.CurrentAnimation, rightLight.CurrentFrameID, 1, c);
            break;
        // Only the machine itself is overlaid here, fading from 1 to 0, because the Flashed stage
        // hid the bellows, crushers and lights when it ended.
        case ExplosionState.FlashingOut:

            c = new Color(Color.White, ParisMath.Lerp(1.0, 0.0, explosionStateDuration / ExplosionFlashingOutDuration));

            Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, c);
            break;
        case ExplosionState.BrokenMachineVisible:
            break;
        }
    }

    /// <summary>
    /// Marks the four warning smoke positions while the object is selected in the editor.
    /// </summary>
    public override void RenderEditor()
    {
        base.RenderEditor();

        if (Selected == true)
        {
            Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + TopLeftWarningSmokePosition), 1f, Color.Magenta);
            Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + TopRightWarningSmokePosition), 1f, Color.Magenta);
            Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + BottomLeftWarningSmokePosition), 1f, Color.Magenta);
            Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + BottomRightWarningSmokePosition), 1f, Color.Magenta);
        }
    }

    /// <summary>
    /// The controller treats Idle as the only state ready for a laser scan.
    /// </summary>
    public bool IsReadyForLaserScan()
    {
        return fsm.CurrentState == (byte)BossVonGuuMachine.States.Idle;
    }

    /// <summary>
    /// Lets a controller poll for completion of a state it requested. Movement states count as done
    /// once their target state is reached, GoingMiddle when MiddleBeam begins, and attack and door
    /// states once the machine is back in Idle. Idle always counts as done, and every other value
    /// never does.
    /// </summary>
    public bool IsStateDone(BossVonGuuMachine.States state)
    {
        switch (state)
        {
        case States.Idle:
            return true;

        case States.GoingLowered:
            return fsm.CurrentState == (byte)States.Lowered;

        case States.GoingRaised:
            return fsm.CurrentState == (byte)States.Raised;
            
        case States.GoingMiddle:
            return fsm.CurrentState == (byte)States.MiddleBeam;

        case States.MiddleBeam:
        case States.MiddleElectricity:
        case States.OpenDoor:
        case States.CloseDoor:
            return fsm.CurrentState == (byte)States.Idle;

        case States.GoingCrashed:
            return fsm.CurrentState == (byte)States.Crashed;

        default:

            return false;
        }
    }

    /// <summary>
    /// True once both bellows have moved from their pre-shoot animation to the shoot animation.
    /// Lowered and MiddleBeam's Warning phase make that switch when the pre-shoot finishes.
    /// </summary>
    public bool IsPreShootDone()
    {
        return leftBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsleftShoot &&
            rightBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsrightShoot;
    }
    
    /// <summary>
    /// Fires one sine bullet from each bellows, owned by the given parent. A random angle within
    /// ±BulletAngle is scaled by SineBulletSpeed. The right bullet uses that vector as is, and the
    /// left one negates X and is flipped, so the pair is mirrored. A random sound between Bullets01
    /// and Bullets03 plays.
    /// </summary>
    public void ShootSine(BossVonGuu parent)
    {
        Vector3 bulletVector = ParisMath.Vector3FromAngle(ParisMath.GetRandom(ParisMath.DegreeToRadian(-BulletAngle), ParisMath.DegreeToRadian(BulletAngle))) * SineBulletSpeed;
        Projectile projectile;

        projectile = Projectile.Spawn(parent,
            Position + LeftBellowsOffset.ToVector3() - SineShootOffset.ToVector3(), new Vector3(-bulletVector.X, bulletVector.Y, 0),
            projectileDamageInfo, ProjectileSettingType.VonGuuSineBullet, BulletFlags.None, false);
        projectile.HorizontalFlipped = true;
        // The flipped left bullet keeps its box's Y, width and height, but its box X is set to 0.
        projectile.CollisionBox = new Rectangle(0, projectile.CollisionBox.Y, projectile.CollisionBox.Width, projectile.CollisionBox.Height);

        projectile = Projectile.Spawn(parent,
            Position + RightBellowsOffset.ToVector3() + SineShootOffset.ToVector3(), bulletVector,
            projectileDamageInfo, ProjectileSettingType.VonGuuSineBullet, BulletFlags.None, false);

        AudioManager.Singleton.PlaySound(ParisMath.GetRandom(ParisMath.GetDefaultRandomStream(), (int)SndID.VonGuu_Bullets01, (int)SndID.VonGuu_Bullets03),
            -1);            
    }
    
    /// <summary>
    /// Casts the shared ray from the machine's centre along a unit direction for up to
    /// MAX_RAYCAST_LENGTH and returns the hit point. Only the side tests matching the direction's
    /// non-zero axes are enabled. On a miss, the far end is clamped to the collision layer bounds
    /// widened by 64 pixels. For example, casting -X from x = 300 gives an end of -700, which is
    /// clamped to -64.
    /// </summary>
    private Vector2 FindCollisionEnd(Vector2 direction)
    {
        Vector2 start = this.Position2D;
        Vector2 end = start + (direction * MAX_RAYCAST_LENGTH);
        DirectionTests tests = 0;
        if (direction.X != 0)
        {
            tests |= DirectionTests.Left | DirectionTests.Right;
        }
        if (direction.Y != 0)
        {
            tests |= DirectionTests.Top | DirectionTests.Down;
        }
        
        this.ray.Start = start;
        this.ray.End = end;
        this.ray.TestMask = tests;

        Scene2d scene = Scene2d.Active;
        Vector2 collision;
        RigidBody collider;
        if (scene.CollisionManager.RayCast(this.ray, out collision, out collider) == false)
        {
            TileLayer layer = scene.Playfield.CollisionLayer;
            int outsideThreshold = 64;
            end.X = ParisMath.Clamp(end.X, -outsideThreshold, (layer.Width * layer.TileScale) + outsideThreshold);
            end.Y = ParisMath.Clamp(end.Y, -outsideThreshold, (layer.Height * layer.TileScale) + outsideThreshold);
            collision = end;
        }
        return collision;
    }
    
    /// <summary>
    /// Requests GoingLowered. The controller can poll IsStateDone(GoingLowered) until Lowered is
    /// reached.
    /// </summary>
    public void GoingLowered()
    {
        fsm.ChangeState((byte)States.GoingLowered);
    }
    
    public void GoingRaised()
    {
        fsm.ChangeState((byte)States.GoingRaised);
    }
    
    public void GoingMiddleIntro()
    {
        fsm.ChangeState((byte)States.GoingMiddleIntro);
    }
    
    /// <summary>
    /// Also clears the laser scan request, so the middle attacks loop again until
    /// GetReadyForLaserScan is called.
    /// </summary>
    public void GoingMiddle()
    {
        fsm.ChangeState((byte)States.GoingMiddle);
        this.needToGetReadyForLaserScan = false;
    }
    
    /// <summary>
    /// Starts the death sequence through MachineExplode, unless the machine has already crashed.
    /// GoingCrashed follows once the explosion time has run out.
    /// </summary>
    public void GoingCrashed()
    {
        if (fsm.CurrentState != (byte)States.Crashed)
        {
            fsm.ChangeState((byte)States.MachineExplode);
        }
    }

    public void SetToIdle()
    {
        fsm.ChangeState((byte)States.Idle);
    }
    
    /// <summary>
    /// Ends the running middle attack early. It forces the Retract sub-phase, which in
    /// MiddleElectricity eases the crushers back from their current extents, and in MiddleBeam
    /// waits BeamRetractDuration before the Exit handler hides the beams. The flag then sends
    /// either attack to Idle instead of the next one. The stomper sound is stopped in case it is
    /// still playing.
    /// </summary>
    public void GetReadyForLaserScan()
    {
        if (middleState != MiddleState.Retract)
        {
            MiddleStateRetract_Enter();
        }

        AudioManager.Singleton.StopSound((int)SndID.VonGuu_ElecStomperIn);

        this.needToGetReadyForLaserScan = true;
    }

    /// <summary>
    /// Switches to Disabled, which turns off the body and fades the machine to the dark tint.
    /// </summary>
    public void GoDisabled()
    {
        fsm.ChangeState((byte)States.Disabled);
    }

    public void OpenDoorIntro()
    {
        fsm.ChangeState((byte)States.OpenDoorIntro);
    }

    public void OpenDoor()
    {
        fsm.ChangeState((byte)States.OpenDoor);
    }

    public void CloseDoor()
    {
        fsm.ChangeState((byte)States.CloseDoor);
    }

    /// <summary>
    /// Switch messages turn the left or right door lamp on or off. Messages with a different
    /// payload type are ignored.
    /// </summary>
    public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
    {
        base.ProcessMessage(sender, messageType, param);

        if (messageType == (int)MessageType.VonGuuSwitch)
        {
            VonGuuSwitchMessageInfo info = param as VonGuuSwitchMessageInfo;
            if (info != null)
            {
                if (info.IsLeft == true)
                {
                    this.leftLight.CurrentAnimation = info.IsActive ? (int)Sp_boss_vonguuAnimList.VonguuDoorlampleftonIdle : (int)Sp_boss_vonguuAnimList.VonguuDoorlampleftoffIdle;
                }
                else
                {
                    this.rightLight.CurrentAnimation = info.IsActive ? (int)Sp_boss_vonguuAnimList.VonguuDoorlamprightonIdle : (int)Sp_boss_vonguuAnimList.VonguuDoorlamprightoffIdle;
                }
            }
        }
    }

    /// <summary>
    /// Tints the machine, bellows, crushers and lamps. The door, traps, beams, electric overlays
    /// and track keep their own color.
    /// </summary>
    private void SetAnimColor(Color color)
    {
        Animator.AnimColor = color;
        leftBellowsAnim.AnimColor = color;
        rightBellowsAnim.AnimColor = color;
        topCrusher.AnimColor = color;
        bottomCrusher.AnimColor = color;
        leftLight.AnimColor = color;
        rightLight.AnimColor = color;
    }
    
    /// <summary>
    /// Returns the world position of the trap corner closest to the given point, comparing squared
    /// distances. For example, a point at the machine's position plus (40, 40) picks the (31, 31)
    /// corner. On equal distances the earlier corner in TRAP_OFFSETS wins.
    /// </summary>
    public Vector3 FindEggSpawnPosition(Vector3 ringPosition)
    {
        Vector3 trapNearestToRing = this.Position;
        float nearestDistanceSq = float.MaxValue;
        for (int i = 0; i < TRAP_OFFSETS.Length; ++i)
        {
            Vector3 trapPosition = this.Position + TRAP_OFFSETS[i].ToVector3();
            float distSq = Vector3.DistanceSquared(ringPosition, trapPosition);
            if (distSq < nearestDistanceSq)
            {
                trapNearestToRing = trapPosition;
                nearestDistanceSq = distSq;
            }
        }
        return trapNearestToRing;
    }
    
    /// <summary>
    /// Spawns two dust puffs at DustOffset, one mirrored, so the dust spreads both ways. They draw
    /// at +0.2, in line with the track.
    /// </summary>
    private void SpawnShockDust()
    {
        GameFX m1 = GameFX.Spawn(GameFX.Types.DesertDust, Position + DustOffset);
        m1.SetPriorityOverride(GetRenderPriority() + 0.2f);

        GameFX m2 = GameFX.Spawn(GameFX.Types.DesertDust, Position + DustOffset);
        m2.Animator.HorizontalFlipped = true;
        m2.SetPriorityOverride(GetRenderPriority() + 0.2f);
    }

    /// <summary>
    /// Idle does nothing. The machine waits here for the controller's next request.
    /// </summary>
    private void StateIdle(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Tick:
            break;
        }
    }

    /// <summary>
    /// Starts a vertical move with the lowered values, and the playfield contact detects the
    /// landing. The landing effects are guarded by stateDurationTimer == 0: on the landing tick
    /// motion stops and the timer starts climbing in that same tick, so later ticks skip the
    /// effects. After LoweredPauseDuration of standing still, Lowered is entered.
    /// </summary>
    private void StateGoingLowered(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_turns, -1);

            BodyComponent.Displacement.Acceleration = new Vector3(0f, LoweredAcceleration, 0f);
			BodyComponent.Displacement.Speed = new Vector3(0f, LoweredSpeed, 0f);
            BodyComponent.Displacement.MaxSpeed = new Vector3(0f, LoweredMaxSpeed, 0f);

            stateDurationTimer = 0f;

            break;

        case FSM.StateStep.Tick:

            if (BodyComponent.PlayfieldCollision.Y != 0f &&
                stateDurationTimer == 0f)
            {
                BodyComponent.Displacement.Acceleration = Vector3.Zero;
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                SpawnShockDust();

                AudioManager.Singleton.PlaySound((int)SndID.VonGuu_machineStomp, -1);

                Scene2d.Active.ApplyGeneralCameraShake(new Vector2(10, 10), .5f);
            }

            // A zero MaxSpeed is how this state tells that the landing has happened.
            if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
            {
                stateDurationTimer += deltaTime;

                if (stateDurationTimer >= LoweredPauseDuration)
                {
                    fsm.ChangeState((byte)States.Lowered);
                }
            }

            break;
        }
    }

    /// <summary>
    /// Plays the bellows pre-shoot, then holds the shoot animation so IsPreShootDone turns true. On
    /// Exit the bellows switch to post-shoot, which Tick returns to idle.
    /// </summary>
    private void StateLowered(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_preBullets, -1);

            leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPreshoot;
            rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPreshoot;

            break;
        case FSM.StateStep.Tick:

            if (leftBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPreshoot &&
                leftBellowsAnim.Finished)
            {
                leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftShoot;
            }

            if (rightBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPreshoot &&
                rightBellowsAnim.Finished)
            {
                rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightShoot;
            }

            break;

        case FSM.StateStep.Exit:

            leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPostshoot;
            rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPostshoot;

            break;
        }
    }

    /// <summary>
    /// Same pattern as the lowered move with the raised values, but the dust appears on the far
    /// side, flipped vertically. There is no timer guard here, so the stop, dust, sound and shake
    /// run on every tick that reports playfield contact. The pause to Raised starts once motion has
    /// stopped.
    /// </summary>
    private void StateGoingRaised(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_turns, -1);

            BodyComponent.Displacement.Acceleration = new Vector3(0f, RaisedAcceleration, 0f);
			BodyComponent.Displacement.Speed = new Vector3(0f, RaisedSpeed, 0f);
            BodyComponent.Displacement.MaxSpeed = new Vector3(0f, RaisedMaxSpeed, 0f);

            stateDurationTimer = 0f;

            break;

        case FSM.StateStep.Tick:

            if (BodyComponent.PlayfieldCollision.Y != 0f)
            {
                Vector3 offset = -DustOffset + new Vector3(0, 8, 0);
                GameFX m1 = GameFX.Spawn(GameFX.Types.DesertDust, Position + offset);
                m1.Animator.VerticalFlipped = true;
                m1.SetPriorityOverride(GetRenderPriority() + 0.2f);

                GameFX m2 = GameFX.Spawn(GameFX.Types.DesertDust, Position + offset);
                m2.Animator.HorizontalFlipped = true;
                m2.Animator.VerticalFlipped = true;
                m2.SetPriorityOverride(GetRenderPriority() + 0.2f);

                BodyComponent.Displacement.Acceleration = Vector3.Zero;
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                AudioManager.Singleton.PlaySound((int)SndID.VonGuu_machineStomp, -1);

                Scene2d.Active.ApplyGeneralCameraShake(new Vector2(10, 10), .5f);
            }

            if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
            {
                stateDurationTimer += deltaTime;

                if (stateDurationTimer >= RaisedPauseDuration)
                {
                    fsm.ChangeState((byte)States.Raised);
                }
            }

            break;
        }
    }

    /// <summary>
    /// Runs the trap open and close animations once, then leaves the traps closed while the state
    /// stays Raised.
    /// </summary>
    private void StateRaised(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_RingCoverShot, -1);

            trap.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuTrapOpening;
            break;

        case FSM.StateStep.Tick:

            // Opening and closing are chained by checking Finished, and the two checks are ordered
            // so each tick advances at most one step, except when closing finishes at once.
            if (trap.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuTrapOpening &&
                trap.Finished)
            {
                trap.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuTrapClosing;
            }

            if (trap.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuTrapClosing &&
                trap.Finished)
            {
                trap.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuTrapClosed;
            }

            break;
        }
    }

    /// <summary>
    /// Turns off displacement physics and moves the body directly, with a quadratic ease from its
    /// captured position to InitialPosition over GotoMiddleDuration, then goes to Idle. Exit turns
    /// physics back on, whichever way the state is left.
    /// </summary>
    private void StateGoingMiddleIntro(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:
            
            BodyComponent.Displacement.Enabled = false;
            stateDurationTimer = 0f;
            startPosition = BodyComponent.Position;
            break;

        case FSM.StateStep.Tick:
            
            BodyComponent.Position = ParisMath.EaseTo(startPosition, InitialPosition, stateDurationTimer / GotoMiddleDuration, EasingType.Quadratic);
            stateDurationTimer += deltaTime;
            if (stateDurationTimer >= GotoMiddleDuration)
            {
                fsm.ChangeState((byte)States.Idle);
            }
            break;

        case FSM.StateStep.Exit:
            
            BodyComponent.Displacement.Enabled = true;
            break;
        }
    }

    /// <summary>
    /// Like the intro return, but after the ease it holds for MiddlePauseDuration before the beam
    /// attack. The defaults give 1.3 + 0.7 = 2.0 s. The &lt;= check stops position writes once the
    /// ease time has passed, so the body stays put during the pause.
    /// </summary>
    private void StateGoingMiddle(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:
            
            BodyComponent.Displacement.Enabled = false;
            stateDurationTimer = 0f;
            startPosition = BodyComponent.Position;
            break;

        case FSM.StateStep.Tick:
            if (stateDurationTimer <= GotoMiddleDuration)
            {
                BodyComponent.Position = ParisMath.EaseTo(startPosition, InitialPosition, stateDurationTimer / GotoMiddleDuration, EasingType.Quadratic);
            }
            stateDurationTimer += deltaTime;
            if (stateDurationTimer >= GotoMiddleDuration + MiddlePauseDuration)
            {
                fsm.ChangeState((byte)States.MiddleBeam);
            }
            break;

        case FSM.StateStep.Exit:
            
            BodyComponent.Displacement.Enabled = true;
            break;
        }
    }

    /// <summary>
    /// The beam attack runs in four sub-phases: warning, expand, active and retract. Enter measures
    /// each beam's target with a raycast relative to the beam start that Render set last frame,
    /// replays the beam animations hidden, and enables zero-width hit bodies at each start, as tall
    /// as the middle frame.
    /// </summary>
    private void StateMiddleBeam(FSM.StateStep stateStep, float deltaTime)
    {
        Vector2 leftStart;
        Vector2 rightStart;
        Rectangle leftRect;
        Rectangle rightRect;
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            this.middleState = MiddleState.Warning;
            this.stateDurationTimer = 0f;
            this.leftBeamEnd = -BEAM_START;
            this.rightBeamEnd = BEAM_START;
            
            this.leftBeam.Visible = false;
            this.leftBeam.StartAnimator.Replay();
            this.leftBeam.MidAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamMiddleCycle;
            this.leftBeam.MidAnimator.Replay();
            this.leftBeam.EndAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamattackSplashCycle;
            this.leftBeam.EndAnimator.Replay();

            this.rightBeam.Visible = false;
            this.rightBeam.StartAnimator.Replay();
            this.rightBeam.MidAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamMiddleCycle;
            this.rightBeam.MidAnimator.Replay();
            this.rightBeam.EndAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamattackSplashCycle;
            this.rightBeam.EndAnimator.Replay();
            
            this.leftBeamCollision = this.FindCollisionEnd(-Vector2.UnitX) - this.leftBeam.StartPosition;
            this.rightBeamCollision = this.FindCollisionEnd(Vector2.UnitX) - this.rightBeam.StartPosition;

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_WarningLaserAttack, -1);
            
            this.leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPreshootbeam;
            this.rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPreshootbeam;
            
            this.bodies[(int)BodySegments.LeftBeam].Enabled = true;
            leftStart = this.leftBeam.StartPosition + new Vector2(0, leftBeam.MidAnimator.CurrentFrame.pos.Y);
            this.bodies[(int)BodySegments.LeftBeam].CollisionRect = new Rectangle((int)leftStart.X, (int)leftStart.Y, 0, leftBeam.MidAnimator.CurrentFrame.rect.Height);
            
            this.bodies[(int)BodySegments.RightBeam].Enabled = true;
            rightStart = this.rightBeam.StartPosition + new Vector2(0, rightBeam.MidAnimator.CurrentFrame.pos.Y);
            this.bodies[(int)BodySegments.RightBeam].CollisionRect = new Rectangle((int)rightStart.X, (int)rightStart.Y, 0, rightBeam.MidAnimator.CurrentFrame.rect.Height);
            break;

        case FSM.StateStep.Tick:

            switch (this.middleState)
            {
            // The bellows go to the shoot animation when their beam pre-shoot finishes. After
            // BeamWarningDuration both beams become visible and expansion starts.
            case MiddleState.Warning:

                if (leftBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPreshootbeam &&
                    leftBellowsAnim.Finished)
                {
                    leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftShoot;
                }

                if (rightBellowsAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPreshootbeam &&
                    rightBellowsAnim.Finished)
                {
                    rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightShoot;
                }

                this.stateDurationTimer += deltaTime;
                if (this.stateDurationTimer >= this.BeamWarningDuration)
                {
                    this.leftBeam.Visible = true;
                    this.leftBeam.StartAnimator.Visible = true;
                    this.leftBeam.MidAnimator.Visible = true;
                    this.leftBeam.EndAnimator.Visible = true;

                    this.rightBeam.Visible = true;
                    this.rightBeam.StartAnimator.Visible = true;
                    this.rightBeam.MidAnimator.Visible = true;
                    this.rightBeam.EndAnimator.Visible = true;

                    this.middleState = MiddleState.Expand;
                    this.stateDurationTimer = 0f;
                }
                break;

            // The ends are eased from ±BEAM_START to the raycast targets. The left rectangle
            // starts at start.X + leftBeamEnd.X and spans -leftBeamEnd.X; for example, with a
            // start at x 500 and an end offset of -200 it covers 300 to 500. The right one keeps
            // its X and widens to rightBeamEnd.X.
            case MiddleState.Expand:

                this.leftBeamEnd = ParisMath.EaseTo(-BEAM_START, this.leftBeamCollision, this.stateDurationTimer / this.BeamExpandDuration);
                this.rightBeamEnd = ParisMath.EaseTo(BEAM_START, this.rightBeamCollision, this.stateDurationTimer / this.BeamExpandDuration);

                leftRect = this.bodies[(int)BodySegments.LeftBeam].CollisionRect;
                this.bodies[(int)BodySegments.LeftBeam].CollisionRect = new Rectangle((int)(this.leftBeam.StartPosition.X + this.leftBeamEnd.X), leftRect.Y,
                    (int)(-this.leftBeamEnd.X), leftRect.Height);

                rightRect = this.bodies[(int)BodySegments.RightBeam].CollisionRect;
                this.bodies[(int)BodySegments.RightBeam].CollisionRect = new Rectangle(rightRect.X, rightRect.Y,
                    (int)this.rightBeamEnd.X, rightRect.Height);

                this.stateDurationTimer += deltaTime;
                if (this.stateDurationTimer >= this.BeamExpandDuration)
                {
                    this.leftBeam.EndAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamSplashCycle;
                    this.rightBeam.EndAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamSplashCycle;
                    this.middleState = MiddleState.Active;
                    this.stateDurationTimer = 0f;
                }
                break;

            // Holds the fully extended beams for a quarter of MiddleDuration minus the warning,
            // expand and retract times. It then disables the hit bodies, plays post-shoot on the
            // bellows, hides the spout and splash and switches the middle piece to its death
            // animation.
            case MiddleState.Active:

                this.stateDurationTimer += deltaTime;
                if (this.stateDurationTimer >= this.MiddleDuration / 4f - (this.BeamWarningDuration + this.BeamExpandDuration + this.BeamRetractDuration))
                {
                    this.middleState = MiddleState.Retract;
                    this.stateDurationTimer = 0f;
                    this.bodies[(int)BodySegments.LeftBeam].Enabled = false;
                    this.bodies[(int)BodySegments.RightBeam].Enabled = false;
                    
                    this.leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPostshoot;
                    this.rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPostshoot;

                    this.leftBeam.StartAnimator.Visible = false;
                    this.leftBeam.MidAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamMiddleCycledeath;
                    this.leftBeam.EndAnimator.Visible = false;

                    this.rightBeam.StartAnimator.Visible = false;
                    this.rightBeam.MidAnimator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBeamMiddleCycledeath;
                    this.rightBeam.EndAnimator.Visible = false;
                }
                break;

            // After BeamRetractDuration the attack ends in Idle if a laser scan was requested,
            // otherwise it hands over to the crusher warning.
            case MiddleState.Retract:

                this.stateDurationTimer += deltaTime;
                if (this.stateDurationTimer >= this.BeamRetractDuration)
                {
                    if (this.needToGetReadyForLaserScan == true)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    else
                    {
                        fsm.ChangeState((byte)States.MiddleElectricityWarning);
                    }
                }
                break;
            }
            break;

        // Hides the beams, plays post-shoot and disables the beam bodies on any exit, including a
        // state change requested from outside in the middle of the attack.
        case FSM.StateStep.Exit:

            this.leftBeam.Visible = false;
            this.rightBeam.Visible = false;

            this.leftBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsleftPostshoot;
            this.rightBellowsAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuBellowsrightPostshoot;

            this.bodies[(int)BodySegments.LeftBeam].Enabled = false;
            this.bodies[(int)BodySegments.RightBeam].Enabled = false;
            break;
        }
    }

    /// <summary>
    /// Spawns four smoke puffs, flipped to face out from each corner, plays a sound, and after a
    /// fixed 0.5 s starts the crusher attack.
    /// </summary>
    private void StateMiddleElectricityWarning(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            this.stateDurationTimer = 0f;

            GameFX m1 = GameFX.Spawn(GameFX.Types.MachineSmoke, Position + TopLeftWarningSmokePosition);
            m1.Animator.HorizontalFlipped = true;

            GameFX m2 = GameFX.Spawn(GameFX.Types.MachineSmoke, Position + TopRightWarningSmokePosition);

            GameFX m3 = GameFX.Spawn(GameFX.Types.MachineSmoke, Position + BottomLeftWarningSmokePosition);
            m3.Animator.HorizontalFlipped = true;
            m3.Animator.VerticalFlipped = true;

            GameFX m4 = GameFX.Spawn(GameFX.Types.MachineSmoke, Position + BottomRightWarningSmokePosition);
            m4.Animator.VerticalFlipped = true;
			
			AudioManager.Singleton.PlaySound((int)SndID.VonGuu_TurnLightBarrels, -1);
            break;

        case FSM.StateStep.Tick:
            
            this.stateDurationTimer += deltaTime;
            if (this.stateDurationTimer >= 0.5f)
            {
                fsm.ChangeState((byte)States.MiddleElectricity);
            }
            break;
        }
    }

    /// <summary>
    /// The crusher attack: the crushers expand to the ceiling and floor, hold, then retract. Enter
    /// raycasts up and down from the machine centre and expresses the hits relative to the crusher
    /// positions from last frame's Render, pulled 8 pixels back. It shows the electric overlays and
    /// enables zero-height hit bodies at each crusher, as wide as its frame.
    /// </summary>
    private void StateMiddleElectricity(FSM.StateStep stateStep, float deltaTime)
    {
        Vector2 topRectPos;
        Vector2 bottomRectPos;
        Rectangle topRect;
        Rectangle bottomRect;
		Vector3 gfxPosition;
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            this.topCrusherCollision = this.FindCollisionEnd(-Vector2.UnitY) - topCrusher.Position2D + new Vector2(0, 8);
            this.bottomCrusherCollision = this.FindCollisionEnd(Vector2.UnitY) - bottomCrusher.Position2D - new Vector2(0, 8);
            this.middleState = MiddleState.Expand;
            this.stateDurationTimer = 0f;

            this.bodies[(int)BodySegments.TopCrusher].Enabled = true;

            this.electricTopCrusher.Visible = true;
            topRectPos = this.topCrusher.Position2D + new Vector2(this.topCrusher.CurrentFrame.pos.X, 0);
            this.bodies[(int)BodySegments.TopCrusher].CollisionRect = new Rectangle((int)topRectPos.X, (int)topRectPos.Y,
                this.topCrusher.CurrentFrame.rect.Width, 0);
            // The top rectangle grows upward, so its original top edge is kept and the rectangle
            // is rebuilt from it every tick.
            this.topRectStartY = topRectPos.Y;

            this.bodies[(int)BodySegments.BottomCrusher].Enabled = true;

            this.electricBottomCrusher.Visible = true;
            bottomRectPos = this.bottomCrusher.Position2D + new Vector2(this.bottomCrusher.CurrentFrame.pos.X, 0);
            this.bodies[(int)BodySegments.BottomCrusher].CollisionRect = new Rectangle((int)bottomRectPos.X, (int)bottomRectPos.Y,
                this.bottomCrusher.CurrentFrame.rect.Width, 0);
            
            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_ElecStomperIn, -1);
            break;

        case FSM.StateStep.Tick:
            switch (this.middleState)
            {
            // Eases both offsets from zero to their targets. The top rectangle's Y is
            // topRectStartY plus the negative offset, with a height equal to the distance moved;
            // for example, a start of 200 and an offset of -120 gives Y 80 and height 120. The
            // bottom rectangle keeps its Y and gets taller.
            case MiddleState.Expand:

                this.topCrusherEnd = ParisMath.EaseTo(Vector2.Zero, this.topCrusherCollision, this.stateDurationTimer / this.CrusherExpandDuration);
                this.bottomCrusherEnd = ParisMath.EaseTo(Vector2.Zero, this.bottomCrusherCollision, this.stateDurationTimer / this.CrusherExpandDuration);

                topRect = this.bodies[(int)BodySegments.TopCrusher].CollisionRect;
                this.bodies[(int)BodySegments.TopCrusher].CollisionRect = new Rectangle(topRect.X, (int)(this.topRectStartY + this.topCrusherEnd.Y),
                    topRect.Width, (int)(-this.topCrusherEnd.Y));                

                bottomRect = this.bodies[(int)BodySegments.BottomCrusher].CollisionRect;
                this.bodies[(int)BodySegments.BottomCrusher].CollisionRect = new Rectangle(bottomRect.X, bottomRect.Y,
                    bottomRect.Width, (int)this.bottomCrusherEnd.Y);

                this.stateDurationTimer += deltaTime;
                // On full extension, dust bursts at the top and bottom edges of the rectangles
                // from this tick, the camera shakes, and the hold phase begins.
                if (this.stateDurationTimer >= this.CrusherExpandDuration)
                {
					gfxPosition = new Vector3(Position.X, topRect.Y - 8, 0);
                    GameFX m1 = GameFX.Spawn(GameFX.Types.DesertDust, gfxPosition);
                    m1.Animator.VerticalFlipped = true;
                    m1.SetPriorityOverride(GetRenderPriority() + 0.2f);
                    
                    GameFX m2 = GameFX.Spawn(GameFX.Types.DesertDust, gfxPosition);
                    m2.Animator.HorizontalFlipped = true;
                    m2.Animator.VerticalFlipped = true;
                    m2.SetPriorityOverride(GetRenderPriority() + 0.2f);

					gfxPosition = new Vector3(Position.X, bottomRect.Y + bottomRect.Height + 24, 0);
                    GameFX m3 = GameFX.Spawn(GameFX.Types.DesertDust, gfxPosition);
                    m3.SetPriorityOverride(GetRenderPriority() + 0.2f);
                    
                    GameFX m4 = GameFX.Spawn(GameFX.Types.DesertDust, gfxPosition);
                    m4.Animator.HorizontalFlipped = true;
                    m4.SetPriorityOverride(GetRenderPriority() + 0.2f);

                    Scene2d.Active.ApplyGeneralCameraShake(new Vector2(13, 13), .5f);

                    this.middleState = MiddleState.Active;
                    this.stateDurationTimer = 0f;
                }
                break;

            // The hold lasts a quarter of MiddleDuration minus both crusher durations. A negative
            // result makes retraction start on the first Active tick.
            case MiddleState.Active:

                this.stateDurationTimer += deltaTime;

                if (this.stateDurationTimer >= this.MiddleDuration / 4f - (this.CrusherExpandDuration + this.CrusherRetractDuration))
                {
                    this.MiddleStateRetract_Enter();
                }
                break;

            // Eases from the extents captured at retract start back to zero and shrinks the
            // rectangles the same way. It then goes to Idle if a laser scan was requested,
            // otherwise back to the beam attack, so the two attacks alternate.
            case MiddleState.Retract:
                
                this.topCrusherEnd = ParisMath.EaseTo(this.topCrusherStartPosition, Vector2.Zero, this.stateDurationTimer / this.CrusherRetractDuration);
                
                this.bottomCrusherEnd = ParisMath.EaseTo(this.bottomCrusherStartPosition, Vector2.Zero, this.stateDurationTimer / this.CrusherRetractDuration);

                topRect = this.bodies[(int)BodySegments.TopCrusher].CollisionRect;
                this.bodies[(int)BodySegments.TopCrusher].CollisionRect = new Rectangle(topRect.X, (int)(this.topRectStartY + this.topCrusherEnd.Y),
                    topRect.Width, (int)(-this.topCrusherEnd.Y));

                bottomRect = this.bodies[(int)BodySegments.BottomCrusher].CollisionRect;
                this.bodies[(int)BodySegments.BottomCrusher].CollisionRect = new Rectangle(bottomRect.X, bottomRect.Y,
                    bottomRect.Width, (int)this.bottomCrusherEnd.Y);
                

                this.stateDurationTimer += deltaTime;
                if (this.stateDurationTimer >= this.CrusherRetractDuration)
                {
                    if (this.needToGetReadyForLaserScan == true)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    else
                    {
                        fsm.ChangeState((byte)States.MiddleBeam);
                    }
                }
                break;
            }
            break;

        // Snaps the crushers back to rest, hides the overlays and disables both hit bodies on any
        // exit.
        case FSM.StateStep.Exit:

            this.topCrusherEnd = Vector2.Zero;
            this.bottomCrusherEnd = Vector2.Zero;

            this.electricTopCrusher.Visible = false;
            this.electricBottomCrusher.Visible = false;

            this.bodies[(int)BodySegments.TopCrusher].Enabled = false;
            this.bodies[(int)BodySegments.BottomCrusher].Enabled = false;
            break;
        }
    }

    /// <summary>
    /// Captures the current crusher extents as the retract start and restarts the timer. When
    /// called from GetReadyForLaserScan in the middle of an expansion, the crushers ease back from
    /// where they stopped instead of jumping.
    /// </summary>
    private void MiddleStateRetract_Enter()
    {
        AudioManager.Singleton.PlaySound((int)SndID.VonGuu_ElecStomperOut, -1);
            
        this.topCrusherStartPosition = this.topCrusherEnd;
        this.bottomCrusherStartPosition = this.bottomCrusherEnd;
        this.middleState = MiddleState.Retract;
        this.stateDurationTimer = 0f;
    }
    
    /// <summary>
    /// Plays the door opening once, then hides the door and returns to Idle.
    /// </summary>
    private void StateOpenDoorIntro(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_dooropening, -1);

            this.doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorOpening;
            break;

        case FSM.StateStep.Tick:

            if (this.doorAnim.Finished == true)
            {
                this.doorAnim.Visible = false;
                fsm.ChangeState((byte)States.Idle);
            }
            break;
        }
    }

    /// <summary>
    /// Chains the emptying and opening animations through Finished checks, hides the door after the
    /// opening, then returns to Idle.
    /// </summary>
    private void StateOpenDoor(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuuEmptyingLiquid, -1);

            this.doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorEmptying;
            break;

        case FSM.StateStep.Tick:

            if (this.doorAnim.Finished == true)
            {
                if (this.doorAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuDoorEmptying)
                {
                    AudioManager.Singleton.PlaySound((int)SndID.VonGuu_dooropening, -1);
                    this.doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorOpening;
                }
                else if (this.doorAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuDoorOpening)
                {
                    this.doorAnim.Visible = false;
                    fsm.ChangeState((byte)States.Idle);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Shows the door again and chains closing, closed and filled. The state returns to Idle as
    /// soon as filled begins, without waiting for it to finish.
    /// </summary>
    private void StateCloseDoor(FSM.StateStep stateStep, float deltaTime)
    {

        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            this.doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorClosing;
            this.doorAnim.Visible = true;
            break;

        case FSM.StateStep.Tick:

            if (this.doorAnim.Finished == true)
            {
                if (this.doorAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuDoorClosing)
                {
                    this.doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorClose;
                }
                else if (this.doorAnim.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuDoorClose)
                {
                    this.doorAnim.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuDoorFilled;
                    fsm.ChangeState((byte)States.Idle);
                }
            }
            break;
        }
    }

	/// <summary>
	/// Explosion sound pacing. Reset clears both, so the first small explosion sound plays on the
	/// first tick of MachineExplode.
	/// </summary>
	private float explodeSoundTimer;
	private	bool explodeBigSoundPlayed;
	
    /// <summary>
    /// Death sequence. With the defaults, small explosion sounds play from 0 s and the flash stages
    /// run from 2.0 to 3.0 s. The second big sound plays at 3 s, after which the small sounds stop,
    /// and GoingCrashed starts at 4 s. The timer is advanced at the end of each tick, so every
    /// check compares against the previous tick's time.
    /// </summary>
    private void StateMachineExplode(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

			// Disables every hazard body but keeps the main body, which GoingCrashed still needs
			// for landing.
			for (int i = 0; i < this.bodies.Count; ++i)
			{
				if (this.bodies[i] != this.BodyComponent)
				{
					this.bodies[i].Enabled = false;
				}
			}
			
            this.doorAnim.Visible = false;

            SetAnimColor(DARK_COLOR);

            this.stateDurationTimer = 0f;

            // The big explosion effect covers the main body's current world hit box.
            Rectangle hitbox = this.BodyComponent.GetCollisionAtWorldPos();
            MegaBigExplosionFX.SpawnWithTimer(hitbox, DEATH_EXPLOSION_DURATION, BigExplosionFX.Patterns.BigWardroidBullet);

            AudioManager.Singleton.PlaySound((int)SndID.EnergyExplosionBig, -1);
			
            this.explosionState = ExplosionState.FlashingIn;
            this.explosionStateDuration = 0f;
            break;

        case FSM.StateStep.Tick:

			if (this.stateDurationTimer >= DEATH_EXPLOSION_DURATION && this.explodeBigSoundPlayed == false)
			{
				AudioManager.Singleton.PlaySound((int)SndID.EnergyExplosionBig, -1);
				this.explodeBigSoundPlayed = true;
			}
			
			// Small explosion sounds repeat at random intervals of 0.12 to 0.16 s until the second
			// big sound has played.
			this.explodeSoundTimer -= deltaTime;
			if (this.explodeSoundTimer < 0 && this.explodeBigSoundPlayed == false)
			{
				AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.ExplosionSmall, (int)SndID.ExplosionSmall), -1);
				this.explodeSoundTimer = 0.12f + (float)ParisMath.GetRandom() * 0.04f;
			}
			
            // The flash overlay is already set to FlashingIn from Enter, but its clock stays at
            // zero, and so its alpha stays at 0, until half the explosion time has passed.
            if (this.stateDurationTimer >= this.MachineExplosionDuration / 2f)
            {

                switch (this.explosionState)
                {
                case ExplosionState.FlashingIn:

                    if (this.explosionStateDuration >= this.ExplosionFlashingInDuration)
                    {
                        this.explosionStateDuration = 0f;
                        this.explosionState = ExplosionState.Flashed;
                    }
                    break;

                // At the end of the full flash, the machine switches to its breaking animation and
                // a broken rail, and the lamps, crushers and bellows are hidden, so only the
                // machine is overlaid while the flash fades out.
                case ExplosionState.Flashed:

                    if (this.explosionStateDuration >= this.ExplosionFlashedDuration)
                    {
                        Animator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuMachineBreaking;
                        this.track.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuRailBroken;
                        this.leftLight.Visible = false;
                        this.rightLight.Visible = false;
                        this.topCrusher.Visible = false;
                        this.bottomCrusher.Visible = false;
                        this.leftBellowsAnim.Visible = false;
                        this.rightBellowsAnim.Visible = false;
                        
                        this.explosionState = ExplosionState.FlashingOut;
                        this.explosionStateDuration = 0f;
                    }
                    break;

                case ExplosionState.FlashingOut:

                    if (this.explosionStateDuration >= this.ExplosionFlashingOutDuration)
                    {
                        this.explosionState = ExplosionState.BrokenMachineVisible;
                        this.explosionStateDuration = 0f;
                    }
                    break;
                case ExplosionState.BrokenMachineVisible:
                    break;
                }

                // Once breaking finishes, the broken loop starts, and Tick then plays its sound
                // whenever frame 0 comes up.
                if (Animator.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuMachineBreaking &&
                    Animator.Finished == true)
                {
                    Animator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuMachineBrocken;
                }

                explosionStateDuration += deltaTime;
            }

            if (this.stateDurationTimer >= this.MachineExplosionDuration)
            {
                fsm.ChangeState((byte)States.GoingCrashed);
            }

            stateDurationTimer += deltaTime;
            break;
        }
    }

    /// <summary>
    /// Re-enables the main body and drops with the crashed values until the playfield stops it. The
    /// landing gives a stronger shake than normal moves, dust, and the switch to Crashed. Exit
    /// disables the body again. GetAttackBox and GetSecondaryAttackBox return empty in this state,
    /// so the falling machine deals no damage.
    /// </summary>
    private void StateGoingCrashed(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_turns, -1);

            BodyComponent.Enabled = true;
            BodyComponent.Displacement.Acceleration = new Vector3(0f, CrashedAcceleration, 0f);
			BodyComponent.Displacement.Speed = new Vector3(0f, CrashedSpeed, 0f);
            BodyComponent.Displacement.MaxSpeed = new Vector3(0f, CrashedMaxSpeed, 0f);

            this.SetAnimColor(DARK_COLOR);
            
            break;

        case FSM.StateStep.Tick:

            if (BodyComponent.PlayfieldCollision.Y != 0f)
            {
                BodyComponent.Displacement.Acceleration = Vector3.Zero;
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                AudioManager.Singleton.PlaySound((int)SndID.VonGuu_machineStomp, -1);

                Scene2d.Active.ApplyGeneralCameraShake(new Vector2(20, 20), .5f);

                this.SpawnShockDust();

                fsm.ChangeState((byte)States.Crashed);
            }
            break;

        case FSM.StateStep.Exit:
			this.BodyComponent.Enabled = false;
            break;
        }
    }

    /// <summary>
    /// Final state: the body stays disabled and nothing updates. GoingCrashed becomes a no-op from
    /// here.
    /// </summary>
    private void StateCrashed(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:
			
			this.BodyComponent.Enabled = false;
			break;
        }
    }

    /// <summary>
    /// Disables the body, hides the door and fades the tinted parts from white to the dark tint
    /// over DisabledFadeDuration. For example, 0.25 s into 0.5 s gives the colour halfway. The
    /// timer keeps running, but the colour stops being written once the fade has ended.
    /// </summary>
    private void StateDisabled(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            BodyComponent.Enabled = false;
            doorAnim.Visible = false;

            this.stateDurationTimer = 0;

            SetAnimColor(Color.White);

            break;

        case FSM.StateStep.Tick:

            if (stateDurationTimer <= this.DisabledFadeDuration)
            {
                Color color = ParisMath.Lerp(Color.White, DARK_COLOR, ParisMath.Clamp(stateDurationTimer / this.DisabledFadeDuration, 0f, 1f));
                this.SetAnimColor(color);
            }

            stateDurationTimer += deltaTime;
            break;
        }
    }
    /// <summary>
    /// Clock for FromDisabledToNormal, cleared by Reset.
    /// </summary>
    private float fadeTimer;
    /// <summary>
    /// Has the signature of an FSM state handler. It fades from the dark tint back to white over
    /// DisabledFadeDuration, then enables the body on every tick after the fade ends.
    /// </summary>
    public void FromDisabledToNormal(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
        case FSM.StateStep.Enter:

            this.fadeTimer = 0;

            this.SetAnimColor(DARK_COLOR);

            break;

        case FSM.StateStep.Tick:

            if (fadeTimer <= this.DisabledFadeDuration)
            {
                Color color = ParisMath.Lerp(DARK_COLOR, Color.White, ParisMath.Clamp(fadeTimer / this.DisabledFadeDuration, 0f, 1f));
                this.SetAnimColor(color);
            }
            else
            {
                BodyComponent.Enabled = true;
            }

            fadeTimer += deltaTime;
            break;
        }
    }

    /// <summary>
    /// Shared ray for FindCollisionEnd, created on the first Reset and retargeted on every cast.
    /// </summary>
    private RayCastInfo ray;
    /// <summary>
    /// Top edge of the top crusher's hit rectangle when MiddleElectricity was entered. The expand
    /// and retract phases rebuild the rectangle upward from it.
    /// </summary>
    private float topRectStartY;
}
}

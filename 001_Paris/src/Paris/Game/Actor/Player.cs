/*
 * Defines the state of a player character driven by a MainController, as part of the partial
 * Player class built on Character. It holds constant tables for asset paths, hook and gun offsets
 * and the animation list, plus a large set of private timers and flags that last from frame to
 * frame. Most stat properties forward to a PlayerStatus object or to the SaveGame reached through
 * PlayerInfo. While either is absent they return zero or null and drop writes. Other properties
 * answer state questions by querying the state machine fsm, such as whether the player is held in
 * a cutscene, which render layer it uses and how it sorts against water. The constructor sets
 * defaults, Init loads the helper animators and fills the motion buffers, AddMessageLinks
 * registers message ids after the base links, and Uninit releases effect animators after the base
 * class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.Types;
using Paris.Game.Actor.FXs;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;
using Paris.Game.Cutscenes;
using Paris.Game.Data;
using Paris.Game.HUD;

using ParisEngine = Paris.Engine;

namespace Paris.Game.Actor
{
    [XmlInclude(typeof(List<PropertyVector2>))]
    [XmlInclude(typeof(Vector3))]
    [XmlInclude(typeof(Rectangle))]
    [XmlInclude(typeof(List<Rectangle>))]
    [XmlInclude(typeof(List<Vector2>))]
    [XmlInclude(typeof(List<Vector3>))]
    [global::System.ComponentModel.TypeConverter(typeof(GameObject2dConverter))]
    public partial class Player : Character
    {
        #region Constants

        /// <summary>
        /// Content paths of auxiliary animation sets. Init assigns WATER_SPLASH_FX, SHOCK_FX,
        /// RETICULE_ANIM and SLOWDOWN_METER_ANIM to the AnimationSetPath of their animators, each
        /// just before that animator's own Init call.
        /// </summary>
        private const string SPEECH_BUBBLE = "2d\\Animations\\Menu\\Bubble\\Bubble";
        private const string WATER_SPLASH_FX = "2d\\Animations\\GameObjects\\FX\\SplashEffects\\Splasheffects";
        private const string SHOCK_FX = "2d\\Animations\\GameObjects\\FX\\ElecShockFX\\Elecshockfx";
        private const string RETICULE_ANIM = "2d\\Animations\\Menu\\HUD\\Reticule\\Reticule";
        private const string SLOWDOWN_METER_ANIM = "2d\\Animations\\Menu\\HUD\\SlowmoMeter\\Slowmometer";

        /// <summary>
        /// Slowdown meter tuning. It covers a draw offset, time lengths for the recharge show,
        /// flash and fade phases, the recharge flash interval, and the fill, recharge flash and
        /// toggle colours. The offsets and colours are static readonly because Vector2 and Color
        /// cannot be const.
        /// </summary>
        private static readonly Vector2 SLOWDOWN_METER_OFFSET = new Vector2(-25, -6);
        private const float SLOWDOWN_METER_RECHARGE_SHOW_DURATION = 0.22f;
        private const float SLOWDOWN_METER_RECHARGE_FLASH_DURATION = 0.18f;
        private const float SLOWDOWN_METER_RECHARGE_FLASH_INTERVAL = 0.04f;
        private static readonly Color SLOWDOWN_METER_FILL_COLOR = new Color(60, 206, 231);
        private static readonly Color SLOWDOWN_METER_RECHARGE_FLASH_COLOR = new Color(223, 244, 255);
        private const float SLOWDOWN_METER_TOGGLE_FLASH_DURATION = 0.04f;
        private static readonly Color SLOWDOWN_METER_TOGGLE_FILL_COLOR = new Color(111, 122, 255);
        private const float SLOWDOWN_METER_RECHARGE_FADE_DELAY = 0.04f;
        private const float SLOWDOWN_METER_RECHARGE_FADE_DURATION = 0.2f;

        /// <summary>
        /// Hook offsets, one row per direction in the order the trailing comments give, 15 rows in
        /// all. Each Zero row repeats the values of its plain direction, so ZeroUp equals Up at
        /// (28, -56). Every row has the same Z of -0.03.
        /// </summary>
        private static readonly Vector3 [] HOOK_OFFSETS =
        {
            new Vector3(28, -56, -0.03f),       // Up
            new Vector3(28, -15, -0.03f),       // Right
            new Vector3(28, -9, -0.03f),        // Down
            new Vector3(28, -24, -0.03f),       // UpLeft
            new Vector3(28, -16, -0.03f),       // Left
            new Vector3(28, -24, -0.03f),       // DownLeft
            new Vector3(28, -36, -0.03f),       // LeftUp
            new Vector3(28, -45, -0.03f),       // UpRight
            new Vector3(28, -22, -0.03f),       // DownRight
            new Vector3(28, -33, -0.03f),       // RightUp
            new Vector3(17, -20, -0.03f),       // RightDown
            new Vector3(28, -56, -0.03f),       // ZeroUp
            new Vector3(28, -15, -0.03f),       // ZeroRight
            new Vector3(28, -9, -0.03f),        // ZeroDown
            new Vector3(28, -16, -0.03f),       // ZeroLeft
        };
        /// <summary>
        /// Gun offsets in the same 15-row direction order as HOOK_OFFSETS, with the Zero rows again
        /// copying their plain direction, so ZeroRight equals Right at (36, -15). The Y values
        /// match the hook table except UpRight (-53 against -45) and RightDown (-21 against -20).
        /// The X values differ row by row.
        /// </summary>
        private static readonly Vector3[] GUN_OFFSETS =
        {
            new Vector3(27, -56, -0.03f),       // Up
            new Vector3(36, -15, -0.03f),       // Right
            new Vector3(26, -9, -0.03f),        // Down
            new Vector3(23, -24, -0.03f),       // UpLeft
            new Vector3(20, -16, -0.03f),       // Left
            new Vector3(34, -24, -0.03f),       // DownLeft
            new Vector3(18, -36, -0.03f),       // LeftUp
            new Vector3(30, -53, -0.03f),       // UpRight
            new Vector3(32, -22, -0.03f),       // DownRight
            new Vector3(33, -33, -0.03f),       // RightUp
            new Vector3(32, -21, -0.03f),       // RightDown
            new Vector3(27, -56, -0.03f),       // ZeroUp
            new Vector3(36, -15, -0.03f),       // ZeroRight
            new Vector3(26, -9, -0.03f),        // ZeroDown
            new Vector3(20, -16, -0.03f),       // ZeroLeft
        };

        private const float DAMAGE_OVER_TIME_DELAY = 0.6f;

        /// <summary>
        /// Public animation table. Its first fifteen entries are hook poses, matching the fifteen
        /// rows of the offset tables by count, and the first eleven follow the same direction
        /// order. Where an entry has an integer argument, entries with equal values share a group.
        /// Idle and Idle_Gun both carry Collection.Idle, Greeting reuses Collection.HurtChoc and
        /// DoubleJump_Begin reuses Collection.JumpBegin. The Pool_Gun_ and Pool_Hook_ sets use the
        /// literals 4 and 5.
        /// </summary>
        public static readonly AnimInfo[] PLAYER_ANIM_INFO = 
        {
            new AnimInfo("Hook_Up", 0), 
            new AnimInfo("Hook_Right", 0), 
            new AnimInfo("Hook_Down", 0), 
            new AnimInfo("Hook_UpLeft", 0), 
            new AnimInfo("Hook_Left", 0), 
            new AnimInfo("Hook_DownLeft", 0), 
            new AnimInfo("Hook_LeftUp", 0), 
            new AnimInfo("Hook_UpRight", 0), 
            new AnimInfo("Hook_DownRight", 0), 
            new AnimInfo("Hook_RightUp", 0),
            new AnimInfo("Hook_RightDown", 0), 
            new AnimInfo("Hook_Vertical", 0),
            new AnimInfo("Hook_Horizontal", 0), 
            new AnimInfo("Hook_HorizontalDown", 0), 
            new AnimInfo("Hook_HorizontalLeft", 0), 
            new AnimInfo("Idle", (int)Collection.Idle),
            new AnimInfo("Idle_Gun", (int)Collection.Idle),              
            new AnimInfo("Land_Soft",  (int)Collection.Land),
            new AnimInfo("Land_MediumSoft", (int)Collection.Land),
            new AnimInfo("Land_MediumHard"),
            new AnimInfo("Land_Hard"),
            new AnimInfo("Jump_Begin", (int)Collection.JumpBegin),
            new AnimInfo("Jump_Down"),                                   
            new AnimInfo("Jump_Up"),  
            new AnimInfo("Wallslide", (int)Collection.Wallslide),     
            new AnimInfo("Wallslide_Up"),       
            new AnimInfo("WallSlideHold"),       
            new AnimInfo("Walljump_UpLeft"),       
            new AnimInfo("Walljump_UpRight"),       
            new AnimInfo("HurtChoc", (int)Collection.HurtChoc),        
            new AnimInfo("Hurt_Down", (int)Collection.HurtDown),  
            new AnimInfo("Hurt_Up"),          
            new AnimInfo("Hurt_Left"),          
            new AnimInfo("Hurt_Right"),          
            new AnimInfo("Hurt_RightWithWatch"),          
            new AnimInfo("Hurt_LeftWithWatch"),  
            new AnimInfo("Roll", (int)Collection.Roll),      
            new AnimInfo("Dash_Begin", (int)Collection.DashBegin),             
            new AnimInfo("Dash_End", (int)Collection.DashEnd),         
            new AnimInfo("Dash_Ground", (int)Collection.DashGround),         
            new AnimInfo("Walk_Loop", (int)Collection.WalkLoop),                            
            new AnimInfo("Run_Stop", (int)Collection.RunStop),                        
            new AnimInfo("Run_Turn", (int)Collection.RunTurn),                        
            new AnimInfo("Climb_IdleFront"),                 
            new AnimInfo("Climb_IdleBack"),                   
            new AnimInfo("Climb_IdleRight"),                   
            new AnimInfo("Climb_IdleLeft"),                       
            new AnimInfo("Climb_Up"),       
            new AnimInfo("Climb_Down"),     
            new AnimInfo("Climb_Left"),        
            new AnimInfo("Climb_Right"),          
            new AnimInfo("Shot_0"),                        
            new AnimInfo("Shot_1"),                                                       
            new AnimInfo("Shot_2"),                           
            new AnimInfo("Shot_3"),                                           
            new AnimInfo("Stasis", (int)Collection.Stasis),  
            new AnimInfo("Sleeping", (int)Collection.Sleeping),            
            new AnimInfo("Potion", (int)Collection.Potion),           
            new AnimInfo("Pistol", (int)Collection.Pistol),           
            new AnimInfo("Pistol_Eject", (int)Collection.PistolEject),  
            new AnimInfo("Pistol_Load", (int)Collection.PistolLoad),  
            new AnimInfo("BubbleDamage", (int)Collection.BubbleDamage),      
            new AnimInfo("BubbleImmortal", (int)Collection.BubbleImmortal),        
            new AnimInfo("ScratchHead", (int)Collection.ScratchHead),        
            new AnimInfo("Boost_Idle", (int)Collection.BoostIdle),
            new AnimInfo("Boost_Begin", (int)Collection.BoostBegin),            
            new AnimInfo("Boost_Ground", (int)Collection.BoostGround),            
            new AnimInfo("Boost_Air", (int)Collection.BoostAir),            
            new AnimInfo("Boost_Jump", (int)Collection.BoostJump),
            new AnimInfo("Gun_Up", 1),
            new AnimInfo("Gun_UpDiag", 1),
            new AnimInfo("Gun_Right", 1),
            new AnimInfo("Gun_RightDiag", 1),
            new AnimInfo("Gun_Down", 1),
            new AnimInfo("Greeting", (int)Collection.HurtChoc),
            new AnimInfo("DoubleJump_Begin", (int)Collection.JumpBegin),
            new AnimInfo("DoubleJump"), 
            new AnimInfo("Defeat_Ground", (int)Collection.DefeatGround),
            new AnimInfo("Defeat_Fall", (int)Collection.DefeatFall),
            new AnimInfo("Fall_Loop", 2),
            new AnimInfo("Run_Loop", 2),
            new AnimInfo("HookAir_Up"),                   
            new AnimInfo("HookAir_Down"),                   
            new AnimInfo("HookAir_Left"),                   
            new AnimInfo("HookAir_Right"),                   
            new AnimInfo("HookAir_UpRight"),                   
            new AnimInfo("HookAir_UpLeft"),
            new AnimInfo("HookAir_DownRight"),
            new AnimInfo("HookAir_DownLeft"),
            new AnimInfo("Pool_Gun_Up", 4),
            new AnimInfo("Pool_Gun_UpRight", 4), 
            new AnimInfo("Pool_Gun_UpLeft", 4), 
            new AnimInfo("Pool_Gun_Right", 4), 
            new AnimInfo("Pool_Gun_Left", 4), 
            new AnimInfo("Pool_Gun_DownRight", 4), 
            new AnimInfo("Pool_Gun_DownLeft", 4), 
            new AnimInfo("Pool_Gun_Down", 4),                   
            new AnimInfo("Pool_Hook_Up", 5), 
            new AnimInfo("Pool_Hook_UpRight", 5), 
            new AnimInfo("Pool_Hook_UpLeft", 5), 
            new AnimInfo("Pool_Hook_Right", 5), 
            new AnimInfo("Pool_Hook_Left", 5), 
            new AnimInfo("Pool_Hook_DownRight", 5), 
            new AnimInfo("Pool_Hook_DownLeft", 5), 
            new AnimInfo("Pool_Hook_Down", 5), 
            new AnimInfo("Player_Door_Intro", 1),
            new AnimInfo("Player_Door_End")
        };

        #endregion

        #region Context variables

        #region Instance

        /// <summary>
        /// Per-player runtime state. These fields are private, so XmlSerializer leaves them out,
        /// unlike the public properties further down. underWater is tested first in ObjectPriority
        /// and outranks every state-machine check there.
        /// </summary>
        private bool underWater = false;
        private bool missionExitRequested = false;
        private bool missionExitSwitchedContext = false;
        private float hurtTimer = 0;
        private float hurtHeavyRetriggerTimer = 0;
        private int hurtKnockbackLevel = 0;
        private float blinkTimer = 0;
        private bool sentReady = false;
        /// <summary>
        /// These two invulnerability timers have no initializer, so they start at the C# default of
        /// 0, the same as the timers around them that are set to 0 explicitly.
        /// </summary>
        private float rollInvulnerabilityTimer;
        private float tempInvulnerabilityTimer;
        private float enterRoomDelayTimer = 0;
        private PathDirections enterRoomDirection;
        private bool hurtHeavyKnockback;
        private bool hurtHeavySecondaryKnockback;
        private bool blinkedOut = false;
        private bool hardLanding = false;
        private bool ignoreRequirements = false;
        private bool instadeath = false;
        private bool requestedNetworkSave = false;
        private float delayFall = 0.0f;
        private bool disableRandomization;

        private float delayControlInAir = 0.0f;

        /// <summary>
        /// Hook aiming and slowdown state. hookTarget and hookTargetBody hold the current hook
        /// object and its RigidBody, both null until one is chosen. The slowdown flags sit
        /// alongside the two meter timers.
        /// </summary>
        private float hookAimTimer = 0.0f;
        private bool hookAimActive = false;
        private GameObject2d hookTarget = null;
        private RigidBody hookTargetBody = null;
        private bool slowdownActive = false;
        private bool slowdownShouldRelease = false;
        private float slowdownMeterToggleTimer = 0f;
        private float slowdownMeterRechargeTimer = 0f;
        private Vector3 hookPropelDirection = Vector3.Zero;
        private int extraJumpCount = 0;
        private int extraDashCount = 0;
        private bool forcePowerJump = false;
        private bool enemyBounce = false;
        private float dustIntervalTimer = 0;
        /// <summary>
        /// The Rope is built with the constructor argument 30 and initialized in Init, together
        /// with the other helpers. ropeCount is an IntString kept next to it.
        /// </summary>
        private Rope rope = new Rope(30);
        private IntString ropeCount = new IntString();
        private int weaponShotPattern = 0;
        private float weaponCooldownTimer = 0;
        private float weaponInstabilityTimer = 0;
        private float weaponChargeTimer = 0;
        private bool subweaponSwitchPending = false;
        private bool fallShouldSpin;
        private float fallFallthroughTimer;
        private float lastBoostTimer;
        private bool forceMomentum;
        private bool justBoosted;
        private bool boostJumped;
        private float boostJumpTimeWindow;
        private Vector2 hookStartPos = Vector2.Zero;
        private float hookPreventTimer = 0;
        private bool shouldCheckForEndGameHardcoreCard = false;
        private Vector2 shotDirection = Vector2.Zero;

        /// <summary>
        /// SndID.Custom is the starting value for each remembered sound ID, used before any land,
        /// hurt or wall-slide sound has been picked. lastLandSoundRepetitions is paired with
        /// lastLandSoundID.
        /// </summary>
        private SndID lastLandSoundID = SndID.Custom;
        private int lastLandSoundRepetitions = 0;
        private SndID lastHurtSoundID = SndID.Custom;
        private SndID wallSlideSoundID = SndID.Custom;
        private float wallSlideSoundTimer = 0;
        private float wallSlideDustTimer = 0;
        private Vector2 wallSlideLastDirection = Vector2.Zero;

        /// <summary>
        /// The arm, helmet and cape each have an animator of their own. Init points all three at
        /// the player's own AnimationSet, so they draw from the same set as the body. armGunHide
        /// starts true, while every timer in this group starts at 0.
        /// </summary>
        private AnimatedObject2d armAnimator = new AnimatedObject2d();
        private Vector2 armAnimationOffset = Vector2.Zero;
        private bool armGunHide = true;
        private bool armGunRecoil = false;
        private float armGunAnimationTimer = 0;
        private float armHookAnimationTimer = 0;
        private float armHookShakeTimer = 0;
        private float armClosedAnimationTimer = 0;
        private bool hasPlayedAimLockSound = false;
        private bool previousCharged = false;

        private AnimatedObject2d helmetAnimator = new AnimatedObject2d();
        private float helmetInvulnerabilityTimer = 0;
        private float helmetSoundTimer = 0;
        private float helmetBubbleTimer = 0;
        private bool helmetWasEquipped = false;

        private AnimatedObject2d capeAnimator = new AnimatedObject2d();
        private int bodyAnimation = 0;
        private float bodyFlashAnimationTimer = 0;

        private bool canAimFreeze = true;
        private float aimFreezeCooldownTimer = 0;
        private float armAngle = 0;
        private bool hookPullRelease = false;
        private float hookPullPostReleaseTimer = 0;
        private Vector2 hookMouseAimPosition = Vector2.Zero;
        private Vector2 hookMouseBeforeMenuPosition = Vector2.Zero;
        private Vector2 lastLookDirection = Vector2.Zero;
        private Vector2 desiredLookDirection = Vector2.Zero;
        /// <summary>
        /// Seven-slot float buffer, allocated once when the player is constructed.
        /// </summary>
        private float[] controlBackBuffer = new float[7];

        private bool victoryDisableWipe = false;
        private float powerJump = 0;
        private float jumpBeginDuration = 0;
        private float wallJumpAnimationTimer = 0;
        private float fallPeakHeight = 0;
        private InAirPhase airPhase;
        private Anims currentAnim;

        /// <summary>
        /// cameraZone starts as Rectangle.Empty, and the offsets and positions below start at zero
        /// vectors.
        /// </summary>
        private Rectangle cameraZone = Rectangle.Empty;
        private Vector2 cameraOffset = Vector2.Zero;
        private Vector3 dropItemLocation = Vector3.Zero;
        private Vector3 previousPos = Vector3.Zero;

        /// <summary>
        /// interactionTarget is exposed read-only through InteractionTarget. nextInteractionTarget
        /// and interactionFocusTimer are kept beside it.
        /// </summary>
        private Door door;
        private IInteractionTarget interactionTarget;
        private IInteractionTarget nextInteractionTarget;
        private float interactionFocusTimer = 0;
        /// <summary>
        /// Set true by the first call to Init. Nothing shown here sets it back to false.
        /// </summary>
        private bool wasPreviouslyInitialized = false;
        private ItemSelectionHub itemSelectionHub;

        private float poisonEffectTimer = 0;
        private float poisonSoundTimer = 0;
        private float poisonBubbleTimer = 0;

        /// <summary>
        /// Pickup display animators. Init gives them the Pickups and Framing animation sets.
        /// pendingPickupItems is a list created with the player.
        /// </summary>
        private AnimatedObject2d collectionAnimator = new AnimatedObject2d();
        private AnimatedObject2d collectionContainerAnimator = new AnimatedObject2d();
        private CollectionAnimationPhase collectionAnimationPhase;
        private float collectionAnimationTimer = 0;
        private List<ItemInfo> pendingPickupItems = new List<ItemInfo>();

        /// <summary>
        /// Outro jump data: an anchor offset, a timer with its duration, three curve points (start,
        /// end, control), and landing sound settings that default to unmuted and SndID.Custom.
        /// </summary>
        private Vector3 outroAnchorOffset = Vector3.Zero;
        private float outroJumpTimer = 0;
        private float outroJumpDuration = 0;
        private Vector2 outroJumpCurveStart = Vector2.Zero;
        private Vector2 outroJumpCurveEnd = Vector2.Zero;
        private Vector2 outroJumpCurveControl = Vector2.Zero;
        private bool outroJumpLandingSoundMuted = false;
        private SndID outroJumpLandingCustomSound = SndID.Custom;

        private float cutsceneWaitTimer = 0;
        private bool cutsceneAnimLooping = false;
        private float cutsceneAnimLoopDuration = 0;
        private float cameraRestrictTimer = 0;
        private bool cameraRestricted = false;
        private float cutsceneSlowmoRestrictTimer = 0;
        private bool cutsceneScriptPlayerStarted = false;
        private CutscenePlayer cutsceneScriptPlayer;
        private bool cutsceneScriptShouldEndCoreCollect = false;
        private CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes cutsceneScriptDoneAnimation;
        private float cutsceneScriptDoneAnimationDuration = 0;
        private bool delayEndCoreCollectActive = false;
        private float delayEndCoreCollectTimer = 0;

        private float hpDrainSoundTimer = 0;
        private float missionHpDrainSoundTimer = 0;
        private float blackholeTimer = 0;
        private float afterHitTimer = 0;
        private float fallFastAttackTimer = 0;
        private FallFastAttackFX fallFastAttackFX;

        /// <summary>
        /// Motion history buffers: 8 slots for movement and 16 for the mouse, each with its own
        /// offset and timer. Init fills every slot with a fresh MotionBufferItem.
        /// </summary>
        private MotionBufferItem[] motionBufferItems = new MotionBufferItem[8];
        private int motionBufferOffset = 0;
        private float motionBufferTimer = 0;
        private MotionBufferItem[] mouseMotionBufferItems = new MotionBufferItem[16];
        private int mouseMotionBufferOffset = 0;
        private float mouseMotionBufferTimer = 0;

        /// <summary>
        /// One RayCastInfo created with the player, using zero start and end vectors and default
        /// playfield and collision masks.
        /// </summary>
        private List<DamageOverTimeData> damageOverTimeList = new List<DamageOverTimeData>();
        private RayCastInfo ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, default(PlayfieldMask), default(CollisionMask));

        #endregion

        #region Serialized Fields

        /// <summary>
        /// The kind of player this represents.
        /// </summary>
        [Description("Identifies the player.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Customization)]
        [Category("Class")]
        public PlayerType Type { get; set; }

        /// <summary>
        /// Public read/write auto-properties. XmlSerializer includes them unless they are marked
        /// otherwise, so they travel with the serialized object.
        /// </summary>
        public bool DoorExitPrevented { get; set; }

        public bool SuperMagnetMode { get; set; }

        public bool Visible { get; set; }

        public bool GotCompass { get; set; }

        public bool GotBossCard { get; set; }

        #endregion

        #region FX and Hud

        /// <summary>
        /// Effect and reticule animators. Init sets their animation paths from the constants above.
        /// </summary>
        private AnimatedObject2d splashFX = new AnimatedObject2d();
        private AnimatedObject2d shockFX = new AnimatedObject2d();
        private AnimatedObject2d hookAimAnim = new AnimatedObject2d();

        /// <summary>
        /// Nine colours: six transparent entries, two blue and one white. It is an instance field
        /// despite its constant-style name, so each Player gets its own array.
        /// </summary>
        private Color[] SHOCK_FLASH_COLORS = new Color[]
        {
            Color.Transparent,
            Color.Transparent,
            Color.Transparent,
            Color.Transparent,
            new Color(0, 112, 236),
            Color.Transparent,
            new Color(255, 255, 255),
            new Color(0, 112, 236),
            Color.Transparent,
        };

        private int lastMouseCheatValue = 0;

        /// <summary>
        /// HUD for personal infos
        /// </summary>
        public SPHud PersonalHUD { get; private set; }

        /// <summary>
        /// Slowdown meter.
        /// </summary>
        private AnimatedObject2d slowmoMeterAnim = new AnimatedObject2d();

        #endregion

        #region Actor variables

        /// <summary>
        /// Current interaction target.
        /// </summary>
        public IInteractionTarget InteractionTarget
        {
            // Read-only view of interactionTarget. It has no setter, so other code cannot replace
            // the target through this property.
            get { return interactionTarget; }
        }

        /// <summary>
        /// STATISTICS
        /// </summary>
        public PlayerStatus Status { get; private set; }

        /// <summary>
        /// HP.
        /// </summary>
        public override int MaxHP
        {
            // Without a Status object this reports 0 and ignores writes.
            get { return Status == null ? 0 : Status.MaxHP; }
            set
            {
                if (Status != null) Status.MaxHP = value;
            }
        }

        /// <summary>
        /// HP.
        /// </summary>
        public override int HP
        {
            // During a BadEnding or GoodEnding mission the getter reports MaxHP whatever the
            // stored value is, so the player always shows as fully healthy then.
            get {
                if (GameInfo.Singleton.CurrentMission != null)
                {
                    if (GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.BadEnding ||
                        GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GoodEnding)
                    {
                        return MaxHP;
                    }
                } 
                // Outside those missions HP comes from Status, or is 0 when Status is null.
                return (Status == null) ? 0 : Status.HP; 
            }
            // Writes are clamped to the range from 0 to MaxHP. With MaxHP 10, writing 14 stores 10
            // and writing -3 stores 0. Without Status the write is dropped.
            set { if (Status != null) Status.HP = ParisMath.Clamp(value, 0, MaxHP); }
        }

        /// <summary>
        /// Temporary HP
        /// </summary>
        public override int TempHP
        {
            // TempHP is passed through without clamping, unlike HP.
            get { return Status == null ? 0 : Status.TempHP; }
            set {
                if (Status != null) Status.TempHP = value;
            }
        }

        /// <summary>
        /// Slowdown meter size.
        /// </summary>
        public float SlowdownMaxEnergy
        {
            // The maximum is stored without clamping. Set it before SlowdownEnergy, because the
            // energy setter clamps against the maximum in place at that moment.
            get { return Status == null ? 0 : Status.SlowdownMaxEnergy; }
            set
            {
                if (Status != null)
                    Status.SlowdownMaxEnergy = value;
            }
        }

        /// <summary>
        /// Slowdown meter.
        /// </summary>
        public float SlowdownEnergy
        {
            get { return Status == null ? 0 : Status.SlowdownEnergy; }
            set
            {
                // Clamped to the range from 0 to SlowdownMaxEnergy. With a maximum of 5, writing 7
                // stores 5 and writing -1 stores 0.
                if (Status != null) Status.SlowdownEnergy = ParisMath.Clamp(value, 0, SlowdownMaxEnergy);
            }
        }

        public float SlowdownRegenDelay
        {
            // Plain forward to Status. Without it, reads return 0 and writes are dropped.
            get { return Status == null ? 0 : Status.SlowdownRegenDelay; }
            set
            {
                if (Status != null)
                    Status.SlowdownRegenDelay = value;
            }
        }

        /// <summary>
        /// Keys collected.
        /// </summary>
        public int KeysCollected
        {
            get
            {
                // Any MasterKey stat above zero makes the getter report 99, whatever count is
                // stored. Without Status it reports 0.
                return
                    (Status != null && Status.Stats.MasterKey > 0) ?
                    99 : (Status == null) ? 0 : Status.KeysCollected;
            }
            set
            {
                if (Status != null) Status.KeysCollected = ParisMath.Clamp(value, 0, value);
            }
        }

        /// <summary>
        /// Shock timer.
        /// </summary>
        public float ShockTimer
        {
            // ShockTimer and the credit counters below forward to Status unchanged, reading 0 and
            // dropping writes when Status is null.
            get { return (Status == null) ? 0 : Status.ShockTimer; }
            set { if (Status != null) Status.ShockTimer = value; }
        }

        /// <summary>
        /// Credits.
        /// </summary>
        public int CreditsTotal
        {
            get { return (Status == null) ? 0 : Status.CreditsTotal; }
            set { if (Status != null) Status.CreditsTotal = value; }
        }

        /// <summary>
        /// Credits
        /// </summary>
        public int CreditsCollected
        {
            get { return (Status == null) ? 0 : Status.CreditsCollected; }
            set { if (Status != null) Status.CreditsCollected = value; }
        }

        /// <summary>
        /// Experience level.
        /// </summary>
        public int ExperienceLevel
        {
            // Experience values live in the SaveGame reached through PlayerInfo, not in Status.
            // They read 0 and drop writes when there is no save.
            get { return (CurrentSave == null) ? 0 : CurrentSave.ExperienceLevel; }
            set { if (CurrentSave != null) CurrentSave.ExperienceLevel = value; }
        }

        /// <summary>
        /// Experience gathering
        /// </summary>
        public int Experience
        {
            get { return (CurrentSave == null) ? 0 : CurrentSave.Experience; }
            set { if (CurrentSave != null) CurrentSave.Experience = value; }
        }

        /// <summary>
        /// Precalculated extra experience, added to this actor's gathered experience.
        /// </summary>
        public int ExtraExperience
        {
            get
            {
                // Sums bonuses from the Status stats. With ExtraExperience 5, XPPlayerLevel 2 at
                // level 3 and XPFirstRun 10 on the day's first run, and no save, the total is 5 +
                // 6 + 10 = 21. Without Status the result is 0.
                int extra = 0;
                
                if(Status != null)
                {
                    extra += Status.Stats.ExtraExperience;
                    
                    extra += Status.Stats.XPPlayerLevel * ExperienceLevel;

                    // The boolean becomes 1 or 0, so the first-run bonus is added once or not at
                    // all.
                    extra += Status.Stats.XPFirstRun * (GameInfo.Singleton.FirstRunOfDay ? 1 : 0);      
                    

                    // The reward and relic terms scale with unlock counts from the save and are
                    // skipped when no save is attached.
                    if (CurrentSave != null)
                    {
                        extra += Status.Stats.XPBlackMarketItem * CurrentSave.UnlockedRewards;
                        extra += Status.Stats.XPRelic * CurrentSave.UnlockedRelics;
                    }
                }

                return extra;
            }
        }

        /// <summary>
        /// Whether the player is victim of poisoning or not.
        /// </summary>
        public bool IsPoisoned
        {
            // Plain flag with no side effects when set.
            get;
            set;
        }

        /// <summary>
        /// Whether the player is inside the Black Hole pull zone or not
        /// </summary>
        public bool IsInsideBlackhole 
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the player needs to play the intro animation with idle animation or not
        /// </summary>
        public bool PlayIntroAnimation 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Read-only view of armAnimationOffset, which starts at Vector2.Zero.
        /// </summary>
        public Vector2 ArmAnimationOffset
        {
            get { return armAnimationOffset; }
        }

        #endregion

        #region Network Variables

        /// <summary>
        /// Object representative of the player.
        /// </summary>
        public PlayerInfo PlayerInfo { get; private set; }

        /// <summary>
        /// Falls back to the base class ID when no PlayerInfo is attached.
        /// </summary>
        public override byte ObjectPlayerID { get { return PlayerInfo == null ? base.ObjectPlayerID : PlayerInfo.PlayerID; } }

        /// <summary>
        /// The player's name.
        /// </summary>
        public string PlayerName { get { return CurrentSave == null ? "" : CurrentSave.PlayerName; } }

        /// <summary>
        /// Playing the core game, not dying and related...
        /// </summary>
        public bool IsAlive
        {
            // A player counts as alive only while it is Active and neither dead nor dying.
            get { return Active && !IsDead && !IsDying; }
        }

        /// <summary>
        /// Players are valid homing targets while alive.
        /// </summary>
        public override bool IsValidHomingTarget
        {
            get
            {
                // The base class must allow homing as well, so a dead or inactive player is never
                // a homing target.
                return base.IsValidHomingTarget && IsAlive;
            }
        }

        #endregion

        #region Graphical Variables

        /// <summary>
        /// Minimap icon.
        /// </summary>
        public AnimatedObject2d MinimapIcon { get; private set; }

        #endregion

        #region GameObject Variables

        /// <summary>
        /// A non-null value indicates this player has access to the camera.
        /// </summary>
        public GameCamera2d Camera { get; set; }

        /// <summary>
        /// Whether this character is friendly or not (to the main character).
        /// </summary>
        public override bool IsFriendly
        {
            // Always friendly, whatever other state the player is in.
            get { return true; }
        }

        /// <summary>
        /// Returns true, so the player is ticked even before it is ready.
        /// </summary>
        public override bool IsTickedWhenNotReady { get { return true; } }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                // Picks a render slot. A PlayerNetID of 255 falls back to PlayerInfo.PlayerID.
                // PlayerNetID reads 0 without PlayerInfo, so this fallback runs only when
                // PlayerInfo exists.
                byte netID = PlayerNetID == 255 ? PlayerInfo.PlayerID : PlayerNetID;

                if (Scene2d.Active != null)
                {
                    GameCamera2d current = Scene2d.Active.CurrentCamera;
                    if (current != null)
                    {
                        // The player that owns the active camera takes slot 4. A different player
                        // already holding 4 takes the ID of the player that camera must frame. If
                        // the camera owner has ID 1 and another player has ID 4, the owner draws
                        // at PLAYERS + 4 and the other at PLAYERS + 1, swapping their slots.
                        if (current == Camera)
                            netID = 4;
                        else
                            if (netID == 4)
                            {
                                var pl = current.MustFrameActor as Player;
                                if (pl != null)
                                    netID = (pl.PlayerNetID == 255 ? pl.PlayerInfo.PlayerID : pl.PlayerNetID);
                            }
                    }
                }

                // The final layer is the PLAYERS base plus the slot, so a higher slot gives a
                // higher value.
                return GameRenderPriority.PLAYERS + netID;
            }
        }

        public bool InMenu
        {
            get
            {
                // && binds tighter than ||, so this reads as (HUD exists and is in a menu) or a
                // positive cutscene wait timer.
                return PersonalHUD != null && PersonalHUD.InMenu || cutsceneWaitTimer > 0;
            }
        }

        public override PrioritySettings.Priority ObjectPriority
        {
            get
            {
                // underWater is checked first and gives Deep_Water. DrownLoop and FallThroughLoop
                // both give Surface_Water. Any other state defers to the base priority.
                if (underWater)
                    return PrioritySettings.Priority.Deep_Water;

                if (fsm.IsInState((byte)ConstituentStates.DrownLoop))
                    return PrioritySettings.Priority.Surface_Water;
                else if (fsm.IsInState((byte)ConstituentStates.FallThroughLoop))
                    return PrioritySettings.Priority.Surface_Water;
                else
                    return base.ObjectPriority;
            }
        }

        public override bool HasDynamicBoxes
        {
            get
            {
                // Always true for players.
                return true;
            }
        }

        protected override bool FlipToDamageOnHurt
        {
            // Returning false turns off the base behaviour of this name for players. FlashOnHurt
            // below does the same.
            get { return false; }
        }

        protected override bool FlashOnHurt
        {
            get { return false; }
        }

        public override GameFX.Types DeflectFXType
        {
            // Deflected hits on a player use the HitInvincibility effect.
            get { return GameFX.Types.HitInvincibility; }
        }

        public LevelIntroAnchor LevelIntroAnchorObject { get; set; }

        public override Vector3 AnimationOffset
        {
            get
            {
                // In LevelIntroRide the anchor's rider offset is added to the base offset, so
                // LevelIntroAnchorObject must be set before the player enters that state.
                if (fsm.IsInState((byte)ConstituentStates.LevelIntroRide))
                    return base.AnimationOffset + LevelIntroAnchorObject.RiderAnimationOffset;

                return base.AnimationOffset;
            }
        }

        #endregion

        #region SubObjects

        /// <summary>
        /// Hook single instance.
        /// </summary>
        public HookShot Hook { get; private set; }

        /// <summary>
        /// Pets associated to the player.
        /// </summary>
        private Pet[] pets = new Pet[2];

        private bool HasPet
        {
            get
            {
                // True as soon as any of the two pet slots holds an object. False when both are
                // null.
                for (int i = 0; i < pets.Length; i++)
                {
                    if (pets[i] != null)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Whether the player is or is not in Respawning mode
        /// </summary>
        public bool Respawning { get; private set; }

        #endregion

        #region Network Properties

        public byte PlayerNetID
        {
            get
            {
                // Reads 0 when no PlayerInfo is attached, which the 255 checks in GamePriority
                // rely on.
                return PlayerInfo == null ? (byte)0 : PlayerInfo.PlayerNetID;
            }
        }

        public bool IsHost 
        { 
            // Host checks are delegated to PlayerManager with this player's PlayerInfo.
            get { return PlayerManager.Singleton.IsHost(PlayerInfo); } 
        }

        public bool IsLocalHost
        {
            get { return PlayerManager.Singleton.IsLocalHost(PlayerInfo); }
        }

        public bool IsLyingOnGround
        {
            // Compares CurrentState directly, unlike the IsInState checks used elsewhere in this
            // class.
            get { return fsm.CurrentState == (byte)PlayerFSMConstituents.ConstituentStates.LyingOnGround; }
        }

        /// <summary>
        /// Whether the player is currently held in a scripted or cutscene state.
        /// </summary>
        public bool IsInCutscene
        {
            get
            {
                // True in any of the listed scripted states, or while cutsceneWaitTimer is
                // positive. InMenu also counts a positive cutsceneWaitTimer.
                return
                    fsm.IsInState((byte)ConstituentStates.MissionIntro) ||
                    fsm.IsInState((byte)ConstituentStates.MissionOutro) ||
                    fsm.IsInState((byte)ConstituentStates.Victory) ||
                    fsm.IsInState((byte)ConstituentStates.Defeat) ||
                    fsm.IsInState((byte)ConstituentStates.CoreCollect) ||
                    fsm.IsInState((byte)ConstituentStates.Drown) ||
                    fsm.IsInState((byte)ConstituentStates.DrownLoop) ||
                    fsm.IsInState((byte)ConstituentStates.LevelIntro) ||
                    fsm.IsInState((byte)ConstituentStates.LevelIntroRide) ||
                    fsm.IsInState((byte)ConstituentStates.LevelOutro) ||
                    fsm.IsInState((byte)ConstituentStates.DoorEnter) ||
                    fsm.IsInState((byte)ConstituentStates.DoorExit) ||
                    fsm.IsInState((byte)ConstituentStates.CutsceneScript) ||
                    fsm.IsInState((byte)ConstituentStates.ItemCollect) ||
                    fsm.IsInState((byte)ConstituentStates.Respawn) ||
                    fsm.IsInState((byte)ConstituentStates.FallThrough) ||
                    fsm.IsInState((byte)ConstituentStates.LyingOnGround) ||
                    cutsceneWaitTimer > 0;
            }
        }

        /// <summary>
        /// Player box.
        /// </summary>
        public Rectangle FeetBox
        {
            get
            {
                // One-pixel-high strip at the row above Position, as wide as the collision box and
                // centred on X. With Position (100, 200) and width 20 it is (90, 199, 20, 1). An
                // odd width of 21 truncates the half-width 10.5 to 10, so X is still 90.
                Point p = ParisMath.ToPoint(Position);
                float sideDist = CollisionBox.Width / 2.0f;
                return new Rectangle(p.X - (int)sideDist, p.Y - 1, CollisionBox.Width, 1);
            }
        }

        /// <summary>
        /// XmlIgnore keeps this property out of XML serialization.
        /// </summary>
        [XmlIgnore]
        internal bool IsIgnoringRequirement
        {
            get
            {
                return false;
            }
            private set
            {
                // Stores the flag, then shows an on-screen message under the key "cheat.shop" with
                // the value 4f, reporting ACTIVATED or DEACTIVATED.
                ignoreRequirements = value;
                ParisEngine.Context.ContextManager.Singleton.DisplayMessage("cheat.shop", "Cheat for requirements : " + (value ? "ACTIVATED" : "DEACTIVATED"), 4f);
            }
        }

        /// <summary>
        /// A player counts as a network object only when PlayerInfo exists and marks it as a
        /// network player.
        /// </summary>
        public override bool IsNetworkObject { get { return PlayerInfo != null && PlayerInfo.IsNetworkPlayer; } }

        /// <summary>
        /// Player specific Save.
        /// </summary>
        public SaveGame CurrentSave
        {
            get
            {
                // Casts the generic save to SaveGame. This is null without PlayerInfo, and a save
                // of another type makes the explicit cast throw InvalidCastException.
                return PlayerInfo == null ? null : (SaveGame)PlayerInfo.Save;
            }
        }

        public override bool ShouldUpdateNetwork
        {
            get
            {
                // True for a local player with an assigned net ID on frames where the counter
                // modulo 8 is 1, such as frames 1, 9 and 17. PlayerInfo is read without a null
                // check, so it must already be set.
                return
                    PlayerInfo.IsLocalPlayer &&
                    PlayerNetID != 255 &&
                    ParisEngine.System.Networking.NetworkManagerBase.Singleton.FramesCounter % 8 == 1;
            }
        }

        /// <summary>
        /// Input Controller that manipulates this actor.
        /// </summary>
        public MainController Controller
        {
            get
            {
                // Like CurrentSave, this casts the stored controller and returns null when there
                // is no PlayerInfo.
                return PlayerInfo == null ? null : (MainController)PlayerInfo.Controller;
            }
        }

        #endregion

        #endregion

        #region Context state properties

        /// <summary>
        /// Whether or not to disappear on death.
        /// Player always remains in scene.
        /// </summary>
        public override bool DisapearOnDeath { get { return false; } }

        /// <summary>
        /// Wheter to play the ON_DEATH animation or not.
        /// </summary>
        protected override bool AnimateOnDeath { get { return true; } }

        #endregion

        #region LifeCycle

        /// <summary>
        /// Defaults: PlayerType.King, no camera, no PlayerInfo, no hook and not respawning. Only
        /// the minimap icon is created here, and the rest waits for Init.
        /// </summary>
        public Player()
        {
            Type = PlayerType.King;
            Camera = null;
            PlayerInfo = null;
            Respawning = false;
            Hook = null;
            this.MinimapIcon = new AnimatedObject2d();
        }

        /// <summary>
        /// Initializes this actor.
        /// </summary>
        public override void Init()
        {
            // base.Init runs first, then each helper animator gets its path and its own Init.
            base.Init();

            if (!wasPreviouslyInitialized)
            {
                this.wasPreviouslyInitialized = true;
            }

            this.splashFX.AnimationSetPath = WATER_SPLASH_FX;
            this.splashFX.Init();

            this.shockFX.AnimationSetPath = SHOCK_FX;
            this.shockFX.Init();

            this.hookAimAnim.AnimationSetPath = RETICULE_ANIM;
            this.hookAimAnim.Init();

            // The arm, helmet and cape animators reuse the body's AnimationSet, so all of them
            // draw from one animation set.
            this.armAnimator.AnimationSetPath = this.AnimationSet;
            this.armAnimator.Init();

            this.helmetAnimator.AnimationSetPath = this.AnimationSet;
            this.helmetAnimator.Init();

            this.capeAnimator.AnimationSetPath = this.AnimationSet;
            this.capeAnimator.Init();

            // Pickup and framing sets use literal paths rather than the constants above.
            this.collectionAnimator.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Pickups";
            this.collectionAnimator.Init();

            this.collectionContainerAnimator.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing";
            this.collectionContainerAnimator.Init();

            this.rope.Init();

            this.slowmoMeterAnim.AnimationSetPath = SLOWDOWN_METER_ANIM;
            this.slowmoMeterAnim.Init();

            // Asks the pool manager for a LevelIntroAnchor pool of size 1.
            GameObjectPoolManager.Singleton.AddPool("LevelIntroAnchor", 1);

            // Fills every slot of both motion buffers, 8 and 16 slots, so later reads always find
            // an item.
            for (int i = 0; i < motionBufferItems.Length; i++)
            {
                motionBufferItems[i] = new MotionBufferItem();
            }
            
            for (int i = 0; i < mouseMotionBufferItems.Length; i++)
            {
                mouseMotionBufferItems[i] = new MotionBufferItem();
            }

        }

        /// <summary>
        /// Links component messages to one's scripts.
        /// </summary>
        protected override void AddMessageLinks()
        {
            // The base links are registered first. Each LinkMessage call then adds one numeric
            // message id for this player.
            base.AddMessageLinks();

            LinkMessage(6);
            LinkMessage(11);
            LinkMessage(13);
            LinkMessage(20);
            LinkMessage(1);
            LinkMessage(22);
            LinkMessage(23);
            LinkMessage(24);
            LinkMessage(25);
            LinkMessage(31);
            LinkMessage(33);
            LinkMessage(34);
            LinkMessage(35);
            LinkMessage(36);
            LinkMessage(26);
            LinkMessage(43);
            LinkMessage(44);
            LinkMessage(27);
        }
        
        /// <summary>
        /// Deinitializes this actor.
        /// </summary>
        public override void Uninit()
        {
            // base.Uninit runs first, then the splash, shock, reticule, arm, helmet and collection
            // animators are released in turn.
            base.Uninit();

            this.splashFX.Uninit();
            this.shockFX.Uninit();
            this.hookAimAnim.Uninit();
            this.armAnimator.Uninit();
            this.helmetAnimator.Uninit();
            this.collectionAnimator.Uninit();
        }

        #endregion
    }
}

/*
 * Holds the player's per-instance state: movement, hook, weapon, slowdown, cutscene and effect
 * timers, plus the child animators and buffers the player draws and updates. Most public
 * properties forward to the PlayerStatus in Status or the SaveGame in CurrentSave. When that
 * backing object is null, they read as zero, empty or null, and writes are dropped. The
 * constructor only sets defaults. Init must run before use, because it loads every child
 * animator's animation set, prepares the rope and fills the motion buffers with items.
 * AddMessageLinks subscribes the player to its message IDs, and Uninit releases the animators that
 * Init prepared.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Types;
using Paris.Game.Data;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.FXs;
using Paris.Game.Cutscenes;
using NLog;


namespace Paris.Game.Actor
{
	/// <summary>
	/// Player logic
	/// </summary>
    [global::System.Xml.Serialization.XmlInclude( typeof( Vector3 ) )]
    [global::System.Xml.Serialization.XmlInclude( typeof( List<PropertyVector2> ) )]
    [global::System.Xml.Serialization.XmlInclude( typeof( List<Vector2> ) )]
    [global::System.Xml.Serialization.XmlInclude( typeof( List<Rectangle> ) )]
    [global::System.Xml.Serialization.XmlInclude( typeof( Rectangle ) )]
    [global::System.Xml.Serialization.XmlInclude( typeof( List<Vector3> ) )]
    public partial class Player : Character
    {		
        private const string SPEECH_BUBBLE = "2d\\Animations\\Menu\\Bubble\\Bubble";
        /// <summary>
        /// Animation set paths for the player's child effects; Init assigns them to splashFX,
        /// shockFX, hookAimAnim and slowmoMeterAnim before calling Init on each.
        /// </summary>
        private const string WATER_SPLASH_FX = "2d\\Animations\\GameObjects\\FX\\SplashEffects\\Splasheffects";
        private const string SHOCK_FX = "2d\\Animations\\GameObjects\\FX\\ElecShockFX\\Elecshockfx";
        private const string RETICULE_ANIM = "2d\\Animations\\Menu\\HUD\\Reticule\\Reticule";
        private const string SLOWDOWN_METER_ANIM = "2d\\Animations\\Menu\\HUD\\SlowmoMeter\\Slowmometer";
        /// <summary>
        /// Timing constants for the slowdown meter's recharge show, flash and fade, and for the
        /// toggle flash. The recharge flash interval is shorter than the flash duration, so one
        /// recharge flash spans several intervals (0.18 / 0.04 = 4.5).
        /// </summary>
        private const float SLOWDOWN_METER_RECHARGE_SHOW_DURATION = 0.22f;
        private const float SLOWDOWN_METER_RECHARGE_FLASH_DURATION = 0.18f;
        private const float SLOWDOWN_METER_RECHARGE_FLASH_INTERVAL = 0.04f;
        private const float SLOWDOWN_METER_TOGGLE_FLASH_DURATION = 0.04f;
        private const float SLOWDOWN_METER_RECHARGE_FADE_DELAY = 0.04f;
        private const float SLOWDOWN_METER_RECHARGE_FADE_DURATION = 0.2f;
        private const float DAMAGE_OVER_TIME_DELAY = 0.6f;

        /// <summary>
        /// Static readonly with no initializer here, so each value is shared by every Player and
        /// can only be set from the class's static initialization.
        /// </summary>
        private static readonly Vector2 SLOWDOWN_METER_OFFSET;
        private static readonly Color SLOWDOWN_METER_FILL_COLOR;
        private static readonly Color SLOWDOWN_METER_RECHARGE_FLASH_COLOR;
        private static readonly Color SLOWDOWN_METER_TOGGLE_FILL_COLOR;
        private static readonly Vector3[] HOOK_OFFSETS;
        private static readonly Vector3[] GUN_OFFSETS;
        /// <summary>
        /// Public and static, so the same animation table is shared by all players and readable by
        /// other classes.
        /// </summary>
        public static readonly AnimInfo[] PLAYER_ANIM_INFO;

        private bool underWater;
        private bool missionExitRequested;
        private bool missionExitSwitchedContext;
        private float hurtTimer;
        private float hurtHeavyRetriggerTimer;
        private int hurtKnockbackLevel;
        private float blinkTimer;
        private bool sentReady;
        private float rollInvulnerabilityTimer;
        private float tempInvulnerabilityTimer;
        private float enterRoomDelayTimer;
        private PathDirections enterRoomDirection;
        private bool hurtHeavyKnockback;
        private bool hurtHeavySecondaryKnockback;
        private bool blinkedOut;
        private bool hardLanding;
        private bool ignoreRequirements;
        private bool instadeath;
        private bool requestedNetworkSave;
        private float delayFall;
        private bool disableRandomization;
        private float delayControlInAir;
        private float hookAimTimer;
        private bool hookAimActive;
        private GameObject2d hookTarget;
        private RigidBody hookTargetBody;
        private bool slowdownActive;
        private bool slowdownShouldRelease;
        private float slowdownMeterToggleTimer;
        private float slowdownMeterRechargeTimer;
        private int extraJumpCount;
        private int extraDashCount;
        private bool forcePowerJump;
        private bool enemyBounce;
        private float dustIntervalTimer;
        private int weaponShotPattern;
        private float weaponCooldownTimer;
        private float weaponInstabilityTimer;
        private float weaponChargeTimer;
        private bool subweaponSwitchPending;
        private bool fallShouldSpin;
        private float fallFallthroughTimer;
        private float lastBoostTimer;
        private bool forceMomentum;
        private bool justBoosted;
        private bool boostJumped;
        private float boostJumpTimeWindow;
        private float hookPreventTimer;
        private bool shouldCheckForEndGameHardcoreCard;
        private int lastMouseCheatValue;
        private int lastLandSoundRepetitions;
        private float wallSlideSoundTimer;
        private float wallSlideDustTimer;
        private bool armGunRecoil;
        private float armGunAnimationTimer;
        private float armHookAnimationTimer;
        private float armHookShakeTimer;
        private float armClosedAnimationTimer;
        private bool hasPlayedAimLockSound;
        private bool previousCharged;
        private float helmetInvulnerabilityTimer;
        private float helmetSoundTimer;
        private float helmetBubbleTimer;
        private bool helmetWasEquipped;
        private int bodyAnimation;
        private float bodyFlashAnimationTimer;
        private float aimFreezeCooldownTimer;
        private float armAngle;
        private bool hookPullRelease;
        private float hookPullPostReleaseTimer;
        private bool victoryDisableWipe;
        private float powerJump;
        private float jumpBeginDuration;
        private float wallJumpAnimationTimer;
        private float fallPeakHeight;
        private InAirPhase airPhase;
        private Anims currentAnim;
        private Door door;
        private IInteractionTarget interactionTarget;
        private IInteractionTarget nextInteractionTarget;
        private float interactionFocusTimer;
        /// <summary>
        /// Set to true by the first Init and never reset here, so it tells later Init calls (for
        /// example after pooling) that the object has already been initialized once.
        /// </summary>
        private bool wasPreviouslyInitialized;
        private ItemSelectionHub itemSelectionHub;
        private float poisonEffectTimer;
        private float poisonSoundTimer;
        private float poisonBubbleTimer;
        private CollectionAnimationPhase collectionAnimationPhase;
        private float collectionAnimationTimer;
        private float outroJumpTimer;
        private float outroJumpDuration;
        private bool outroJumpLandingSoundMuted;
        private float cutsceneWaitTimer;
        private bool cutsceneAnimLooping;
        private float cutsceneAnimLoopDuration;
        private float cameraRestrictTimer;
        private bool cameraRestricted;
        private float cutsceneSlowmoRestrictTimer;
        private bool cutsceneScriptPlayerStarted;
        private CutscenePlayer cutsceneScriptPlayer;
        private bool cutsceneScriptShouldEndCoreCollect;
        private CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes cutsceneScriptDoneAnimation;
        private float cutsceneScriptDoneAnimationDuration;
        private bool delayEndCoreCollectActive;
        private float delayEndCoreCollectTimer;
        private float hpDrainSoundTimer;
        private float missionHpDrainSoundTimer;
        private float blackholeTimer;
        private float afterHitTimer;
        private float fallFastAttackTimer;
        private FallFastAttackFX fallFastAttackFX;
        private int motionBufferOffset;
        private float motionBufferTimer;
        private int mouseMotionBufferOffset;
        private float mouseMotionBufferTimer;

        /// <summary>
        /// Per-instance array despite the constant-style name; the nine entries are mostly
        /// transparent, with a few coloured entries in between.
        /// </summary>
        private Color[] SHOCK_FLASH_COLORS = new Color[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, new Color( 0, 112, 236 ), Color.Transparent, new Color( 255, 255, 255 ), new Color( 0, 112, 236 ), Color.Transparent };
        /// <summary>
        /// These animators are created with the object but stay unusable until Init gives each one
        /// its animation set and initializes it.
        /// </summary>
        private AnimatedObject2d splashFX = new AnimatedObject2d();
        private AnimatedObject2d shockFX = new AnimatedObject2d();
        private AnimatedObject2d hookAimAnim = new AnimatedObject2d();
        private Vector3 hookPropelDirection = Vector3.Zero;
        /// <summary>
        /// Created in the field initializer, but rope.Init() only runs inside Init.
        /// </summary>
        private Rope rope = new Rope( 30 );
        private IntString ropeCount = new IntString();
        private Vector2 hookStartPos = Vector2.Zero;
        private Vector2 shotDirection = Vector2.Zero;
        private AnimatedObject2d slowmoMeterAnim = new AnimatedObject2d();
        private SndID lastLandSoundID = SndID.Custom;
        private SndID lastHurtSoundID = SndID.Custom;
        private SndID wallSlideSoundID = SndID.Custom;
        private Vector2 wallSlideLastDirection = Vector2.Zero;
        private AnimatedObject2d armAnimator = new AnimatedObject2d();
        private Vector2 armAnimationOffset = default( Vector2 );
        private bool armGunHide = true;
        private AnimatedObject2d helmetAnimator = new AnimatedObject2d();
        private AnimatedObject2d capeAnimator = new AnimatedObject2d();
        private bool canAimFreeze = true;
        private Vector2 hookMouseAimPosition = Vector2.Zero;
        private Vector2 hookMouseBeforeMenuPosition = Vector2.Zero;
        private Vector2 lastLookDirection = Vector2.Zero;
        private Vector2 desiredLookDirection = Vector2.Zero;
        /// <summary>
        /// Fixed-size buffer, allocated once per player and reused rather than reallocated.
        /// </summary>
        private float[] controlBackBuffer = new float[ 7 ];
        private Rectangle cameraZone = Rectangle.Empty;
        private Vector2 cameraOffset = Vector2.Zero;
        private Vector3 dropItemLocation = Vector3.Zero;
        private Vector3 previousPos = Vector3.Zero;
        private AnimatedObject2d collectionAnimator = new AnimatedObject2d();
        private AnimatedObject2d collectionContainerAnimator = new AnimatedObject2d();
        private List<ItemInfo> pendingPickupItems = new List<ItemInfo>();
        private Vector3 outroAnchorOffset = Vector3.Zero;
        private Vector2 outroJumpCurveStart = Vector2.Zero;
        private Vector2 outroJumpCurveEnd = Vector2.Zero;
        private Vector2 outroJumpCurveControl = Vector2.Zero;
        private SndID outroJumpLandingCustomSound = SndID.Custom;
        /// <summary>
        /// Two pet slots; HasPet scans them, and a slot counts as filled when it is non-null.
        /// </summary>
        private Pet[] pets = new Pet[ 2 ];
        /// <summary>
        /// The arrays start with null entries; Init fills every slot with a MotionBufferItem, so
        /// indexing them before Init yields null. The mouse buffer holds twice as many items as the
        /// regular one.
        /// </summary>
        private MotionBufferItem[] motionBufferItems = new MotionBufferItem[ 8 ];
        private MotionBufferItem[] mouseMotionBufferItems = new MotionBufferItem[ 16 ];
        private List<DamageOverTimeData> damageOverTimeList = new List<DamageOverTimeData>();
        /// <summary>
        /// A single RayCastInfo kept per player so that ray casts can reuse it instead of
        /// allocating one each time.
        /// </summary>
        private RayCastInfo ray = new RayCastInfo( Vector2.Zero, Vector2.Zero, 0, 0 );

        /// <summary>
        /// Sets defaults only; Camera, PlayerInfo and Hook start null, so any property that
        /// dereferences PlayerInfo without a null check must not be read until PlayerInfo is
        /// assigned.
        /// </summary>
        public Player()
        {
            Type = PlayerType.King;
            Camera = null;
            PlayerInfo = null;
            Respawning = false;
            Hook = null;
            MinimapIcon = new AnimatedObject2d();
        }

        public HUD.SPHud PersonalHUD { get; private set; }

        /// <summary> Target for player future action </summary>
        public IInteractionTarget InteractionTarget
        {
            get { return interactionTarget; }
        }

        /// <summary> Shortcut to player status </summary>
        public new PlayerStatus Status { get; private set; }

        /// <summary> Gets and sets how many hp the player has at most. </summary>
        public override int MaxHP
        {
            // Follows the null-guard pattern used by the Status-backed properties: it reads 0 and
            // ignores writes while Status is null.
            get { return null == Status ? 0 : Status.MaxHP; }
            set { if (null != Status) Status.MaxHP = value; }
        }

        /// <summary> Gets and sets the current value of health. </summary>
        public override int HP
        {
            get
            {
                // In the good and bad ending missions, HP always reports full health, whatever
                // Status.HP holds.
                if ( null != GameInfo.Singleton.CurrentMission && ( GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.BadEnding || GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GoodEnding ) )
                    return MaxHP;

                return null == Status ? 0 : Status.HP;
            }
            // Writes are clamped to the current MaxHP; with MaxHP 10, setting 14 stores 10 and
            // setting -3 stores 0. Raise MaxHP before HP when increasing both, or the HP write is
            // cut to the old maximum.
            set { if (null != Status) Status.HP = ParisMath.Clamp(value, 0, MaxHP); }
        }

        /// <summary> Temp health </summary>
        public override int TempHP
        {
            get { return null == Status ? 0 : Status.TempHP; }
            set { if (null != Status) Status.TempHP = value; }
        }


        public float SlowdownMaxEnergy
        {
            get { return null == Status ? 0 : Status.SlowdownMaxEnergy; }
            set { if (null != Status) Status.SlowdownMaxEnergy = value; }
        }

        public float SlowdownEnergy
        {
            get { return null == Status ? 0 : Status.SlowdownEnergy; }
            // Clamped against SlowdownMaxEnergy in the same way as HP; with a max of 5, setting
            // 7.5 stores 5, and while Status is null the write is dropped.
            set { if (null != Status) Status.SlowdownEnergy = ParisMath.Clamp(value, 0f, SlowdownMaxEnergy); }
        }

        public float SlowdownRegenDelay
        {
            get { return null == Status ? 0 : Status.SlowdownRegenDelay; }
            set { if (null != Status) Status.SlowdownRegenDelay = value; }
        }


        /// <summary> Keys collected </summary>
        public int KeysCollected
        {
            // A MasterKey stat above zero makes the player report 99 keys regardless of how many
            // were actually collected.
            get { return (null != Status && 0 < Status.Stats.MasterKey) ? 99 : (null == Status ? 0 : Status.KeysCollected); }
            set { if (null != Status) Status.KeysCollected = ParisMath.Clamp(value, 0, value); }
        }

        /// <summary> Time for shock (electricity) </summary>
        public float ShockTimer
        {
            get { return null == Status ? 0 : Status.ShockTimer; }
            set { if (null != Status) Status.ShockTimer = value; }
        }

        /// <summary> Credits total </summary>
        public int CreditsTotal
        {
            get { return null == Status ? 0 : Status.CreditsTotal; }
            set { if (null != Status) Status.CreditsTotal = value; }
        }

        /// <summary> Credits collected </summary>
        public int CreditsCollected
        {
            get { return null == Status ? 0 : Status.CreditsCollected; }
            set { if (null != Status) Status.CreditsCollected = value; }
        }

        /// <summary> Experience level </summary>
        public int ExperienceLevel
        {
            // Experience values live on the save rather than on Status, so they depend on
            // PlayerInfo having a save attached.
            get { return null == CurrentSave ? 0 : CurrentSave.ExperienceLevel; }
            set { if (null != CurrentSave) CurrentSave.ExperienceLevel = value; }
        }

        /// <summary> Total experience </summary>
        public int Experience
        {
            get { return null == CurrentSave ? 0 : CurrentSave.Experience; }
            set { if (null != CurrentSave) CurrentSave.Experience = value; }
        }

        #region Extra Experience

        /// <summary>
        /// Hides the base member with new, so code holding a base-typed reference does not reach
        /// this sum. Each stat bonus is weighted by its count. With ExtraExperience 5,
        /// XPPlayerLevel 2 at level 3 (6), XPFirstRun 10 on the first run of the day,
        /// XPBlackMarketItem 1 with 4 rewards, and XPRelic 3 with 2 relics (6), the total is
        /// 5+6+10+4+6 = 31.
        /// </summary>
        public new int ExtraExperience
        {
            get
            {
                int extraXP = 0;
                if (null != Status)
                {
                    extraXP += Status.Stats.ExtraExperience;
                    extraXP += Status.Stats.XPPlayerLevel * ExperienceLevel;
                    extraXP += Status.Stats.XPFirstRun * (GameInfo.Singleton.FirstRunOfDay ? 1 : 0);
                    // The reward and relic bonuses need the save's unlock counts, so they are
                    // skipped when there is no save, while the other bonuses still apply.
                    if (null != CurrentSave)
                    {
                        extraXP += Status.Stats.XPBlackMarketItem * CurrentSave.UnlockedRewards;
                        extraXP += Status.Stats.XPRelic * CurrentSave.UnlockedRelics;
                    }
                }

                return extraXP;
            }
        }

        #endregion

        /// <summary> Is poisoned ? </summary>
        public bool IsPoisoned { get; set; }

        /// <summary> Is in the middle of a black hole ? </summary>
        public bool IsInsideBlackhole { get; set; }

        /// <summary> Animation when the level arrives (jump ) </summary>
        public bool PlayIntroAnimation { get; set; }

        public Vector2 ArmAnimationOffset
        {
            get { return armAnimationOffset; }
        }

        #region GameObject additionnal info

        /// <summary> Id of the player concerning this object </summary>
        public override byte ObjectPlayerID
        {
            get
            {
                if (null != PlayerInfo)
                    return PlayerInfo.PlayerID;
                return base.ObjectPlayerID;
            }
        }

        #endregion

        public string PlayerName
        {
            get { return (null == CurrentSave ? "" : CurrentSave.PlayerName); }
        }

        /// <summary>
        /// Gets if the player is alive.
        /// </summary>
        public bool IsAlive
        {
            // Requires the object to be active as well as neither dead nor dying; an inactive
            // player counts as not alive even at full HP.
            get { return (this.Active == true && !IsDead && !IsDying); }
        }

        /// <summary>
        /// A player can only be homed on while alive, on top of the base conditions.
        /// </summary>
        public override bool IsValidHomingTarget { get { return base.IsValidHomingTarget && IsAlive; } }
        public AnimatedObject2d MinimapIcon { get; private set; }


        // <summary> Set true for friend unit </summary>
        public override bool IsFriendly
        {
            get { return true; }
        }

        /// <summary>
        /// Lets the player be ticked even before it reports ready.
        /// </summary>
        public override bool IsTickedWhenNotReady { get { return true; } }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                // The sort slot is the network ID, or the local PlayerID when the network ID is
                // 255. The player whose camera is active takes slot 4, which places it at the
                // highest offset from GameRenderPriority.Player among the slots used here. A
                // non-owner that already held slot 4 takes the slot of the player the camera must
                // frame. For example, if player A with net ID 4 is not the camera owner and the
                // camera frames player B with net ID 1, A sorts at Player + 1 and B at Player + 4.
                byte sortIndex = ((PlayerNetID == 255) ? PlayerInfo.PlayerID : PlayerNetID);
                if (null != Scene2d.Active)
                {
                    GameCamera2d cam = Scene2d.Active.CurrentCamera;
                    if (null != cam)
                    {
                        if (cam == Camera)
                            sortIndex = 4;
                        else if (sortIndex == 4)
                        {
                            Player p = cam.MustFrameActor as Player;

                            if (null != p)
                                sortIndex = ((p.PlayerNetID == 255) ? p.PlayerInfo.PlayerID : p.PlayerNetID);
                        }
                    }
                }
                return GameRenderPriority.Player + sortIndex;
            }
        }

        public bool InMenu
        {
            // The && binds tighter than ||, so this is true when the HUD exists and is in a menu,
            // or when the cutscene wait timer is still running, even if there is no HUD.
            get { return null != PersonalHUD && PersonalHUD.InMenu || cutsceneWaitTimer > 0; }
        }


        public override PrioritySettings.Priority ObjectPriority
        {
            get
            {
                // Being underwater is checked first, so it overrides the over-all priority that
                // the game-load and victory states would otherwise give.
                if (underWater)
                    return PrioritySettings.Priority.OverFloor;
                if ( fsm.IsInState( ( byte )PlayerStates.WaitForGameLoad ) )
                    return PrioritySettings.Priority.OverAll;
                if ( fsm.IsInState( ( byte )PlayerStates.Victory ) )
                    return PrioritySettings.Priority.OverAll;
                return base.ObjectPriority;
            }
        }

        public override bool HasDynamicBoxes { get { return true; } }

        public HookShot Hook { get; private set; }

        /// <summary> Player is currently respawning from death </summary>
        public bool Respawning { get; private set; }
        /// <summary>
        /// Reads 0 when PlayerInfo is null; GamePriority and ShouldUpdateNetwork both treat the
        /// value 255 specially.
        /// </summary>
        public byte PlayerNetID { get { return null != PlayerInfo ? PlayerInfo.PlayerNetID : ( byte )0; } }

        /// <summary> Are we the host of a mission ? Non significant before the mission is kicked off </summary>
        public bool IsHost
        {
            get { return Paris.Engine.System.PlayerManager.Singleton.IsHost( PlayerInfo ); }
        }

        public bool IsLocalHost
        {
            get { return Paris.Engine.System.PlayerManager.Singleton.IsLocalHost( PlayerInfo ); }
        }

        public bool IsLyingOnGround
        {
            get { return fsm.CurrentState == (byte)PlayerStates.Lying; }
        }

        public Rectangle FeetBox
        {
            get
            {
                // A strip one pixel high and as wide as the collision box, centred on X, just
                // above the position. With position (100, 200) and width 30, the half width is 15,
                // giving X 85, Y 199, width 30, height 1. The half width is truncated, so a width
                // of 31 also starts at 85.
                Point pos = ParisMath.ToPoint( ( ( GameObject2d )this ).Position );
                float collisionWidthPar2 = CollisionBox.Width / 2f;
                return new Rectangle( pos.X - ( int )collisionWidthPar2, pos.Y - 1, CollisionBox.Width, 1 );
            }
        }

        /// <summary> When true, ignores level requirements for unlocking shop and max level XP </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        internal bool IsIgnoringRequirement { get { return false;  } private set { ignoreRequirements = value; Paris.Engine.Context.ContextManager.Singleton.DisplayMessage( "cheat.shop", "Cheat for requirements : " + ( ( value ) ? "ACTIVATED" : "DEACTIVATED" ), 4 ); } }

        /// <summary>
        /// Most player properties route through this, so it must be assigned before the player is
        /// used.
        /// </summary>
        public Paris.Engine.System.PlayerInfo PlayerInfo { get; private set; }

        public override bool IsNetworkObject
        {
            get { return null != PlayerInfo && PlayerInfo.IsNetworkPlayer; }
        }

        public SaveGame CurrentSave
        {
            // The explicit cast throws if PlayerInfo.Save holds something other than a SaveGame.
            get { return (null == PlayerInfo ? null : ( SaveGame )PlayerInfo.Save); }
        }

        /// <summary>
        /// Sends updates only from a local player that has a network ID other than 255, and only on
        /// frames where the counter modulo 8 is 1 (frames 1, 9, 17 and so on), which is one frame
        /// in eight.
        /// </summary>
        public override bool ShouldUpdateNetwork { get { return PlayerInfo.IsLocalPlayer && PlayerNetID != 255 && ( Paris.Engine.System.Networking.NetworkManagerBase.Singleton as Paris.Engine.System.Networking.NetworkManagerBase ).FramesCounter % 8 == 1; } }

        public Controller.MainController Controller
        {
            // The cast throws if PlayerInfo.Controller is not a MainController.
            get { return null != PlayerInfo ? ( Paris.Game.Controller.MainController )PlayerInfo.Controller : null; }
        }

        public override bool DisapearOnDeath { get { return false; } }
        protected override bool AnimateOnDeath { get { return true; } }

        public GameCamera2d Camera { get; set; }

        protected override bool FlipToDamageOnHurt { get { return false; } }

        protected override bool FlashOnHurt { get { return false; } }

        public override GameFX.Types DeflectFXType { get { return GameFX.Types.HitInvincibility; } }

        public LevelIntroAnchor LevelIntroAnchorObject { get; set; }

        public override Vector3 AnimationOffset
        {
            get
            {
                // In the OutroRideOff state the rider offset from LevelIntroAnchorObject is added,
                // so that object must be set whenever this state is active.
                if ( fsm.IsInState( ( byte )PlayerStates.OutroRideOff ) )
                    return base.AnimationOffset + LevelIntroAnchorObject.RiderAnimationOffset;
                return base.AnimationOffset;
            }
        }

        [global::System.ComponentModel.Category( "Class" )]
        [global::System.ComponentModel.Description( "Identifies the player." )]
        [GameObjectAttributes( ( GameObjectAttributes.PropertyScope )1 )]
        public PlayerType Type { get; set; }

        public bool DoorExitPrevented { get; set; }

        public bool SuperMagnetMode { get; set; }

        public bool Visible { get; set; }

        public bool GotCompass { get; set; }

        public bool GotBossCard { get; set; }

        private bool HasPet
        {
            get
            {
                // Returns on the first filled slot; with both slots null it returns false.
                for ( int i = 0; i < pets.Length; ++i )
                {
                    if ( null != pets[ i ] )
                        return true;
                }
                return false;
            }
        }

        public bool IsInCutscene
        {
            get
            {
                // A fixed set of scripted, menu, transition, respawn and lying states counts as
                // being in a cutscene. A running cutsceneWaitTimer also counts, even outside those
                // states.
                if ( fsm.IsInState( ( byte )PlayerStates.Collect ) || fsm.IsInState( ( byte )PlayerStates.Teleport ) || fsm.IsInState( ( byte )PlayerStates.OutroStart )
                    || fsm.IsInState( ( byte )PlayerStates.Shop ) || fsm.IsInState( ( byte )PlayerStates.SpeechBubble ) || fsm.IsInState( ( byte )PlayerStates.MissionComplete )
                    || fsm.IsInState( ( byte )PlayerStates.WaitForGameLoad ) || fsm.IsInState( ( byte )PlayerStates.IntroWaitForAnchor ) || fsm.IsInState( ( byte )PlayerStates.OutroRideOff )
                    || fsm.IsInState( ( byte )PlayerStates.Blackhole ) || fsm.IsInState( ( byte )PlayerStates.HpDrain ) || fsm.IsInState( ( byte )PlayerStates.CutsceneIdle )
                    || fsm.IsInState( ( byte )PlayerStates.CutsceneScriptPlaying ) || fsm.IsInState( ( byte )PlayerStates.OutroSpinJump ) || fsm.IsInState( ( byte )PlayerStates.EnterRoom )
                    || fsm.IsInState( ( byte )PlayerStates.Respawn ) || fsm.IsInState( ( byte )PlayerStates.Lying ) || cutsceneWaitTimer > 0 )
                    return true;
                return false;
            }
        }

        #region GameObject Component Overrides

        /// <summary>
        /// Runs base initialization first, then prepares every child animator, the rope and the
        /// buffers. Each animator needs its AnimationSetPath assigned before its own Init is
        /// called.
        /// </summary>
        public override void Init()
        {
            base.Init();
            if (false == wasPreviouslyInitialized)
            {
                wasPreviouslyInitialized = true;
            }

            splashFX.AnimationSetPath = WATER_SPLASH_FX;
            splashFX.Init();
            shockFX.AnimationSetPath = SHOCK_FX;
            shockFX.Init();
            hookAimAnim.AnimationSetPath = RETICULE_ANIM;
            hookAimAnim.Init();
            // The arm, helmet and cape animators reuse the player's own AnimationSet rather than a
            // separate asset.
            armAnimator.AnimationSetPath = AnimationSet;
            armAnimator.Init();
            helmetAnimator.AnimationSetPath = AnimationSet;
            helmetAnimator.Init();
            capeAnimator.AnimationSetPath = AnimationSet;
            capeAnimator.Init();
            collectionAnimator.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Pickups";
            collectionAnimator.Init();
            collectionContainerAnimator.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing";
            collectionContainerAnimator.Init();

            rope.Init();

            slowmoMeterAnim.AnimationSetPath = SLOWDOWN_METER_ANIM;
            slowmoMeterAnim.Init();

            // Register LevelIntroAnchor for pool auto-recycling
            GameObjectPoolManager.Singleton.AddPool( "LevelIntroAnchor", 1 );
            

            // Fills the buffers that the field initializers left as null entries; this must happen
            // before any code reads motionBufferItems or mouseMotionBufferItems.
            for ( int i = 0; i < motionBufferItems.Length; ++i )
                motionBufferItems[ i ] = new MotionBufferItem();
            for ( int i = 0; i < mouseMotionBufferItems.Length; ++i )
                mouseMotionBufferItems[ i ] = new MotionBufferItem();
        }

        /// <summary>
        /// Base links are added first, then the player-specific message IDs this object will
        /// receive.
        /// </summary>
        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();

            LinkMessage( 6 );
            LinkMessage( 11 );
            LinkMessage( 13 );
            LinkMessage( 20 );
            LinkMessage( 1 );
            LinkMessage( 22 );
            LinkMessage( 23 );
            LinkMessage( 24 );
            LinkMessage( 25 );
            LinkMessage( 31 );
            LinkMessage( 33 );
            LinkMessage( 34 );
            LinkMessage( 35 );
            LinkMessage( 36 );
            LinkMessage( 26 );
            LinkMessage( 43 );
            LinkMessage( 44 );
            LinkMessage( 27 );
        }

        /// <summary>
        /// Calls base.Uninit first, then Uninit on several of the animators that Init prepared.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();

            splashFX.Uninit();
            shockFX.Uninit();
            hookAimAnim.Uninit();
            armAnimator.Uninit();
            helmetAnimator.Uninit();
            collectionAnimator.Uninit();
        }

        #endregion
	}
}

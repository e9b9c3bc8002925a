/*
 * Runs a multi-part boss enemy built from five rigid bodies (main, cage, two drills, hatch), each
 * paired with its own animator at the same BodySegments index. Outside the editor it starts in a
 * scripted intro: the cage falls in, the ship rises from below the map bottom, the cage drops in,
 * the ship bounces, then it rises to its starting point. After the intro it loops between
 * wandering in Idle and drill strikes (DrillLaunch, then DrillRecoil and another launch, or
 * DrillReturn back to Idle). Calling OpenCage drives it through DrillDisarm into CageOpenIdle,
 * where the cage can be hurt and missiles or spread shots fire, then through CageClosing into
 * Tantrum or Idle. healthPhase (0 to 3) counts which quarter of MaxHP has been lost and scales the
 * attacks; attackTimer and attackCounter are reused by every attack state. On death a second FSM,
 * ticked only from StateDead, runs explosion, fall, splash and finish, and IsDead stays false
 * until it reaches Finished.
 */
namespace Paris.Game.Actor {
	using global::System;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Linq;
	using global::System.Text;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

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
	using Paris.Engine.System;
	using Paris.Game.Actor.Objects;
	using Paris.Game.Actor.Projectiles;
	using Paris.Game.Data;
	using Paris.Game.Effects;
	using Paris.System.FSM;

	using DrillTube = Paris.Game.Effects.BeamAnimator;

	/// <summary>
	/// Exposes the extra rigid bodies through BodyComponents so they can be queried by body index;
	/// every per-segment lookup in this class indexes bodyComponents and animators with a
	/// BodySegments value cast to int.
	/// </summary>
	public class BossMechanary : Enemy, IObjectWithMultipleBodyComponents {

		///<summary>The body segments on the boss.</summary>
		private enum BodySegments {
			/// <summary>
			/// Index 0 is the inherited BodyComponent and Animator, added first in Init; the other
			/// segments are created there. Count is not a segment and sizes NUMBER_OF_COLLIDERS
			/// (5).
			/// </summary>
			Main = 0,
			Cage = 1,
			DrillLeft = 2,
			DrillRight = 3,
			Hatch = 4,
			Count
		}

		/// <summary>
		/// These values are cast to byte and used in the same fsm as the inherited States values
		/// (Idle, Dead), so a new entry must not take a number already used by those.
		/// </summary>
		private enum BossMechanaryStates {
			DrillLaunch = 5,
			DrillReturn = 6,
			DrillRecoil = 7,
			DrillDisarm = 8,
			CageOpenIdle = 9,
			CageClosing = 10,
			Tantrum = 11,
			IntroBossAppear = 12,
			IntroShipAppear = 13,
			IntroDropCage = 14,
			IntroLanded = 15,
			IntroCloseCageAndRise = 16,
			Count
		}

		/// <summary>
		/// Driven by deathFSM, which is ticked only from StateDead's Update; Reset sets NotDeadYet,
		/// and reaching Finished is what lets IsDead return true.
		/// </summary>
		private enum DeathStates {
			NotDeadYet,
			Exploding,
			Falling,
			Landed,
			Finished
		}

		/// <summary>
		/// Rotation of the open-cage attacks: Missile always runs; from healthPhase 2 it hands over
		/// to Spread1, and from healthPhase 3 Spread1 is followed by Spread2 before going back to
		/// Missile.
		/// </summary>
		private enum OpenCageAttackPatterns {
			Missile,
			Spread1,
			Spread2
		}

		/// <summary>
		/// Camera shake time for a drill hitting a wall, paired with DRILL_HIT_IMPACT_SHAKE_OFFSET.
		/// </summary>
		private const float DRILL_HIT_IMPACT_SHAKE_DURATION = 0.2f;
		/// <summary>
		/// Camera shake time when a drill reaches its outer position during Tantrum, paired with
		/// DRILL_RETURN_SHAKE_OFFSET.
		/// </summary>
		private const float DRILL_RETURN_SHAKE_DURATION = 0.06f;
		/// <summary>
		/// Splits MaxHP into quarters for PhaseSwitchHP, so the boss passes through healthPhase
		/// values 0 to 3.
		/// </summary>
		private const int HEALTH_PHASES = 4;

		/// <summary>
		/// Death timeline in seconds from DeathStateExploding entry: the white flash fades in from
		/// 2.9 to 3.1, stays solid until 3.2, fades until 3.4, then the fall begins.
		/// </summary>
		private const float DEATH_EXPLOSION_DURATION = 3.0f;
		private const float DEATH_EXPLOSION_FLASHING_START = 2.9f;
		private const float DEATH_EXPLOSION_FLASHING_IN_DURATION = 0.2f;
		private const float DEATH_EXPLOSION_FLASH_DURATION = 0.3f;
		private const float DEATH_EXPLOSION_FLASHING_OUT_DURATION = 0.5f;

		/// <summary>
		/// Landing splash schedule: 0.3 s of bursts every 0.08 s at intensity 3, then 1.0 s of
		/// bursts every 0.16 s whose intensity falls from 3 to 0.3.
		/// </summary>
		private const float DEATH_SPLASH_RAPID_INTERVAL = 0.08f;
		private const float DEATH_SPLASH_RAPID_DURATION = 0.3f;
		private const float DEATH_SPLASH_RAPID_INTENSITY_RATIO = 3f;
		private const float DEATH_SPLASH_SLOW_INTERVAL = 0.16f;
		private const float DEATH_SPLASH_SLOW_DURATION = 1.0f;
		private const float DEATH_SPLASH_SLOW_INTENSITY_RATIO_START = 3f;
		private const float DEATH_SPLASH_SLOW_INTENSITY_RATIO_END = 0.3f;

		/// <summary>
		/// Cage Y positions during IntroBossAppear, relative to the map bottom: it starts 404 px
		/// above it and is clamped 373 px above it.
		/// </summary>
		private const float INTRO_BOSS_OFFSET_START = -404f;
		private const float INTRO_BOSS_OFFSET_END = -373f;
		/// <summary>
		/// Starting speed and speed cap for the falling cage; PlayerSettings.GRAVITY_ACCEL supplies
		/// its acceleration.
		/// </summary>
		private const float INTRO_BOSS_GRAVITY_SPEED = 45.0f;
		private const float INTRO_BOSS_WAIT_END = 2.4f;

		/// <summary>
		/// Ship Y positions during IntroShipAppear, relative to the map bottom: it starts 40 px
		/// below it and stops 197 px above it.
		/// </summary>
		private const float INTRO_SHIP_OFFSET_START = 40f;
		private const float INTRO_SHIP_OFFSET_END = -197f;
		private const float INTRO_SHIP_SPEED_START = -50.0f;
		private const float INTRO_SHIP_SPEED_END = -70.0f;
		private const float INTRO_SHIP_ACCEL = 2000.0f;
		/// <summary>
		/// Seconds the ship waits at its raised position before the cage drop;
		/// StateIntroCloseCageAndRise reuses it as the pause after the rise.
		/// </summary>
		private const float INTRO_SHIP_WAIT_END = 1.5f;

		/// <summary>
		/// Intro splash schedule (2.2 s in all): 0.5 s of bursts every 0.06 s growing from 0.10 to
		/// 0.20, 0.7 s every 0.08 s at 3, then 1.0 s every 0.24 s fading from 0.20 back to 0.10.
		/// </summary>
		private const float INTRO_SPLASH_INTERVAL_PRE = 0.06f;
		private const float INTRO_SPLASH_DURATION_PRE = 0.5f;
		private const float INTRO_SPLASH_INTENSITY_RATIO_PRE_START = 0.10f;
		private const float INTRO_SPLASH_INTENSITY_RATIO_PRE_END = 0.20f;
		private const float INTRO_SPLASH_INTERVAL_MID = 0.08f;
		private const float INTRO_SPLASH_DURATION_MID = 0.7f;
		private const float INTRO_SPLASH_INTENSITY_RATIO_MID = 3f;
		private const float INTRO_SPLASH_INTERVAL_POST = 0.24f;
		private const float INTRO_SPLASH_DURATION_POST = 1.0f;

		//The bodysegments are rendered in order according to this array.
		private static readonly BodySegments[] DRAW_ORDER = {
			BodySegments.DrillLeft,
			BodySegments.DrillRight,
			BodySegments.Main,
			BodySegments.Cage,
			BodySegments.Hatch
		};
		/// <summary>
		/// Every segment, for motion that moves the whole boss as one piece.
		/// </summary>
		private static readonly BodySegments[] NORMAL_BODY_GROUP = {
			BodySegments.Main,
			BodySegments.Cage,
			BodySegments.DrillLeft,
			BodySegments.DrillRight,
			BodySegments.Hatch
		};
		/// <summary>
		/// Leaves out the cage so that, while the ship rises, the cage keeps the position and
		/// motion set in IntroBossAppear.
		/// </summary>
		private static readonly BodySegments[] INTRO_SHIP_BODY_GROUP = {
			BodySegments.Main,
			BodySegments.DrillLeft,
			BodySegments.DrillRight,
			BodySegments.Hatch
		};
		/// <summary>
		/// Only main and cage fall and float after death; the drills and hatch are hidden by then.
		/// </summary>
		private static readonly BodySegments[] DEATH_SHIP_BODY_GROUP = {
			BodySegments.Main,
			BodySegments.Cage
		};
		/// <summary>
		/// Eight directions 45 degrees apart. The diagonal entries have length about 0.707, so
		/// those bullets travel at about 0.707 of the projectile speed.
		/// </summary>
		private static readonly Vector3[] SPREAD_DIRECTIONS = {
			new Vector3(0f, -1f, 0f),
			new Vector3(-0.5f, -0.5f, 0f),
			new Vector3(-1f, 0f, 0f),
			new Vector3(-0.5f, 0.5f, 0f),
			new Vector3(1f, 0f, 0f),
			new Vector3(0.5f, 0.5f, 0f),
			new Vector3(0f, 1f, 0f),
			new Vector3(0.5f, -0.5f, 0f)
		};

		private const string WATERLINE_TEXTURE = "HUD\\BossIntroWaterLine";
		/// <summary>
		/// World Y of the waterline is the map height in pixels plus this value, 28 px above the
		/// map bottom; the intro, ripple and death positions all use it.
		/// </summary>
		public const float WATERLINE_OFFSET_FROM_MAP_BOTTOM = -28.0f;

		/// <summary>
		/// Shake offsets for a drill hitting a wall and for a drill reaching its outer position in
		/// Tantrum.
		/// </summary>
		private static readonly Vector2 DRILL_HIT_IMPACT_SHAKE_OFFSET = new Vector2(5.0f, 5.0f);
		private static readonly Vector2 DRILL_RETURN_SHAKE_OFFSET = new Vector2(3.0f, 3.0f);

		//Drill attack attributes-----
		private DamageInfo drillAttackBoxDamageInfo;

		//Combat related
		private BossMechanaryPullSwitch pullSwitch;
		/// <summary>
		/// Seconds left before the disabled pull switch starts warning; it only counts down while
		/// the cage is closed.
		/// </summary>
		private float pullSwitchInvulnerabilityTimer;
		/// <summary>
		/// Seconds left in the warning phase before the pull switch becomes enabled.
		/// </summary>
		private float pullSwitchWarningTimer;
		/// <summary>
		/// Used only in editor mode: drawn at ChildAttachmentPosition in Render so the switch's
		/// placement is visible without spawning the real object.
		/// </summary>
		private AnimatedObject2d pullSwitchPreview = new AnimatedObject2d();

		//Sub-body separate rigid bodies and animations
		//Render order: Drill L, Drill R, Main, Cage, Hatch
		private List<RigidBody> bodyComponents =new List<RigidBody>();
		/// <summary>
		/// Parallel to bodyComponents: same length, same BodySegments indexing, and index 0 is the
		/// inherited Animator.
		/// </summary>
		private List<AnimatedObject2d> animators = new List<AnimatedObject2d>();
		/// <summary>
		/// Backing fields so the property setters can push new boxes into already-created bodies.
		/// </summary>
		private Microsoft.Xna.Framework.Rectangle drillCollisionBox;
		private Microsoft.Xna.Framework.Rectangle cageCollisionBox;

		/// <summary>
		/// Displacement.Enabled of each body saved when a freeze starts, restored when it ends or
		/// when OpenCage cuts a freeze short.
		/// </summary>
		private bool[] freezePreviousRigidBodyStates = new bool[NUMBER_OF_COLLIDERS];
		/// <summary>
		/// Freeze time put off because it was requested during DrillDisarm, or taken over from a
		/// running freeze by OpenCage; Tick lowers it every frame and DrillDisarm applies whatever
		/// is left when it ends.
		/// </summary>
		private float freezeDuringSwitchPullTimer;

		//Drill attack attributes
		private bool drillLeftStopped;
		/// <summary>
		/// Per-drill arrival flags and outro timers shared by the drill states; each state clears
		/// the flags on Enter.
		/// </summary>
		private bool drillRightStopped;
		private float drillLeftStopTimer;
		private float drillRightStopTimer;
		/// <summary>
		/// Seconds since both drills hit a wall in DrillLaunch; drillImpactSpawnedRocks makes the
		/// rock fall happen once per strike.
		/// </summary>
		private float drillImpactTimer;
		private bool drillImpactSpawnedRocks;

		/// <summary>
		/// Draws the repeating arm sprites between each drill and the main body in Render.
		/// </summary>
		private DrillTube drillArmTube = new DrillTube();
		/// <summary>
		/// Cleared while the cage is open and after the death explosion, so no arm is drawn to
		/// drills that are moved or hidden.
		/// </summary>
		private bool showDrillArmPosts;

		/// <summary>
		/// Shared countdown and counter for whichever attack state is active; each state sets both
		/// on Enter or Exit for the next state.
		/// </summary>
		private float attackTimer;
		private int attackCounter;
		private OpenCageAttackPatterns openCageAttackPattern;

		//Cage attributes
		private bool isCageOpen;
		/// <summary>
		/// Seconds the cage has been open in CageOpenIdle, compared with CageOpenTimeLimit.
		/// </summary>
		private float cageTimer;

		/// <summary>
		/// Rises from 0 to at most 3 on leaving Tantrum; it sets drill strikes per attack, the
		/// drill delay, missile volleys and which spread patterns run.
		/// </summary>
		private int healthPhase;

		//Tantrum
		private float tantrumTimer;
		/// <summary>
		/// Counts up to two steps in Tantrum, one at 0.5 s and one at 1.0 s.
		/// </summary>
		private int tantrumRedFlashCount;

		private bool wasHurt;
		/// <summary>
		/// wasHurt is set by DoHurt; the cage hurt reaction in CageOpenIdle waits until this delay
		/// has run out.
		/// </summary>
		private float postHurtAnimDelayTimer;

		//Intro
		private bool introSentMessage;
		/// <summary>
		/// Shared splash countdown and elapsed time, used by both the intro splash and the death
		/// splash.
		/// </summary>
		private float introSplashNext;
		private float introSplashTimeAlive;
		private float introTimer;
		/// <summary>
		/// False while IntroLanded's first downward push runs, true once the upward bounce has been
		/// applied.
		/// </summary>
		private bool introLandingDirection;
		private RippleGenerator rippleGenerator;
		private Texture2D waterlineTexture;

		//Hands
		private List<BossMechanaryHand> hands = new List<BossMechanaryHand>();

		//Death
		private FSM deathFSM = new FSM();
		/// <summary>
		/// Base death alone is not enough: the boss stays alive as an object until the death
		/// sequence reaches Finished.
		/// </summary>
		public override bool IsDead => base.IsDead && deathFSM.IsInState((byte)DeathStates.Finished);
		private float deathTimer;
		private float explodeSoundTimer;
		private bool explodeBigSoundPlayed;
		private bool deathBounceBack;
		/// <summary>
		/// Alpha above zero makes Render draw a tinted pass of every segment; DeathStateExploding
		/// animates it.
		/// </summary>
		private Color deathFlashColor = Color.Transparent;

		/// <summary>
		/// DisapearOnDeath is false so the object stays for the death sequence. The view zone is
		/// 1000 by 900 px, centred on the boss.
		/// </summary>
		public BossMechanary() {
			this.DisapearOnDeath = false;
			this.WanderSpeed = 60f;
			this.WanderZone = new Microsoft.Xna.Framework.Rectangle(-125, -125, 250, 250);
			this.CageOpenTimeLimit = 15f;
			this.TantrumDuration = 2.5f;

			this.PullSwitchInvulnerableDuration = 6f;
			this.PullSwitchWarningDuration = 2f;

			this.DrillWarningIntroDuration = 0.07f;
			this.DrillWarningLoopDuration = 0.2f;
			this.DrillAttackOutroDuration = 0.07f;
			this.DrillSteamEffectSpawnTime = 0.28f;

			animators.Capacity = NUMBER_OF_COLLIDERS;
			bodyComponents.Capacity = NUMBER_OF_COLLIDERS;

			this.HasRespawn = false;

			viewDistance.Width = 1000;
			viewDistance.Height = 900;
			viewDistance.X = -500;
			viewDistance.Y = -450;
		}

		#region Getters and setters
		/// <summary>
		/// Shared list, not a copy; index 0 is the inherited BodyComponent.
		/// </summary>
		public List<RigidBody> BodyComponents {
			get { return bodyComponents; }
		}

		public override bool HasDynamicBoxes {
			get { return true; }
		}

		public override bool IsBoss {
			get { return true; }
		}

		public BossMechanaryPullSwitch PullSwitch {
			get { return pullSwitch; }
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Offset of the pull switch object that is attached to this boss")]
		public Vector3 PullSwitchOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Duration for the pull switch to be in its invulnerable state before warning.")]
		public float PullSwitchInvulnerableDuration { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Duration for the pull switch to be in its warning state before becoming vulnerable.")]
		public float PullSwitchWarningDuration { get; set; }

		public override Vector3 ChildAttachmentPosition {
			get {
				return Position + PullSwitchOffset;
			}
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Offset of the boss's drill segments relative to its body segment.")]
		public Vector3 DrillOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Offset of the boss's spread shot attack.")]
		public Vector3 SpreadShotOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Time before the drill warning intro to play the steam effect.")]
		public float DrillSteamEffectSpawnTime { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
		[Category("Class")]
		[Description("Animation set used when crushing stuff.")]
		public string CrushDebrisAnimationSet { get; set; }

		/// <summary>
		/// Before Init fills bodyComponents the value is only stored; Reset applies it to both
		/// drills again either way.
		/// </summary>
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Collision box of the drill segments")]
		public Microsoft.Xna.Framework.Rectangle DrillCollisionBox {
			get { return drillCollisionBox; }
			set {
				drillCollisionBox = value;
				if ( bodyComponents.Count > 0 ) {
					bodyComponents[(int)BodySegments.DrillLeft].CollisionRect = drillCollisionBox;
					bodyComponents[(int)BodySegments.DrillRight].CollisionRect = drillCollisionBox;
				}
			}
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay between the boss's drill attacks.")]
		public float DrillAttackDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay between the first and second drill attack, used to fakeout the player.")]
		public float DrillAttackFakeoutCooldown { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay between the individual drill attacks.")]
		public float DrillAttackCooldown { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Offset of the boss's gun segments relative to its body segment.")]
		public Vector3 MissileLauncherOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("The delay between individual missile shots, in seconds")]
		public float MissileAttackCooldown { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay between the boss's spread attacks (when cage is open).")]
		public float MissilePreAttackDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay between the boss's spread attacks (when cage is open).")]
		public float MissilePostAttackDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("The delay between individual spread shots, in seconds")]
		public float SpreadAttackCooldown { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay before the boss's first spread attacks (when cage is open).")]
		public float SpreadPreAttackDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Delay between the boss's missile attacks (when cage is open).")]
		public float SpreadPostAttackDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Speed to wander around.")]
		public float WanderSpeed { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Time for the drill warning intro to play.")]
		public float DrillWarningIntroDuration { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Time for the drill warning loop animation to play.")]
		public float DrillWarningLoopDuration { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Time for the drill attack outro to play.")]
		public float DrillAttackOutroDuration { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Speed at which the drill segments should launch out of the boss.")]
		public float DrillLaunchSpeed { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Acceleration when launching the drill segments.")]
		public float DrillLaunchAccel { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Time to wait after drills impact the wall before returning.")]
		public float DrillImpactDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Speed at which the drill segments should return.")]
		public float DrillReturnSpeed { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Acceleration when the drill segments are returning.")]
		public float DrillReturnAccel { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Size of the repeating arm sprites.")]
		public Vector2 DrillArmSpriteSize { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Offset of the boss's cage segment relative to its body segment.")]
		public Vector3 CageOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Collision box of the cage segments")]
		public Microsoft.Xna.Framework.Rectangle CageCollisionBox {
			// The cage body only uses this while closed; CageOpenIdle swaps in
			// CageOpenCollisionBox and its Exit restores this one.
			get { return cageCollisionBox; }
			set {
				cageCollisionBox = value;
				if ( bodyComponents.Count > 0 ) {
					bodyComponents[(int)BodySegments.Cage].CollisionRect = cageCollisionBox;
				}
			}
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Collision box of the cage segments")]
		public Microsoft.Xna.Framework.Rectangle CageOpenCollisionBox { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("Offset of the boss's hatch segment relative to its body segment.")]
		public Vector3 HatchOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Free zone for the boss to wander in.")]
		public Microsoft.Xna.Framework.Rectangle WanderZone { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Time that the cage is open for.")]
		public float CageOpenTimeLimit { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Duration for the boss to shake and have an angry tantrum when boss phases are switched.")]
		public float TantrumDuration { get; set; }

		/// <summary>
		/// Added to every segment's draw position in Render only; body positions are not shifted.
		/// </summary>
		public Vector3 ShakeOffset { get; private set; }

		/// <summary>
		/// Integer maths; with MaxHP 1000 the threshold is 750 at phase 0, 500 at phase 1, 250 at
		/// phase 2 and 0 at phase 3, so at phase 3 it is only met once HP is 0 or lower.
		/// </summary>
		private int PhaseSwitchHP {
			get { return MaxHP / HEALTH_PHASES * (3 - healthPhase); }
		}

		public override bool IsReadyForBattle => isReadyForBattle;
		bool isReadyForBattle = false;

		/// <summary>
		/// Always false in editor mode, so the editor preview never takes the intro draw priority
		/// or the waterline drawing.
		/// </summary>
		private bool IsPlayingIntro {
			get {
				return !ContextManager.Singleton.EditorMode && (fsm.IsInState((byte)BossMechanaryStates.IntroBossAppear) || fsm.IsInState((byte)BossMechanaryStates.IntroShipAppear) || fsm.IsInState((byte)BossMechanaryStates.IntroDropCage) || fsm.IsInState((byte)BossMechanaryStates.IntroLanded) || fsm.IsInState((byte)BossMechanaryStates.IntroCloseCageAndRise));
			}
		}

		private bool IsCanaryVulnerable {
			get {
				// Only in CageOpenIdle with the cage open, and only when the cage is not playing
				// any of animations 19 or 14 (set on entering CageOpenIdle), 13 or 18
				// (CageClosing) or 1 (closed).
				if ( isCageOpen && animators[(int)BodySegments.Cage].CurrentAnimation != 13 && animators[(int)BodySegments.Cage].CurrentAnimation != 14 && animators[(int)BodySegments.Cage].CurrentAnimation != 19 && animators[(int)BodySegments.Cage].CurrentAnimation != 18 && animators[(int)BodySegments.Cage].CurrentAnimation != 1 && fsm.IsInState((byte)BossMechanaryStates.CageOpenIdle) )
					return true;

				return false;
			}
		}

		private bool ShouldCloseCage {
			// The cage closes when its time limit runs out, or right away once HP falls to the
			// current phase threshold.
			get { return cageTimer > CageOpenTimeLimit || ShouldAdvancePhase; }
		}
		public bool ShouldAdvancePhase {
			get { return HP <= PhaseSwitchHP; }
		}

		public override PrioritySettings.Priority ObjectPriority {
			get {
				// Intro and death run as cutscenes, so the boss takes the top update priority and
				// the FX render layer.
				if ( IsPlayingIntro || IsDying || IsDead ) {
					return PrioritySettings.Priority.Extreme;
				}

				return base.ObjectPriority;
			}
		}

		public override GameRenderPriority.GamePriority GamePriority {
			get {
				if ( IsPlayingIntro || IsDying || IsDead ) {
					return GameRenderPriority.GamePriority.FX;
				}

				return base.GamePriority;
			}
		}
		#endregion

		#region Game Object Methods
		/// <summary>
		/// base.Init must run first because Animator and BodyComponent become index 0 of the
		/// segment lists built below.
		/// </summary>
		public override void Init() {
			base.Init();

			GameObjectPoolManager.Singleton.AddPool("Enemy\\Boss\\BossMechanaryPullSwitch", 1);

			deathFSM.Init();

			if ( ContextManager.Singleton.EditorMode ) {
				pullSwitchPreview.AnimationSetPath = Animator.AnimationSetPath;
				pullSwitchPreview.Init();
			}

			animators.Clear();
			animators.Add(Animator);

			bodyComponents.Clear();
			bodyComponents.Add(BodyComponent);

			// Creates segments 1 to 4; these are owned by this object and destroyed in Uninit.
			for ( int i = 1; i < NUMBER_OF_COLLIDERS; i++ ) {
				animators.Add(new AnimatedObject2d());
				bodyComponents.Add(new RigidBody(this, Microsoft.Xna.Framework.Rectangle.Empty));
			}

			// Every animator, the inherited one included, is pointed at the same AnimationSet, so
			// the animation numbers used in this class all refer to one set.
			for ( int i = 0; i < bodyComponents.Count; i++ ) {
				RigidBody body = bodyComponents[i];
				AnimatedObject2d animator = animators[i];

				animator.AnimationSetPath = AnimationSet;
				animator.Init();
			}

			drillArmTube.SetAnimationPaths(AnimationSet);
			drillArmTube.Init();

			// Pools are sized for the spawns below: 21 rocks cover the five big rocks, five dust
			// clouds and five small rocks per big rock after a drill strike, and 8 bullets match
			// SPREAD_DIRECTIONS.
			GameObjectPoolManager.Singleton.AddPool("FX\\RippleGenerator", 1);
			GameObjectPoolManager.Singleton.AddPool("Bullets\\SeekerMissile", 3);
			GameObjectPoolManager.Singleton.AddPool("Bullets\\EnemyBullet", 8);
			waterlineTexture = ContextManager.Singleton.LoadContent<Texture2D>(WATERLINE_TEXTURE);
			GameObjectPoolManager.Singleton.AddPool("Bullets\\Rock", 21);

			GameObjectPoolManager.Singleton.AddPool("InGameCutscene\\CameraHint", 1);

			GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, 15);
			GameFX.AllocateFX(GameFX.Types.MachineSmoke, 4);

			MegaBigExplosionFX.AllocateInstances(3);// Only 1 will be used.

			// Applies the wide view zone set in the constructor.
			UpdateViewZone(ViewDistance);
		}

		/// <summary>
		/// Puts the segments back at their offsets from Position, clears combat state, respawns the
		/// pull switch, gathers the hand objects, and enters IntroBossAppear, or Idle in editor
		/// mode.
		/// </summary>
		public override void Reset() {
			base.Reset();

			#region Sync
			//Rigid body attributes
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			// The main body starts still; Idle's Enter gives it the wander velocity.
			BodyComponent.Displacement.Acceleration = Vector3.Zero;
			BodyComponent.Displacement.Speed = Vector3.Zero;
			BodyComponent.CollisionType = CollisionMask.DetectCollisionWith | CollisionMask.Enemy;
			BodyComponent.CollideWith = CollisionMask.None;
			BodyComponent.LinkIgnore = true;

			// Starts at 1 because base.Reset has already handled the main body and animator.
			for ( int i = 1; i < bodyComponents.Count; i++ ) {
				RigidBody body = bodyComponents[i];
				body.Reset();
				body.Enabled = true;
				body.Displacement.MaxSpeed = Vector3.Zero;
				body.Displacement.Acceleration = Vector3.Zero;
				body.Displacement.Speed = Vector3.Zero;
				body.CollisionType = CollisionMask.DetectCollisionWith | CollisionMask.Enemy;
				body.CollideWith = CollisionMask.None;
				body.LinkIgnore = true;

				AnimatedObject2d animator = animators[i];
				animator.Reset();
				animator.SetPosition(body.Position);
			}


			//Main body
			animators[(int)BodySegments.Main].CurrentAnimation = 0;
			animators[(int)BodySegments.Main].HorizontalFlipped = FaceRightOnStart;

			//Cage
			animators[(int)BodySegments.Cage].CurrentAnimation = 1;
			animators[(int)BodySegments.Cage].HorizontalFlipped = animators[(int)BodySegments.Main].HorizontalFlipped;
			bodyComponents[(int)BodySegments.Cage].Position = Position + CageOffset;
			bodyComponents[(int)BodySegments.Cage].CollisionRect = CageCollisionBox;

			//Left drill
			animators[(int)BodySegments.DrillLeft].CurrentAnimation = 3;
			animators[(int)BodySegments.DrillLeft].HorizontalFlipped = true;
			// The left drill sits at the InvertFacing(DrillOffset, false) form of the offset and
			// the right drill at DrillOffset itself, putting the pair on opposite sides of
			// Position; the drill states use the same two formulas as their rest targets.
			bodyComponents[(int)BodySegments.DrillLeft].Position = Position + ParisMath.InvertFacing(DrillOffset, false);
			bodyComponents[(int)BodySegments.DrillLeft].CollisionRect = DrillCollisionBox;

			//Right drill
			animators[(int)BodySegments.DrillRight].CurrentAnimation = 3;
			animators[(int)BodySegments.DrillRight].HorizontalFlipped = false;
			bodyComponents[(int)BodySegments.DrillRight].Position = Position + DrillOffset;
			bodyComponents[(int)BodySegments.DrillRight].CollisionRect = DrillCollisionBox;

			//Hatch
			animators[(int)BodySegments.Hatch].CurrentAnimation = 30;
			animators[(int)BodySegments.Hatch].HorizontalFlipped = false;
			bodyComponents[(int)BodySegments.Hatch].Position = Position + HatchOffset;

			//Arm stuff
			drillArmTube.Reset();
			// Frame set for the repeating arm pieces drawn between drills and body.
			drillArmTube.MidAnimator.CurrentAnimation = 4;
			drillArmTube.MidAnimator.Visible = true;

			// Stays false until the cage-drop animation of the intro finishes.
			isReadyForBattle = false;
			#endregion

			#region Non-sync orphans
			//Drill attack attributes
			showDrillArmPosts = true;
			// The first drill strike happens DrillAttackDelay seconds after Idle starts counting.
			drillLeftStopped = false;
			drillRightStopped = false;
			drillLeftStopTimer = 0;
			drillRightStopTimer = 0;
			drillImpactSpawnedRocks = false;
			drillImpactTimer = 0;
			attackTimer = DrillAttackDelay;
			attackCounter = 0;

			openCageAttackPattern = OpenCageAttackPatterns.Missile;

			//Cage attributes
			isCageOpen = false;
			// The cage begins closed, so the pull switch countdown runs from the start.
			cageTimer = 0;

			healthPhase = 0;

			ShakeOffset = Vector3.Zero;

			tantrumTimer = 0;
			tantrumRedFlashCount = 0;

			wasHurt = false;
			postHurtAnimDelayTimer = 0f;

			//Hit zones
			attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.Enemy | DamageFlag.PushBack);
			// int.MinValue gives these hit boxes one fixed damage id for the boss's lifetime.
			attackBoxDmgInfo.DamageID = int.MinValue;

			// Drill hits carry no DamageFlag, unlike the main attack box, which adds PushBack;
			// GetSecondaryAttackBoxDamageInfo picks between them.
			drillAttackBoxDamageInfo = new DamageInfo(this, RawDamage, DamageFlag.None);
			drillAttackBoxDamageInfo.DamageID = int.MinValue;
			#endregion

			#region Children objects

			// The real switch is spawned only in play, attached through Link at
			// ChildAttachmentPosition; the editor shows pullSwitchPreview instead.
			if ( !ContextManager.Singleton.EditorMode ) {
				//Spawning child objects
				pullSwitch = GameObjectPoolManager.Singleton.SpawnObject("Enemy\\Boss\\BossMechanaryPullSwitch", ChildAttachmentPosition, false, false) as BossMechanaryPullSwitch;
				pullSwitch.Position = ChildAttachmentPosition;
				pullSwitch.Link = this;
			}
			else {
				pullSwitchPreview.Reset();
			}

			// Starts the switch cycle with a full invulnerable period.
			pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;
			pullSwitchWarningTimer = 0.0f;
			#endregion

			#region Death
			// deathFSM must be back in NotDeadYet, or IsDead would stay true from a previous
			// death.
			deathTimer = 0f;
			deathFlashColor = Color.Transparent;
			deathFSM.SetState((byte)DeathStates.NotDeadYet);
			#endregion

			#region Hands
			// Hands are found by scanning every object in the active scene for BossMechanaryHand;
			// the list is rebuilt on every Reset.
			hands.Clear();
			var list = Scene2d.Active.GameObject2dList;
			for ( int i = 0; i < list.Count; ++i ) {
				var handBoss = list[i].gameObject as BossMechanaryHand;
				if ( handBoss != null ) {
					hands.Add(handBoss);
				}
			}
			#endregion

			#region FSM
			if ( ContextManager.Singleton.EditorMode ) {
				fsm.SetState((byte)States.Idle);
			}
			else {
				// The ripple generator is spawned now but positioned when IntroShipAppear and
				// DeathStateLanded reset it.
				rippleGenerator = (RippleGenerator)GameObjectPoolManager.Singleton.SpawnObject("FX\\RippleGenerator", Position, false, false);
				rippleGenerator.Width = 208;
				fsm.SetState((byte)BossMechanaryStates.IntroBossAppear);
			}
			#endregion

			// Priority depends on IsPlayingIntro, so it is refreshed after the state is chosen;
			// zone damage stays off for the intro.
			this.UpdatePriority();

			//Disabling the zone damage.
			StopZoneDamage();
		}

		/// <summary>
		/// Segments 1 to 4 are plain objects rather than pooled ones, so they are destroyed here;
		/// index 0 is left to base.Uninit.
		/// </summary>
		public override void Uninit() {
			base.Uninit();
			deathFSM.Uninit();

			//All are actual objects instead of being pooled, so we must Destroy before uniniting.
			for ( int i = 1; i < BodyComponents.Count; i++ ) {
				if ( BodyComponents[i] != null ) {
					BodyComponents[i].Destroy();
					BodyComponents[i] = null;
				}

				animators[i].Uninit();
			}

			bodyComponents.Clear();
			animators.Clear();
		}

		public override void OnGroupActivated() {
			base.OnGroupActivated();

			// Refreshes every segment, not only the main body, in the collision manager when the
			// group comes back.
			foreach ( RigidBody rb in bodyComponents ) {
				Scene2d.Active.CollisionManager.InvalidateRigidBody(rb);
			}
		}

		public override void OnGroupDeactivated() {
			base.OnGroupDeactivated();

			// Disables every segment when the group goes to sleep; Reset turns segments 1 to 4
			// back on.
			foreach ( RigidBody rb in bodyComponents ) {
				rb.Enabled = false;
				Scene2d.Active.CollisionManager.InvalidateRigidBody(rb);
			}
		}

		/// <summary>
		/// A freeze asked for during DrillDisarm is put off: only its length is stored, and
		/// DrillDisarm applies it once the drills are in.
		/// </summary>
		public override void Freeze(float duration, bool friendly) {
			if ( fsm.IsInState((byte)BossMechanaryStates.DrillDisarm) ) {
				freezeDuringSwitchPullTimer = duration;
				return;
			}

			bool wasFrozen = IsFrozen;
			base.Freeze(duration, friendly);

			// Only on the change into frozen: index 0 reuses the state base.Freeze saved, the
			// other segments save and turn off their own displacement.
			if ( IsFrozen && !wasFrozen ) {
				freezePreviousRigidBodyStates[0] = freezePreviousRigidBodyState;
				for ( int i = 1; i < NUMBER_OF_COLLIDERS; i++ ) {
					freezePreviousRigidBodyStates[i] = bodyComponents[i].Displacement.Enabled;
					bodyComponents[i].Displacement.Enabled = false;
				}
			}
		}

		public override void Tick(float deltaTime) {
			// Counts down every tick, frozen or not, so a put-off freeze shrinks while DrillDisarm
			// plays out.
			freezeDuringSwitchPullTimer -= deltaTime;

			// Read before base.Tick, which can end the freeze, so the frame on which the freeze
			// ends is detected.
			bool wasFrozen = IsFrozen;
			base.Tick(deltaTime);

			if ( IsFrozen ) {
				return;
			}

			// On the frame a freeze ends, restores the displacement state saved by Freeze for
			// segments 1 to 4.
			if ( wasFrozen ) {
				for ( int i = 1; i < NUMBER_OF_COLLIDERS; i++ ) {
					bodyComponents[i].Displacement.Enabled = freezePreviousRigidBodyStates[i];
				}
			}

			//Main animator is ticked by the base
			for ( int i = 1; i < animators.Count; i++ ) {
				// Starts at 1 because base.Tick already ticked the main animator.
				animators[i].Tick(deltaTime);
			}

			//Pull switch cycle
			if ( !pullSwitch.Enabled && !IsPlayingIntro && !IsDying && !IsDead ) {
				if ( !pullSwitch.Warning ) {
					if ( !isCageOpen ) {
						pullSwitchInvulnerabilityTimer -= deltaTime;
						if ( pullSwitchInvulnerabilityTimer <= 0f ) {
							pullSwitchWarningTimer = PullSwitchWarningDuration;
							pullSwitch.Warning = true;
						}
					}
				}
				else {
					// The warning countdown keeps running even if the cage opens meanwhile.
					pullSwitchWarningTimer -= deltaTime;
					if ( pullSwitchWarningTimer <= 0f ) {
						pullSwitch.Warning = false;
						pullSwitch.Enabled = true;
					}
				}
			}
		}

		public override void Render() {
			// In the editor nothing moves the segments, so they are snapped to their offsets every
			// frame to follow the boss while it is dragged around.
			if ( ContextManager.Singleton.EditorMode ) {
				bodyComponents[(int)BodySegments.Cage].Position = Position + CageOffset;
				bodyComponents[(int)BodySegments.DrillLeft].Position = Position + ParisMath.InvertFacing(DrillOffset, false);
				bodyComponents[(int)BodySegments.DrillRight].Position = Position + DrillOffset;
				bodyComponents[(int)BodySegments.Hatch].Position = Position + HatchOffset;

				pullSwitchPreview.CurrentAnimation = 9;
				pullSwitchPreview.SetPosition(ChildAttachmentPosition);
				pullSwitchPreview.Render();
			}

			// DRAW_ORDER puts the drills first so the main body, cage and hatch overlap them; each
			// animator is placed at its body's position plus ShakeOffset.
			for ( int i = 0; i < DRAW_ORDER.Length; i++ ) {
				int segment = (int)DRAW_ORDER[i];
				AnimatedObject2d animator = animators[segment];
				animator.SetPosition(bodyComponents[segment].Position + ShakeOffset);

				if ( segment == (int)BodySegments.DrillLeft || segment == (int)BodySegments.DrillRight ) {
					// The arm runs from the drill to a point at half the X part of DrillOffset and
					// the full Y part; with DrillOffset (60, 10) the right arm ends at Position2D
					// + (30, 10).
					if ( DrillArmSpriteSize.X > 0f && animator.Visible && showDrillArmPosts ) {
						drillArmTube.StartPosition = ParisMath.ToVector2(bodyComponents[segment].Position);
						drillArmTube.EndPosition = Position2D + ParisMath.InvertFacing(ParisMath.ToVector2(DrillOffset), segment == (int)BodySegments.DrillRight) * new Vector2(0.5f, 1f);
						// For the right drill the ends are swapped, so with a positive
						// DrillOffset.X, StartPosition is always the left end of the arm.
						if ( segment == (int)BodySegments.DrillRight ) {
							Vector2 swap = drillArmTube.StartPosition;
							drillArmTube.StartPosition = drillArmTube.EndPosition;
							drillArmTube.EndPosition = swap;
						}
						drillArmTube.ClipFromStart = false;
						drillArmTube.MidSpacing = 32f;
						drillArmTube.Priority = PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Normal) + GameRenderPriority.GetRenderPriority(GamePriority);
						drillArmTube.Render();
					}
				}

				animator.Render(this.GetRenderPriority());
				// A second tinted pass of the same frame is drawn on top while an inherited colour
				// effect is active.
				if ( ActiveColorEffect.A != 0 ) {
					animator.Render(this.GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, ActiveColorEffect);
				}
			}

			//Aura
			Vector2 auraOffset;
			// Aura draws two tinted copies of every segment shifted by minus and plus the aura
			// offset, then an overlay pass of all segments.
			Color auraColorBack, auraColorFront, auraColorOverlay;
			if ( GetAuraFXFrameData(out auraOffset, out auraColorBack, out auraColorFront, out auraColorOverlay) ) {
				for ( int i = 0; i < DRAW_ORDER.Length; i++ ) {
					AnimatedObject2d animator = animators[(int)DRAW_ORDER[i]];
					animator.Render(animator.Position2D - auraOffset, this.GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, animator.HorizontalFlipped, animator.VerticalFlipped, auraColorBack);
					animator.Render(animator.Position2D + auraOffset, this.GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, animator.HorizontalFlipped, animator.VerticalFlipped, auraColorFront);
				}
				for ( int i = 0; i < DRAW_ORDER.Length; i++ ) {
					AnimatedObject2d animator = animators[(int)DRAW_ORDER[i]];
					animator.Render(0f, animator.CurrentAnimation, animator.CurrentFrameID, 1, auraColorOverlay);
				}
			}

			//Death flash
			if ( deathFlashColor.A != 0 ) {
				// Death flash overlay, tinted by deathFlashColor from DeathStateExploding.
				for ( int i = 0; i < DRAW_ORDER.Length; i++ ) {
					AnimatedObject2d animator = animators[(int)DRAW_ORDER[i]];
					animator.Render(0f, animator.CurrentAnimation, animator.CurrentFrameID, 1, deathFlashColor);
				}
			}

			//Waterline
			if ( IsPlayingIntro || IsDying || IsDead ) {
				// Tiles the waterline texture across the full map width at the waterline Y; drawn
				// only during the intro and death, when the ship sits at the water.
				if ( !ContextManager.Singleton.EditorMode ) {
					TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
					for ( int x = 0; x < collisionLayer.Width * collisionLayer.TileScale; x += waterlineTexture.Width ) {
						Renderer.Singleton.DrawTexture(waterlineTexture, Vector2.Zero, Vector2.Zero, new Vector2(x, collisionLayer.Height * collisionLayer.TileScale + WATERLINE_OFFSET_FROM_MAP_BOTTOM), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.None, Color.White, 0f);
					}
				}
			}
		}

		public override void RenderDebug() {
			base.RenderDebug();

			// The wander zone is relative to InitialPosition, matching the check in StateIdle.
			Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(WanderZone, InitialPosition), Color.Red);

			for ( int i = 1; i < bodyComponents.Count; i++ ) {
				bodyComponents[i].RenderDebug();
				animators[i].RenderDebug();
			}
		}

		public override void RenderEditor() {
			base.RenderEditor();

			if ( Selected ) {
				for ( int i = 0; i < bodyComponents.Count; i++ ) {
					Renderer.Singleton.DrawRectangle(bodyComponents[i].GetCollisionAtWorldPos(), new Color(0, 255, 255));
				}

				// Shows the open-cage box at the cage's position and a small box at the spread
				// shot origin.
				Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(CageOpenCollisionBox, bodyComponents[(int)BodySegments.Cage].Position), new Color(127, 0, 255));
				Renderer.Singleton.DrawBox(ParisMath.OffsetExt(new Microsoft.Xna.Framework.Rectangle(-1, -1, 2, 2), Position + SpreadShotOffset), new Color(255, 0, 255));
			}
		}
		#endregion

		#region Handling FSMs
		/// <summary>
		/// base.AddStates runs first so the inherited states are registered before these.
		/// </summary>
		protected override void AddStates() {
			base.AddStates();

			#region Mechanary specific
			fsm.AddState(new FSM.State(StateDrillLaunch));
			fsm.AddState(new FSM.State(StateDrillReturn));
			fsm.AddState(new FSM.State(StateDrillRecoil));
			fsm.AddState(new FSM.State(StateDrillDisarm));

			fsm.AddState(new FSM.State(StateCageOpenIdle));
			fsm.AddState(new FSM.State(StateCageClosing));
			fsm.AddState(new FSM.State(StateTantrum));

			fsm.AddState(new FSM.State(StateIntroBossAppear));
			fsm.AddState(new FSM.State(StateIntroShipAppear));
			fsm.AddState(new FSM.State(StateIntroDropCage));
			fsm.AddState(new FSM.State(StateIntroLanded));
			fsm.AddState(new FSM.State(StateIntroCloseCageAndRise));
			deathFSM.AddState(new FSM.State(DeathStateNotDeadYet));
			deathFSM.AddState(new FSM.State(DeathStateExploding));
			deathFSM.AddState(new FSM.State(DeathStateFalling));
			deathFSM.AddState(new FSM.State(DeathStateLanded));
			deathFSM.AddState(new FSM.State(DeathStateFinished));

			#endregion
		}

		public override void StateIdle(FSM.StateStep stateStep, float deltaTime) {
			base.StateIdle(stateStep, deltaTime);

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					base.BodyComponent.Displacement.Enabled = true;

					// Each axis gets plus or minus WanderSpeed at random, so the boss drifts
					// diagonally, for example (-60, 60) with the default speed.
					Vector3 randomSpeedMaxVelocity = new Vector3(ParisMath.GetRandom() < 0.5 ? -WanderSpeed : WanderSpeed, ParisMath.GetRandom() < 0.5 ? -WanderSpeed : WanderSpeed, 0);
					ApplyUniformMotion(NORMAL_BODY_GROUP, Vector3.Zero, randomSpeedMaxVelocity, randomSpeedMaxVelocity);

					this.UpdatePriority();
					break;
				}

				case FSM.StateStep.Update: {
					var mechanaryCollisionBox = base.BodyComponent.GetCollisionAtWorldPos();
					var mechanaryWanderZoneBox = ParisMath.OffsetExt(WanderZone, InitialPosition);
					// As soon as any part of the main collision box leaves the zone, each axis
					// that crossed an edge is sent back toward the zone.
					if ( !mechanaryWanderZoneBox.Contains(mechanaryCollisionBox) ) {
						//Completely out of bound.
						var mechanarySpeed = base.BodyComponent.Displacement.MaxSpeed;
						if ( mechanaryWanderZoneBox.Right < mechanaryCollisionBox.Right )
							mechanarySpeed.X = -WanderSpeed;
						if ( mechanaryWanderZoneBox.Left > mechanaryCollisionBox.Left )
							mechanarySpeed.X = WanderSpeed;
						if ( mechanaryWanderZoneBox.Bottom < mechanaryCollisionBox.Bottom )
							mechanarySpeed.Y = -WanderSpeed;
						if ( mechanaryWanderZoneBox.Top > mechanaryCollisionBox.Top )
							mechanarySpeed.Y = WanderSpeed;

						ApplyUniformMotion(NORMAL_BODY_GROUP, Vector3.Zero, mechanarySpeed, mechanarySpeed);
					}
					else {
						//We are inside the border.
						float prevAttackTimer = attackTimer;
						// The drill countdown only runs while the box is fully inside the zone.
						attackTimer -= deltaTime;
						// Once less than half of DrillAttackDelay is left, the player spawner's
						// switch colour is forced to Blue.
						if ( attackTimer < DrillAttackDelay / 2f && (((PlayerSpawner)Scene2d.Active.PlayerSpawner).SwitchColor != RedBlueSwitch.SwitchColor.Blue) )
							((PlayerSpawner)Scene2d.Active.PlayerSpawner).SwitchColor = RedBlueSwitch.SwitchColor.Blue;

						// Warning timeline past zero: with intro 0.07 and loop 0.2, animation 22
						// plays from 0 to -0.07, animation 23 from -0.07 to -0.27, and the launch
						// comes below -0.27.
						if ( attackTimer < -DrillWarningIntroDuration - DrillWarningLoopDuration ) {
							fsm.ChangeState((byte)BossMechanaryStates.DrillLaunch);
						}
						else if ( attackTimer < -DrillWarningIntroDuration ) {
							animators[(int)BodySegments.DrillLeft].CurrentAnimation = 23;
							animators[(int)BodySegments.DrillRight].CurrentAnimation = 23;
						}
						else if ( attackTimer <= 0 ) {
							animators[(int)BodySegments.DrillLeft].CurrentAnimation = 22;
							animators[(int)BodySegments.DrillRight].CurrentAnimation = 22;
						}
						else if ( attackTimer <= DrillSteamEffectSpawnTime && prevAttackTimer > DrillSteamEffectSpawnTime ) {
							// Runs on the one frame the timer crosses DrillSteamEffectSpawnTime;
							// the smoke is placed behind each drill on the side facing the body.
							SpawnDrillSmoke(bodyComponents[(int)BodySegments.DrillLeft].Position, new Vector3(-1, 0, 0));
							SpawnDrillSmoke(bodyComponents[(int)BodySegments.DrillRight].Position, new Vector3(1, 0, 0));
						}
					}
					break;
				}

				case FSM.StateStep.Exit: {
					// Stops the wander so the drill and cage states begin from rest.
					base.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					base.BodyComponent.Displacement.Speed = Vector3.Zero;
					base.BodyComponent.Displacement.Acceleration = Vector3.Zero;
					ApplyUniformMotion(NORMAL_BODY_GROUP, Vector3.Zero, Vector3.Zero, Vector3.Zero);
					break;
				}
			}
		}

		public void StateDrillLaunch(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];

			//Handling indivioual collision (hit wall)
			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					drillLeftStopped = false;
					drillRightStopped = false;
					drillImpactSpawnedRocks = false;
					drillImpactTimer = 0;

					// Only during the launch do the drills collide with Blocked, which is what
					// fills PlayfieldCollision when they hit a wall.
					drillLeftBody.CollideWith = CollisionMask.Blocked;
					drillLeftBody.Displacement.Enabled = true;
					// The sign of MaxSpeed sets each drill's direction (left drill negative X,
					// right drill positive X); Acceleration is given as a plain magnitude.
					drillLeftBody.Displacement.MaxSpeed = new Vector3(-DrillLaunchSpeed, 0, 0);
					drillLeftBody.Displacement.Acceleration = new Vector3(DrillLaunchAccel, 0, 0);

					drillRightBody.CollideWith = CollisionMask.Blocked;
					drillRightBody.Displacement.Enabled = true;
					drillRightBody.Displacement.MaxSpeed = new Vector3(DrillLaunchSpeed, 0, 0);
					drillRightBody.Displacement.Acceleration = new Vector3(DrillLaunchAccel, 0, 0);

					animators[(int)BodySegments.DrillLeft].CurrentAnimation = 20;
					animators[(int)BodySegments.DrillRight].CurrentAnimation = 20;

					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillLeftBody);
					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillRightBody);
					Scene2d.Active.CollisionManager.InvalidateGameObject(this);

					AudioManager.Singleton.PlaySound((int)SndID.DrillAttack);

					break;
				}

				case FSM.StateStep.Update: {
					#region Left drill collision + FX
					// A nonzero playfield collision stops the drill; the shake and debris happen
					// only on the first such frame, while the smash sound below plays on every
					// frame the collision is reported.
					Vector2 leftCollisionResults = drillLeftBody.PlayfieldCollision;
					if ( leftCollisionResults.Length() > 0 ) {
						drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
						drillLeftBody.Displacement.Speed = Vector3.Zero;

						if ( !drillLeftStopped ) {
							drillLeftStopped = true;
							drillLeftStopTimer = 0;

							//Big impact Screen Shake (more noticible)
							Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800f, DRILL_HIT_IMPACT_SHAKE_OFFSET, DRILL_HIT_IMPACT_SHAKE_DURATION);

							// Five debris pieces from the breakables set, thrown from 16 px inside
							// the wall and spread over an angle of PI.
							if ( !string.IsNullOrEmpty(CrushDebrisAnimationSet) ) {
								for ( var i = 0; i < 5; ++i ) {
									int randomdebris;
									// The default branch covers any value outside 1 to 5.
									switch ( ParisMath.GetRandom(1, 5) ) {
										case 1: randomdebris = 2; break;
										case 2: randomdebris = 4; break;
										case 3: randomdebris = 13; break;
										case 4: randomdebris = 14; break;
										case 5: randomdebris = 15; break;
										default: randomdebris = 2; break;
									}
									BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables", randomdebris, true, 100f, 200f, drillLeftBody.Position + new Vector3(16, 0, 0), ParisMath.Angle(new Vector3(1, 0, 0)), (float)Math.PI, 0);
								}
							}
						}

						AudioManager.Singleton.PlaySound((int)SndID.DrillSmash);
					}
					#endregion

					#region Right drill collision + FX
					Vector2 rightCollisionResults = drillRightBody.PlayfieldCollision;
					if ( rightCollisionResults.Length() > 0 ) {
						drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
						drillRightBody.Displacement.Speed = Vector3.Zero;

						if ( !drillRightStopped ) {
							drillRightStopped = true;
							drillRightStopTimer = 0;

							//Big impact Screen Shake (more noticible)
							Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800f, DRILL_HIT_IMPACT_SHAKE_OFFSET, DRILL_HIT_IMPACT_SHAKE_DURATION);

							if ( !string.IsNullOrEmpty(CrushDebrisAnimationSet) ) {
								for ( var i = 0; i < 5; ++i ) {
									int randomdebris;
									switch ( ParisMath.GetRandom(1, 5) ) {
										case 1: randomdebris = 2; break;
										case 2: randomdebris = 4; break;
										case 3: randomdebris = 13; break;
										case 4: randomdebris = 14; break;
										case 5: randomdebris = 15; break;
										default: randomdebris = 2; break;
									}
									BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables", randomdebris, true, 100f, 200f, drillRightBody.Position + new Vector3(-16, 0, 0), ParisMath.Angle(new Vector3(-1, 0, 0)), (float)Math.PI, 0);
								}
							}
						}

						AudioManager.Singleton.PlaySound((int)SndID.DrillSmash);
					}
					#endregion

					#region Spawn rocks & transitioning to next state
					// Nothing below runs until both drills have hit a wall; the rocks fall once
					// per strike.
					if ( drillLeftStopped && drillRightStopped ) {
						if ( !drillImpactSpawnedRocks ) {
							// Only the camera's X is kept (Y multiplied by zero), so rocks are
							// laid out across the screen from the camera and their Y is measured
							// from the top of the map.
							var EX_NIHILO_BELOW_THE_SCREEN = Scene2d.Active.CurrentCamera != null ? (((GameObject2d)Scene2d.Active.CurrentCamera).Position * Vector3.UnitX) : Vector3.Zero;
							//Rock spawning. Rocks should scale width of the screen, with no two big rocks overlapping.
							var col = Scene2d.Active.Playfield.CollisionLayer;
							const int TOTAL_ROCKS = 5;
							const int EXTRA_ROCK_SPREAD = 11;
							int rockOffset = ParisMath.GetRandom(0, TOTAL_ROCKS + 1);
							const int MARGIN_X_IN_TILE = 5;
							// Usable width with five tiles of margin on each side, cut into five
							// zones, one big rock each. For a 40-tile-wide layer at 16 px per
							// tile: (40 - 10) * 16 / 5 = 96 px per zone.
							int spawnableBigRockZoneWidth = ((col.Width - MARGIN_X_IN_TILE * 2) * col.TileScale) / TOTAL_ROCKS;


							for ( int i = 0; i < TOTAL_ROCKS; ++i ) {

								// Big rocks start and are capped at 80 percent of the player's
								// maximum fall speed.
								var v = PlayerSettings.GRAVITY_MAX * 0.8f;
								// X is the zone start plus 10 to width minus 10 px.
								// EXTRA_ROCK_SPREAD 11 leaves remainder 1 when divided by 5, so
								// (rockOffset + 11i) % 5 goes through 0 to 4 once each and every
								// big rock gets its own extra height; with rockOffset 2 the extra
								// heights are 64, 96, 128, 0 and 32 px.
								var boomp = EX_NIHILO_BELOW_THE_SCREEN + new Vector3(MARGIN_X_IN_TILE * col.TileScale + spawnableBigRockZoneWidth * i + ParisMath.GetRandom(10, spawnableBigRockZoneWidth - 10), ParisMath.GetRandom(-72, -128) - (rockOffset + EXTRA_ROCK_SPREAD * i) % TOTAL_ROCKS * 32, 0);
								// One of two rock types cast from 3 or 4; the small rocks below
								// jitter wider when it is RockTypes.Large.
								var randRockType = (RockTypes)(ParisMath.GetRandom() < 0.5 ? 3 : 4);
								Rock.Spawn(this, randRockType, boomp, v, v, GetShootDmg());

								float dustSpeedMin = 1.2f, dustSpeedMax = 1.4f;
								// Dust falls 1.2 to 1.4 times faster than its big rock, from a
								// lower start height that is staggered the same way.
								var dustSpeed = v * (((float)ParisMath.GetRandom()) * (dustSpeedMax - dustSpeedMin) + dustSpeedMin);
								Rock.Spawn(this, RockTypes.Dust, new Vector3(boomp.X, ParisMath.GetRandom(-16, -32) - (rockOffset + EXTRA_ROCK_SPREAD * i) % TOTAL_ROCKS * 32, 0), dustSpeed, dustSpeed);

								for ( int j = 0; j < TOTAL_ROCKS; ++j ) {
									float smallRockSpeedMin = 1f, smallRockSpeedMax = 1.1f;
									var smallRockSpeed = v * (((float)ParisMath.GetRandom()) * (smallRockSpeedMax - smallRockSpeedMin) + smallRockSpeedMin);
									// Five small rocks are spread from this base height toward the
									// big rock's start at fractions 0, 0.2, 0.4, 0.6 and 0.8, each
									// with up to 16 px of extra lift.
									float smallRockBaseY = (-32 - (rockOffset + EXTRA_ROCK_SPREAD * i) % TOTAL_ROCKS * 32);
									Rock.Spawn(this, (RockTypes)ParisMath.GetRandom(1, 2),
										new Vector3(
											boomp.X + (randRockType == RockTypes.Large ? ParisMath.GetRandom(-4, 4) : ParisMath.GetRandom(-2, 2)),
											smallRockBaseY + (j / (float)TOTAL_ROCKS) * (boomp.Y - smallRockBaseY) + ParisMath.GetRandom(0, -16), 0),
										smallRockSpeed, smallRockSpeed);
								}
							}
							drillImpactSpawnedRocks = true;
						}

						drillImpactTimer += deltaTime;
						// After DrillImpactDelay each strike counts once: the drills return after
						// healthPhase + 1 strikes (one at phase 0, four at phase 3), otherwise
						// they recoil for another strike.
						if ( drillImpactTimer > DrillImpactDelay ) {
							attackCounter++;
							if ( attackCounter >= healthPhase + 1 ) {
								fsm.ChangeState((byte)BossMechanaryStates.DrillReturn);
							}
							else {
								fsm.ChangeState((byte)BossMechanaryStates.DrillRecoil);
							}
						}
					}
					#endregion
					break;
				}
			}
		}

		public void StateDrillReturn(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					drillLeftStopped = false;
					drillRightStopped = false;

					// Collision with the playfield is off on the way back, so only the
					// target-position test below stops each drill.
					drillLeftBody.CollideWith = CollisionMask.None;
					drillLeftBody.Displacement.Enabled = true;
					drillLeftBody.Displacement.MaxSpeed = new Vector3(DrillReturnSpeed, 0, 0);
					drillLeftBody.Displacement.Speed = Vector3.Zero;
					drillLeftBody.Displacement.Acceleration = new Vector3(DrillReturnAccel, 0, 0);

					drillRightBody.CollideWith = CollisionMask.None;
					drillRightBody.Displacement.Enabled = true;
					drillRightBody.Displacement.MaxSpeed = new Vector3(-DrillReturnSpeed, 0, 0);
					drillRightBody.Displacement.Speed = Vector3.Zero;
					drillRightBody.Displacement.Acceleration = new Vector3(DrillReturnAccel, 0, 0);

					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillLeftBody);
					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillRightBody);
					Scene2d.Active.CollisionManager.InvalidateGameObject(this);
					break;
				}

				case FSM.StateStep.Update: {
					//Not really updating but stops collision at their desired pos
					Vector3 drillLeftTargetPos = Position + ParisMath.InvertFacing(DrillOffset, false);
					Vector3 drillRightTargetPos = Position + DrillOffset;
					// Each drill is snapped onto its rest position once it reaches or passes it,
					// so overshoot from a large step is removed.
					if ( drillLeftBody.Position.X >= drillLeftTargetPos.X ) {
						drillLeftBody.Position = drillLeftTargetPos;
						drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
						drillLeftBody.Displacement.Speed = Vector3.Zero;
						if ( !drillLeftStopped ) {
							drillLeftStopped = true;
							drillLeftStopTimer = 0;
							animators[(int)BodySegments.DrillLeft].CurrentAnimation = 21;
						}
					}

					if ( drillRightBody.Position.X <= drillRightTargetPos.X ) {
						drillRightBody.Position = drillRightTargetPos;
						drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
						drillRightBody.Displacement.Speed = Vector3.Zero;
						if ( !drillRightStopped ) {
							drillRightStopped = true;
							drillRightStopTimer = 0;
							animators[(int)BodySegments.DrillRight].CurrentAnimation = 21;
						}
					}

					//Stopping at their initial position with a tiny "pant" animation.
					if ( drillLeftStopped ) {
						// After arriving each drill plays animation 21 for
						// DrillAttackOutroDuration and then goes back to animation 3.
						drillLeftStopTimer += deltaTime;
						if ( drillLeftStopTimer >= DrillAttackOutroDuration ) {
							animators[(int)BodySegments.DrillLeft].CurrentAnimation = 3;
						}
					}

					if ( drillRightStopped ) {
						drillRightStopTimer += deltaTime;
						if ( drillRightStopTimer >= DrillAttackOutroDuration ) {
							animators[(int)BodySegments.DrillRight].CurrentAnimation = 3;
						}
					}

					// Idle resumes only after both drills have arrived and both outros have run.
					if ( drillLeftStopped && drillRightStopped && drillLeftStopTimer >= DrillAttackOutroDuration && drillRightStopTimer >= DrillAttackOutroDuration ) {
						animators[(int)BodySegments.DrillLeft].CurrentAnimation = 3;
						animators[(int)BodySegments.DrillRight].CurrentAnimation = 3;
						fsm.ChangeState((byte)States.Idle);
					}
					break;
				}

				case FSM.StateStep.Exit: {
					// Later phases attack sooner: with a 4 s delay, phase 2 waits 4 * (1 - 0.2) =
					// 3.2 s.
					attackTimer = DrillAttackDelay * (1f - healthPhase * 0.10f);
					attackCounter = 0;
					break;
				}
			}
		}

		public void StateDrillRecoil(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					drillLeftStopped = false;
					drillRightStopped = false;
					// attackCounter is already at least 1 here, so the first recoil uses the
					// fakeout cooldown and later ones DrillAttackCooldown; at phase 3 the sequence
					// is fakeout, cooldown, cooldown, then return.
					attackTimer = attackCounter < 2 ? DrillAttackFakeoutCooldown : DrillAttackCooldown;

					drillLeftBody.CollideWith = CollisionMask.None;
					drillLeftBody.Displacement.Enabled = true;
					drillLeftBody.Displacement.MaxSpeed = new Vector3(DrillReturnSpeed, 0, 0);
					drillLeftBody.Displacement.Speed = Vector3.Zero;
					drillLeftBody.Displacement.Acceleration = new Vector3(DrillReturnAccel, 0, 0);

					drillRightBody.CollideWith = CollisionMask.None;
					drillRightBody.Displacement.Enabled = true;
					drillRightBody.Displacement.MaxSpeed = new Vector3(-DrillReturnSpeed, 0, 0);
					drillRightBody.Displacement.Speed = Vector3.Zero;
					drillRightBody.Displacement.Acceleration = new Vector3(DrillReturnAccel, 0, 0);

					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillLeftBody);
					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillRightBody);
					Scene2d.Active.CollisionManager.InvalidateGameObject(this);
					break;
				}

				case FSM.StateStep.Update: {
					attackTimer -= deltaTime;
					if ( attackTimer <= 0 ) {
						// The drills stop wherever the pullback has brought them and launch again
						// from there; they are not snapped to their rest positions.
						drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
						drillLeftBody.Displacement.Speed = Vector3.Zero;
						drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
						drillRightBody.Displacement.Speed = Vector3.Zero;
						fsm.ChangeState((byte)BossMechanaryStates.DrillLaunch);
					}
					break;
				}
			}
		}

		public void StateDrillDisarm(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];
			AnimatedObject2d drillLeftAnimator = animators[(int)BodySegments.DrillLeft];
			AnimatedObject2d drillRightAnimator = animators[(int)BodySegments.DrillRight];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					drillLeftStopped = false;
					drillRightStopped = false;

					drillLeftBody.CollideWith = CollisionMask.None;
					drillLeftBody.Displacement.Enabled = true;
					// Both drills pull in at double launch speed toward the body's centre.
					drillLeftBody.Displacement.MaxSpeed = new Vector3(DrillLaunchSpeed * 2f, 0, 0);
					drillLeftBody.Displacement.Speed = Vector3.Zero;
					drillLeftBody.Displacement.Acceleration = new Vector3(DrillLaunchAccel, 0, 0);

					drillRightBody.CollideWith = CollisionMask.None;
					drillRightBody.Displacement.Enabled = true;
					drillRightBody.Displacement.MaxSpeed = new Vector3(-DrillLaunchSpeed * 2f, 0, 0);
					drillRightBody.Displacement.Speed = Vector3.Zero;
					drillRightBody.Displacement.Acceleration = new Vector3(DrillLaunchAccel, 0, 0);

					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillLeftBody);
					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillRightBody);
					Scene2d.Active.CollisionManager.InvalidateGameObject(this);

					tantrumTimer = 0;

					break;
				}

				case FSM.StateStep.Update: {
					tantrumTimer += deltaTime;
					// The boss shakes for the first 0.3 s of the disarm.
					if ( tantrumTimer < 0.3f ) {
						ShakeOffset = new Vector3(ParisMath.GetRandom(-3, 3), ParisMath.GetRandom(-3, 3), 0);
					}
					else {
						ShakeOffset = Vector3.Zero;
					}

					// Multiplying by UnitY keeps only the Y part of DrillOffset, so both drills
					// head for X = Position.X under the body.
					Vector3 drillLeftTargetPos = Position + DrillOffset * Vector3.UnitY;
					Vector3 drillRightTargetPos = Position + DrillOffset * Vector3.UnitY;

					if ( drillLeftBody.Position.X >= drillLeftTargetPos.X ) {
						drillLeftBody.Position = drillLeftTargetPos;
						drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
						drillLeftBody.Displacement.Speed = Vector3.Zero;
						if ( !drillLeftStopped ) {
							drillLeftStopped = true;
						}
					}

					if ( drillRightBody.Position.X <= drillRightTargetPos.X ) {
						drillRightBody.Position = drillRightTargetPos;
						drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
						drillRightBody.Displacement.Speed = Vector3.Zero;
						if ( !drillRightStopped ) {
							drillRightStopped = true;
						}
					}

					// Waits at least 0.5 s and for both drills, then opens the cage; a freeze put
					// off during the disarm is applied with the time it has left, for example 2 s
					// put off with 0.6 s gone gives 1.4 s.
					if ( tantrumTimer > 0.5f && drillLeftStopped && drillRightStopped ) {
						fsm.SetState((byte)BossMechanaryStates.CageOpenIdle);
						if ( freezeDuringSwitchPullTimer > 0f ) {
							Freeze(freezeDuringSwitchPullTimer, true);
						}
					}
					break;
				}

				case FSM.StateStep.Exit: {
					ShakeOffset = Vector3.Zero;
					attackCounter = 0;
					// Sets up the open-cage attack rotation: from phase 2 it starts with spread
					// shots, below that with missiles.
					if ( healthPhase >= 2 ) {
						attackTimer = SpreadPreAttackDelay;
						openCageAttackPattern = OpenCageAttackPatterns.Spread1;
					}
					else {
						attackTimer = MissilePreAttackDelay;
						openCageAttackPattern = OpenCageAttackPatterns.Missile;
					}
					break;
				}
			}
		}

		public void StateCageOpenIdle(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];
			AnimatedObject2d drillLeftAnimator = animators[(int)BodySegments.DrillLeft];
			AnimatedObject2d drillRightAnimator = animators[(int)BodySegments.DrillRight];
			AnimatedObject2d cageAnimator = animators[(int)BodySegments.Cage];
			AnimatedObject2d hatchAnimator = animators[(int)BodySegments.Hatch];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					drillLeftBody.CollideWith = CollisionMask.None;
					// While the cage is open the drill bodies sit still at the
					// MissileLauncherOffset positions and play the launcher animations.
					drillLeftBody.Position = Position + ParisMath.InvertFacing(MissileLauncherOffset, false);
					drillLeftBody.Displacement.Enabled = false;
					drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
					drillLeftBody.Displacement.Speed = Vector3.Zero;
					drillLeftBody.Displacement.Acceleration = Vector3.Zero;
					drillLeftAnimator.CurrentAnimation = 36;

					drillRightBody.CollideWith = CollisionMask.None;
					drillRightBody.Position = Position + MissileLauncherOffset;
					drillRightBody.Displacement.Enabled = false;
					drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
					drillRightBody.Displacement.Speed = Vector3.Zero;
					drillRightBody.Displacement.Acceleration = Vector3.Zero;
					drillRightAnimator.CurrentAnimation = 36;

					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillLeftBody);
					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillRightBody);
					Scene2d.Active.CollisionManager.InvalidateGameObject(this);

					// The cage opens through animation 19, then 14, then 16; IsCanaryVulnerable
					// stays false until the first two have finished.
					cageAnimator.CurrentAnimation = 19;

					cageTimer = 0;

					// The arms are hidden because the drills no longer sit at their normal
					// offsets.
					showDrillArmPosts = false;

					wasHurt = false;
					postHurtAnimDelayTimer = 0;

					break;
				}

				case FSM.StateStep.Update: {
					postHurtAnimDelayTimer -= deltaTime;

					// DoHurt arms a 0.1 s delay, after which the cage plays hurt animation 15 with
					// a random hurt sound; a hit during 15 waits until 15 has ended.
					if ( postHurtAnimDelayTimer < 0f && wasHurt && cageAnimator.CurrentAnimation != 15 ) {
						AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.Goldfeather_hurt01, (int)SndID.Goldfeather_hurt02));
						cageAnimator.CurrentAnimation = 15;
						wasHurt = false;
					}

					// When any other cage animation finishes, the cage goes to 16 and gets the
					// open collision box; this also ends hurt (15) and attack (17) animations.
					if ( cageAnimator.CurrentAnimation == 19 && cageAnimator.Finished ) {
						cageAnimator.CurrentAnimation = 14;
					}
					else if ( cageAnimator.Finished ) {
						// Reapplied on every finished animation; harmless because Exit restores
						// CageCollisionBox.
						cageAnimator.CurrentAnimation = 16;
						bodyComponents[(int)BodySegments.Cage].CollisionRect = CageOpenCollisionBox;
					}

					if ( drillLeftAnimator.Finished ) {
						drillLeftAnimator.CurrentAnimation = 37;
					}

					if ( drillRightAnimator.Finished ) {
						drillRightAnimator.CurrentAnimation = 37;
					}

					cageTimer += deltaTime;
					// Closing takes priority: on that frame no attack timing runs.
					if ( ShouldCloseCage ) {
						fsm.ChangeState((byte)BossMechanaryStates.CageClosing);
						break;
					}

					attackTimer -= deltaTime;
					// The attack is spread over the length of cage animation 17: it starts at 0,
					// the hatch opens at -distressTime/2, and shots fire at -distressTime. With
					// distressTime 0.8 s these are 0, -0.4 and -0.8.
					float distressTime = cageAnimator.GetAnimationDuration(17);
					// Animation 17 is skipped if it could not finish before CageOpenTimeLimit or
					// while 15 or 17 is already playing; attackTimer keeps falling anyway, so
					// shots still fire on time.
					if ( attackTimer <= 0 && (cageTimer + distressTime < CageOpenTimeLimit) && cageAnimator.CurrentAnimation != 15 && cageAnimator.CurrentAnimation != 17 ) {
						cageAnimator.CurrentAnimation = 17;
						AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_mashescage);
					}

					// Once opened the hatch stays on 32 for the rest of this cage opening, because
					// 32 blocks the opening check below.
					if ( hatchAnimator.CurrentAnimation == 33 && hatchAnimator.Finished ) {
						hatchAnimator.CurrentAnimation = 32;
					}
					if ( attackTimer < -distressTime / 2 && hatchAnimator.CurrentAnimation != 32 && hatchAnimator.CurrentAnimation != 33 ) {
						hatchAnimator.CurrentAnimation = 33;
					}

					if ( attackTimer < -distressTime ) {
						drillLeftAnimator.CurrentAnimation = 34;
						drillRightAnimator.CurrentAnimation = 34;

						// attackTimer is reset in every branch below, so each volley fires once
						// and sets up the wait for the next.
						switch ( openCageAttackPattern ) {
							case OpenCageAttackPatterns.Missile: {
								//Spawn the boss' machine gun bullets at the same time
								const ProjectileSettingType missileType = ProjectileSettingType.Seeker;
								// Two seekers per volley, one from each DrillOffset position,
								// heading left and right.
								Projectile.Spawn(this, Position + ParisMath.InvertFacing(DrillOffset, false),
									-Vector3.UnitX * BulletData.GetInfo(missileType).Speed, GetShootDmg(), missileType);
								Projectile.Spawn(this, Position + DrillOffset,
									Vector3.UnitX * BulletData.GetInfo(missileType).Speed, GetShootDmg(), missileType);


								AudioManager.Singleton.PlaySound((int)SndID.EnemyMissileFire);
								int shotCount;
								// Missile volleys per round by phase: 1, 2, 2, 3. After the last
								// one the wait is the post delay plus the pre delay of the next
								// pattern; at phase 2 and up that next pattern is Spread1.
								switch ( healthPhase ) {
									case 0: default: shotCount = 1; break;
									case 1: shotCount = 2; break;
									case 2: shotCount = 2; break;
									case 3: shotCount = 3; break;
								}
								attackCounter++;
								if ( attackCounter >= shotCount ) {
									attackTimer = MissilePostAttackDelay;
									attackCounter = 0;

									if ( healthPhase >= 2 ) {
										attackTimer += SpreadPreAttackDelay;
										openCageAttackPattern = OpenCageAttackPatterns.Spread1;
									}
									else {
										attackTimer += MissilePreAttackDelay;
									}
								}
								else {
									attackTimer = MissileAttackCooldown;
								}
								break;
							}

							case OpenCageAttackPatterns.Spread1:
							case OpenCageAttackPatterns.Spread2: {
								//Spawn the boss' spread shot
								const ProjectileSettingType spreadType = ProjectileSettingType.Sniper;
								// Eight bullets per volley from SpreadShotOffset, three volleys
								// spaced by SpreadAttackCooldown.
								for ( int i = 0; i < SPREAD_DIRECTIONS.Length; ++i ) {
									var spreadDirection = SPREAD_DIRECTIONS[i];
									if ( openCageAttackPattern == OpenCageAttackPatterns.Spread2 ) {
										// Spread2 turns every direction by PI/8 (22.5 degrees),
										// halfway between the Spread1 directions.
										spreadDirection = ParisMath.Vector3FromAngle(ParisMath.Angle(spreadDirection) + (float)Math.PI / 8f);
									}

									Projectile.Spawn(this, Position + SpreadShotOffset, spreadDirection * BulletData.GetInfo(spreadType).Speed, GetShootDmg(), spreadType);
								}
								AudioManager.Singleton.PlaySound((int)SndID.EnemyGunFire);

								attackCounter++;
								if ( attackCounter >= 3 ) {
									attackTimer = SpreadPostAttackDelay;
									attackCounter = 0;
									// After three volleys: at phase 3 Spread1 hands over to
									// Spread2; otherwise, or after Spread2, the rotation goes back
									// to Missile.
									if ( healthPhase >= 3 && openCageAttackPattern != OpenCageAttackPatterns.Spread2 ) {
										attackTimer += SpreadPreAttackDelay;
										openCageAttackPattern = OpenCageAttackPatterns.Spread2;
									}
									else {
										attackTimer += MissilePreAttackDelay;
										openCageAttackPattern = OpenCageAttackPatterns.Missile;
									}
								}
								else {
									attackTimer = SpreadAttackCooldown;
								}
								break;
							}
						}
					}
					break;
				}

				case FSM.StateStep.Exit: {
					wasHurt = false;
					showDrillArmPosts = true;
					postHurtAnimDelayTimer = 0;
					// Restores the closed cage box, which CageOpenIdle replaced with
					// CageOpenCollisionBox.
					bodyComponents[(int)BodySegments.Cage].CollisionRect = CageCollisionBox;
					break;
				}
			}
		}

		public void StateCageClosing(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];
			AnimatedObject2d drillLeftAnimator = animators[(int)BodySegments.DrillLeft];
			AnimatedObject2d drillRightAnimator = animators[(int)BodySegments.DrillRight];
			AnimatedObject2d cageAnimator = animators[(int)BodySegments.Cage];
			AnimatedObject2d hatchAnimator = animators[(int)BodySegments.Hatch];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					// Cage, drill launchers and hatch all start closing at once; the state ends
					// only when all three are done.
					cageAnimator.CurrentAnimation = 13;
					drillLeftAnimator.CurrentAnimation = 35;
					drillRightAnimator.CurrentAnimation = 35;
					hatchAnimator.CurrentAnimation = 31;

					AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_handcloses);

					break;
				}

				case FSM.StateStep.Update: {
					// The cage closes through 13 then 18; when 18 ends the cage is at 1 and
					// isCageOpen is cleared, which lets the pull switch countdown run again.
					if ( cageAnimator.CurrentAnimation == 13 && cageAnimator.Finished ) {
						cageAnimator.CurrentAnimation = 18;
					}
					else if ( cageAnimator.CurrentAnimation == 18 && cageAnimator.Finished ) {
						cageAnimator.CurrentAnimation = 1;
						isCageOpen = false;
						animators[(int)BodySegments.Cage].CurrentAnimation = 1;
					}

					if ( drillLeftAnimator.CurrentAnimation == 35 && drillLeftAnimator.Finished ) {
						drillLeftAnimator.CurrentAnimation = 3;
						// After its closing animation each drill is put back at X = Position.X
						// with the Y part of DrillOffset.
						drillLeftBody.Position = Position + DrillOffset * Vector3.UnitY;
					}

					if ( drillRightAnimator.CurrentAnimation == 35 && drillRightAnimator.Finished ) {
						drillRightAnimator.CurrentAnimation = 3;
						drillRightBody.Position = Position + DrillOffset * Vector3.UnitY;
					}

					// Whichever hatch animation is playing, once it finishes the hatch goes back
					// to 30.
					if ( hatchAnimator.Finished ) {
						hatchAnimator.CurrentAnimation = 30;
					}

					if ( !isCageOpen && drillLeftAnimator.CurrentAnimation == 3 && drillRightAnimator.CurrentAnimation == 3 && hatchAnimator.CurrentAnimation == 30 ) {
						// If HP has reached the phase threshold and the boss is alive it throws a
						// tantrum, which advances the phase; otherwise it goes back to wandering.
						if ( ShouldAdvancePhase && HP > 0 ) {
							fsm.ChangeState((byte)BossMechanaryStates.Tantrum);
						}
						else {
							fsm.ChangeState((byte)States.Idle);
						}
					}
					break;
				}

				case FSM.StateStep.Exit: {
					attackCounter = 0;
					// A zero timer means Idle starts the drill warning at once, unless Tantrum's
					// Exit sets it again.
					attackTimer = 0;
					cageAnimator.CurrentAnimation = 1;
					break;
				}
			}
		}

		public void StateTantrum(FSM.StateStep stateStep, float deltaTime) {
			RigidBody drillLeftBody = bodyComponents[(int)BodySegments.DrillLeft];
			RigidBody drillRightBody = bodyComponents[(int)BodySegments.DrillRight];
			AnimatedObject2d drillLeftAnimator = animators[(int)BodySegments.DrillLeft];
			AnimatedObject2d drillRightAnimator = animators[(int)BodySegments.DrillRight];
			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					tantrumTimer = 0;
					tantrumRedFlashCount = 0;

					// The drills move out from the body to their normal offsets with collision
					// off.
					drillLeftBody.CollideWith = CollisionMask.None;
					drillLeftBody.Displacement.Enabled = true;
					drillLeftBody.Displacement.MaxSpeed = new Vector3(-DrillLaunchSpeed, 0, 0);
					drillLeftBody.Displacement.Acceleration = new Vector3(DrillLaunchAccel, 0, 0);

					drillRightBody.CollideWith = CollisionMask.None;
					drillRightBody.Displacement.Enabled = true;
					drillRightBody.Displacement.MaxSpeed = new Vector3(DrillLaunchSpeed, 0, 0);
					drillRightBody.Displacement.Acceleration = new Vector3(DrillLaunchAccel, 0, 0);

					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillLeftBody);
					Scene2d.Active.CollisionManager.InvalidateRigidBody(drillRightBody);
					Scene2d.Active.CollisionManager.InvalidateGameObject(this);

					// The switch is turned off and both timers parked at 9999 s, so the switch
					// cycle cannot advance during the tantrum; Exit sets the timers back.
					pullSwitch.Enabled = false;
					pullSwitch.Warning = false;
					pullSwitchWarningTimer = 9999f;
					pullSwitchInvulnerabilityTimer = 9999f;

					break;
				}

				case FSM.StateStep.Update: {
					Vector3 drillLeftTargetPos = Position + ParisMath.InvertFacing(DrillOffset, false);
					Vector3 drillRightTargetPos = Position + DrillOffset;

					// Each drill is clamped at its rest offset and shakes the camera once on
					// arrival.
					if ( drillLeftBody.Position.X < drillLeftTargetPos.X ) {
						drillLeftBody.Position = drillLeftTargetPos;
						drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
						drillLeftBody.Displacement.Speed = Vector3.Zero;

						if ( !drillLeftStopped ) {
							drillLeftStopped = true;

							Scene2d.Active.ApplyGeneralCameraShake(DRILL_RETURN_SHAKE_OFFSET, DRILL_RETURN_SHAKE_DURATION);
						}
					}

					if ( drillRightBody.Position.X >= drillRightTargetPos.X ) {
						drillRightBody.Position = drillRightTargetPos;
						drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
						drillRightBody.Displacement.Speed = Vector3.Zero;

						if ( !drillRightStopped ) {
							drillRightStopped = true;

							Scene2d.Active.ApplyGeneralCameraShake(DRILL_RETURN_SHAKE_OFFSET, DRILL_RETURN_SHAKE_DURATION);
						}
					}

					tantrumTimer += deltaTime;
					// Shakes by up to 1 px for the first 1.7 s.
					if ( tantrumTimer < 1.7f ) {
						ShakeOffset = new Vector3(ParisMath.GetRandom(-1, 1), ParisMath.GetRandom(-1, 1), 0);
					}
					else {
						ShakeOffset = Vector3.Zero;
					}

					// Counts at most two steps, at 0.5 s and 1.0 s.
					if ( tantrumRedFlashCount < 2 && tantrumTimer >= 0.5f + 0.5f * tantrumRedFlashCount ) {
						tantrumRedFlashCount++;
					}

					// Ends only after TantrumDuration and once both drills are out.
					if ( tantrumTimer >= TantrumDuration && drillLeftStopped && drillRightStopped ) {
						fsm.ChangeState((byte)States.Idle);
					}

					break;
				}

				case FSM.StateStep.Exit: {
					// Restarts the pull switch cycle with a full invulnerable period.
					pullSwitch.Warning = false;
					pullSwitchWarningTimer = 0.0f;
					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;

					ShakeOffset = Vector3.Zero;
					// The phase rises only here, and only if the threshold is still met and the
					// boss is alive.
					if ( ShouldAdvancePhase && HP > 0 ) {
						healthPhase++;
					}

					drillLeftBody.Position = Position + ParisMath.InvertFacing(DrillOffset, false);
					drillLeftBody.Displacement.MaxSpeed = Vector3.Zero;
					drillLeftBody.Displacement.Speed = Vector3.Zero;
					drillLeftAnimator.Rotation = 0.0f;

					drillRightBody.Position = Position + DrillOffset;
					drillRightBody.Displacement.MaxSpeed = Vector3.Zero;
					drillRightBody.Displacement.Speed = Vector3.Zero;
					drillRightAnimator.Rotation = 0.0f;

					// Phases 0 and 1 attack at once after a tantrum; from phase 2 the scaled
					// DrillAttackDelay applies.
					if ( healthPhase >= 2 ) {
						attackTimer = DrillAttackDelay * (1f - healthPhase * 0.10f);
					}
					else {
						attackTimer = 0;
					}
					break;
				}
			}
		}

		public void StateIntroBossAppear(FSM.StateStep stateStep, float deltaTime) {
			TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;

			// X of the spawn point at the map's bottom edge in pixels; the intro positions are
			// offsets from this point.
			Vector3 downOffsettedBottomBorder = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					//Update vertical positions
					Vector3 introShipTargetPos = downOffsettedBottomBorder + (Vector3.UnitY * INTRO_SHIP_OFFSET_START);
					// The ship parts start 40 px below the map bottom; only the cage gets motion
					// here, falling from 404 px above it.
					for ( int i = 0; i < bodyComponents.Count; i++ ) {
						RigidBody body = bodyComponents[i];
						AnimatedObject2d animator = animators[i];

						switch ( i ) {
							case (int)BodySegments.Main: {
								body.Position = introShipTargetPos;
								break;
							}
							case (int)BodySegments.Cage: {
								animator.CurrentAnimation = 39;
								body.Position = downOffsettedBottomBorder + (Vector3.UnitY * INTRO_BOSS_OFFSET_START);

								body.Displacement.MaxSpeed = INTRO_BOSS_GRAVITY_SPEED * Vector3.UnitY;
								body.Displacement.Speed = INTRO_BOSS_GRAVITY_SPEED * Vector3.UnitY;
								body.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
								break;
							}
							case (int)BodySegments.Hatch: {
								body.Position = introShipTargetPos + HatchOffset;
								break;
							}
							case (int)BodySegments.DrillLeft: {
								body.Position = introShipTargetPos + ParisMath.InvertFacing(DrillOffset, false);
								break;
							}
							case (int)BodySegments.DrillRight: {
								body.Position = introShipTargetPos + DrillOffset;
								break;
							}
						}
					}
					introTimer = 0;
					introSentMessage = false;

					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;
					break;
				}
				case FSM.StateStep.Update: {
					PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
					// Sent once, on the first frame with at least one player: a 30 s cutscene, and
					// every player's camera pointed at that player with fixed movement settings.
					if ( playerSpawner.Players.Count > 0 && !introSentMessage ) {
						SendMessageAll((byte)MessageType.CutsceneStart, new CutsceneStartMessageInfo(30f));
						foreach ( var player in playerSpawner.Players ) {
							if ( player == null ) {
								continue;
							}
							SendMessage(player, (byte)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo {
								Target = player,
								CameraOffset = new Vector2(0, -32),
								OverrideDuration = 10f,
								DeadZone = GameCamera2d.CAMERA_DEAD_ZONE
							});
							SendMessage(player, (byte)MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo {
								MinSpeed = 100f,
								MaxSpeed = 100f,
								Accel = 300f,
							});
						}
						introSentMessage = true;
					}

					// Plays the laugh each time the cage animator starts frame 0.
					HandleLaugh();

					RigidBody cageBody = bodyComponents[(int)BodySegments.Cage];
					Vector3 cageTargetPos = downOffsettedBottomBorder + (Vector3.UnitY * INTRO_BOSS_OFFSET_END);

					// The cage is clamped at 373 px above the map bottom; the 2.4 s wait counts
					// only from then on.
					if ( cageBody.Position.Y >= cageTargetPos.Y ) {
						cageBody.Position = cageTargetPos;
						cageBody.Displacement.Acceleration = Vector3.Zero;
						cageBody.Displacement.MaxSpeed = Vector3.Zero;
						cageBody.Displacement.Speed = Vector3.Zero;

						introTimer += deltaTime;
						if ( introTimer >= INTRO_BOSS_WAIT_END ) {
							fsm.ChangeState((byte)BossMechanaryStates.IntroShipAppear);
						}
					}

					break;
				}
			}
		}

		public void StateIntroShipAppear(FSM.StateStep stateStep, float deltaTime) {
			TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;

			Vector3 downOffsettedBottomBorder = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					//Play Ship horn FX (DO THIS FIRST)
					AudioManager.Singleton.PlaySound((int)SndID.Boss_intro01_get_in);

					// Only the ship parts move; the cage keeps the position set during
					// IntroBossAppear.
					ApplyUniformMotion(INTRO_SHIP_BODY_GROUP,
						INTRO_SHIP_ACCEL * Vector3.UnitY,
						INTRO_SHIP_SPEED_START * Vector3.UnitY,
						INTRO_SHIP_SPEED_END * Vector3.UnitY);

					//water fx
					introSplashTimeAlive = 0;
					introSplashNext = 0;
					rippleGenerator.Reset();
					// Centres the ripples on the boss's X, 2 px below the waterline: with width
					// 208 it starts 104 px to the left.
					rippleGenerator.Position = downOffsettedBottomBorder + new Vector3(-rippleGenerator.Width / 2, WATERLINE_OFFSET_FROM_MAP_BOTTOM + 2.0f, 0);
					rippleGenerator.SetPriorityOverride(0);

					SendMessageAll((byte)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo {
						Target = this,
						CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
						OverrideDuration = 10f,
						DeadZone = GameCamera2d.CAMERA_DEAD_ZONE
					});

					// Also points every camera at the boss.
					SendMessageAll((byte)MessageType.BossDuringFight, null);

					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;
					introTimer = 0;
					break;
				}

				case FSM.StateStep.Update: {
					//Animation for boss & ship
					HandleLaugh();

					introSplashTimeAlive += deltaTime;
					// Splashes stop 2.2 s after entry. Each burst adds its interval to
					// introSplashNext instead of setting it, so a long frame does not shift the
					// schedule.
					if ( introSplashTimeAlive < INTRO_SPLASH_DURATION_PRE + INTRO_SPLASH_DURATION_MID + INTRO_SPLASH_DURATION_POST ) {
						introSplashNext -= deltaTime;

						if ( introSplashNext <= 0 ) {
							if ( introSplashTimeAlive < INTRO_SPLASH_DURATION_PRE ) {
								introSplashNext += INTRO_SPLASH_INTERVAL_PRE;

								// Intensity grows over the first 0.5 s: at 0.25 s it is 0.5 * 0.10
								// + 0.10 = 0.15, reaching 0.20 at the end. Cell 3, the cell
								// SplashCellCount - 4 and one random cell between them are hit.
								float normalBubbleRatio = introSplashTimeAlive / INTRO_SPLASH_DURATION_PRE;
								rippleGenerator.Splash(3, normalBubbleRatio * INTRO_SPLASH_INTENSITY_RATIO_PRE_START + INTRO_SPLASH_INTENSITY_RATIO_PRE_START);
								rippleGenerator.Splash(rippleGenerator.SplashCellCount - 4, normalBubbleRatio * INTRO_SPLASH_INTENSITY_RATIO_PRE_START + INTRO_SPLASH_INTENSITY_RATIO_PRE_START);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), normalBubbleRatio * INTRO_SPLASH_INTENSITY_RATIO_PRE_START + INTRO_SPLASH_INTENSITY_RATIO_PRE_START);
							}
							else if ( introSplashTimeAlive < INTRO_SPLASH_DURATION_PRE + INTRO_SPLASH_DURATION_MID ) {
								introSplashNext += INTRO_SPLASH_INTERVAL_MID;

								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), INTRO_SPLASH_INTENSITY_RATIO_MID);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), INTRO_SPLASH_INTENSITY_RATIO_MID);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), INTRO_SPLASH_INTENSITY_RATIO_MID);
							}
							else {
								introSplashNext += INTRO_SPLASH_INTERVAL_POST;

								// The post phase fades from 0.20 back to 0.10 over its 1.0 s.
								float fadingBubbleRatio = 1 - (introSplashTimeAlive - INTRO_SPLASH_DURATION_PRE - INTRO_SPLASH_DURATION_MID) / INTRO_SPLASH_DURATION_POST;
								rippleGenerator.Splash(3, fadingBubbleRatio * INTRO_SPLASH_INTENSITY_RATIO_PRE_START + INTRO_SPLASH_INTENSITY_RATIO_PRE_START);
								rippleGenerator.Splash(rippleGenerator.SplashCellCount - 4, fadingBubbleRatio * INTRO_SPLASH_INTENSITY_RATIO_PRE_START + INTRO_SPLASH_INTENSITY_RATIO_PRE_START);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), fadingBubbleRatio * INTRO_SPLASH_INTENSITY_RATIO_PRE_START + INTRO_SPLASH_INTENSITY_RATIO_PRE_START);
							}
						}
					}


					//Update ship position
					Vector3 introShipTargetPos = downOffsettedBottomBorder + (Vector3.UnitY * INTRO_SHIP_OFFSET_END);
					// Once the ship's Y is at or above the stop height, every ship part is snapped
					// to it and stopped; this repeats every later frame, and so does the camera
					// message.
					if ( Position.Y <= downOffsettedBottomBorder.Y + INTRO_SHIP_OFFSET_END ) {

						//Update vertical positions
						for ( int i = 0; i < bodyComponents.Count; i++ ) {
							RigidBody body = bodyComponents[i];

							switch ( i ) {
								case (int)BodySegments.Main: {
									body.Position = introShipTargetPos;
									break;
								}
								case (int)BodySegments.Cage: {
									break;
								}
								case (int)BodySegments.Hatch: {
									body.Position = introShipTargetPos + HatchOffset;
									break;
								}
								case (int)BodySegments.DrillLeft: {
									body.Position = introShipTargetPos + ParisMath.InvertFacing(DrillOffset, false);
									break;
								}
								case (int)BodySegments.DrillRight: {
									body.Position = introShipTargetPos + DrillOffset;
									break;
								}
							}
						}

						SendMessageAll((byte)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo {
							Target = this,
							CameraOffset = new Vector2(0f, -96f),
							OverrideDuration = 10f,
							DeadZone = GameCamera2d.CAMERA_DEAD_ZONE
						});
						ApplyUniformMotion(INTRO_SHIP_BODY_GROUP, Vector3.Zero, Vector3.Zero, Vector3.Zero);

						// The wait before the cage drop only counts once the ship has arrived.
						introTimer += deltaTime;
					}

					if ( introTimer > INTRO_SHIP_WAIT_END ) {
						fsm.ChangeState((byte)BossMechanaryStates.IntroDropCage);
					}
					break;
				}
			}
		}

		public void StateIntroDropCage(FSM.StateStep stateStep, float deltaTime) {
			AnimatedObject2d canaryAnimator = animators[(int)BodySegments.Cage];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					// The laugh is stopped so it does not run into the splash sound.
					canaryAnimator.CurrentAnimation = 40;

					AudioManager.Singleton.StopSound((int)SndID.Boss_intro01_laugh);
					AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_introSplash);

					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;

					break;
				}

				case FSM.StateStep.Update: {
					// The boss counts as ready for battle from the end of the cage-drop animation,
					// before the rest of the intro.
					if ( canaryAnimator.Finished ) {
						isReadyForBattle = true;
						fsm.ChangeState((byte)BossMechanaryStates.IntroLanded);
					}
					break;
				}
			}
		}

		public void StateIntroLanded(FSM.StateStep stateStep, float deltaTime) {
			AnimatedObject2d canaryAnimator = animators[(int)BodySegments.Cage];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					// The cage is moved back onto its offset from the ship, so all segments share
					// one motion from here.
					bodyComponents[(int)BodySegments.Cage].Position = Position + CageOffset;
					canaryAnimator.CurrentAnimation = 41;

					introTimer = 0;
					introLandingDirection = false;

					// Pushes the whole boss down, using the 0.7 value of INTRO_SPLASH_DURATION_MID
					// as a scale on gravity.
					Vector3 vectorAcceleration = PlayerSettings.GRAVITY_ACCEL * INTRO_SPLASH_DURATION_MID;
					Vector3 vectorMaxspeed = PlayerSettings.GRAVITY_MAX * INTRO_SPLASH_DURATION_MID;
					ApplyUniformMotion(NORMAL_BODY_GROUP, vectorAcceleration, vectorMaxspeed, vectorMaxspeed);

					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;

					break;
				}

				case FSM.StateStep.Update: {
					introTimer += deltaTime;
					// Timings in seconds: the downward push lasts 0.06 s, then the ship bounces
					// for 1.2 s before rising.
					const float TIMING_FIRST_UP = 60f / 1000.0f, TIMING_LAND = 1200f / 1000.0f;
					if ( canaryAnimator.Finished && canaryAnimator.CurrentAnimation != 16 ) {
						canaryAnimator.CurrentAnimation = 16;
					}
					if ( !introLandingDirection && introTimer > TIMING_FIRST_UP ) {
						// Reverses the motion: stronger upward-facing acceleration, starting from
						// the current speed cap and capped at the ship's end speed.
						ApplyUniformMotion(NORMAL_BODY_GROUP, PlayerSettings.GRAVITY_ACCEL * 2f, BodyComponent.Displacement.MaxSpeed, INTRO_SHIP_SPEED_END * Vector3.UnitY);
						introLandingDirection = true;
						introTimer = 0f;
					}
					else if ( introLandingDirection && introTimer > TIMING_LAND && canaryAnimator.CurrentAnimation == 16 ) {
						// Also waits for the cage to reach animation 16.
						fsm.ChangeState((byte)BossMechanaryStates.IntroCloseCageAndRise);
					}

					break;
				}
			}
		}

		public void StateIntroCloseCageAndRise(FSM.StateStep stateStep, float deltaTime) {
			AnimatedObject2d cageAnimator = animators[(int)BodySegments.Cage];

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					UpdatePriority();//Must do this first as acid revert will not work otherwise

					SendMessageAll((byte)MessageType.SetDefaultAcidLevel, null);

					// The whole boss rises at -100 px/s.
					ApplyUniformMotion(NORMAL_BODY_GROUP, Vector3.UnitY * -5000f, Vector3.UnitY * -100f, Vector3.UnitY * -100f);

					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;

					cageAnimator.CurrentAnimation = 13;
					AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_handcloses);

					introTimer = 0;
					introSentMessage = false;
					break;
				}

				case FSM.StateStep.Update: {
					// Refilled every frame so the switch cycle starts fresh only after the intro.
					pullSwitchInvulnerabilityTimer = PullSwitchInvulnerableDuration;

					//Revert cage
					if ( cageAnimator.CurrentAnimation != 1 && cageAnimator.Finished ) {
						// The cage closes through 13, then 18 with the chest sound, ending at 1.
						if ( cageAnimator.CurrentAnimation != 18 ) {
							cageAnimator.CurrentAnimation = 18;
							AudioManager.Singleton.PlaySound((int)SndID.Chest_Opening);
						}
						else {
							cageAnimator.CurrentAnimation = 1;
						}
					}

					// At or above InitialPosition the motion is zeroed every frame; the final wait
					// only counts once the cage is closed.
					if ( Position.Y <= InitialPosition.Y ) {//position.y can change.
						ApplyUniformMotion(NORMAL_BODY_GROUP, Vector3.Zero, Vector3.Zero, Vector3.Zero);
						if ( cageAnimator.CurrentAnimation == 1 ) {
							introTimer += deltaTime;
						}
					}

					// After 1.5 s the camera is restored and the cutscene stopped.
					if ( introTimer >= INTRO_SHIP_WAIT_END ) {
						SendMessageAll((byte)MessageType.CameraRestore, null);
						SendMessageAll((byte)MessageType.CutsceneStop, null);

						// With the FoulWeather cheat active, SetWeather is sent once and this
						// branch does not change state; without it the boss goes to Idle.
						if ( CheatManager.Singleton.IsActive(CheatManager.Cheats.FoulWeather) ) {
							if ( !introSentMessage ) {
								SendMessageAll((byte)MessageType.SetWeather, null);
								introSentMessage = true;
							}
						}
						else {
							fsm.ChangeState((byte)States.Idle);
						}
					}

					break;
				}
			}
		}

		public override void StateDead(FSM.StateStep stateStep, float deltaTime) {
			base.StateDead(stateStep, deltaTime);

			// Edge of the map at the spawn X, as in the intro states.
			TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;

			Vector3 downOffsettedBottomBorder = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					UpdatePriority();//Must do this first as acid revert will not work otherwise
					// Drains the acid, sends the camera to the boss for 30 s and turns off every
					// segment's collision.
					SendMessageAll((byte)MessageType.DrainAcid, null);

					SendMessageAll((byte)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo {
						Target = this,
						CameraOffset = new Vector2(0f, 0f),
						OverrideDuration = 30f,
						DeadZone = GameCamera2d.CAMERA_DEAD_ZONE
					});
					SendMessageAll((byte)MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo {
						MinSpeed = 100f,
						MaxSpeed = 100f,
						Accel = 300f,
					});
					//clean
					for ( int i = 0; i < NUMBER_OF_COLLIDERS; ++i ) {
						bodyComponents[i].CollideWith = CollisionMask.None;
					}
					pullSwitch.Enabled = false;
					pullSwitch.Warning = false;
					var col = Scene2d.Active;
					// Kills every poison cloud and every non-friendly deflectable projectile in
					// the scene, so nothing can hurt players during the death sequence.
					for ( int i = 0; i < col.GameObject2dList.Count; ++i ) {
						var obj = col.GameObject2dList[i].gameObject;
						if ( obj is PoisonCloud ) {
							((PoisonCloud)obj).Kill();
						}
						else if ( obj is IDeflectable && !((IDeflectable)obj).IsFriendly ) {
							((IDeflectable)obj).Kill();
						}
					}
					//Hand FSM
					foreach ( BossMechanaryHand hand in hands ) {
						hand.StartPreDeath();
					}

					// Starts the death sub-machine; StateDead's Update is its only tick source.
					deathFSM.ChangeState((byte)DeathStates.Exploding);
					break;
				}

				case FSM.StateStep.Update: {
					// Only runs while the main fsm is in Dead.
					deathFSM.Tick(deltaTime);
					break;
				}
			}
		}

		public void DeathStateNotDeadYet(FSM.StateStep stateStep, float deltaTime) {
			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					break;
				}
			}
		}

		public void DeathStateExploding(FSM.StateStep stateStep, float deltaTime) {
			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					deathTimer = 0f;
					explodeSoundTimer = 0;
					explodeBigSoundPlayed = false;
					animators[(int)BodySegments.Cage].CurrentAnimation = 17;

					AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_mashescage);

					AudioManager.Singleton.StopMusic(0);

					// The explosion covers the main body's box grown by 32 px on every side, 64 px
					// wider and taller in all, for 3 s.
					Rectangle explosionZone = BodyComponent.GetCollisionAtWorldPos();

					explosionZone.Inflate(32, 32);

					MegaBigExplosionFX.SpawnWithTimer(explosionZone, 3f, BigExplosionFX.Patterns.BigWardroidBullet);

					ApplyUniformMotion(NORMAL_BODY_GROUP, Vector3.Zero, Vector3.Zero, Vector3.Zero);

					AudioManager.Singleton.PlaySound((int)SndID.EnergyExplosionBig);
					break;
				}

				case FSM.StateStep.Exit: {
					break;
				}

				case FSM.StateStep.Update: {

					// Also fires the death sounds keyed to animation frames.
					HandleDeathSounds();

					deathTimer += deltaTime;

					//Bigger explosion sound
					if ( deathTimer >= DEATH_EXPLOSION_DURATION && !explodeBigSoundPlayed ) {
						AudioManager.Singleton.PlaySound((int)SndID.EnergyExplosionBig);
						explodeBigSoundPlayed = true;
					}

					// Small explosion sounds repeat every 0.12 to 0.16 s until the big one plays
					// at 3 s.
					explodeSoundTimer -= deltaTime;

					if ( explodeSoundTimer < 0f && !explodeBigSoundPlayed ) {
						AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.EnergyExplosionBig02, (int)SndID.EnergyExplosionBig03));
						explodeSoundTimer = 0.12f + ((float)ParisMath.GetRandom()) * 0.04f;
					}

					// From 3.1 s the main body and cage show their wrecked animations and the
					// drills, hatch and arms are hidden.
					if ( deathTimer >= DEATH_EXPLOSION_DURATION + 0.1f ) {
						animators[(int)BodySegments.Main].CurrentAnimation = 44;
						animators[(int)BodySegments.Cage].CurrentAnimation = 49;
						animators[(int)BodySegments.DrillLeft].Visible = false;
						animators[(int)BodySegments.DrillRight].Visible = false;
						animators[(int)BodySegments.Hatch].Visible = false;
						showDrillArmPosts = false;
					}

					//Exploded parts glowing
					if ( DEATH_EXPLOSION_FLASHING_START <= deathTimer && deathTimer < DEATH_EXPLOSION_DURATION + 0.1f ) {
						// Fades in from 2.9 s and reaches full alpha at 3.1 s.
						deathFlashColor = new Color(Color.White, ParisMath.Clamp((deathTimer - DEATH_EXPLOSION_FLASHING_START) / DEATH_EXPLOSION_FLASHING_IN_DURATION, 0f, 1f));
					}
					else if ( DEATH_EXPLOSION_DURATION + 0.1f <= deathTimer && deathTimer < DEATH_EXPLOSION_DURATION + 0.2f ) {
						// Solid white from 3.1 s to 3.2 s.
						deathFlashColor = Color.White;
					}
					else if ( DEATH_EXPLOSION_DURATION + 0.2f <= deathTimer && deathTimer < DEATH_EXPLOSION_DURATION + 0.4f ) {
						// Fades from 3.2 s to 3.4 s over a 0.5 s ramp, so alpha only drops to 0.6
						// before the flash is cleared.
						deathFlashColor = new Color(Color.White, 1f - ParisMath.Clamp((deathTimer - (DEATH_EXPLOSION_DURATION + 0.2f)) / DEATH_EXPLOSION_FLASHING_OUT_DURATION, 0f, 1f));
					}
					else if ( deathTimer >= DEATH_EXPLOSION_DURATION + 0.4f && deathTimer >= DEATH_EXPLOSION_DURATION ) {
						deathFlashColor = Color.Transparent;
						// From 3.4 s the flash is cleared and the wreck starts to fall.
						deathFSM.ChangeState((byte)DeathStates.Falling);
					}

					//For hands
					foreach ( BossMechanaryHand hand in hands ) {
						// The hands copy the boss's flash every frame.
						hand.SetFlash(deathFlashColor);
					}

					break;
				}
			}
		}

		public void DeathStateFalling(FSM.StateStep stateStep, float deltaTime) {
			TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;

			Vector3 downOffsettedBottomBorder = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					// The hands are removed as the wreck starts to fall.
					foreach ( BossMechanaryHand hand in hands ) {
						hand.SetFlash(Color.Transparent);
						hand.Kill();
					}

					float wowsogravity = 0.35f;

					// Main and cage fall at 35 percent of gravity, starting from rest.
					ApplyUniformMotion(DEATH_SHIP_BODY_GROUP, PlayerSettings.GRAVITY_ACCEL * wowsogravity, Vector3.Zero, PlayerSettings.GRAVITY_MAX);
					break;
				}

				case FSM.StateStep.Update: {

					HandleDeathSounds();

					//Splash when body hits waterlne
					if ( bodyComponents[(int)BodySegments.Main].Position.Y >= downOffsettedBottomBorder.Y + WATERLINE_OFFSET_FROM_MAP_BOTTOM - 16f ) {
						// Lands once the main body reaches 16 px above the waterline.
						deathFSM.ChangeState((byte)DeathStates.Landed);
					}

					break;
				}
			}
		}

		public void DeathStateLanded(FSM.StateStep stateStep, float deltaTime) {
			TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;

			Vector3 downOffsettedBottomBorder = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					// Slows the fall to 15 percent of gravity so the wreck sinks slowly.
					float floatiness = 0.15f;
					ApplyUniformMotion(DEATH_SHIP_BODY_GROUP,
						PlayerSettings.GRAVITY_ACCEL * floatiness,
						PlayerSettings.GRAVITY_MAX * floatiness,
						PlayerSettings.GRAVITY_MAX * floatiness);

					rippleGenerator.Reset();
					// Ripples centred on the wreck, 2 px below the waterline.
					rippleGenerator.Position = new Vector3(Position.X - rippleGenerator.Width / 2, downOffsettedBottomBorder.Y + WATERLINE_OFFSET_FROM_MAP_BOTTOM + 2f, 0);
					rippleGenerator.SetPriorityOverride(0);

					deathTimer = 0;
					deathBounceBack = false;

					//init splashes
					introSplashTimeAlive = 0;
					introSplashNext = 0;

					AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_splashEnd);

					// The cage's landing animation depends on GameInfo.IsBossHappy.
					if ( GameInfo.Singleton.IsBossHappy ) {
						animators[(int)BodySegments.Cage].CurrentAnimation = 45;
					}
					else {
						animators[(int)BodySegments.Cage].CurrentAnimation = 46;
					}
					break;
				}

				case FSM.StateStep.Update: {

					HandleDeathSounds();
					deathTimer += deltaTime;

					//Falling down when done bouncing
					if ( !deathBounceBack && bodyComponents[(int)BodySegments.Main].Position.Y >= downOffsettedBottomBorder.Y + WATERLINE_OFFSET_FROM_MAP_BOTTOM + 24 ) {
						// At 24 px below the waterline the motion reverses upward at 20 percent of
						// gravity, and deathTimer restarts to time the float.
						ApplyUniformMotion(DEATH_SHIP_BODY_GROUP, -PlayerSettings.GRAVITY_ACCEL * 0.2f, BodyComponent.Displacement.MaxSpeed, -PlayerSettings.GRAVITY_MAX * 0.2f);
						deathBounceBack = true;
						deathTimer = 0;
					}
					else if ( deathBounceBack && deathTimer >= 0.65f ) {
						// The wreck stops 0.65 s after the bounce starts.
						ApplyUniformMotion(DEATH_SHIP_BODY_GROUP, Vector3.Zero, Vector3.Zero, Vector3.Zero);
					}

					//Splashing FX
					introSplashTimeAlive += deltaTime;
					// Splashes run for 1.3 s, scheduled the same way as the intro splashes.
					if ( introSplashTimeAlive < DEATH_SPLASH_SLOW_DURATION + DEATH_SPLASH_RAPID_DURATION ) {
						introSplashNext -= deltaTime;

						if ( introSplashNext <= 0 ) {
							// The first 0.3 s fires three random cells every 0.08 s at intensity
							// 3.
							if ( introSplashTimeAlive < DEATH_SPLASH_RAPID_DURATION ) {
								introSplashNext += DEATH_SPLASH_RAPID_INTERVAL;

								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), DEATH_SPLASH_RAPID_INTENSITY_RATIO);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), DEATH_SPLASH_RAPID_INTENSITY_RATIO);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), DEATH_SPLASH_RAPID_INTENSITY_RATIO);
							}
							else {
								introSplashNext += DEATH_SPLASH_SLOW_INTERVAL;

								// Intensity then falls from 3 to 0.3 over 1.0 s: at 0.8 s the
								// ratio is 0.5 and the intensity 3 + 0.5 * (0.3 - 3) = 1.65.
								float normalBubbleRatio = ParisMath.Clamp((introSplashTimeAlive - DEATH_SPLASH_RAPID_DURATION) / DEATH_SPLASH_SLOW_DURATION, 0, 1f);
								rippleGenerator.Splash(3, normalBubbleRatio * (DEATH_SPLASH_SLOW_INTENSITY_RATIO_END - DEATH_SPLASH_SLOW_INTENSITY_RATIO_START) + DEATH_SPLASH_SLOW_INTENSITY_RATIO_START);
								rippleGenerator.Splash(rippleGenerator.SplashCellCount - 4, normalBubbleRatio * (DEATH_SPLASH_SLOW_INTENSITY_RATIO_END - DEATH_SPLASH_SLOW_INTENSITY_RATIO_START) + DEATH_SPLASH_SLOW_INTENSITY_RATIO_START);
								rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), normalBubbleRatio * (DEATH_SPLASH_SLOW_INTENSITY_RATIO_END - DEATH_SPLASH_SLOW_INTENSITY_RATIO_START) + DEATH_SPLASH_SLOW_INTENSITY_RATIO_START);
							}


						}
					}
					else {
						// Ends once the splashes are over and at least 1.0 s has passed since the
						// bounce.
						if ( deathBounceBack && deathTimer >= DEATH_SPLASH_SLOW_DURATION ) {
							deathFSM.ChangeState((byte)DeathStates.Finished);
						}
					}
					break;
				}
			}
		}

		public void DeathStateFinished(FSM.StateStep stateStep, float deltaTime) {
			switch ( stateStep ) {
				case FSM.StateStep.Enter: {
					// Every segment is stopped and disabled; IsDead now returns true.
					for ( int i = 0; i < NUMBER_OF_COLLIDERS; ++i ) {
						bodyComponents[i].Displacement.Enabled = false;
						bodyComponents[i].Enabled = false;
					}
					// The bounty card is unlocked only when the boss is not happy.
					if ( !GameInfo.Singleton.IsBossHappy )
						UnlockHardcoreCard(BountyTypes.BountyB);

					SendMessageAll((byte)MessageType.SetDefaultAcidLevel, null);
					break;
				}

				case FSM.StateStep.Exit: {
					break;
				}

				case FSM.StateStep.Update: {
					HandleDeathSounds();
					break;
				}
			}
		}
		#endregion

		#region Handling, damage, checks, etcs...

		/// <summary>
		/// Does nothing; ProcessZoneDamage below sets the damage zones itself.
		/// </summary>
		protected override void StartZoneDamage() {
		}

		protected override void ProcessZoneDamage() {
			// No contact damage during the intro or the death sequence.
			if ( IsDying || IsDead || IsPlayingIntro ) {
				return;
			}

			// The main body uses the inherited damage zone; the cage and hatch use their collision
			// boxes, mirrored with their animator's facing.
			ProcessSingleZoneDamage(GetDamageZone(IsFacingRight, Position));

			//Drills are handled through their attack boxes
			for ( int i = 1; i < bodyComponents.Count; i++ ) {
				// The drills are left out because they hurt through their animator attack boxes.
				if ( i != (int)BodySegments.DrillLeft && i != (int)BodySegments.DrillRight ) {
					ProcessSingleZoneDamage(ParisMath.OffsetExt(ParisMath.Flip(bodyComponents[i].CollisionRect, animators[i].HorizontalFlipped), bodyComponents[i].Position));
				}
			}
		}

		public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg) {
			// Repeated damage ids and hits while dying are ignored.
			if ( HitAlreadyProcessed(dmg.DamageID) || IsDying ) return false;

			//Block acid
			if ( hurtFrom is IDeflectable && !((IDeflectable)hurtFrom).IsFriendly )
				return false;

			// Damage marked as player damage or with raw damage above zero only counts when the
			// cage is vulnerable and the attacker's attack box overlaps the cage's vulnerability
			// box; any other hit is deflected at that box.
			if ( ((((int)dmg.DamageProperties) & (int)DamageFlag.Player) != 0) || (dmg.RawDamage > 0) ) {
				Rectangle spawnBox = GetSecondaryVulnerabilityBox((int)BodySegments.Cage);
				if ( !(IsCanaryVulnerable && hurtFrom.GetAttackBox().Intersects(spawnBox)) ) {
					DeflectDamage(hurtFrom, dmg, spawnBox);
					return false;
				}
			}

			// Damage with neither property passes straight to the base class.
			return base.DoDamage(hurtFrom, dmg);
		}

		protected override void DoHurt(DamageInfo dmg, int effectiveDamage) {
			base.DoHurt(dmg, effectiveDamage);

			wasHurt = true;
			// Starts the 0.1 s delay before the hurt reaction in CageOpenIdle.
			postHurtAnimDelayTimer = 0.1f;
		}

		public bool IsBodyVulnerable(int bodyIndex) {
			// Every segment but the cage is always reported vulnerable; the cage follows
			// IsCanaryVulnerable.
			return bodyIndex != (int)BossMechanary.BodySegments.Cage || IsCanaryVulnerable;
		}

		public override DamageInfo GetSecondaryAttackBoxDamageInfo(int bodyIndex) {
			// Drills use the drill damage info only during the four drill states; every other case
			// uses the main attack box damage.
			if ( bodyIndex == (int)BodySegments.DrillLeft || bodyIndex == (int)BodySegments.DrillRight ) {
				if ( fsm.IsInState((byte)BossMechanaryStates.DrillLaunch) || fsm.IsInState((byte)BossMechanaryStates.DrillRecoil)
					|| fsm.IsInState((byte)BossMechanaryStates.DrillReturn) || fsm.IsInState((byte)BossMechanaryStates.DrillDisarm) ) {

					return drillAttackBoxDamageInfo;
				}
			}

			return attackBoxDmgInfo;
		}

		public override Rectangle GetSecondaryAttackBox(int bodyIndex) {
			// Empty boxes while dead, so the wreck neither hits nor can be hit.
			if ( fsm.IsInState((byte)States.Dead) ) {
				return Rectangle.Empty;
			}

			return animators[bodyIndex].GetAttackBox();
		}

		public override Rectangle GetSecondaryVulnerabilityBox(int bodyIndex) {
			if ( fsm.IsInState((byte)States.Dead) ) {
				return Rectangle.Empty;
			}

			return animators[bodyIndex].GetVulnerabilityBox();
		}
		#endregion

		#region Misc
		/// <summary>
		/// Five: Main, Cage, DrillLeft, DrillRight, Hatch.
		/// </summary>
		private const int NUMBER_OF_COLLIDERS = (int)BodySegments.Count;

		private void ApplyUniformMotion(BodySegments[] group, Vector3 acceleration, Vector3 speed, Vector3 maxSpeed) {
			for ( int i = 0; i < group.Length; i++ ) {
				RigidBody body = bodyComponents[(int)group[i]];

				// Each body in the group gets the same acceleration, speed and cap, loses its
				// collisions, and takes the main body's Displacement.Enabled, so a frozen or
				// disabled main body holds the whole group still.
				body.CollideWith = CollisionMask.None;
				body.Displacement.Enabled = BodyComponent.Displacement.Enabled;
				body.Displacement.Acceleration = acceleration;
				body.Displacement.Speed = speed;
				body.Displacement.MaxSpeed = maxSpeed;
			}
		}

		public void OpenCage() {
			// An ongoing freeze is moved into freezeDuringSwitchPullTimer and the bodies are
			// unfrozen, so the disarm can run; DrillDisarm reapplies what is left when it ends.
			if ( IsFrozen ) {
				freezeDuringSwitchPullTimer = freezeTimer;
				freezeTimer = 0f;
				for ( int i = 0; i < NUMBER_OF_COLLIDERS; ++i ) {
					bodyComponents[i].Displacement.Enabled = freezePreviousRigidBodyStates[i];
				}
			}
			// The disarm starts only from Idle or a drill attack state; elsewhere only the open
			// flag below is set.
			if ( fsm.IsInState((byte)States.Idle) || fsm.IsInState((byte)BossMechanaryStates.DrillLaunch) || fsm.IsInState((byte)BossMechanaryStates.DrillReturn) || fsm.IsInState((byte)BossMechanaryStates.DrillRecoil) ) {
				fsm.ChangeState((byte)BossMechanaryStates.DrillDisarm);
			}

			// Pauses the pull switch invulnerability countdown and is required by
			// IsCanaryVulnerable.
			isCageOpen = true;
		}

		private void HandleLaugh() {
			AnimatedObject2d faceAnimator = animators[(int)BodySegments.Cage];

			//Audio
			if ( faceAnimator.HasJustChangedFrame && faceAnimator.CurrentFrameID == 0 ) {
				// Frame 0 of any cage animation restarts the laugh, once per loop.
				AudioManager.Singleton.PlaySound((int)SndID.Boss_intro01_laugh);
			}
		}

		private void HandleDeathSounds() {
			AnimatedObject2d bodyAnimator = animators[(int)BodySegments.Main];
			AnimatedObject2d cageAnimator = animators[(int)BossMechanary.BodySegments.Cage];

			// Plays the final explosion each time wreck animation 44 starts frame 0.
			if ( bodyAnimator.CurrentAnimation == 44 && bodyAnimator.HasJustChangedFrame && bodyAnimator.CurrentFrameID == 0 ) {
				AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_FinalExplose);
			}

			// The cage-mashing sound replays each time cage animation 49 or 17 starts frame 0.
			if ( cageAnimator.CurrentAnimation == 49 || cageAnimator.CurrentAnimation == 17 ) {
				if ( cageAnimator.HasJustChangedFrame && cageAnimator.CurrentFrameID == 0 ) {
					AudioManager.Singleton.PlaySound((int)SndID.Goldfeather_mashescage);
				}
			}
		}

		private void SpawnDrillSmoke(Vector3 drillPos, Vector3 drillDir) {
			float angle = ParisMath.Angle(drillDir);
			// Swapping X and Y gives the sideways axis: (-1, 0) becomes (0, -1).
			Vector3 rotatedDir = new Vector3(drillDir.Y, drillDir.X, 0);

			// Two puffs 17 px behind the drill and 16 px either side: for the left drill at (-1,
			// 0) they are at +(17, 16) and +(17, -16).
			GameFX fxUp = GameFX.Spawn(GameFX.Types.MachineSmoke, Vector3.Add(drillPos, Vector3.Add(Vector3.Multiply(drillDir, -17), Vector3.Multiply(rotatedDir, -16))));
			fxUp.Animator.Rotation = angle;

			GameFX fxDown = GameFX.Spawn(GameFX.Types.MachineSmoke, Vector3.Add(drillPos, Vector3.Add(Vector3.Multiply(drillDir, -17), Vector3.Multiply(rotatedDir, 16))));
			// The second puff is rotated a further quarter turn.
			fxDown.Animator.Rotation = angle + (float)(Math.PI / 2.0f);

			AudioManager.Singleton.PlaySound((int)SndID.Woosh);
		}
		#endregion
	}
}

/*
 * Collects player tuning values in one static class: health and resource limits, timings, speeds,
 * impulses, hook and weapon parameters, template paths and colours that gameplay code reads. The
 * class holds no behaviour. Of its values, only the array elements can change at run time. Numeric
 * values are const, so they are copied into referencing code when that code compiles, and changing
 * one needs a rebuild of that code. Color, Vector and array values can't be const, so they are
 * static readonly and are built once when the class is initialised.
 */
using Microsoft.Xna.Framework;

namespace Paris.Game.Data {

	public static class PlayerSettings {

		/// <summary>
		/// Holds a single colour, so index 0 is the only valid entry; any other index throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static readonly Color[] PLAYER_COLORS = new Color[] { new Color(50, 255,  0) };
		/// <summary>
		/// Members take the default values Normal = 0 and GunFlash = 1, so inserting or reordering
		/// members changes any value stored or compared as an integer.
		/// </summary>
		public enum PlayerTexture {
			Normal,
			GunFlash
		}

		/// <summary>
		/// Three starting maximum-health values: hardcore is half of normal (50 against 100) and
		/// demo is double (200).
		/// </summary>
		public const int MAX_HP_START_NORMAL  = 100;
		public const int MAX_HP_START_HARDCORE = 50;
		public const int MAX_HP_START_DEMO    = 200;
		public const int TEMP_HP_START        = 0;
		/// <summary>
		/// Temporary health starts at 0 with a ceiling of 3.
		/// </summary>
		public const int TEMP_HP_MAX          = 3;
		/// <summary>
		/// 10 is a tenth of the normal starting maximum and a fifth of the hardcore one.
		/// </summary>
		public const int CRITICAL_HEALTH_THRESHOLD = 10;
		public const int CREDITS_START        = 0;
		/// <summary>
		/// Perks start at 3 out of a maximum of 15.
		/// </summary>
		public const int PERKS_START          = 3;
		public const int PERKS_MAX            = 15;
		public const int BLACK_MARKET_COINS_START = 0;

		/// <summary>
		/// The base backbuffer window is 0.15, with longer ones for item use (1), shooting (0.4)
		/// and boost jumps (0.24).
		/// </summary>
		public const float BACKBUFFER_DURATION          = 0.15f;
		public const float BACKBUFFER_USE_ITEM_DURATION = 1f;
		public const float BACKBUFFER_SHOOT_DURATION    = 0.4f;
		public const float BACKBUFFER_BOOST_JUMP_DURATION = 0.24f;

		/// <summary>
		/// The three pause lengths double from one to the next: 0.02 for danger triggers, 0.04 for
		/// hits and 0.08 for getting hurt.
		/// </summary>
		public const float DRAMATIC_PAUSE_SUCCESSFUL_HIT_DURATION = 0.04f;
		public const float DRAMATIC_PAUSE_TRIGGER_DANGER_DURATION = 0.02f;
		public const float DRAMATIC_PAUSE_HURT_DURATION           = 0.08f;

		public const int DANGER_LEVEL_INCREASE_PER_MISSION_COMPLETE = 32;
		public const float DANGER_LEVEL_BATTLE_ROOM_INCREASE_INTERVAL = 3f;

		/// <summary>
		/// A doubled backslash in a regular C# string literal is one character, so this is the path
		/// Hooks\Hook; every other template path here uses the same escaping.
		/// </summary>
		public const string HOOK_TEMPLATE = "Hooks\\Hook";
		public static readonly Vector2 CAMERA_LOOK_OFFSET = new Vector2(0, -16f);
		public const int HOOK_DEFLECT_CORRECTION_STEPS = 12;
		public const int HOOK_MISS_CORRECTION_STEPS = 16;
		/// <summary>
		/// MathHelper.PiOver2 / 45 is about 0.0349 radians, which is 2 degrees; it stays a
		/// compile-time constant because MathHelper.PiOver2 is itself const.
		/// </summary>
		public const float HOOK_CORRECTION_ANGLE_INCREMENT = MathHelper.PiOver2 / 45f;
		public const float HOOK_CORRECTION_EXTRA_LENGTH = 30f;
		public const float HOOK_MAX_LENGTH = 78f;
		public const float HOOK_DURATION = 0.1f;                     
		public const float HOOK_COOLDOWN = 0.25f;                   
		public const float HOOK_RETURN_STATIC_PAUSE_DURATION = 0.15f;
		public const int HOOK_RETURN_STATIC_FLASH_FRAMES = 6;
		public const float HOOK_RETURN_MOVING_PAUSE_DURATION = 0.15f;
		public const int HOOK_RETURN_MOVING_FLASH_FRAMES = 6;
		public const float HOOK_RETURN_MOVING_ROTATION_RATE = 34.906586f;
		public static readonly Color HOOK_RETURN_FLASH_COLOR = new Color(44, 138, 255);
		public const float HOOK_RETURN_MOVING_START_SPEED = 200f;
		public const float HOOK_RETURN_MOVING_ACCEL = 600f;           
		public const float HOOK_DEFLECT_PAUSE_DURATION = 0.01f;      
		public const int HOOK_DEFLECT_FLASH_FRAMES = 3;
		public const float HOOK_DEFLECT_MOVING_ROTATION_RATE = 2000f;
		public const float HOOK_DEFLECT_START_SPEED = 300f;
		public const float HOOK_DEFLECT_ACCEL = 200f;
		/// <summary>
		/// Unlike HOOK_CORRECTION_ANGLE_INCREMENT, which is built from MathHelper.PiOver2 in
		/// radians, this is a plain 180, so check which unit its reader expects before changing
		/// either.
		/// </summary>
		public const float HOOK_DEFLECT_ANGLE = 180f;
		public static readonly Color HOOK_ROPE_COLOR_NORMAL = new Color( 255, 129, 117);
		public static readonly Color HOOK_ROPE_COLOR_DARK   = new Color( 125,  36,  52);
		/// <summary>
		/// Two offsets, 0 and -1, so an index lookup only accepts 0 or 1.
		/// </summary>
		public static readonly float[] HOOK_PULL_TUG_OFFSETS = new float[] { 0f, -1f };
		public const float HOOK_ATTACH_SPEED = 350f;
		public const float HOOK_ATTACH_ENEMY_FREEZE_DURATION = 0.125f;
		public const float HOOK_ATTACH_CONNECTION_OFFSET = 14f;
		
		public const float HOOK_PULL_TUG_FRAME_DELAY = 0.02f;
		public const float HOOK_PULL_TUG_DURATION = 0.16f;
		public const float HOOK_PULL_YANK_ANIMATION_START_TIME = 0.12f;
		public const float HOOK_PROPEL_SPEED_X = 250f;
		public const float HOOK_PROPEL_CONTROL_DELAY = 0.2f; // delay of time to be able to use movement controls again. only arrows, shooting keys are disabled forever until propel finishes.
		/// <summary>
		/// Negative Y points against GRAVITY_ACCEL, whose Y is +695, which is why this,
		/// JUMP_IMPULSE, POWER_JUMP and the other upward impulses are negative.
		/// </summary>
		public const float HOOK_PROPEL_JUMP_IMPULSE = -325;
		public const float HOOK_PROPEL_POWER_JUMP = -500f;
		public const float HOOK_PROPEL_ACCEL_WHEN_DOWNWARD = 5f;
		/// <summary>
		/// Being const, any check against this flag is fixed when the referencing code compiles, so
		/// flipping it needs that code rebuilt.
		/// </summary>
		public const bool MELEE_ENABLED = false;
		public const string MELEE_TEMPLATE = "Melee\\Melee";
		public const float MELEE_ATTACK_DAMAGE = 10f; // W/O charge boost
		public const float MELEE_ATTACK_DURATION = 0.2f;
		public const float MELEE_DELAY = 0.05f;
		public const float MELEE_DETECTION_RANGE = 45f;	
		public const float MELEE_DETECTION_SUPER_CLOSE_RANGE = 8f;	
		public const float DASH_DURATION = 0.002f;                     // The dash is instant, but with duration = 0.002 we can return vector.Zero on deaccel after stopping by walls, after enough time has passed	
		public const float DASH_SPEED = 350f; // relative to (+-) player speed, into dash direction 
		
		public const float DELAY_FALL = 0.05f;
		public const float WALL_JUMP_SPEED_X = 125f;
		public const float WALL_JUMP_CONTROL_DELAY = 0.1f; // delay of time to be able to use movement controls again, after wall jump.
		public const float WALL_JUMP_ANIMATION_DURATION = 0.05f;

		// Enemy Bounce
		public const int ENEMY_BOUNCE_TOP_TOLERANCE = 14;        // Jupiter's hitbox Y offest is 12, but stops at body. Use this const to increase the top part tolerance when colliding.
		public const float ENEMY_BOUNCE_DIVE_THRESHOLD = 5f;     // Will only try to bounce on an enemy if fall speed is higher then this threshold.
		public const float ENEMY_BOUNCE_DIVE_SPEED_X = 0f;	     // Zeroes speed
		public const float ENEMY_BOUNCE_LAND_SPEED_X = 0f;	     // Zeroes speed
		public const float ENEMY_BOUNCE_CONTROL_DELAY = 0.05f;   // delay of time to be able to use movement controls again. arrows and shooting to aim.
		/// <summary>
		/// Built from WALL_JUMP_SPEED_X, so it is -(125 + 25) = -150, and the 1.5 vertical scale
		/// gives -225; changing the wall-jump speed moves this impulse too.
		/// </summary>
		public const float ENEMY_BOUNCE_IMPULSE = -(WALL_JUMP_SPEED_X + 25);         // used as impluse * 1.5f for vertical speed, and as impulse for horizontal speed.

		/// <summary>
		/// Of the slow-down ratios that follow, the fall pair (0.9 and 0.96) are the only ones
		/// below 1.
		/// </summary>
		public const float SLOWDOWN_TIME_RATIO = 0.4f;
		public const float SLOWDOWN_RUN_ACCEL_RATIO = 1.2f;
		public const float SLOWDOWN_RUN_SPEED_RATIO = 1.15f;
		public const float SLOWDOWN_AIR_ACCEL_RATIO = 1.2f;
		public const float SLOWDOWN_AIR_SPEED_RATIO = 1.05f;
		public const float SLOWDOWN_FALL_ACCEL_RATIO = 0.9f;
		public const float SLOWDOWN_FALL_SPEED_RATIO = 0.96f;
		public const float SLOWDOWN_HOOK_ATTACH_SPEED_RATIO = 1.25f;
		public const float SLOWDOWN_PROJECTILE_COOLDOWN_SPEED_RATIO = 1.5f;
		public const float SLOWDOWN_PLAYER_PROJECTILE_MOVEMENT_SPEED_RATIO = 1.1f;
		/// <summary>
		/// Energy pool of 300 with a drain of 185 and a regen of 190; regen waits 0.18 normally and
		/// 0.3 after overuse.
		/// </summary>
		public const int SLOWDOWN_MAX_ENERGY = 300;
		public const float SLOWDOWN_FADE_OUT_DURATION = 0.1f;
		public const float SLOWDOWN_WARNING = 0.5f;
		public const float SLOWDOWN_CRITICAL = 0.3f;
		public const float SLOWDOWN_DRAIN_SPEED = 185f;
		public const float SLOWDOWN_REGEN_SPEED = 190f;
		public const float SLOWDOWN_REGEN_DELAY = 0.18f;
		public const float SLOWDOWN_OVERUSE_REGEN_DELAY = 0.3f;

		public const float WIPE_OUT_DURATION = 0.4f;
		/// <summary>
		/// Derived from WIPE_OUT_DURATION: 0.4 + 0.3 = 0.7, so lengthening the wipe-out also
		/// lengthens this delay.
		/// </summary>
		public const float WIPE_OUT_DELAY = WIPE_OUT_DURATION + 0.3f;
		public const float WIPE_OUT_HOLD = 0.3f;
		public const float WIPE_IN_DURATION = .4f;

		public const float PROJECTILE_SPEED = 400f;
		public const int PROJECTILE_DMG = 10;
		public const float PROJECTILE_RANGE = 88f;
		/// <summary>
		/// Demo mode gets a longer range, 100 against the normal 88.
		/// </summary>
		public const float PROJECTILE_RANGE_DEMO_MODE = 100f;
		public const float PROJECTILE_COOLDOWN = 0.22f;
		/// <summary>
		/// Vector3 can't be const, so this and the other vector and colour values are static
		/// readonly and built at class initialisation.
		/// </summary>
		public static readonly Vector3 PROJECTILE_OFFSET = new Vector3(10f, -8f, 0f);
		public const bool PROJECTILE_SNAP_AIMING = false; // Snaps aiming to closest angle (ignores CONTROL_ANGLE_INCREMENT const)
		/// <summary>
		/// System.Math.PI is a double constant, and the cast keeps the expression a compile-time
		/// float: π/4 ≈ 0.785 radians (45 degrees). The global:: prefix makes the name resolve to
		/// the System namespace from inside Paris.Game.Data.
		/// </summary>
		public const float PROJECTILE_SCATTER_MAX = (float)global::System.Math.PI / 4;
		public const float PROJECTILE_NORMAL_SCATTER_RATIO = 0;
		public const float PROJECTILE_INSTABILITY_SCATTER_RATIO = 0.1f;
		public const float PROJECTILE_INSTABILITY_COOLDOWN = 0.3f;
		public const float ARM_GUN_ANIMATION_TIME = 2.5f;
		public const float BODY_GUN_FLASH_ANIMATION_TIME = 0.1f;
		public const float ARM_HOOK_ANIMATION_TIME = 0.2f;
		public const float ARM_ROTATION_SPEED = 30f;
		public const float CHARGE_SHOT_WEAK_DURATION = 0.3f;
		public const float CHARGE_SHOT_STRONG_DURATION = 1f;
		public const float CHARGE_SHOT_SPEED_SCALE = 0.4f;
		public const float CHARGE_SHOT_DAMAGE_SCALE = 2f;
		public const float CHARGE_SHOT_RANGE_SCALE = 1.25f;
		public const float GUN_HOLSTER_ANIMATION_TIME = 0.017f;
		public const float GUN_HOLSTER_HIDE_TIME = 0.2f;
		public const float GUN_RECOIL_ANIMATION_TIME = 0.032f;
		/// <summary>
		/// readonly fixes only which array the field refers to; its elements can still be
		/// overwritten at run time, and the same holds for every array field here.
		/// </summary>
		public static readonly float[] GUN_HOLSTER_OFFSETS = new float[] { 1f, -4f };
		/// <summary>
		/// Three recoil offsets, so valid indices are 0 to 2.
		/// </summary>
		public static readonly float[] GUN_RECOIL_OFFSETS = new float[] { -2f, -1f, 1f };
		public const float AIM_FREEZE_DURATION = 0.06f;
		public const float AIM_FREEZE_COOLDOWN = 0.6f;

		public const string MINE_TEMPLATE = "Objects\\Mine";
		public const float MINE_DMG = 40;
		public const float MINE_HURT_SELF_SCALE = 0.25f;
		public const float MINE_EXPLODE_DELAY = 1.5f;
		public const float MINE_BOUNCE_RATIO_MIN = 0.6f;
		public const float MINE_BOUNCE_RATIO_MAX = 0.75f;
		public static readonly float MINE_THROW_DIRECTIONAL_IMPULSE = 175f;
		public static readonly Vector3 MINE_THROW_EXTRA_IMPULSE = new Vector3(0, -200f, 0);
		public static readonly Vector3 MINE_BOUNCE_ACCEL = new Vector3(25f, 750f, 0);
		public static readonly Vector3 MINE_SLIDE_ACCEL = new Vector3(75f, 750f, 0);
		public static readonly Vector3 MINE_GRAVITY_MAX = new Vector3(0f, 250f, 0);
		public static readonly Color MINE_FLASH_COLOR = new Color( 252, 27, 83);
		
		public const string EMP_TEMPLATE = "Objects\\EMP";
		public const float EMP_DMG = 0f;
		public const float EMP_EXPLODE_DELAY = 1f;
		public const float EMP_EXPLODE_DURATION = 3f;
		public const float EMP_RADIUS = 106f;

		public const string SPINNING_BUDDY_TEMPLATE = "Objects\\SpinningBuddy";
		public const int   SPINNING_BUDDY_COUNT = 3; // 4 > only 3 will be used.
		public const float SPINNING_BUDDY_TRAVEL_SPEED = 30f;
		public const float SPINNING_BUDDY_TRAVEL_ACCEL = 10f;
		public const float SPINNING_BUDDY_TRAVEL_MAX_SPEED = 200f;
		public const float SPINNING_BUDDY_ROTATION_START_SPEED = 90f;
		public const float SPINNING_BUDDY_ROTATION_MAX_SPEED = 360f;
		public const float SPINNING_BUDDY_ROTATION_ACCEL = 30f;
		public const float SPINNING_BUDDY_DURATION = 10f;
		public const float SPINNING_BUDDY_WARNING_BLINK_DURATION = 2f;
		public const float SPINNING_BUDDY_DEATH_BLINK_DURATION = 0.03f;
		public const float SPINNING_BUDDY_DMG = 15f;

		public const float FORCE_FIELD_DURATION = 6f;
		
		public const float GRENADE_ELM_DMG = 0f;
		/// <summary>
		/// Eleven entries rising by 300, from 1000 at index 0 to 4000 at index 10; an index outside
		/// 0–10 throws IndexOutOfRangeException.
		/// </summary>
		public static readonly float[] GRENADE_RAW_DMG = new float[]{ 1000f, 1300f, 1600f, 1900f, 2200f, 2500f, 2800f, 3100f, 3400f, 3700f, 4000f };

		public const float ACTIVE_RELOAD_DURATION = 15f;
		public const float ACTIVE_RELOAD_RAW_DAMAGE_BOOST = 1.1f;

		/// <summary>
		/// Written as an int literal; the const float takes it as 4.0.
		/// </summary>
		public const float SLOW_RELOAD_SPEED = 4;

		public const float BEAT_TIME_LOOT_CHANCE_INCREASE = 1.1f;

		public static readonly Vector3 HURT_IMPULSE = new Vector3(-40f, -68f, 0f);
		public static readonly Vector3 HURT_HEAVY_KNOCKBACK_IMPULSE = new Vector3(-180f, -130f, 0f);
		public const float HURT_HEAVY_KNOCKBACK_DECEL_X = 70f;
		public const float HURT_DURATION = 0.8f;
		public const float HURT_HEAVY_RETRIGGER_DURATION = 0.3f;
		/// <summary>
		/// 1 / 30f uses float division, giving about 0.0333; written as 1 / 30 it would be integer
		/// division and yield 0.
		/// </summary>
		public const float HURT_BLINK_SPEED = 1 / 30f;
		public const float HURT_INAIR_RECOVER_DELAY = 0.1f; // Acts like fall tolerance to prevent unwanted start of fall animation

		public const float JUMP_IMPULSE = -228f;
		public const float POWER_JUMP = -1500f;
		public const float POWER_JUMP_LOSS = 0.35f;
		public const float JUMP_BEGIN_DURATION = 0f;

		public const int ZIPLINE_OFFSET_Y = 52;
		
		public static readonly Vector3 GRAVITY_ACCEL = new Vector3(0f, 695f, 0f);
		public static readonly Vector3 GRAVITY_MAX = new Vector3(0f, 175f, 0f);
		/// <summary>
		/// Holding down raises both gravity values: acceleration from 695 to 1145 and the speed cap
		/// from 175 to exactly double, 350.
		/// </summary>
		public static readonly Vector3 GRAVITY_ACCEL_PRESSING_DOWN = new Vector3(0f, 1145f, 0f);
		public static readonly Vector3 GRAVITY_MAX_PRESSING_DOWN = new Vector3(0f, 350f, 0f);

		public const float LAND_DURATION = 0.1f;
		public const float HARD_LAND_HEIGHT = 150f;
		public const float FORCE_DROP_HEIGHT = 32f;
		public const float HARD_LAND_PENALTY_DURATION = 0.2f;
		public const float HARD_LAND_DURATION = 0.5f;
		public const float FALL_TOLERANCE_TIME = 0.08f; // Acts like hurt retrigger to keep hurt state alive during frame drops

		public const float LADDER_LOOP_SIZE = 64;
		public const float LADDER_MAGNET_SPEED = 300;
		public const float LADDER_MOVE_SPEED = 120;
		public const int LADDER_CLIMB_END_MOVE_OFFSET = -40;
		public const float LADDER_SHOOT_BEFORE_MOVE_TIMER = 0.2f;

		public const int CROUCH_HEIGHT = 10;
		public const int ROLL_HEIGHT = 14;

		/// <summary>
		/// 0.1667 approximates one sixth.
		/// </summary>
		public const float ROLL_INVULNERABLE_DURATION = 0.1667f;

		public const float GUN_FLASH_DURATION = 0.1f;

		public const float BOOST_JUMP_TIME_WINDOW = 0.15f;
		public const float BOOST_JUMP_SPEED_RATIO = 1.2f;

		public const float DUST_INTERVAL = 0.2f;
		public const float DUST_WALL_SLIDE_DELAY = 0.2f;

		public const float POISON_DAMAGE_INTERVAL = 0.8f;
		public const int POISON_DAMAGE_AMOUNT = 10;
		public const float POISON_SOUND_INTERVAL = 0.7f;
		public const float POISON_BUBBLE_INTERVAL = 0.4f;
		public const string POISON_BUBBLE_FX_TEMPLATE = "FX\\ParticlePoisonBubbleFX";
		public const float POISON_RUMBLE_INTENSITY = 0.1f;
		public const float POISON_RUMBLE_DURATION = 0.04f;

		public const float SHOCK_DURATION = 2f;

		public const int DROP_C4_FRAME = 2;
		public static readonly Vector3 DROP_C4_OFFSET = new Vector3(15, 0f, 0f);

		public const float PIXEL_TO_KM_RATIO = 12000f;
		public const float RUNSPEED = 120f;
		public const float RUNACCEL = 1500f;
		public const float INAIRSPEED = 110f;
		public const float INAIRACCEL = 1250f;
		public const float ROLLSPEED = 150f;

		/// <summary>
		/// A bare name with no folder, unlike the other template paths.
		/// </summary>
		public const string PLAYER_TEMPLATE            = "Jupiter";
		public const string GRENADE_TEMPLATE           = "Objects\\Grenade";
		public const string C4_TEMPLATE                = "Objects\\C4";
		public const string SUPPLYCRATE_TEMPLATE       = "Objects\\TransceiverSupplyCrate";
		public const string SPLASHFX_TEMPLATE          = "FX\\SplashFX";
		public const string WEAPON_DISABLED_FX_TEMPLATE = "FX\\WeaponDisabledFX";
		public const string HELMET_BUBBLE_FX_TEMPLATE   = "FX\\ParticleHelmetBubbleFX";
		public const int SPLASH_Y_OFFSET = 14;

		public const float COLLECTION_ANIMATION_MOVE_FRAME_DELAY = 0.04f;
		public const float COLLECTION_ANIMATION_PAUSE_DURATION = 0.10f;
		public const float COLLECTION_ANIMATION_FLASH_DURATION = 0.06f;
		public const float COLLECTION_ANIMATION_ADVANCE_QUEUE_DELAY = 0.36f;
		/// <summary>
		/// Five offsets climbing from -27 to -41 on Y. This field has no readonly, so the whole
		/// array can be replaced as well as its elements.
		/// </summary>
		public static Vector3[ ] COLLECTION_ANIMATION_MOVE_OFFSETS = new Vector3[] { new Vector3(0, -27, 0), new Vector3(0, -37, 0), new Vector3(0, -39, 0), new Vector3(0, -40, 0), new Vector3(0, -41, 0) };

		public const string HEALFX_TEMPLATE            = "FX\\HealFX";
		public const float HEALFX_AURA_DELAY           = 0.33f;
		public static readonly Vector3 HEALFX_OFFSET = new Vector3(0, -16, 0);
		public static readonly Color HEAL_DAMAGE_COLOR   = Color.White;
		public static readonly Color HEAL_DAMAGE_OUTLINE = new Color( 34, 179, 115);

		public static readonly Color HURT_ENEMY_DAMAGE_COLOR   = Color.White;
		public static readonly Color HURT_ENEMY_DAMAGE_OUTLINE = new Color( 53, 55, 90);

		public static readonly Color HURT_PLAYER_DAMAGE_COLOR   = Color.White;
		public static readonly Color HURT_PLAYER_DAMAGE_OUTLINE = new Color( 255, 96, 66);
		public static readonly Vector2 HURT_PLAYER_DAMAGE_OFFSET = new Vector2(0f, -12f);

		public static readonly Color POISON_DAMAGE_COLOR = Color.White;
		public static readonly Color POISON_DAMAGE_OUTLINE = new Color( 182, 97, 243);

		public static readonly Color DRAIN_DAMAGE_COLOR = Color.White;
		public static readonly Color DRAIN_DAMAGE_OUTLINE = new Color( 255, 140, 26);

		public const float HURT_SCREEN_FLASH_COLOR_BLEND_DURATION = 0.25f;
		public const float HURT_SCREEN_FLASH_OPACITY              = 0.08f;
		public const float HURT_SCREEN_FLASH_DURATION             = 0.25f;
		/// <summary>
		/// Start and end colours are the same value, and the blend lasts as long as the flash
		/// (0.25); the heal and shield flashes below repeat this pattern with 0.40.
		/// </summary>
		public static readonly Color HURT_SCREEN_FLASH_START_COLOR = new Color( 255, 76, 114);
		public static readonly Color HURT_SCREEN_FLASH_END_COLOR   = new Color( 255, 76, 114);
		public static readonly Color CRITICAL_HEALTH_BORDER_COLOR  = new Color( 135, 19, 68);

		public const float HEAL_SCREEN_FLASH_COLOR_BLEND_DURATION = 0.40f;
		public const float HEAL_SCREEN_FLASH_OPACITY              = 0.08f;
		public const float HEAL_SCREEN_FLASH_DURATION             = 0.40f;
		public static readonly Color HEAL_SCREEN_FLASH_START_COLOR = new Color( 155, 218, 43);
		public static readonly Color HEAL_SCREEN_FLASH_END_COLOR   = new Color( 155, 218, 43);

		public const float SHIELD_SCREEN_FLASH_COLOR_BLEND_DURATION = 0.40f;
		/// <summary>
		/// Shield flash opacity is 0.03, lower than the 0.08 used for hurt and heal.
		/// </summary>
		public const float SHIELD_SCREEN_FLASH_OPACITY              = 0.03f;
		public const float SHIELD_SCREEN_FLASH_DURATION             = 0.40f;
		public static readonly Color SHIELD_SCREEN_FLASH_START_COLOR = new Color( 125, 242, 216);
		public static readonly Color SHIELD_SCREEN_FLASH_END_COLOR   = new Color( 125, 242, 216);
		public static readonly Color SHIELD_BREAK_AURA_FX_COLOR      = new Color(   0, 166, 254);

		/// <summary>
		/// The only colour here given a fourth component, alpha 128, whereas the three-component
		/// constructors elsewhere produce full alpha 255.
		/// </summary>
		public static readonly Color FROZEN_OBJECT_FLASH_COLOR = new Color( 150, 242, 231, 128); 

		public const float CRITICAL_DAMAGE_RATIO = 1.5f;

		public const string FALL_FAST_ATTACK_FX = "FX\\FallFastAttackFX";

		public const float RING_ATTACH_DURATION = 2f;

		public const string PET_TEMPLATE      = "Objects\\Pet";
		public const float PET_MAX_DISTANCE = 32f;

		/// <summary>
		/// The mouse buffer has twice as many entries (16 against 8) and a shorter interval (0.016
		/// against 0.06).
		/// </summary>
		public const int MOTION_BUFFER_SIZE = 8;
		public const float MOTION_BUFFER_INTERVAL = 0.06f;
		public const int MOUSE_MOTION_BUFFER_SIZE = 16;
		public const float MOUSE_MOTION_BUFFER_INTERVAL = 0.016f; // 16 ms for mouse motion

		public const float SPEED_REWARD_MAX_TIME = 50f;      // 50 seconds is max record for speed reward since speed should be based on the advantage over the regular, which we assume is 2 minutes (2x medium=60)
		public const float SPEED_REWARD_MAX_TIME_BOSS = 120f;
		                 
		public const float BLACKHOLE_DAMAGE_INTERVAL = 0.3f;
		public const int BLACKHOLE_DAMAGE_AMOUNT = 10;
		public static readonly Color BLACKHOLE_AURA_FX_COLOR = new Color( 89, 10, 173);
		public static readonly Color BLACKHOLE_TEXT_COLOR = new Color(196, 140, 255);
		public static readonly Color BLACKHOLE_OUTLINE_COLOR = new Color(89, 10, 173);

		public const int GOLD_BOOSTER_PACK_LEVEL  = 5;

		public const float PRICE_RISE = 10f;
		public const float PRICE_RISE_CAP = 50f;

		public const float BARREL_EXPLOSIVE_DMG = 20f;

		public const float HOOK_PREVENT_AFTER_DOOR_DURATION = 0.4f;

		/// <summary>
		/// Four entries, indices 0–3, starting at 1 for no boost; enemies gain 0.35 per step up to
		/// 2.05, while bosses gain 0.75 per step up to 3.25.
		/// </summary>
		public static readonly float[] ENEMY_MULTIPLAYER_HP_BOOST = new float[] { 1f, 1.35f, 1.7f, 2.05f };
		public static readonly float[] BOSS_MULTIPLAYER_HP_BOOST  = new float[] { 1f, 1.75f, 2.5f, 3.25f };

		/// <summary>
		/// The sign is part of the stored value (-25).
		/// </summary>
		public const int INFINTE_RUN_MAXHP_PERCENTAGE_DROP = -25;	
	}

}

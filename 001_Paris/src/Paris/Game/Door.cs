/*
 * Drives a room-exit door actor: it picks and plays the door and tube animations, blocks or opens
 * collision tiles, reacts to hookshots and damage, and can turn into a breakable secret stash that
 * spawns a second, working door once broken. Reset and the Direction setter feed
 * UpdateDoorProperties and ApplyStartingDoorAction, which pick the animation set from the static
 * tables and rebuild the collision rectangle and entry point. Each Tick then runs one of three
 * paths: the shield state machine in UpdateDoorAction, a timed exit or enter animation, or a
 * key-unlock countdown that throws lock debris. Render draws a chain of tube sprites behind the
 * door, then the door, an optional white flash overlay and the lock. All direction-indexed tables
 * use (int)direction, in the Unknown, Left, Right, Up, Down order their entry comments give.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using NLog;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using AnimationData = Paris.AnimationData;
using System.ComponentModel;
using Paris.AnimationData;

namespace Paris.Game
{
	public class Door : Actor2d
	{
		public const string TEMPLATE = "Triggers\\Door";
	
		/// <summary>
		/// Seconds between Unlock and the lock breaking; EnterRoom also reuses it as the delay
		/// before the entering door starts unshielding.
		/// </summary>
		private const float UNLOCK_DURATION = 0.2f;
		/// <summary>
		/// How long the white overlay stays on the lock after an unlock or a refused hook pull.
		/// </summary>
		private const float LOCK_FLASH_DURATION = 0.02f;

		/// <summary>
		/// Pixel step between repeated tube sprites along the door direction; the disabled value is
		/// used the same way for blocked doors.
		/// </summary>
		private const int ENABLED_TUBE_SPACING = 64;
		private const int DISABLED_TUBE_SPACING = 48;
		/// <summary>
		/// Offsets are written for a left-facing door and passed through RotateAndFlip; for example
		/// (8,0,0) becomes (0,8,0) for Up.
		/// </summary>
		private static readonly Vector3 ENABLED_DOOR_OFFSET = new Vector3(8, 0, 0);
		private static readonly Vector3 ENABLED_TUBE_OFFSET = new Vector3(-48, 0, 0);
		/// <summary>
		/// Per-direction lock position relative to Position, indexed by (int)direction and not
		/// rotated; it is also where the broken-lock debris spawns.
		/// </summary>
		private static readonly Vector3[] ENABLED_LOCK_OFFSET = new Vector3[5] { Vector3.Zero, new Vector3(22, 0, 0), new Vector3(-22, 0, 0), new Vector3(0, -12, 0), new Vector3(0, 14, 0) };

		/// <summary>
		/// Pairs the door sprite animation with the tube animation shown together with it; both
		/// tube animators always get the same Tube value from it.
		/// </summary>
		private class DoorAnimInfo
		{
			public AnimationData.DoorsAnimList Door;
			public AnimationData.DoorsAnimList Tube;
		}
		/// <summary>
		/// Lock animation for one direction; Right reuses the horizontal art mirrored instead of
		/// having its own animation.
		/// </summary>
		private class LockInfo
		{
			public AnimationData.DoorsAnimList Anim;
			public bool Flip;
		}

		/// <summary>
		/// Indexed by (int)DoorShieldActions, so entry order must match the enum: Unshielded,
		/// Shielding, Shielded, Unshielding.
		/// </summary>
		private static readonly DoorAnimInfo[] ENABLED_DOOR_ANIM = new DoorAnimInfo[4] {
			// Unshielded
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorUnlockedDoorIdle,
				Tube = AnimationData.DoorsAnimList.DoorUnlockedTubeIdle
			},		
			// Shielding
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorUnlockedDoorCmShielding,
				Tube = AnimationData.DoorsAnimList.DoorUnlockedCmTubeShielding
			},		
			// Shielded
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorUnlockedDoorCmShielded,
				Tube = AnimationData.DoorsAnimList.DoorUnlockedCmTubeShielded
			},			
			// Unshielding
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorUnlockedDoorCmUnshielding,
				Tube = AnimationData.DoorsAnimList.DoorUnlockedCmTubeUnshielding
			},	
		};

		/// <summary>
		/// Indexed by (int)direction; read in Reset to set up lockAnimator and in Tick to mirror
		/// thrown lock debris.
		/// </summary>
		private static readonly LockInfo[] LOCK_INFO = new LockInfo[] {
			// Unknown direction
			new LockInfo {
				Anim = AnimationData.DoorsAnimList.LocksHorizontal,
				Flip = false
			},
			// Left
			new LockInfo {
				Anim = AnimationData.DoorsAnimList.LocksHorizontal,
				Flip = false
			},			
			// Right
			new LockInfo {
				Anim = AnimationData.DoorsAnimList.LocksHorizontal,
				Flip = true
			},
			// Up
			new LockInfo {
				Anim = AnimationData.DoorsAnimList.LocksVerticalup,
				Flip = false
			},
			// Down
			new LockInfo {
				Anim = AnimationData.DoorsAnimList.LocksVerticaldown,
				Flip = false
			},
		};

		/// <summary>
		/// One fragment thrown when a lock breaks: its sprite and the launch angle in radians fed
		/// to ParisMath.Vector3FromAngle.
		/// </summary>
		private class BrokenLockDebrisInfo
		{
			public AnimationData.DoorsAnimList Anim;
			public float Angle;
		}

		/// <summary>
		/// Eight fragments per real direction and none for the unknown slot, so breaking a lock
		/// with direction 0 throws nothing; Init reserves 8 LockDebris effects to cover one full
		/// set. Angles are degrees times PI_F / 180, so 135 gives about 2.356 radians.
		/// </summary>
		private static readonly BrokenLockDebrisInfo[][] BROKEN_LOCK_PIECES = new BrokenLockDebrisInfo[][] {
			// Unknown direction
			new BrokenLockDebrisInfo[0],
			// Left
			new BrokenLockDebrisInfo[] {
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock01,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock02,		Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock03,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock04,		Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece01,		Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece02,		Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece03,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece04,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
			},
			// Right
			new BrokenLockDebrisInfo[] {
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock01,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock02,		Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock03,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalLock04,		Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece01,		Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece02,		Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece03,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksHorizontalPiece04,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
			},
			// Up
			new BrokenLockDebrisInfo[] {
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupLock01,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupLock02,		Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupLock03,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupLock04,		Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupPiece01,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupPiece02,		Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupPiece03,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticalupPiece04,		Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
			},
			// Down
			new BrokenLockDebrisInfo[] {
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownLock01,	Angle = (float)(ParisMath.PI_F *  135.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownLock02,	Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownLock03,	Angle = (float)(ParisMath.PI_F *   45.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownLock04,	Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownPiece01,	Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownPiece02,	Angle = (float)(ParisMath.PI_F *  315.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownPiece03,	Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
				new BrokenLockDebrisInfo { Anim = DoorsAnimList.LocksVerticaldownPiece04,	Angle = (float)(ParisMath.PI_F *  225.0f / 180.0f) },
			},
		};

		/// <summary>
		/// Starts at Left; the Direction setter also maps None to Left, which keeps the null slot 0
		/// of the direction tables out of reach through that setter.
		/// </summary>
		private PathDirections direction = PathDirections.Left;
		/// <summary>
		/// World-space point in front of the door, rebuilt by UpdateDoorProperties and used as the
		/// spot where dust appears when the stash is hit.
		/// </summary>
		private Vector2 entryPos = Vector2.Zero;
		
		/// <summary>
		/// Shield states of an enabled door; UpdateDoorAction moves through them in the cycle
		/// Unshielded, Shielding, Shielded, Unshielding.
		/// </summary>
		private enum DoorShieldActions
		{
			Unshielded = 0,
			Shielding,
			Shielded,
			Unshielding,
			Count
		}	
		private DoorShieldActions shieldAction = DoorShieldActions.Unshielded;
		/// <summary>
		/// While true, Tick counts unlockTimer down and breaks the lock when it reaches zero.
		/// </summary>
		private bool unlocking = false;
		private float unlockTimer = 0.0f;
		private float lockFlashTimer = 0.0f;
		private Color lockFlashColor = Color.White;
		/// <summary>
		/// exitTimer and enterTimer are in seconds, started by ExitRoom (1.0) and EnterRoom (1.2);
		/// a value above zero means that animation is running.
		/// </summary>
		private float exitTimer = 0.0f;
		private float enterTimer = 0.0f;
		private float enterAnimationDelayTimer = 0.0f;
		/// <summary>
		/// Keeps the door shut for UnshieldDelay seconds after a battle room lets it open; Tick
		/// reloads it every frame the door is shut.
		/// </summary>
		private float unshieldWaitTimer = 0.0f;

		private bool isDecoration = false;
		private bool isAlwaysShielded = false;
		private bool hasSecretStash = false;

		/// <summary>
		/// State for FlashWhite; Render turns timer / duration into the alpha of the overlay.
		/// </summary>
		private float whiteFlashTimer, whiteFlashDuration;
		private bool whiteFlashActive;

		/// <summary>
		/// Set once the obstruction tiles have been written into the collision layer so UpdateTiles
		/// does not write them again each frame.
		/// </summary>
		private bool updatedTiles = false;

		/// <summary>
		/// The working door spawned behind a broken stash; non-null also stops CheckSecretDoorSpawn
		/// from spawning a second one.
		/// </summary>
		private Door secretDoor = null;

		/// <summary>
		/// The first tube sprite is drawn once and the repeat sprite several times; both share the
		/// door's animation set, rotation and flip.
		/// </summary>
		private AnimatedObject2d tubeFirstAnimator = new AnimatedObject2d();
		private AnimatedObject2d tubeRepeatAnimator = new AnimatedObject2d();
		private AnimatedObject2d lockAnimator = new AnimatedObject2d();

		public Door() 
		{
			// Default of three tube sprites, so Render draws one first tube and two repeats.
			TubeRepetitions = 3;

			// Only stash doors take damage, so this value only matters for them; Reset copies it
			// into HP.
			MaxHP = 20;
		}

		public Vector2 EntryPosition
		{
			get
			{
				return entryPos;
			}
		}

		/// <summary>
		/// Enabled doors rotate one shared offset; disabled and stash doors use the per-direction
		/// table, since their art is drawn per direction without rotation.
		/// </summary>
		public override Vector3 AnimationOffset
		{
			get
			{
				if (Enabled)
					return RotateAndFlip(ENABLED_DOOR_OFFSET, Direction);

				return DISABLED_DOOR_OFFSET[(int)direction];
			}
		}


		/// <summary>
		/// Slot 0 is the unknown direction. The tube offsets push the tube chain away from the
		/// door, such as 64 pixels right of a left-facing blocked door.
		/// </summary>
		private static readonly Vector3[] DISABLED_DOOR_OFFSET = new Vector3[5] { Vector3.Zero, new Vector3(20, 0, 0), new Vector3(-20, 0, 0), new Vector3(0, -8, 0), new Vector3(0, 12, 0) };
		private static readonly Vector3[] DISABLED_TUBE_OFFSET = new Vector3[5] { Vector3.Zero, new Vector3(64, 0, 0), new Vector3(-64, 0, 0), new Vector3(0, -48, 0), new Vector3(0, 56, 0) };
		/// <summary>
		/// Art for blocked doors, one set per direction; ApplyDoorRotation clears rotation and flip
		/// for these because each direction has its own sprite.
		/// </summary>
		private static readonly DoorAnimInfo[] DISABLED_DOOR_ANIM = new DoorAnimInfo[5] {
			// Unknown
			null,
			// Left
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorBlockedHorizontalLeft,
				Tube = AnimationData.DoorsAnimList.DoorBlockedHorizontalMiddle
			},
			// Right
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorBlockedHorizontalRight,
				Tube = AnimationData.DoorsAnimList.DoorBlockedHorizontalMiddle
			},
			// Up
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorBlockedVerticalBottom,
				Tube =AnimationData. DoorsAnimList.DoorBlockedVerticalMiddle
			},
			// Down
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorBlockedVerticalTop,
				Tube = AnimationData.DoorsAnimList.DoorBlockedVerticalMiddle
			},
		};

		/// <summary>
		/// Stash door art used before the stash is broken; ApplyStartingDoorAction picks it when
		/// HasSecretStash and StashBroken is false.
		/// </summary>
		private static readonly DoorAnimInfo[] STASH_IDLE_DOOR_ANIM = new DoorAnimInfo[5] {
			// Unknown
			null,
			// Left
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialHorizontalLeftIdle,
				Tube = AnimationData.DoorsAnimList.DoorBlockedHorizontalMiddle
			},
			// Right
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialHorizontalRightIdle,
				Tube = AnimationData.DoorsAnimList.DoorBlockedHorizontalMiddle
			},
			// Up
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialVerticalBottomIdle,
				Tube = AnimationData.DoorsAnimList.DoorBlockedVerticalMiddle
			},
			// Down
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialVerticalTopIdle,
				Tube = AnimationData.DoorsAnimList.DoorBlockedVerticalMiddle
			},
		};
		/// <summary>
		/// Stash door art after it breaks; picked when both HasSecretStash and StashBroken are
		/// true.
		/// </summary>
		private static readonly DoorAnimInfo[] STASH_BROKEN_DOOR_ANIM = new DoorAnimInfo[5] {
			// Unknown
			null,
			// Left
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialHorizontalLeftBroken,
				Tube = AnimationData.DoorsAnimList.DoorBlockedHorizontalMiddle
			},
			// Right
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialHorizontalRightBroken,
				Tube = AnimationData.DoorsAnimList.DoorBlockedHorizontalMiddle
			},
			// Up
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialVerticalBottomBroken,
				Tube = AnimationData.DoorsAnimList.DoorBlockedVerticalMiddle
			},
			// Down
			new DoorAnimInfo {
				Door = AnimationData.DoorsAnimList.DoorSpecialVerticalTopBroken,
				Tube = AnimationData.DoorsAnimList.DoorBlockedVerticalMiddle
			},
		};

		[Category("Class")]
		[Description("On disabled doors. Tube spacing.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Shared)]
		public int DisabledTubeSpacing
		{
			get;
			set;
		}
		[Category("Class")]
		[Description("Obstruction area of the door (coordinates are for a left exit, flipped/rotated as needed).")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Shared)]
		public Rectangle ObstructionArea
		{
			get;
			set;
		}
		[Category("Class")]
		[Description("Interaction area of the door (coordinates are for a left exit, flipped/rotated as needed).")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Shared)]
		public Rectangle InteractionArea
		{
			get;
			set;
		}
		[Category("Class")]
		[Description("Delay to wait when unshielding a door. Should be a little after the treasure chest for best effect.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Shared)]
		public float UnshieldDelay
		{
			get;
			set;
		}
		[Category("Instance")]
		[Description("Number of tubes to place behind the door")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public int TubeRepetitions
		{
			get;
			set;
		}
		[Category("Instance")]
		[Description("Indicates whether this door is only a decoration.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public bool IsDecoration
		{
			get
			{
				return isDecoration;
			}
			// In the editor the Enabled flag is recomputed at once so the change shows without a
			// Reset; in game it only takes effect on the next Reset.
			set
			{
				isDecoration = value;
				if (ContextManager.Singleton.EditorMode)
					UpdateEnabled();
			}
		}
		[Category("Instance")]
		[Description("Indicates whether this door is only a decoration.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public bool IsAlwaysShielded
		{
			get
			{
				return isAlwaysShielded;
			}
			set
			{
				isAlwaysShielded = value;
				if (ContextManager.Singleton.EditorMode)
					UpdateEnabled();
			}
		}


		[Category("Instance")]
		[Description("Door direction.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public PathDirections Direction
		{
			get
			{
				return direction;
			}
			// Each set rebuilds the animation, collision rectangle and entry point through
			// UpdateDoorProperties, so direction can be changed at run time.
			set
			{
				if (value == PathDirections.None)
					value = PathDirections.Left;

				direction = value;
				UpdateDoorProperties();
			}
		}

		[Category("Instance")]
		[Description("Whether this door has a secret stash. For testing only. Overriden by game context.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public bool HasSecretStash
		{
			get
			{
				return hasSecretStash;
			}
			set
			{
				hasSecretStash = value;
				if (ContextManager.Singleton.EditorMode)
					UpdateEnabled();
			}
		}
		
		[Category("Class")]
		[Description("MaxHP when the door is a secret door.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Shared)]
		public int MaxHP
		{
			get;
			set;
		}
		/// <summary>
		/// Set by BreakStash and reset from StashStartBroken in Reset; once true the stash no
		/// longer takes damage.
		/// </summary>
		public bool StashBroken
		{
			get;
			set;
		}
		[Category("Instance")]
		[Description("if the secret stash is pre-broken, for single scene use only - multiple sccene missions must use other means.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public bool StashStartBroken
		{
			get;
			set;
		}

		[Category("Instance")]
		[Description("Indicates whether the stash behind this door is always shielded.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public bool StashAlwaysShielded
		{
			get;
			set;
		}

		public int HP
		{
			get;
			set;
		}

		/// <summary>
		/// A door can be used only when it is enabled and not shut for a battle, a switch or
		/// permanently.
		/// </summary>
		public bool CanInteract
		{
			get { return !NeedsClear && !SwitchLocked && !IsAlwaysShielded && Enabled; }
		}
		public bool SwitchLocked
		{
			get;
			set;
		}
		public bool MuteSound
		{
			get;
			set;
		}
		public bool Enabled
		{
			get;
			set;
		}
		public bool NeedsKey
		{
			get;
			set;
		}
		/// <summary>
		/// True while a lockdown or challenge-leaving phase is active and the enemies are not yet
		/// cleared; it keeps the door shielded and blocks interaction.
		/// </summary>
		public bool NeedsClear
		{
			get
			{
				var em = EnemyManager.Singleton;
				if (em.IsLockdown || em.IsChallengeLeaving)
				{
					if (!em.IsCleared)
						return true;
				}
				if (EnemyManager.Singleton.IsLockdown || EnemyManager.Singleton.IsChallengeLeaving)
					return !EnemyManager.Singleton.IsCleared;
				return false;
			}
		}

		public bool IsExiting
		{
			get
			{
				return exitTimer > 0.0f;
			}
		}

		public bool IsEntering
		{
			get
			{
				return enterTimer > 0.0f;
			}
		}
		
		/// <summary>
		/// A broken stash is drawn at the breakable-debris priority rather than the actor's
		/// default.
		/// </summary>
		public override PrioritySettings.Priority ObjectPriority
		{
			get
			{
				if (HasSecretStash && StashBroken)
					return PrioritySettings.Priority.BreakableDebris;

				return base.ObjectPriority;
			}
		}

		/// <summary>
		/// Left and any unlisted value, including None, map to no rotation and no flip; Right
		/// mirrors, Up rotates, Down does both.
		/// </summary>
		public static void GetRotationAndFlip(PathDirections direction, out bool rotate, out bool flip)
		{
			switch (direction)
			{
				default:
					rotate = false;
					flip = false;
					break;
				case PathDirections.Right:
					rotate = false;
					flip = true;
					break;
				case PathDirections.Up:
					rotate = true;
					flip = false;
					break;
				case PathDirections.Down:
					rotate = true;
					flip = true;
					break;
			}
		}

		/// <summary>
		/// Mirroring goes through ParisMath.Flip; rotation then swaps X with Y and Width with
		/// Height. For Up, (-32, 0, 16, 48) becomes (0, -32, 48, 16).
		/// </summary>
		public static Rectangle RotateAndFlip(Rectangle rect, PathDirections direction)
		{
			bool rot, flip;
			GetRotationAndFlip(direction, out rot, out flip);

			if (flip)
				rect = ParisMath.Flip(rect, !flip);

			if (rot)
			{
				int tmpRot = rect.X;
				rect.X = rect.Y;
				rect.Y = tmpRot;
				tmpRot = rect.Width;
				rect.Width = rect.Height;
				rect.Height = tmpRot;
			}
			return rect;
		}

		/// <summary>
		/// The rotation maps (x, y) to (-y, x), a quarter turn, so a left offset of (8, 0) becomes
		/// (0, 8) for Up; Down first mirrors through ParisMath.InvertFacing and then rotates.
		/// </summary>
		public static Vector3 RotateAndFlip(Vector3 vec, PathDirections direction)
		{
			bool rot, flip;
			GetRotationAndFlip(direction, out rot, out flip);

			if (flip)
				vec = ParisMath.InvertFacing(vec, !flip);
			if (rot)
			{
				float tmpRot = vec.X;
				vec.X = -vec.Y;
				vec.Y = tmpRot;
			}
			return vec;
		}
		
		/// <summary>
		/// The extra animators copy the main animator's set path before Init so all four draw from
		/// the same sheet.
		/// </summary>
		public override void Init() 
		{
			base.Init();

			tubeFirstAnimator.AnimationSetPath = Animator.AnimationSetPath;
			tubeFirstAnimator.Init();
			tubeRepeatAnimator.AnimationSetPath = Animator.AnimationSetPath;
			tubeRepeatAnimator.Init();

			lockAnimator.AnimationSetPath = Animator.AnimationSetPath;
			lockAnimator.Init();

			// Starts with an empty rectangle; UpdateDoorProperties later replaces it with the
			// rotated interaction area.
			BodyComponent = new RigidBody(this, Rectangle.Empty);
			BodyComponent.Position = Position;
			
			// Reserves 8 lock-debris effects, one per fragment in a BROKEN_LOCK_PIECES set, plus
			// one explosion and 20 body parts for the 20 pieces BreakStash throws.
			GameFX.AllocateFX(GameFX.Types.LockDebris, 8);

			GameFX.AllocateFX(GameFX.Types.Explosion, 1);

			GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_LONG, 20);
		}
		public override void Uninit()
		{
			tubeFirstAnimator.Uninit();
			tubeRepeatAnimator.Uninit();

			lockAnimator.Uninit();

            base.Uninit();
		}
		/// <summary>
		/// Order matters: Enabled must be recomputed before UpdateDoorProperties so
		/// ApplyStartingDoorAction picks from the right table, and HP is refilled from MaxHP.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			tubeFirstAnimator.Reset();
			tubeRepeatAnimator.Reset();

			Animator.Reset();

			secretDoor = null;
			updatedTiles = false;
			NeedsKey = false;

			// A stash marked as pre-broken starts in its broken state, so CheckSecretDoorSpawn
			// below can spawn its door right away.
			StashBroken = StashStartBroken;
			
			UpdateEnabled();

			UpdateDoorProperties();

			// Default collision: the door reacts to the player and projectiles; Tick changes this
			// every frame based on shield state.
			BodyComponent.CollisionType = CollisionMask.Persistent1 | CollisionMask.Enemy;
			BodyComponent.CollideWith = CollisionMask.Player1 | CollisionMask.Projectiles;
			BodyComponent.CollideWithTiles = 0;

			unlocking = false;
			unlockTimer = 0.0f;
			enterTimer = 0.0f;
			exitTimer = 0.0f;
			unshieldWaitTimer = 0.0f;
			whiteFlashTimer = 0.0f;
			whiteFlashDuration = 0.0f;
			whiteFlashActive = false;

			HP = MaxHP;

			// Lock art depends only on direction, so it is set here once rather than each frame.
			lockAnimator.CurrentAnimation = (int)LOCK_INFO[(int)direction].Anim;
			lockAnimator.HorizontalFlipped = LOCK_INFO[(int)direction].Flip;

			tubeFirstAnimator.CurrentAnimationTexture = 0;
			tubeRepeatAnimator.CurrentAnimationTexture = 0;
			Animator.CurrentAnimationTexture = 0;

			// Collision tiles and secret door spawning touch the live playfield, so they are
			// skipped in the editor; in an SPGameContext this method does not spawn the secret
			// door.
			if (!ContextManager.Singleton.EditorMode)
			{
				UpdateTiles();
				if (!(ContextManager.Singleton.CurrentContext is SPGameContext))
					CheckSecretDoorSpawn();
			}
		}
		/// <summary>
		/// Decorations and stash doors are never usable doors; they use the disabled or stash art
		/// instead.
		/// </summary>
		private void UpdateEnabled()
		{
			Enabled = !IsDecoration && !HasSecretStash;
		}
		/// <summary>
		/// Only stash doors get a hittable type and box; any other door returns an empty box, so it
		/// cannot be damaged.
		/// </summary>
		public override CollisionMask GetVulnerabilityType()
		{
			if (HasSecretStash)
				return CollisionMask.MovablePersistent | CollisionMask.Player1 | CollisionMask.Enemy;

			return base.GetVulnerabilityType();
		}
		public override Rectangle GetVulnerabilityBox()
		{
			if (HasSecretStash)
				return Animator.GetVulnerabilityBox();

			return Rectangle.Empty;
		}
		/// <summary>
		/// A shut door deflects anything that can be deflected and accepts no contact.
		/// </summary>
		public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
		{
			if (!Enabled || SwitchLocked || IsAlwaysShielded || NeedsClear || unshieldWaitTimer > 0.0f)
			{
				if (otherBody.Owner is IDeflectable)
					((IDeflectable)otherBody.Owner).Deflect();
					
				return false;
			}
		
			// Any contact that gets past the guard above also meets every CanInteract condition,
			// so this branch handles it and returns false.
			if (CanInteract)
			{
				if (Enabled)
				{
					if (otherBody.Owner != null && (otherBody.CollideWith & CollisionMask.Grabber) != 0)
					{
						var hook = otherBody.Owner as HookShot;
						if (hook != null) 
						{
							// A hook grabbing a locked door when its owner has no keys flashes the
							// lock; the timer check keeps the flash from restarting while one is
							// showing.
							if (NeedsKey && hook.GameObjectTarget != this && lockFlashTimer <= 0.0f && hook.Owner != null && hook.Owner.KeysCollected <= 0)
							{
								lockFlashTimer = LOCK_FLASH_DURATION;
								lockFlashColor = Color.White;
							}

							// A hook during the entering animation cuts it short and restores the
							// normal door state before the pull begins.
							if (IsEntering)
							{
								enterTimer = 0.0f;
								ApplyStartingDoorAction();
							}

							SendMessage(hook, (int)MessageType.HookPullBegin, new HookMessageInfo(childBody));
						}
					}
				}
				return false;
			}

			return base.OnCollision(childBody, otherBody);
		}
		/// <summary>
		/// Each damage ID is recorded before the stash check, so one hit is applied once even
		/// across several frames. With MaxHP 20 and RawDamage 7.9, HP falls 20, 13, 6, -1 and the
		/// stash breaks on the third hit; a DestroyTarget hit breaks it at once.
		/// </summary>
		public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
		{
			if (HitAlreadyProcessed(dmg.DamageID))
				return false;

			AddHitToProcessed(dmg.DamageID);

			if (HasSecretStash && !StashBroken && dmg != null)			
			{
				if ((dmg.DamageProperties & DamageFlag.DestroyTarget) != 0)
					HP = 0;
				else
					HP -= (int)dmg.RawDamage;

			
				if (HP <= 0)
					BreakStash();
				else
				{
					// Random pick of one of three hit sounds, plus a dust puff at the entry point.
					AudioManager.Singleton.PlaySound(ParisMath.GetRandom(220, 222));

					GameFX dust = GameFX.Spawn(GameFX.Types.Dust, entryPos.ToVector3());
					dust.Animator.CurrentAnimation = (int)AnimationData.DustAnimList.Airpuff;
				}

				return true;
			}

			return true;
		}
		/// <summary>
		/// Runs only once per break, as long as secretDoor is null. It clears the stash's
		/// collision, sets its obstruction tiles to 0 to open the way, and marks them done so
		/// UpdateTiles does not block them again.
		/// </summary>
		public void CheckSecretDoorSpawn()
		{
			if (secretDoor == null && HasSecretStash && StashBroken)
			{
				BodyComponent.CollisionType = 0;
				BodyComponent.CollideWith = 0;
				Scene2d.Active.Playfield.CollisionLayer.SetTilesId(ParisMath.OffsetExt(GetObstructionArea(), Position), 0);
				updatedTiles = true;
				// Spawned off-screen at (-999, -999) and moved after its properties are set; it
				// inherits the switch lock, or is kept shielded if the stash is always shielded.
				secretDoor = GameObjectPoolManager.Singleton.SpawnObject(Door.TEMPLATE, new Vector3(-999, -999, 0), true, true) as Door;
				secretDoor.updatedTiles = false;
				secretDoor.SwitchLocked = this.SwitchLocked || this.StashAlwaysShielded;
				secretDoor.Direction = this.Direction;
				// The new door sits past the stash along the direction vector, with X scaled by 24
				// and Y by 8.
				secretDoor.Position = Position + PathDirectionsHelper.ToVector3(Direction) * new Vector3(24, 8, 0);
				secretDoor.UpdateDoorProperties();
				// The spawned door's updatedTiles was cleared above, so this call writes its own
				// obstruction tiles into the collision layer.
				secretDoor.UpdateTiles();
				secretDoor.ApplyStartingDoorAction();
			}
		}
		/// <summary>
		/// Switches to broken art, spawns the inner door, then plays the explosion, the sound and
		/// 20 flying pieces of debris, and in an SPGameContext tells the context the stash is
		/// revealed.
		/// </summary>
		private void BreakStash()
		{
			if (StashBroken)
				return;
			
			StashBroken = true;
			ApplyStartingDoorAction();
			CheckSecretDoorSpawn();
			
			GameFX.Spawn(GameFX.Types.Explosion, Position + PathDirectionsHelper.ToVector3(Direction) * 10.0f);
			AudioManager.Singleton.PlaySound((int)SndID.UnlockDoorKey);

			int animID;
			for (int i = 0; i < 20; ++i)
			{
				// Each piece picks one of five broken jug or crate sprites; any value outside 1 to
				// 5 falls back to the first jug.
				switch (ParisMath.GetRandom(1, 5))
				{
					case 1:
						animID = (int)AnimationData.BreakablesAnimList.Jug01Break01;
						break;
					case 2:
						animID = (int)AnimationData.BreakablesAnimList.Jug02Break01;
						break;
					case 3:
						animID = (int)AnimationData.BreakablesAnimList.Crate01Break01;
						break;
					case 4:
						animID = (int)AnimationData.BreakablesAnimList.Crate01Break02;
						break;
					case 5:
						animID = (int)AnimationData.BreakablesAnimList.Crate02Break01;
						break;
					default:
						animID = (int)AnimationData.BreakablesAnimList.Jug01Break01;
						break;
				}
				
				BodyPartFX part = BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_LONG, "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables", animID, true, 100.0f, 200.0f, Position + PathDirectionsHelper.ToVector3(PathDirectionsHelper.GetOpposite(Direction)) * 8.0f, ParisMath.Angle(PathDirectionsHelper.ToVector3(PathDirectionsHelper.GetOpposite(Direction))), ParisMath.PI_F, 0.0f);
			}

			var c = ContextManager.Singleton.CurrentContext;
			if (c is SPGameContext)
				((SPGameContext)c).RevealStash();
		}
		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.None;
		}
		/// <summary>
		/// Each edge is snapped down to the collision tile grid by integer division before
		/// rotating. With tileScale 16, X = 40 becomes 32 and Width = 50 becomes 48; C# division
		/// truncates toward zero, so -40 becomes -32.
		/// </summary>
		private Rectangle GetObstructionArea()
		{
			int tileScale = Scene2d.Active.Playfield.CollisionLayer.TileScale;
			var r = ObstructionArea;
			r.X = (r.X / tileScale) * tileScale;
			r.Y = (r.Y / tileScale) * tileScale;
			r.Width = (r.Width / tileScale) * tileScale;
			r.Height = (r.Height / tileScale) * tileScale;
			return RotateAndFlip(r, direction);
		}
		private Rectangle GetInteractionArea()
		{
			return RotateAndFlip(InteractionArea, direction);
		}
		/// <summary>
		/// Marks the obstruction area as Body tiles once; pass force to write them again, for
		/// example after the door moves.
		/// </summary>
		public void UpdateTiles(bool force = false)
		{
			if (!updatedTiles || force)
			{
				Scene2d.Active.Playfield.CollisionLayer.SetTilesId(ParisMath.OffsetExt(GetObstructionArea(), Position), (int)CollisionLayer.CollisionTileTypes.Body);
				updatedTiles = true;
			}
		}
		/// <summary>
		/// Horizontal doors stay upright and mirror for Right; vertical doors turn a quarter turn
		/// and mirror for Down. The tubes copy the result so the chain lines up with the door.
		/// </summary>
		public void ApplyDoorRotation()
		{
			switch (direction)
			{
				case PathDirections.Right:
				case PathDirections.Left:
					Animator.Rotation = 0.0f;
					Animator.HorizontalFlipped = direction != PathDirections.Left;
					break;
				case PathDirections.Up:
				case PathDirections.Down:
					Animator.Rotation = ParisMath.PI_F / 2.0f;
					Animator.HorizontalFlipped = direction != PathDirections.Up;
					break;
			}

			if (!Enabled)
			{
				Animator.Rotation = 0.0f;
				Animator.HorizontalFlipped = false;
			}
			
			tubeFirstAnimator.Rotation = Animator.Rotation;
			tubeFirstAnimator.HorizontalFlipped = Animator.HorizontalFlipped;

			tubeRepeatAnimator.Rotation = Animator.Rotation;
			tubeRepeatAnimator.HorizontalFlipped = Animator.HorizontalFlipped;
		}
		/// <summary>
		/// Jumps straight to a resting state with no transition: Shielded if the switch lock or
		/// IsAlwaysShielded holds, else Unshielded. A NeedsClear shut is then reached through
		/// UpdateDoorAction's Shielding step.
		/// </summary>
		public void ApplyStartingDoorAction()
		{
			ApplyDoorRotation();

			shieldAction = this.SwitchLocked || this.IsAlwaysShielded ? DoorShieldActions.Shielded : DoorShieldActions.Unshielded;

			DoorAnimInfo info = null;
			if (Enabled)
				info = ENABLED_DOOR_ANIM[(int)shieldAction];
			else if (HasSecretStash)
			{
				if (StashBroken)
					info = STASH_BROKEN_DOOR_ANIM[(int)direction];
				else
					info = STASH_IDLE_DOOR_ANIM[(int)direction];
			}
			else
				info = DISABLED_DOOR_ANIM[(int)direction];

			// info is null only for the unknown direction on disabled or stash doors, and then the
			// current animations are kept.
			if (info != null)
			{
				Animator.CurrentAnimation = (int)info.Door;
				tubeFirstAnimator.CurrentAnimation = (int)info.Tube;
				tubeRepeatAnimator.CurrentAnimation = (int)info.Tube;
			}

			// On ghost ship missions, disabled, decoration and stash doors draw with texture index
			// 2 of their animations.
			if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip)
			{
				if (!Enabled || IsDecoration || HasSecretStash)
				{
					tubeFirstAnimator.CurrentAnimationTexture = 2;
					tubeRepeatAnimator.CurrentAnimationTexture = 2;
					Animator.CurrentAnimationTexture = 2;
				}
			}

			// Update the animation offset (takes the location of the door into account, like for a broken door with secret stash)
			Animator.SetPosition(Position + AnimationOffset);

			this.UpdatePriority();
		}

		/// <summary>
		/// Starts a 1.2 second entry sequence whose first 0.2 seconds hold the shielded look before
		/// the door unshields.
		/// </summary>
		public void EnterRoom()
		{
			enterAnimationDelayTimer = UNLOCK_DURATION;
			enterTimer = 1.2f;
		}
		public void ExitRoom()
		{
			exitTimer = 1.0f;
		}
		/// <summary>
		/// Forces the shielded look at once, without the Shielding transition, and sets
		/// SwitchLocked so later ticks keep it shut.
		/// </summary>
		public void ActivateSwitchLock()
		{
			SwitchLocked = true;
			shieldAction = DoorShieldActions.Shielded;
			DoorAnimInfo info = ENABLED_DOOR_ANIM[(int)shieldAction];
			
			Animator.Replay();
			tubeFirstAnimator.Replay();
			tubeRepeatAnimator.Replay();

			Animator.CurrentAnimation = (int)info.Door;
			tubeFirstAnimator.CurrentAnimation = (int)info.Tube;
			tubeRepeatAnimator.CurrentAnimation = (int)info.Tube;
		}
		/// <summary>
		/// Moves the shield one step per call: a shut door goes Unshielded to Shielding (with
		/// sound) and then to Shielded once all three animators finish, and an open door does the
		/// reverse. From Unshielding, a shut request goes straight to Shielding.
		/// </summary>
		public void UpdateDoorAction(float deltaTime)
		{
			DoorShieldActions oldAction = shieldAction;
			// Door's shut
			if (NeedsClear || SwitchLocked || IsAlwaysShielded || unshieldWaitTimer > 0.0f)
			{
				if (shieldAction != DoorShieldActions.Shielded)
				{
					// Start closing
					if (shieldAction != DoorShieldActions.Shielding)
					{
						if (!MuteSound)
							AudioManager.Singleton.PlaySound((int)SndID.ShieldDoor);
						shieldAction = DoorShieldActions.Shielding;
					}
					// Animation finished?
					else if (Animator.Finished &&
						tubeFirstAnimator.Finished &&
						tubeRepeatAnimator.Finished)
					{
						shieldAction = DoorShieldActions.Shielded;
					}
				}
			}
			// Door's open
			else
			{
				if (shieldAction != DoorShieldActions.Unshielded)
				{
					// Start opening
					if (shieldAction != DoorShieldActions.Unshielding)
					{
						if (!MuteSound)
							AudioManager.Singleton.PlaySound((int)SndID.UnshieldDoor);
						shieldAction = DoorShieldActions.Unshielding;
					}
					// Animation finished?
					else if (Animator.Finished &&
						tubeFirstAnimator.Finished &&
						tubeRepeatAnimator.Finished)
					{
						shieldAction = DoorShieldActions.Unshielded;
					}
				}
			}
			
			// Animations restart only when the table entry changes, so a state change that keeps
			// the same art leaves the running frames alone.
			if (oldAction != shieldAction)
			{
				DoorAnimInfo curAnim = ENABLED_DOOR_ANIM[(int)shieldAction];
				DoorAnimInfo oldAnim = ENABLED_DOOR_ANIM[(int)oldAction];
				if (curAnim.Door != oldAnim.Door || curAnim.Tube != oldAnim.Tube)
				{
					Animator.Replay();
					tubeFirstAnimator.Replay();
					tubeRepeatAnimator.Replay();

					Animator.CurrentAnimation = (int)curAnim.Door;
					tubeFirstAnimator.CurrentAnimation = (int)curAnim.Tube;
					tubeRepeatAnimator.CurrentAnimation = (int)curAnim.Tube;
				}
			}

			ApplyDoorRotation();
		}
		/// <summary>
		/// Each frame it updates collision from shield state, keeps the tiles written, then runs
		/// the unlock countdown and one of exit, enter or shield update for enabled doors.
		/// </summary>
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			tubeFirstAnimator.Tick(deltaTime);
			tubeRepeatAnimator.Tick(deltaTime);

			whiteFlashTimer += deltaTime;

			if (NeedsClear || SwitchLocked || IsAlwaysShielded || !Enabled)
			{
				// While shut, an unbroken stash stays hittable through its collision type but
				// collides with nothing itself; any other shut door has no collision.
				if (HasSecretStash && !StashBroken)
					BodyComponent.CollisionType = CollisionMask.MovablePersistent | CollisionMask.Player1 | CollisionMask.Enemy;
				else
					BodyComponent.CollisionType = 0;
				BodyComponent.CollideWith = 0;
				// Reloading the delay every shut frame means the countdown below starts only once
				// the door is allowed to open, and only in battle rooms. With UnshieldDelay 0.5,
				// collision comes back 0.5 seconds after the room clears.
				if (EnemyManager.Singleton.IsRoomWithBattle)
					unshieldWaitTimer = UnshieldDelay;
				else
					unshieldWaitTimer = 0.0f;
			}
			else
			{
				unshieldWaitTimer -= deltaTime;
				if (unshieldWaitTimer <= 0.0f)
				{
					BodyComponent.CollisionType = CollisionMask.Persistent1 | CollisionMask.Enemy;
					BodyComponent.CollideWith = CollisionMask.Player1 | CollisionMask.Projectiles;
				}
			}
			
			UpdateTiles();

			// Disabled, decoration and stash doors skip all of the unlock, exit, enter and shield
			// animation logic.
			if (Enabled)
			{
				lockFlashTimer -= deltaTime;

				if (unlocking)
				{
					unlockTimer -= deltaTime;
					if (unlockTimer <= 0.0f)
					{
						unlocking = false;

						// The key requirement is dropped only when the lock actually breaks, and
						// an SPGameContext is told which direction was unlocked.
						if (NeedsKey)
						{
							NeedsKey = false;

							var c = ContextManager.Singleton.CurrentContext;
							if (c is SPGameContext)
								((SPGameContext)c).UnlockDoor(Direction);
						}

						BrokenLockDebrisInfo[] pieces = BROKEN_LOCK_PIECES[(int)direction];
						foreach (var piece in pieces)
						{
							GameFX fx = GameFX.Spawn(GameFX.Types.LockDebris, Position + ENABLED_LOCK_OFFSET[(int)direction]);
							Vector3 normedDir = PathDirectionsHelper.ToVector3(direction);
							// Each fragment flies out along its table angle, scaled by 20 to 50 in
							// X and 20 in Y, plus a push along the door direction and an upward
							// kick of -120 plus up to 60 times a random value.
							fx.Throw(ParisMath.Vector3FromAngle(piece.Angle) * new Vector3(20.0f + 30.0f * ParisMath.GetRandom(), 20.0f, 0) + new Vector3(normedDir.X * 40, normedDir.Y * 20.0f - 120.0f + 60.0f * ParisMath.GetRandom(), 0), Vector3.Zero);
							fx.BodyComponent.Displacement.Acceleration = new Vector3(200, 400, 0);
							fx.BodyComponent.Displacement.MaxSpeed *= ParisMath.GetRandom(0.8f, 1.2f);
							fx.TimeLimit *= ParisMath.GetRandom(0.8f, 1.0f);
							fx.MovementDelay *= ParisMath.GetRandom(0.8f, 1.0f);
							fx.Animator.CurrentAnimation = (int)piece.Anim;
							fx.Animator.HorizontalFlipped = LOCK_INFO[(int)direction].Flip;

							if (!MuteSound)
								AudioManager.Singleton.PlaySound((int)SndID.UnlockDoorBreak);
						}
					}
				}

				// Exiting wins over entering; the leaving animations are set every frame until
				// exitTimer runs out.
				if (IsExiting)
				{
					exitTimer -= deltaTime;

					Animator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedDoorLeavingroom;
					tubeFirstAnimator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedTubeLeavingroom;
					tubeRepeatAnimator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedTubeLeavingroom2ndtube;
				}
				else if (IsEntering)
				{
					enterTimer -= deltaTime;
					enterAnimationDelayTimer -= deltaTime;

					if (enterAnimationDelayTimer > 0.0f)
					{
						Animator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedDoorIdle;
						tubeFirstAnimator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedCmTubeShielded;
						tubeRepeatAnimator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedCmTubeShielded;
					}
					else if (Animator.CurrentAnimation != (int)AnimationData.DoorsAnimList.DoorUnlockedDoorCmUnshielding)
					{
						if (!MuteSound)
							AudioManager.Singleton.PlaySound((int)SndID.OpenDoor);

						Animator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedDoorCmUnshielding;
						tubeFirstAnimator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedCmTubeUnshielding;
						tubeRepeatAnimator.CurrentAnimation = (int)AnimationData.DoorsAnimList.DoorUnlockedCmTubeUnshielding;
					}

					// When the entry timer runs out, the door returns to its normal resting
					// animations.
					if (!IsEntering)
						ApplyStartingDoorAction();
				}
				else
					UpdateDoorAction(deltaTime);
			}
		}

		/// <summary>
		/// Starts the lock break; Tick breaks the lock after UNLOCK_DURATION, and only on enabled
		/// doors.
		/// </summary>
		public void Unlock()
		{
			unlocking = true;
			unlockTimer = UNLOCK_DURATION;
			lockFlashTimer = LOCK_FLASH_DURATION;
			lockFlashColor = Color.White;
		}

		/// <summary>
		/// Called on every Direction change and on every editor render; the null check covers a
		/// Direction set before Init has made the body.
		/// </summary>
		private void UpdateDoorProperties()
		{
			int tileScale = Scene2d.Active.Playfield.CollisionLayer.TileScale;

			ApplyStartingDoorAction();

			if (BodyComponent != null)
			{
				var iaRect = GetInteractionArea();
				BodyComponent.CollisionRect = iaRect;

				switch (Direction)
				{
					// The entry point sits inside the interaction area toward the room side: for
					// Left with tileScale 16 and an area whose Right is 40 and Bottom 32, it is
					// (8, 24) before Position2D is added.
					case PathDirections.Left:
						entryPos = new Vector2(iaRect.Right - tileScale * 2, iaRect.Bottom - tileScale / 2);
						break;
					case PathDirections.Right:
						entryPos = new Vector2(iaRect.Left + tileScale * 2, iaRect.Bottom - tileScale / 2);
						break;
					case PathDirections.Up:
						entryPos = new Vector2(iaRect.Center.X, iaRect.Bottom);
						break;
					case PathDirections.Down:
						entryPos = new Vector2(iaRect.Center.X, iaRect.Top + tileScale * 2);
						break;
				}
				entryPos += Position2D;
			}
		}
		/// <summary>
		/// Uses the current frame rectangle moved to the frame position, turned like the door and
		/// placed at Position; it falls back to the base zone when no valid animation is set.
		/// </summary>
		public override Rectangle GetSelectionZone()
		{
			Rectangle rect = Rectangle.Empty;
			if (Animator.AnimationData != null && (Animator.CurrentAnimation >= 0 && Animator.CurrentAnimation < Animator.AnimationData.AnimationList.Count))
			{
				rect = Animator.CurrentFrame.rect;
				Vector2 pos = Animator.CurrentFrame.pos;
				rect.X = (int)pos.X;
				rect.Y = (int)pos.Y;
				return ParisMath.OffsetExt(RotateAndFlip(rect, Direction), Position);
			}
			return base.GetSelectionZone();
		}
		/// <summary>
		/// Only body 0 has a hook point, and a zero result from the animator means none. The point
		/// is turned a quarter turn around the animator position for vertical doors (no mirroring),
		/// then shifted by AnimationOffset.
		/// </summary>
		public override Vector2 GetHookPoint(int bodyIndex)
		{
			if (bodyIndex != 0)
				return Vector2.Zero;
			Vector2 v = Animator.GetHookPoint();
			if (v == Vector2.Zero)
				return Vector2.Zero;
			v -= Animator.Position2D;
			bool rot, flip;
			GetRotationAndFlip(direction, out rot, out flip);
			if (rot)
			{
				float tmp = v.X;
				v.X = -v.Y;
				v.Y = tmp;
			}
			v += Animator.Position2D + AnimationOffset.ToVector2();
			return v;
		}
		/// <summary>
		/// true fades the overlay in over duration and keeps it shown; false fades it out. A zero
		/// duration gives full alpha at once.
		/// </summary>
		public void FlashWhite(bool direction, float duration)
		{
			whiteFlashTimer = 0.0f;
			whiteFlashDuration = duration;
			whiteFlashActive = direction;
		}
		public override void Render() 
		{
			// Tubes are laid out along the direction vector from a start point offset away from
			// the door.
			Vector2 tubeDir = PathDirectionsHelper.ToVector2(Direction);

			Vector2 renderPos = Position2D;
			if (Enabled)
				renderPos += RotateAndFlip(ENABLED_TUBE_OFFSET, Direction).ToVector2();
			else
				renderPos += DISABLED_TUBE_OFFSET[(int)direction].ToVector2();


			int tubeSpacing = Enabled ? ENABLED_TUBE_SPACING : DISABLED_TUBE_SPACING;

			tubeFirstAnimator.Render(renderPos, this.GetRenderPriority(), tubeFirstAnimator.CurrentAnimation, tubeFirstAnimator.CurrentFrameID, tubeFirstAnimator.CurrentAnimationTexture, tubeFirstAnimator.HorizontalFlipped, tubeFirstAnimator.VerticalFlipped);
			// Repeats start at i = 1 because the first tube is drawn above; with TubeRepetitions 3
			// on an enabled door, tubes sit at 0, 64 and 128 pixels, and a value of 1 or less
			// draws only the first.
			for (int i = 1; i < TubeRepetitions; i++)
			{
				tubeRepeatAnimator.Render(renderPos + i * tubeSpacing * tubeDir, this.GetRenderPriority(), tubeRepeatAnimator.CurrentAnimation, tubeRepeatAnimator.CurrentFrameID, tubeRepeatAnimator.CurrentAnimationTexture, tubeRepeatAnimator.HorizontalFlipped, tubeRepeatAnimator.VerticalFlipped);
			}

			// Rebuilding every frame in the editor keeps the collision boxes and entry point in
			// step with edited properties.
			if (ContextManager.Singleton.EditorMode)
				UpdateDoorProperties();

			base.Render();

			if ((whiteFlashTimer > 0.0f && whiteFlashDuration > 0.0f) || whiteFlashActive)
			{
				// Alpha is the share of the duration that has passed: with duration 0.5 and timer
				// 0.25 it is 0.5, and it is reversed when fading out.
				float alpha = whiteFlashDuration != 0.0f ? ParisMath.Clamp(whiteFlashTimer / whiteFlashDuration, 0.0f, 1.0f) : 1.0f;
				if (!whiteFlashActive)
					alpha = 1.0f - alpha;

				var col = new Color(255, 255, 255, alpha);

				// The overlay draws the tubes and door again with texture index 1, tinted by the
				// computed alpha.
				tubeFirstAnimator.Render(renderPos, this.GetRenderPriority(), tubeFirstAnimator.CurrentAnimation, tubeFirstAnimator.CurrentFrameID, 1, tubeFirstAnimator.HorizontalFlipped, tubeFirstAnimator.VerticalFlipped, col);
				for (int i = 1; i < TubeRepetitions; i++)
				{
					tubeRepeatAnimator.Render(renderPos + i * tubeSpacing * tubeDir, this.GetRenderPriority(), tubeRepeatAnimator.CurrentAnimation, tubeRepeatAnimator.CurrentFrameID, 1, tubeRepeatAnimator.HorizontalFlipped, tubeRepeatAnimator.VerticalFlipped, col);
				}

				Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, col);
			}
			
			// The lock is drawn only while a key is needed, with a 0.7-alpha overlay while the
			// lock flash timer is running.
			if (NeedsKey)
			{
				lockAnimator.SetPosition(Position + ENABLED_LOCK_OFFSET[(int)direction]);
				lockAnimator.Render(this.GetRenderPriority());

				if (lockFlashTimer > 0.0f)
					lockAnimator.Render(this.GetRenderPriority(), lockAnimator.CurrentAnimation, lockAnimator.CurrentFrameID, 1, new Color(lockFlashColor, 0.7f));
			}
		}
		/// <summary>
		/// Red shows the tile-snapped obstruction, orange the interaction area, the large circle
		/// the entry point and the small dot Position.
		/// </summary>
		private void RenderBoxes()
		{
			Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(GetObstructionArea(), Position), Color.Red);
			Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(GetInteractionArea(), Position), Color.Orange);
			Renderer.Singleton.DrawFullCircle(entryPos, 10.0f, new Color(255, 0, 0, 200));
			Renderer.Singleton.DrawFullCircle(Position.ToVector2(), 3.0f, new Color(0, 255, 255, 200));
		}
		public override void RenderDebug()
		{
			base.RenderDebug();
			RenderBoxes();
		}
		/// <summary>
		/// In the editor the boxes show only for the selected door.
		/// </summary>
		public override void RenderEditor()
		{
			base.RenderEditor();
			if (this.Selected)
				RenderBoxes();
		}
	}
}

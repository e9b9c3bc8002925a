/*
 * A patrolling turret enemy that cannot be damaged, hooked, bounced or comboed: it slides back and
 * forth along one axis inside a rectangle anchored at its initial position and fires bursts of
 * projectiles. Reset sets the timers and body settings, then StateIdle runs HandleMovement each
 * frame and counts shootTimer down. It moves to the Shoot state when that timer runs out, or on a
 * reversal when ShootWhenReversingMovement is set. StateShoot fires BulletBurstCount shots spaced
 * by ShootCooldown, returns to idle, and its Final step reloads shootTimer with ShootDelay.
 * Rotate90 turns the sprite, the collision box, the damage zone and the shot offset and speed by a
 * quarter turn.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.Game.Actor.Projectiles;
using Paris.System;
using Paris.Engine.Physic;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
	public class SentryGun : Enemy
	{
		/// <summary>
		/// With None, Reset leaves MaxSpeed at zero, so the gun stays where it was placed.
		/// </summary>
		public enum MovementPatternType
		{
			None,
			Horizontal,
			Vertical
		}
		
		/// <summary>
		/// Shoot is cast to byte for fsm.ChangeState and registered in AddStates after the base
		/// states; Count and Custom mark the next value after it.
		/// </summary>
		protected enum SentryGunStates
		{
			Shoot = 5,
			
			Count = 6,
			Custom = 6
		}
		
		[Description("Speed of movement to apply to this sentry class.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float MovementSpeed { get; set; }
		
		[Description("Rotate this object 90 degrees (vertical)")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
		public virtual bool Rotate90
		{
			get { return rotate90; }
			// The rotation is applied at once; when no body component exists yet only the sprite
			// turns, and Reset applies the rotated collision box again later.
			set
			{
				rotate90 = value;
				Animator.Rotation = rotate90 ? MathHelper.PiOver2 : 0;
				if (BodyComponent != null)
				{
					BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
				}
			}
		}
		
		[Description("Time to stay still before reversing movement.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float ReverseDelay { get; set; }
		
		[Description("Type of movement to apply.")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
		public MovementPatternType MovementType { get; set; }

		[Description("Zone for this sentry to move within.")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
		public Rectangle MovementZone { get; set; }
		
		[Description("Shoot projectiles when flipping the movement direction of this sentry class.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public bool ShootWhenReversingMovement { get; set; }
		
		[Description("Offset from the enemy of where it should spawn its projectiles from.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public Vector3 BulletOffset { get; set; }
		
		[Description("Number of bullets to shoot")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public int BulletBurstCount { get; set; }
		
		[Description("Animation ID of the idle animation.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public int IdleAnimationID { get; set; }

		[Description("Animation ID of the preattack animation.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public int PreAttackAnimationID { get; set; }

		[Description("Animation ID of the attack animation.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public int AttackAnimationID { get; set; }

		[Description("Weapon type for this sentry to fire.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public ProjectileSettingType ProjectileType { get; set; }

		/// <summary>
		/// shootTimer counts down in idle until the next burst; attackCooldownTimer counts down
		/// between shots inside a burst.
		/// </summary>
		private float shootTimer;
		private float attackCooldownTimer;
		
		[Description("The delay to apply before the first shot, in seconds")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
		public float InitialDelay { get; set; }
		
		[Description("The delay to apply before the first shot, in seconds")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float ClassInitialDelay { get; set; }
		
		[Description("The delay between rounds of shots, in seconds")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float ShootDelay { get; set; }
		
		[Category("Class")]
		[Description("The delay between individual shots, in seconds")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float ShootCooldown { get; set; }

		/// <summary>
		/// reversePauseTimer is the time left standing still after a reversal; bulletCount is the
		/// number of shots fired in the current burst.
		/// </summary>
		private float reversePauseTimer;
		private int bulletCount;
		private bool rotate90;

		/// <summary>
		/// The 64x64 zone is relative to InitialPosition (HandleMovement offsets it), so by default
		/// the gun patrols a 64-unit square starting at its spawn point.
		/// </summary>
		public SentryGun()
			: base()
		{
			viewDistance = Rectangle.Empty;

			MovementZone = new Rectangle(0, 0, 64, 64);

			MovementSpeed = 40;
			ReverseDelay = 0.5f;
		}

		#region Vulnerability/hook/combo/bounce properties
		
		public override bool IsVulnerable { get { return false; } }
		public override bool IsHookTarget { get { return false; } }
		public override bool IsBounceTarget { get { return false; } }
		public override bool IsComboTarget { get { return false; } }
		
		#endregion

		public override GameRenderPriority.GamePriority GamePriority
		{
			get { return GameRenderPriority.GamePriority.Enemy; }
		}
		
		#region Setup functions
		
		/// <summary>
		/// The pool uses the template of ProjectileType, so that property must be set before Init
		/// runs.
		/// </summary>
		public override void Init()
		{
			base.Init();
			
			UpdateViewZone(ViewDistance);
			
			GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileType).Template, 5);
		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateShoot));
		}
		
		public override void Reset()
		{
			base.Reset();

			// The first burst waits for both delays added together, e.g. ClassInitialDelay 1.0 +
			// InitialDelay 0.5 = 1.5 s.
			shootTimer = ClassInitialDelay + InitialDelay;

			Animator.Rotation = Rotate90 ? MathHelper.PiOver2 : 0;
			BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
			// Speed is cleared first, and the switch below gives it only one non-zero axis; the
			// body collides with nothing, so HandleMovement turns around mostly on the zone edges.
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Acceleration = Vector3.Zero;
			BodyComponent.CollideWith = CollisionMask.None;
			BodyComponent.LinkIgnore = true;
			reversePauseTimer = 0;

			switch (MovementType)
			{
				case MovementPatternType.Horizontal: BodyComponent.Displacement.MaxSpeed = new Vector3(MovementSpeed, 0, 0); break;
				case MovementPatternType.Vertical: BodyComponent.Displacement.MaxSpeed = new Vector3(0, MovementSpeed, 0); break;
			}

			// StartZoneDamage is overridden as empty, so once stopped here, zone damage stays off.
			StopZoneDamage();
		}
		
		protected override void StartZoneDamage() { }

		#endregion

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.Combat;
		}

		public override bool ShouldPersistGroupSwitch()
		{
			return true;
		}

		public override DamageInfo GetShootDmg()
		{
			return new DamageInfo(this, RawDamage, DamageFlag.IsEnemy);
		}

		/// <summary>
		/// When rotated, the zone is moved to local space, turned a quarter turn about the origin
		/// and moved back, so it turns around the gun's position and not around the world origin.
		/// </summary>
		protected override Rectangle GetDamageZone(bool facingRight, Vector3 position)
		{
			Rectangle zone = base.GetDamageZone(facingRight, position);
			if (Rotate90) return ParisMath.OffsetExt(ParisMath.Rotate90D(ParisMath.OffsetExt(zone, -position)), position);
			return zone;
		}
		
		/// <summary>
		/// The offset and speed are mirrored for the facing first and swapped on X/Y afterwards, so
		/// a rotated gun firing (s,0,0) sends the bullet along (0,s,0). Spawn may return null, and
		/// then no rotation is applied and null is returned.
		/// </summary>
		public override Projectile Shoot(Vector3 offset, Vector3 speed, ProjectileSettingType projectileSetting, DamageInfo dmg = null)
		{
			offset = ParisMath.InvertFacing(offset, IsFacingRight);
			speed = ParisMath.InvertFacing(speed, IsFacingRight);
			if (Rotate90)
			{
				offset = new Vector3(offset.Y, offset.X, offset.Z);
				speed = new Vector3(speed.Y, speed.X, speed.Z);
			}

			if (dmg == null)
				dmg = GetShootDmg();

			var bullet = Projectile.Spawn(this, Position + offset, speed, dmg, projectileSetting);
			if (bullet != null)
				bullet.ForceRotate(speed, Projectile.DirectionSnap.HalfPi);
			return bullet;
		}
		
		/// <summary>
		/// The speed sign is flipped when the body hits the playfield on the moving axis, or when
		/// it has passed the zone edge in the direction it is moving. Checking the sign keeps it
		/// from flipping again while it is still outside the zone after turning. Example: zone X 0,
		/// width 64, initial X 100 gives edges 100 and 164; moving at +40 and reaching X 165 sets
		/// -40, stops displacement and pauses for ReverseDelay. Returns true only on the frame of
		/// the reversal.
		/// </summary>
		public bool HandleMovement(float deltaTime)
		{
			bool reversed = false;
			
			Vector3 maxs = BodyComponent.Displacement.MaxSpeed;
			Rectangle zone = ParisMath.OffsetExt(MovementZone, InitialPosition);

			reversePauseTimer -= deltaTime;

			// Movement restarts only once the pause has fully run out (strictly below zero).
			if (reversePauseTimer < 0)
				BodyComponent.Displacement.Enabled = true;

			if (MovementType == MovementPatternType.Horizontal)
			{
				if (BodyComponent.HasCollidedWithPlayfieldOnX || 
				    (maxs.X < 0 && Position.X < zone.Left) || 
				    (maxs.X > 0 && Position.X > zone.Right))
				{
					maxs.X = -maxs.X;
					BodyComponent.Displacement.MaxSpeed = maxs;
					BodyComponent.Displacement.Enabled = false;
					reversePauseTimer = ReverseDelay;
					reversed = true;
				}
			}
			else if (MovementType == MovementPatternType.Vertical)
			{
				if (BodyComponent.HasCollidedWithPlayfieldOnY ||
				    (maxs.Y < 0 && Position.Y < zone.Top) ||
				    (maxs.Y > 0 && Position.Y > zone.Bottom))
				{
					maxs.Y = -maxs.Y;
					BodyComponent.Displacement.MaxSpeed = maxs;
					BodyComponent.Displacement.Enabled = false;
					reversePauseTimer = ReverseDelay;
					reversed = true;
				}
			}

			return reversed;
		}
		
		public override void Render()
		{
			base.Render();
		}

		#region Editor functions
		/// <summary>
		/// The collision box and idle animation are reapplied so the editor shows them before Reset
		/// runs. A selected gun shows its bullet spawn point with the same mirror and swap as
		/// Shoot, but using FaceRightOnStart; inflating the 1x1 rectangle by 2 gives a 5x5 red
		/// marker.
		/// </summary>
		public override void RenderEditor()
		{
			base.RenderEditor();
			BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
			Animator.CurrentAnimation = IdleAnimationID;
			
			if (Selected)
			{
				Vector3 offset = BulletOffset;
				offset = ParisMath.InvertFacing(offset, FaceRightOnStart);
				if (rotate90)
				{
					float t = offset.X; offset.X = offset.Y; offset.Y = t;
				}
				
				Rectangle zone = ParisMath.OffsetExt(new Rectangle((int)offset.X, (int)offset.Y, 1, 1), Position);
				
				zone.Inflate(2, 2);
				
				Renderer.Singleton.DrawRectangle(zone, Color.Red);
			}
		}
		
		/// <summary>
		/// A frame at most 2 wide becomes 10x10 so it can still be clicked; frames narrower than 8
		/// are widened by 2 on each side (width 5 becomes 9). The rotation is applied before moving
		/// the frame to Position.
		/// </summary>
		public override Rectangle GetSelectionZone()
		{
			Rectangle frame = Animator.GetCurrentFrameRect(false);
			
			if (frame.Width <= 2)
			{
				frame.Width = 10;
				frame.Height = 10;
			}
			if (frame.Width < 8)
			{
				frame.Inflate(2, 0);
			}

			if (rotate90)
			{
				frame = ParisMath.Rotate90D(frame);
			}

			return ParisMath.OffsetExt(frame, Position);
		}
		#endregion
		
		#region States
		
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);
			
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = IdleAnimationID;
					break;
					
				case FSM.StateStep.Update:
					// A reversal can start a burst whatever the value of shootTimer.
					if (HandleMovement(deltaTime) && ShootWhenReversingMovement)
					{
						fsm.ChangeState((byte)SentryGunStates.Shoot);
					}
					
					// The timer is only decreased while positive, so after it reaches zero the
					// idle state keeps requesting Shoot until the state changes.
					if (shootTimer <= 0)
					{
						fsm.ChangeState((byte)SentryGunStates.Shoot);
					}
					else
					{
						shootTimer -= deltaTime;
					}
					break;
			}
		}
		
		/// <summary>
		/// Init stops movement for the whole burst. Each update waits for the current animation to
		/// finish: the pre-attack animation gives way to the attack animation, and each shot
		/// replays it. After the last shot no cooldown is set, so the next finished update
		/// re-enables movement and returns to idle. Example: BulletBurstCount 3 and ShootCooldown
		/// 0.2 give three shots at least 0.2 s apart, then idle; with BulletBurstCount 0 it returns
		/// without firing.
		/// </summary>
		public virtual void StateShoot(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = PreAttackAnimationID;
					bulletCount = 0;
					attackCooldownTimer = 0;
					BodyComponent.Displacement.Enabled = false;
					break;
					
				case FSM.StateStep.Update:
					if (Animator.Finished)
					{
						if (Animator.CurrentAnimation == PreAttackAnimationID)
						{
							Animator.CurrentAnimation = AttackAnimationID;
						}
						
						attackCooldownTimer -= deltaTime;
						
						if (attackCooldownTimer <= 0)
						{
							Animator.Replay();
							
							if (bulletCount < BulletBurstCount)
							{
								// shoot
								Shoot(BulletOffset, Vector3.UnitX * BulletData.GetInfo(ProjectileType).Speed, ProjectileType);
								++bulletCount;
								if (bulletCount < BulletBurstCount)
								{
									attackCooldownTimer = ShootCooldown;
								}
								
								AudioManager.Singleton.PlaySound(288);
							}
							else
							{
								BodyComponent.Displacement.Enabled = true;
								fsm.ChangeState((byte)FSM.StateGeneric.Idle);
							}
						}
					}
					break;
					
				// The delay is counted from the end of each burst, including bursts started by a
				// reversal.
				case FSM.StateStep.Final:
					shootTimer = ShootDelay;
					break;
			}
		}
		
		public override void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateDead(stateStep, deltaTime);
		}
		#endregion
	}
}

/*
 * A fixed enemy that aims at the target player in one of three directions (45 degrees down,
 * straight, or 45 degrees up) and fires after a warning. StateIdle counts shootTimer down, picks
 * attackDirection, and can enter the Turn state to face the player or the Shoot state once the
 * timer expires. StateShoot plays the pre-attack animation for that direction, waits
 * ShootWarningDuration, fires one bullet, or three in a spread when IsGhost is set, and returns to
 * idle. Its Final step reloads shootTimer with ShootDelay. StateTurn flips the sprite when its
 * animation ends, or goes straight to shooting when the timer runs out first.
 */
using System;
using System.Linq;
using Paris.System;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Microsoft.Xna.Framework;
using Paris.Engine.Physic;
using Paris.Engine;
using Paris.Game.Data;
using Paris.Game.Actor.Projectiles;
using System.ComponentModel;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
	public class Sniper : Enemy
	{
		protected enum SniperDirection
		{
			DiagonalDown,
			Straight,
			DiagonalUp
		}
		
		/// <summary>
		/// Turn follows Shoot at 6, and Count/Custom mark the next free value.
		/// </summary>
		protected enum SniperStates
		{
			Shoot = 5,
			Turn,
			
			Count = 7,
			Custom = 7
		}
		
		#region Persistent Properties
		[Category("Class")]
		[Description("Offset from the enemy of where it should spawn its projectiles from (when aiming 45 degrees down).")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public Vector3 BulletOffsetDiagonalDown { get; set; }
		
		[Category("Class")]
		[Description("Offset from the enemy of where it should spawn its projectiles from (when aiming forward).")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public Vector3 BulletOffsetForward { get; set; }
		
		[Category("Class")]
		[Description("Offset from the enemy of where it should spawn its projectiles from (when aiming 45 degrees up).")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public Vector3 BulletOffsetDiagonalUp { get; set; }
		
		[Category("Class")]
		[Description("Time to warn the player after the pre-attack animation finishes.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float ShootWarningDuration { get; set; }
		
		[Category("Class")]
		[Description("Delay before the first attack.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float InitialDelay { get; set; }		
		
		[Category("Class")]
		[Description("Delay between each attack.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float ShootDelay { get; set; }
		
		[Category("Class")]
		[Description("Is Ghost Version ?")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public bool IsGhost { get; set; }
		
		[Category("Class")]
		[Description("Angle of the spread shot attack, if ghost version")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.TemplateOnly)]
		public float SpreadAngleOffset { get; set; }
		
		
		/// <summary>
		/// shootTimer is shared by Idle, Turn and the Final step of Shoot, so it keeps running
		/// while the sniper turns.
		/// </summary>
		private float shootTimer;
		private float shootWarningTimer;
		#endregion
		
		/// <summary>
		/// attackDirection is written in Idle and Turn and read by Shoot to pick the animations,
		/// offset and angle.
		/// </summary>
		private SniperDirection attackDirection;

		public override bool FacePlayerOnStart { get { return true; } }

		/// <summary>
		/// The view rectangle is 1000x900, centred on the sniper (-500..500 by -450..450).
		/// </summary>
		public Sniper()
			: base()
		{
			InitialDelay = 0.3f;
			
			viewDistance.Width = 1000;
			viewDistance.Height = 900;
			viewDistance.X = -500;
			viewDistance.Y = -450;
			SpreadAngleOffset = 45;
		}
		
		#region helper functions
		/// <summary>
		/// Only the direction of this vector matters, because StateShoot turns it into an angle;
		/// positive Y points down, matching DiagonalDown being chosen when the target's Y is
		/// greater.
		/// </summary>
		protected Vector3 GetShotSpeedRatio(SniperDirection direction)
		{
			switch (direction)
			{
				case SniperDirection.DiagonalDown: return new Vector3(0.5f, 0.5f, 0);
				case SniperDirection.Straight: return new Vector3(1, 0, 0);
				case SniperDirection.DiagonalUp: return new Vector3(0.5f, -0.5f, 0);
				default: return Vector3.Zero;
			}
		}
		
		protected Vector3 GetShotOffset(SniperDirection direction)
		{
			switch (direction)
			{
				case SniperDirection.DiagonalDown: return BulletOffsetDiagonalDown;
				case SniperDirection.Straight: return BulletOffsetForward;
				case SniperDirection.DiagonalUp: return BulletOffsetDiagonalUp;
				default: return Vector3.Zero;
			}
		}
		
		protected int GetPreAttackAnimation(SniperDirection direction)
		{
			switch (direction)
			{
				case SniperDirection.DiagonalDown: return 6;
				case SniperDirection.Straight: return 5;
				case SniperDirection.DiagonalUp: return 4;
				default: return 0;
			}		
		}
		protected int GetAttackAnimation(SniperDirection direction)
		{
			switch (direction)
			{
				case SniperDirection.DiagonalDown: return 2;
				case SniperDirection.Straight: return 1;
				case SniperDirection.DiagonalUp: return 0;
				default: return 0;
			}
		}
		
		/// <summary>
		/// A diagonal is chosen when |y| - |x| of the unit direction is above -0.5. Example: offset
		/// (3,4) normalises to (0.6,0.8) and gives 0.2, so diagonal; (10,1) gives about -0.9, so
		/// straight. With no target it aims straight.
		/// </summary>
		protected SniperDirection GetSniperDirectionToTarget()
		{
			Player target = GetTargetPlayer();
			if (target == null) return SniperDirection.Straight;
			Vector3 direction = Vector3.Normalize(target.Position - this.Position);
			float y = Math.Abs(direction.Y);
			float x = Math.Abs(direction.X);
			
			if ((y - x) > -0.5f)
			{
				if (target.Position.Y > this.Position.Y)
					return SniperDirection.DiagonalDown;
				else
					return SniperDirection.DiagonalUp;
			}
			else
			{
				return SniperDirection.Straight;
			}
		}
		#endregion

		#region Setup functions
		
		public override void Init()
		{
			base.Init();
			GameObjectPoolManager.Singleton.AddPool("Bullets\\EnemyBullet", 5);

			UpdateViewZone(ViewDistance);
		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateShoot));
			fsm.AddState(new FSM.State(StateTurn));
		}

		/// <summary>
		/// The state is forced to Idle so every reset starts with the InitialDelay countdown.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			fsm.SetState((byte)FSM.StateGeneric.Idle);
			shootTimer = InitialDelay;
		}
		
		#endregion
		
		#region State functions
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);
			
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = 3;
					break;
					
				// The timer runs even without a target, but turning and shooting happen only when
				// UpdateTarget succeeds.
				case FSM.StateStep.Update:
					shootTimer -= deltaTime;

					if (UpdateTarget(true))
					{
						attackDirection = GetSniperDirectionToTarget();
						Player player = GetTargetPlayer();
						// A turn starts only if the sprite faces away from the target, the player
						// is more than 8 units away horizontally, and the time left before the
						// shot is longer than the turn animation. Otherwise the sniper fires in
						// its current facing.
						if (Animator.HorizontalFlipped != !IsTargetOnRight() &&
						    player != null && Math.Abs(player.Position.X - Position.X) > 8 && shootTimer > Animator.GetAnimationDuration(7))
						{
							fsm.ChangeState((byte)SniperStates.Turn);
						}
						
						if (shootTimer <= 0)
						{
							attackDirection = GetSniperDirectionToTarget();
							fsm.ChangeState((byte)SniperStates.Shoot);
						}
					}

					break;
			}
		}
		
		/// <summary>
		/// Init also plays one of two sounds chosen at random. Update returns until the pre-attack
		/// animation finishes, then counts the warning down; when it goes below zero the attack
		/// animation starts and the shots are fired once. When the attack animation finishes, the
		/// state goes back to idle.
		/// </summary>
		public void StateShoot(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = GetPreAttackAnimation(attackDirection);
					shootWarningTimer = ShootWarningDuration;
					AudioManager.Singleton.PlaySound(ParisMath.GetRandom(274, 275));
					break;
					
				case FSM.StateStep.Update:
					if (!Animator.Finished) return;
					
					var attackAnim = GetAttackAnimation(attackDirection);
					
					if (Animator.CurrentAnimation != attackAnim)
					{
						shootWarningTimer -= deltaTime;
						if (shootWarningTimer >= 0) return;
						Animator.CurrentAnimation = attackAnim;
						
						AudioManager.Singleton.PlaySound(40);
						
						// shoot central bullet
						float mainAngle = ParisMath.Angle(GetShotSpeedRatio(attackDirection));
						Shoot(GetShotOffset(attackDirection), BulletData.GetInfo(ProjectileSettingType.Sniper).Speed * ParisMath.Vector3FromAngle(mainAngle), ProjectileSettingType.Sniper);
						
						// shoot spread
						if (IsGhost)
						{
							float angleOffset = ParisMath.DegreeToRadian(SpreadAngleOffset);
							// For i = 0 and 1, (i / 2) + 1 is 1 in integer division and the sign
							// is -1, then +1, so the two extra bullets leave at the main angle
							// minus and plus SpreadAngleOffset (45 degrees by default).
							for (int i = 0; i < 2; ++i)
							{
								Shoot(GetShotOffset(attackDirection), ParisMath.Vector3FromAngle(mainAngle + ((i / 2) + 1) * angleOffset * (i % 2 == 0 ? -1 : 1)) * BulletData.GetInfo(ProjectileSettingType.Sniper).Speed, ProjectileSettingType.Sniper);
							}
						}
					}
					else
					{
						fsm.ChangeState((byte)FSM.StateGeneric.Idle);
					}
					break;
					
				case FSM.StateStep.Final:
					shootTimer = ShootDelay;
					break;
			}
		}
		
		/// <summary>
		/// The sprite keeps its old facing during the turn animation and is flipped only when the
		/// state is left. An expired timer cuts the turn short and goes to Shoot with the already
		/// flipped facing.
		/// </summary>
		public void StateTurn(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = 7;
					break;
					
				case FSM.StateStep.Update:
					shootTimer -= deltaTime;
					
					if (UpdateTarget(true))
					{
						attackDirection = GetSniperDirectionToTarget();
					}
					
					if (shootTimer <= 0)
					{
						Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
						fsm.ChangeState((byte)SniperStates.Shoot);
					}
					else if (Animator.Finished)
					{
						Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
						fsm.ChangeState((byte)FSM.StateGeneric.Idle);
					}
					
					break;
			}
		}
		
		/// <summary>
		/// Movement is stopped and the sprite hidden, with blinking off, so only the explosion at
		/// the centre of the world-space collision rectangle is seen.
		/// </summary>
		public override void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateDead(stateStep, deltaTime);
			
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
					Animator.Visible = false;
					GameFX.Spawn(GameFX.Types.Explosion, BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());
					break;
			}
		}
		#endregion
	}
}

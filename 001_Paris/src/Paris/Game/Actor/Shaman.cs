/*
 * Drives a stationary ranged enemy that waits, turns toward its target and fires bursts of
 * projectiles. Idle counts shootTimer down, starting from InitialDelay after a reset, and first
 * turns if the target is on the wrong side and the turn fits in the time left. When the timer
 * reaches zero, Shoot takes over. Shoot steps through a chain of animations, firing one projectile
 * each time the firing animation starts, and hands back to Idle once the burst is spent and the
 * last animation ends. The timer is reset to ShootDelay at the start of each burst and falls only
 * in Idle and Turn.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;
using Paris.Game.Actor.Objects;

namespace Paris.Game.Actor {
	public class Shaman : Enemy {
		/// <summary>
		/// IDs continue after EnemyStates.Custom; Custom again marks the next free ID for
		/// subclasses.
		/// </summary>
		protected enum ShamanStates {
			Shoot = (int)EnemyStates.Custom,
			Turn,

			// Do not change From here down
			Count,
			Custom = Count
		}

		/// <summary>
		/// Shots left in the current burst, loaded from ShootBulletCount when Shoot starts.
		/// </summary>
		int bulletsRemaining;
		/// <summary>
		/// Seconds until the next burst; decremented only in Idle and Turn.
		/// </summary>
		float shootTimer;

		public override bool FacePlayerOnStart { get { return true; } }

		public Shaman() {
			ShootDelay = 3.0f;
			ShootBulletCount = 3;
			InitialDelay = 0.3f;
			// A 1000 by 800 view rectangle centered on the enemy.
			viewDistance.Width = 1000;
			viewDistance.Height = 800;
			viewDistance.X = -500;
			viewDistance.Y = -400;
		}

		[Description("Delay before the first attack.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		public float InitialDelay { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Description("Delay between each attack.")]
		[Category("Class")]
		public float ShootDelay {
			get;
			set;
		}

		[Description("Number of projectiles to shoot in succession during each attack.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class")]
		public int ShootBulletCount {
			get;
			set;
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Description("Offset from the enemy of where it should spawn its projectiles from.")]
		[Category("Class")]
		public Vector3 ShootOffset {
			get;
			set;
		}

		[Description("Is Ghost Variant ?")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class")]
		public bool IsGhost
		{
			get;
			set;
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Description("Speed ratio for animation in ghost mode")]
		[Category("Class")]
		public float GhostPlaySpeed
		{
			get;
			set;
		}

		public override void Init() {
			base.Init();
			GameObjectPoolManager.Singleton.AddPool("Bullets\\ShamanBullet", 2);

			UpdateViewZone(ViewDistance);
		}

		protected override void AddStates() {
			base.AddStates();

			fsm.AddState(StateShoot);
			fsm.AddState(StateTurn);
		}

		public override void Reset() {
			base.Reset();

			fsm.SetState(States.Idle);
			bulletsRemaining = 0;

			// The first burst waits InitialDelay rather than ShootDelay.
			shootTimer = InitialDelay;
		}

		public override void StateIdle(FSM.StateStep stateStep, float deltaTime) {
			switch(stateStep) {
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = (int)AnimationData.Sp_shaman01AnimList.ShamanIdle;
					break;

				case FSM.StateStep.Execute:
					// The timer runs even with no target, so a player who comes into view after it
					// has elapsed is shot at once.
					shootTimer -= deltaTime;

					if(UpdateTarget(true)) {
						Player target = GetTargetPlayer();

						// Turns only when the facing disagrees with the target's side, the target
						// is more than 8 units away horizontally, and the turn animation is
						// shorter than the time left before shooting.
						if((Animator.HorizontalFlipped != !IsTargetOnRight()) && (target != null)) {
							if(Math.Abs(target.Position.X - Position.X) > 8f) {
								// Only turn if we have time for it
								if(shootTimer > Animator.GetAnimationDuration((int)AnimationData.Sp_shaman01AnimList.ShamanTurn)) {
									fsm.ChangeState(ShamanStates.Turn);
								}
							}
						}

						// Is it time to shoot?
						if(shootTimer <= 0.0f) {
							fsm.ChangeState(ShamanStates.Shoot);
						}
					}
					break;
			}
		}

		public void StateShoot(FSM.StateStep stateStep, float deltaTime) {
			switch(stateStep) {
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = (int)AnimationData.Sp_shaman01AnimList.ShamanLongPreAttack;

					AudioManager.Singleton.PlaySound((int)Data.SndID.SP_Shaman_longshot01, -1);
					bulletsRemaining = ShootBulletCount;
					// Shoot never decrements the timer, so the ShootDelay gap counts from the
					// return to Idle.
					shootTimer = ShootDelay;
					break;

				case FSM.StateStep.Execute: {
					bool Bshot = false;
					// Example with ShootBulletCount 3: LongPreAttack, LongPreAttack2, then 1 fires
					// shot one, 0, 4, 1 fires shot two, 0, 4, 1 fires shot three, and when 0 ends
					// with none left the state goes to Idle. The switch out of LongPreAttack2
					// always fires, so a count of zero or less still gives one shot.
					if(Animator.Finished) {
						if(Animator.CurrentAnimation == (int)AnimationData.Sp_shaman01AnimList.ShamanLongPreAttack) {
							Animator.CurrentAnimation = (int)AnimationData.Sp_shaman01AnimList.ShamanLongPreAttack2;
							AudioManager.Singleton.PlaySound((int)Data.SndID.SP_Shaman_longshot02,-1);
						} else if(Animator.CurrentAnimation == (int)AnimationData.Sp_shaman01AnimList.ShamanLongPreAttack2) {
							Animator.CurrentAnimation = 1;
							Bshot = true;
						} else if(Animator.CurrentAnimation == 4) {
							Animator.CurrentAnimation = 1;
							Bshot = true;
						} else if(Animator.CurrentAnimation == 1) {
							Animator.CurrentAnimation = 0;
						} else if(Animator.CurrentAnimation == 0) {
							if(bulletsRemaining <= 0) {
								fsm.ChangeState(States.Idle);
							} else {
								Animator.CurrentAnimation = 4;
								AudioManager.Singleton.PlaySound(ParisMath.GetRandom(272, 273), -1);
							}
						}
					}

					if(Bshot) {
						// Target refreshed right before each shot.
						UpdateTarget(true);
						Vector3 spawnPos = Position + ShootOffset.InvertFacing(this.IsFacingRight);
						// With no target, it aims one unit ahead along its facing, giving a level
						// shot.
						Vector3 targetPos = GetTargetPlayer() != null ? GetTargetPlayer().GetVulnerabilityBox().Center.ToVector3() : spawnPos + Vector3.UnitX.InvertFacing(this.IsFacingRight);

						ProjectileSettingType bulletType = ProjectileSettingType.Shaman;
						// Normalized aim scaled to the Shaman bullet speed from BulletData; it
						// goes through InvertFacing again before Shoot, which gets the unadjusted
						// ShootOffset.
						Vector3 dir = Vector3.Normalize(targetPos - spawnPos) * BulletData.GetInfo(bulletType).Speed;

						Shoot(ShootOffset, dir.InvertFacing(this.IsFacingRight), ProjectileSettingType.Shaman, null);

						bulletsRemaining--;

					}
				}
				break;
			}
		}

		public void StateTurn(FSM.StateStep stateStep, float deltaTime) {
			switch(stateStep) {
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = (int)AnimationData.Sp_shaman01AnimList.ShamanTurn;
					break;

				case FSM.StateStep.Execute:
					shootTimer -= deltaTime;

					if(Animator.Finished) {
						// The flip happens only once the turn animation ends, then Idle resumes;
						// shootTimer kept falling during the turn.
						Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
						fsm.ChangeState(States.Idle);
					}
					break;
			}
		}

		public override void StateDead(FSM.StateStep stateStep, float deltaTime) {
			base.StateDead(stateStep, deltaTime);

			// Kill instantly and explode
			if(FSM.StateStep.Init == stateStep) {
				BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
				Animator.BlinkType = AnimatedObject2d.BlinkTypes.Cycle;
				Animator.Visible = false;

				GameFX.Spawn(GameFX.Types.Explosion, BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());
			}
		}
	}
}

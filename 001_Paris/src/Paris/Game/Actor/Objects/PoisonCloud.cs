#region

using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;

#endregion

namespace Paris.Game.Actor.Objects
{
	/// <summary>
	/// Poison cloud hazard drawn behind actors. It drifts toward the nearest active player within
	/// PursuitMaxRange, poisons players its attack box touches, and can be frozen for a time.
	/// </summary>
	public class PoisonCloud : Actor2d, IFreezable
	{
		#region Project Paths

		private const string PERSISTENT_PROJECT_TEMPLATE = @"Objects\Hazards\PoisonCloud";
		private const string TEMPORARY_PROJECT_TEMPLATE = @"Objects\Hazards\PoisonCloudTemporary";

		#endregion

		/// <summary>
		/// Counts down only while in the idle state. It only triggers death when TimeLimit is above
		/// zero, so a zero limit lets it go negative harmlessly.
		/// </summary>
		private float timeLeft; // The time left before we go away.
		private GameObject2d target; // The current target.
		private float pursuitMaxRange; // The range for chasing players.
		/// <summary>
		/// Kept in step with pursuitMaxRange by the property setter so target searches can compare
		/// squared lengths without a square root. For example, a range of 300 gives 90000.
		/// </summary>
		private float pursuitMaxRangeSquared; // The range squared for chasing players.
		private float directionRecalculateTimer; // Timer until we have to change direction again.
		private float randomIdleAnimTimer; // Timer for random idle animations.
		private Vector3 desiredDirection; // The direction this is moving.
		private float RANDOM_IDLE_MIN_DELAY = 5.0f; // Min delay before random idle animations can occur
		private float RANDOM_IDLE_MAX_DELAY = 20.0f; // Max delay before random idle animations can occur.

		private bool nextFacingDirection; // The direction the enemy is about to turn.
		private float nextFacingDelay; // A delay before he can turn.

		private bool previousRigidBodyState; // The state of the rigid body before it was frozen.
		private float freezeTimer; // Time left to be frozen.

		public override bool HasDynamicBoxes
		{
			get { return true; }
		}

		public override GameRenderPriority.GamePriority GamePriority
		{
			get { return GameRenderPriority.GamePriority.Background; }
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		[Category("Class")]
		[Description("Rate of speed at which this poisonous cloud travels.")]
		public float MovementSpeed { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		[Description("Rate of acceleration at which this poisonous cloud travels.")]
		[Category("Class")]
		public float MovementAccel { get; set; }

		[Category("Class")]
		[Description("Rate of speed at which this poisonous cloud turns toward the player.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		public float TurnSpeed { get; set; }

		[Description("Min time to wait before adjusting aim.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		[Category("Class")]
		public float AimDelayMin { get; set; }

		[Description("Max time to wait before adjusting aim.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		[Category("Class")]
		public float AimDelayMax { get; set; }

		[Category("Class")]
		[Description("Time before this cloud disappears. 0 = no time limit.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		public float TimeLimit { get; set; }

		[Category("Class")]
		[Description("Max range to chase after the player.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Prefab)]
		public float PursuitMaxRange
		{
			get { return pursuitMaxRange; }
			set
			{
				pursuitMaxRange = value;
				// Set the squared value here and nowhere else. Assigning pursuitMaxRange directly
				// would leave FindTarget using a stale range.
				pursuitMaxRangeSquared = value * value;
			}
		}

		public override void Init()
		{
			base.Init();
		}

		public override void Reset()
		{
			base.Reset();

			// Pooled clouds are reused, so every per-life field is restored here rather than in
			// Init.
			timeLeft = TimeLimit;
			target = null;

			// Setup Movement Parameters.
			BodyComponent.Displacement.Acceleration = new Vector3(MovementAccel, MovementAccel, 0.0f);
			// A zero MaxSpeed means "not moving". UpdateDirection treats it as the signal to start
			// from desiredDirection instead of normalizing a zero vector.
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;

			desiredDirection = Vector3.Zero;
			directionRecalculateTimer = 0.0f;

			// Poison-only damage with zero amount. The effect that matters is IsPoisoned, which is
			// set in AttackBoxCollided.
			attackBoxDmgInfo = new DamageInfo(this, 0.0f, DamageFlag.Poison) { DamageID = int.MinValue };

			// Make sure the rigid body is inside the collision manager.
			Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);

			if (ContextManager.Singleton.EditorMode)
			{
				// When in edit mode, start user requested animation.
				Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudIdle01;
			}
			else
			{
				// In game mode, start the first animation.
				Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudAppear01;
			}

			nextFacingDirection = false;
			nextFacingDelay = 0.0f;

			// Idle drives movement, animation and expiry. Reset always returns a reused cloud to
			// it.
			fsm.SetState((byte) States.Idle);
		}

		/// <summary>
		/// Create the body components.
		/// </summary>
		public override void CreateBody()
		{
			base.CreateBody();
			if (BodyComponent != null)
			{
				// Tile collision is off, so the cloud drifts through walls and only meets object
				// colliders.
				BodyComponent.CollideWithTiles = PlayfieldMask.Mask_0; // Off
				BodyComponent.CollideWith = CollisionMask.ObjectCollider;
				BodyComponent.CollisionType = CollisionMask.AttackBox;
			}
		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateDead));
		}

		public override void OnSuspendScene()
		{
			base.OnSuspendScene();		
			
			// Reset the object.	
			Reset();
		}

		/// <summary>
		/// Have this cloud die off.
		/// </summary>
		public void Kill()
		{
			fsm.ChangeState((byte) States.Dead);
		}

		/// <summary>
		/// Add a pool so that x of this instance can be used in game time.
		/// </summary>
		/// <param name="count">The amount to be added.</param>
		/// <param name="timeLimited">Can this cloud die off after time?</param>
		public static void Allocate(int count, bool timeLimited)
		{
			// The two templates differ only in whether the cloud expires, so Spawn must be called
			// with the same timeLimited value used when allocating the pool.
			GameObjectPoolManager.Singleton.AddPool(timeLimited ? TEMPORARY_PROJECT_TEMPLATE : PERSISTENT_PROJECT_TEMPLATE,
				count);
		}

		/// <summary>
		/// Spawn a poison cloud.
		/// </summary>
		/// <param name="owner">Who owned this.</param>
		/// <param name="position">World position of the spawn point.</param>		
		/// <param name="timeLimited">Should this auto kill after a time?</param>
		/// <param name="spawnAnimation">Spawn animation to play.</param>
		/// <param name="sendOverNetwork">Should this be sent over the network.</param>
		/// <returns></returns>
		public static PoisonCloud Spawn(Character owner, Vector3 position, bool timeLimited,
			SpawnAnimations spawnAnimation, bool sendOverNetwork)
		{
			// This is null when the pool has no free instance, and callers must handle a null
			// result.
			var result =
				GameObjectPoolManager.Singleton.SpawnObject(
					timeLimited ? TEMPORARY_PROJECT_TEMPLATE : PERSISTENT_PROJECT_TEMPLATE, position) as PoisonCloud;

			if (result != null)
			{
				switch (spawnAnimation)
				{
					case SpawnAnimations.Appear:
						result.Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudAppear01;
						break;
					case SpawnAnimations.BarrelExplode:
						result.Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudBarrilexplod;
						break;
				}

				// Replay restarts the chosen spawn animation. A reused instance may otherwise
				// resume a finished one.
				result.Animator.Replay();

				// Rotate to face player.
				result.FindTarget();

				if (result.target != null)
				{
					// Faces the target at birth so the first idle tick does not start a turn
					// animation straight away.
					result.Animator.HorizontalFlipped = result.target.Position.X < result.Position.X;
				}
			}

			return result;
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.TwoPartHazards;
		}

		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.ObjectCollider;
		}

		public override void AttackBoxCollided(GameObject2d attackee)
		{
			base.AttackBoxCollided(attackee);

			if (attackee is Player)
			{
				((Player) attackee).IsPoisoned = true;
			}
		}

		/// <summary>
		/// Start following the enemy in the area.
		/// </summary>
		private void FindTarget()
		{
			var ps = (PlayerSpawner) Scene2d.Active.PlayerSpawner;

			if (ps != null)
			{
				// The search starts at the pursuit range, so players outside it are never chosen.
				// When no player is closer, target keeps its previous value rather than becoming
				// null.
				var closestDistance = pursuitMaxRangeSquared;

				foreach (var t in ps.Players)
				{
					if (t.Active)
					{
						var l = (t.Position - Position).LengthSquared();
						if (l < closestDistance)
						{
							closestDistance = l;
							target = t;
						}
					}
				}
			}
		}

		/// <summary>
		/// Update the movement vector to head toward the target.
		/// </summary>
		/// <param name="deltaTime"></param>
		private void UpdateDirection(float deltaTime)
		{
			// Update the timer
			directionRecalculateTimer -= deltaTime;

			FindTarget();
			var stop = false;

			if (target != null)
			{
				// Aims at the centre of the player's vulnerability box, not its origin, so the
				// cloud settles on the body.
				var dir = ParisMath.ToVector3(target.GetVulnerabilityBox().Center) - Position;
				var stopRange = 100.0f;
				var closeEnoughRange = 800.0f;

				// Squared distances are used here: 800 is about 28 units and stopRange 100 is 10
				// units. Inside close range the heading is recomputed every tick with no jitter,
				// so the cloud homes in precisely.
				if (directionRecalculateTimer < 0.0f || dir.LengthSquared() < closeEnoughRange)
				{
					// Create random angle.
					var angle = ParisMath.Angle(dir);

					if (dir.LengthSquared() > closeEnoughRange)
					{
						// Adds up to ±0.4 radians (about 23 degrees) of random wobble so the drift
						// looks organic when the cloud is far away.
						angle += ((ParisMath.GetRandom() < 0.5 ? -1 : 1) * ((float) ParisMath.GetRandom() * 0.4f));
					}

					// Wait from a random duration before setting the next position.
					desiredDirection = ParisMath.Vector3FromAngle(angle);
					// The next re-aim falls uniformly between AimDelayMin and AimDelayMax. For
					// example, min 1 and max 3 with a random value of 0.5 gives 2 seconds.
					directionRecalculateTimer = ((float) ParisMath.GetRandom() * (AimDelayMax - AimDelayMin)) + AimDelayMin;
				}

				if (dir.LengthSquared() < stopRange)
				{
					stop = true;
				}
			}

			if (stop)
			{
				BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
				return;
			}
			// Restarts from rest along desiredDirection. Normalizing a zero MaxSpeed below would
			// produce NaN.
			if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
			{
				BodyComponent.Displacement.MaxSpeed = desiredDirection*MovementSpeed;
				if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
				{
					return;
				}
			}

			// Clamp
			var currentDir = Vector3.Normalize(BodyComponent.Displacement.MaxSpeed);
			// Lerps the current heading toward the desired heading, so TurnSpeed times deltaTime
			// sets how sharply the cloud turns each tick.
			var newDir = Vector3.Normalize(Vector3.Lerp(currentDir, desiredDirection,
				TurnSpeed*(float) deltaTime));

			// Apply new direction.		
			BodyComponent.Displacement.MaxSpeed = newDir*MovementSpeed;
		}

		#region Freezable Implementation

		/// <summary>
		/// Only friendly freezes with a positive duration apply, and the body state is only saved
		/// on the first freeze. A refreeze replaces the remaining time instead of adding to it, and
		/// keeps the saved state.
		/// </summary>
		public void Freeze(float duration, bool friendly)
		{
			if ((duration > 0.0f) && (BodyComponent != null))
			{
				if (friendly)
				{
					if (freezeTimer <= 0.0f)
					{
						// Not yet frozen, so get the previous body state.
						previousRigidBodyState = BodyComponent.Displacement.Enabled;

						// Disable the body.
						BodyComponent.Displacement.Enabled = false;
					}

					// Add the time left to the time left.
					freezeTimer = duration;
				}
			}
		}

		#endregion

		/// <summary>
		/// While frozen, base.Tick is skipped entirely, so the FSM, animation and timers all stall.
		/// The tick that ends the freeze still skips them.
		/// </summary>
		public override void Tick(float deltaTime)
		{
			// Update freeze
			if (freezeTimer > 0.0f)
			{
				freezeTimer -= deltaTime;

				// Check if it is done freezing.
				// Freezing is done, so put the body back into its previous state.
				if ((freezeTimer <= 0.0f) && (BodyComponent != null))
				{
					BodyComponent.Displacement.Enabled = previousRigidBodyState;
				}
			}
			else
			{
				base.Tick(deltaTime);
			}
		}

		#region Finite State Machine

		private enum States
		{
			Idle,
			Dead,
			Count,
			Custom = Count
		}

		public enum SpawnAnimations
		{
			Appear,
			BarrelExplode
		}


		public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.OnStart:
					// Set the timer for the random idle animation.
					randomIdleAnimTimer = ParisMath.GetRandom(
						RANDOM_IDLE_MIN_DELAY,
						RANDOM_IDLE_MAX_DELAY);
					break;
				case FSM.StateStep.Tick:

					// Holds the cloud in place during the barrel explosion. The finish branch
					// below re-enables movement.
					if (Animator.CurrentAnimation == (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudBarrilexplod)
					{
						BodyComponent.Displacement.Enabled = false;
					}

					// If the poison was just spawned, we need to change back to idle.
					if (Animator.Finished && (Animator.CurrentAnimation != (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudIdle01))
					{
						// Set the body component back to moving mode.
						BodyComponent.Displacement.Enabled = true;

						if (Animator.CurrentAnimation == (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudTurn01)
						{
							// The Turn animation plays unflipped toward the new side, so flipping
							// only after it finishes makes the idle face the new way.
							Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
						}

						// Change back to idle.
						Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudIdle01;
					}

					// Update timers
					randomIdleAnimTimer -= deltaTime;

					// Random idle position.
					if (randomIdleAnimTimer < 0.0f)
					{
						randomIdleAnimTimer = ParisMath.GetRandom(
							RANDOM_IDLE_MIN_DELAY,
							RANDOM_IDLE_MAX_DELAY);

						// Set the random idle animation trigger.
						Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudIdleRandom01;
					}

					// Count down to self destruction.
					timeLeft -= deltaTime;

					// Can fire on every idle tick. The state change leaves idle, so Dead starts
					// only once.
					if ((timeLeft < 0.0f) && (TimeLimit > 0.0f))
					{
						fsm.ChangeState((byte) States.Dead);
					}

					// Move toward target.
					UpdateDirection(deltaTime);

					// Rotate visuals
					nextFacingDirection = BodyComponent.Displacement.MaxSpeed.X < 0.0f;

					// Turns wait for Idle or Turn so they do not cut off the spawn or random idle
					// animations. The random 0.3 to 0.9 second delay keeps small direction changes
					// from triggering a turn every frame.
					if (nextFacingDirection != Animator.HorizontalFlipped)
					{
						if ((Animator.CurrentAnimation == (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudIdle01) ||
						    (Animator.CurrentAnimation == (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudTurn01))
						{
							nextFacingDelay -= deltaTime;
							if (nextFacingDelay <= 0.0f)
							{
								Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudTurn01;

								nextFacingDelay = (float) ParisMath.GetRandom()*0.6f + 0.3f;
							}
						}
					}
					break;

				case FSM.StateStep.OnFinish:
					break;
			}
		}

		public virtual void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.OnStart:
					Animator.CurrentAnimation = (int) AnimationData.Sp_poisoncloud01AnimList.PoisonCloudDisappear01;

					// Disable damage.
					attackBoxDmgInfo = null;
					break;

				case FSM.StateStep.Tick:

					//Return to pool.
					if (Animator.Finished)
					{
						Animator.Visible = false;
						// An inactive object is what returns the instance to the pool.
						Active = false;
					}
					break;

				case FSM.StateStep.OnFinish:
					break;
			}
		}

		#endregion
	}
}

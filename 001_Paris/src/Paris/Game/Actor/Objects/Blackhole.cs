/*
 * An enemy that patrols back and forth along one axis inside MovementZone, offset from its initial
 * position, pausing PauseDuration seconds at each end, or stays still when the zone is empty. A
 * single FSM state, StateIdle, drives the movement and facing each tick, and Reset restores
 * direction, timers and damage info before entering it. PostTick tracks whether the object is
 * within player reach and invalidates its collision entry on each change, so GetAttackBoxType
 * switches between targeting players and nothing. Touching a player with the attack box poisons
 * that player. A friendly Freeze skips ticking and disables displacement for a set time.
 */
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.System.FSM;
using Physic = Paris.Engine.Physic;
using Scene = Paris.Engine.Scene;
using System;
using System.ComponentModel;

namespace Paris.Game.Actor.Objects
{
	class Blackhole : Engine.Actor2d, IFreezable
	{
		/// <summary>
		/// Reach result from the previous PostTick. GetAttackBoxType reads it, and both Reset and
		/// Idle Init clear it to false.
		/// </summary>
		private bool wasInReach;
		/// <summary>
		/// Seconds spent stopped at a zone end. Once it exceeds PauseDuration, StateIdle restarts
		/// the movement.
		/// </summary>
		private float pauseTimer;
		/// <summary>
		/// Counts down the 0.12 s turn animation. While it is above zero, no new turn starts and
		/// the Size64turn animation is kept.
		/// </summary>
		private float turnTimer;
		/// <summary>
		/// Current patrol direction: true moves along the positive axis and false along the
		/// negative one.
		/// </summary>
		private bool movingForward;
		private bool startMovingForward;
		private bool facingForward;
		/// <summary>
		/// Flip that StateIdle applies to the animator once the turn animation's timer runs out.
		/// </summary>
		private bool desiredHorizontalFlip;
		/// <summary>
		/// Remaining freeze time. Above zero, Tick skips all normal updating.
		/// </summary>
		private float freezeTimer;
		/// <summary>
		/// Displacement state captured at the start of a freeze and restored when the freeze ends.
		/// </summary>
		private bool freezePreviousRigidBodyState;

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("The duration for to pause when reaching a wall, in seconds.")]
		public float PauseDuration { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("The speed to move back and forth.")]
		public float MovementSpeed { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("The restricted zone to move.")]
		public Rectangle MovementZone { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Is Moving Vertical or not.")]
		public bool MovingVertical { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Whether it should start moving forwards or backwards.")]
		public bool StartMovingForward
		{
			get { return startMovingForward; }
			// The current direction is set as well, so RenderEditor previews the configured
			// direction immediately.
			set { startMovingForward = value; movingForward = value; }
		}

		/// <summary>
		/// Unit axis that is multiplied by the signed MovementSpeed to give the patrol velocity.
		/// </summary>
		private Vector3 MovementAxis { get { return MovingVertical ? Vector3.UnitY : Vector3.UnitX; } }

		#region State

		private enum States
		{
			Idle = 0,
		}

		protected override void AddStates()
		{
			fsm.AddState(new FSM.State(StateIdle));
		}

		#endregion

		public override void Reset()
		{
			base.Reset();
			wasInReach = false;
			// Patrol direction goes back to the configured start direction.
			movingForward = StartMovingForward;
			facingForward = movingForward;
			pauseTimer = 0.0f;
			turnTimer = 0.0f;
			// The attack box deals zero damage. Its effect on players comes from
			// AttackBoxCollided, which poisons them.
			attackBoxDmgInfo = new Damage.DamageInfo(this, 0.0f, Damage.DamageFlag.IndestructibleBy) { DamageID = int.MinValue, };
			Animator.CurrentAnimation = (int)AnimationData.BlackholeAnimList.Size64;
			fsm.ChangeState((byte)States.Idle);
		}

		public override void OnSuspendScene()
		{
			base.OnSuspendScene();
			// Resetting here means the patrol restarts from its configured start direction when
			// the scene resumes.
			Reset();
		}

		public void Freeze(float duration, bool friendly)
		{
			// Freezes with no duration or a non-friendly source are ignored.
			if (duration > 0.0f && friendly)
			{
				// Displacement is captured only when not already frozen. Otherwise a second freeze
				// would record the disabled state as the one to restore.
				if (freezeTimer <= 0.0f)
				{
					freezePreviousRigidBodyState = BodyComponent.Displacement.Enabled;
					BodyComponent.Displacement.Enabled = false;
				}
				// A new freeze replaces the remaining time rather than adding to it.
				freezeTimer = duration;
			}
		}

		public override void Tick(float deltaTime)
		{
			if (freezeTimer > 0.0f)
			{
				freezeTimer -= deltaTime;
				if (freezeTimer <= 0.0f)
				{
					BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;
				}
				// The frame on which the freeze ends also returns early, so normal ticking resumes
				// on the next frame.
				return;
			}
			base.Tick(deltaTime);
		}

		public override void PostTick(float deltaTime)
		{
			base.PostTick(deltaTime);
			PlayerSpawner playerSpawner = (PlayerSpawner)Scene.Scene2d.Active.PlayerSpawner;
			bool inReach = playerSpawner.IsObjectInPlayerReach(sectorPos);
			if (inReach != wasInReach)
			{
				wasInReach = inReach;
				// Invalidation happens only when the reach state flips, so the changed attack box
				// type from GetAttackBoxType is picked up.
				Scene.Scene2d.Active.CollisionManager.InvalidateGameObject(this);
			}
		}

		public override Physic.CollisionMask GetAttackBoxType()
		{
			// A zero mask means the attack box hits nothing while no player is in reach.
			return wasInReach ? Physic.CollisionMask.Player : 0;
		}

		public override Scene.GameObjectGroup.GroupType GetGroupType()
		{
			return Scene.GameObjectGroup.GroupType.Enemy;
		}

		public override void CreateBody()
		{
			base.CreateBody();
			if (BodyComponent != null)
			{
				BodyComponent.CollideWithTiles = 0;
				// The body collides only with players and ignores tiles entirely.
				BodyComponent.CollideWith = CollisionMask.Player;
				BodyComponent.CollisionType = CollisionMask.pushableEnemy;
			}
		}

		public override void AttackBoxCollided(Engine.GameObject2d attackee)
		{
			base.AttackBoxCollided(attackee);
			if (attackee is Player)
			{
				((Player)attackee).IsPoisoned = true;
			}
		}

		public override void RenderEditor()
		{
			base.RenderEditor();
			if (Selected)
			{
				if (!MovingVertical && !MovementZone.IsEmpty)
				{
					// The editor preview faces the start direction, but only for horizontal
					// patrols with a zone.
					Animator.HorizontalFlipped = movingForward;
				}
				RenderBoxes(Position);
			}
		}

		/// <summary>
		/// Draws the patrol range as a one-pixel line, widened by the collision rect along the
		/// axis. For example, a zone with X -50 and Width 100, a pos.X of 200, and a collision rect
		/// with X -8 and Width 16 gives a line from X 142 with Width 116.
		/// </summary>
		private void RenderBoxes(Vector3 pos)
		{
			if (BodyComponent != null)
			{
				if (MovingVertical)
				{
					Rectangle zone = ParisMath.OffsetExt(MovementZone, pos);
					zone.Width = 1;
					zone.Y += BodyComponent.CollisionRect.Y;
					zone.Height += BodyComponent.CollisionRect.Height;
					Renderer.Singleton.DrawRectangle(zone, Color.Plum);
				}
				else
				{
					Rectangle zone = ParisMath.OffsetExt(MovementZone, pos);
					zone.Height = 1;
					zone.X += BodyComponent.CollisionRect.X;
					zone.Width += BodyComponent.CollisionRect.Width;
					Renderer.Singleton.DrawRectangle(zone, Color.Plum);
				}
			}
			Renderer.Singleton.DrawRectangle(Animator.GetAttackBox(), Color.Red);
		}

		#region State Idle

		private void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimationData.BlackholeAnimList.Size64;
						wasInReach = false;
						if (BodyComponent != null)
						{
							// The velocity is signed by direction. For example, a MovementSpeed of
							// 40 gives (40,0,0) forward on a horizontal patrol and (-40,0,0)
							// backward.
							BodyComponent.Displacement.MaxSpeed = ((movingForward ? MovementSpeed : -MovementSpeed) * MovementAxis);
							BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
						}

						// An empty zone means the object stands still and only turns to face a
						// player.
						if (MovementZone.IsEmpty)
						{
							BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
							BodyComponent.Displacement.Speed = Vector3.Zero;
						}
						break;
					}

				case FSM.StateStep.Tick:
					{
						// The timer is not clamped and keeps going below zero. Only its sign
						// matters.
						turnTimer -= deltaTime;
						if (turnTimer <= 0.0f &&
							Animator.CurrentAnimation == (int)AnimationData.BlackholeAnimList.Size64turn)
						{
							Animator.HorizontalFlipped = desiredHorizontalFlip;
							Animator.CurrentAnimation = (int)AnimationData.BlackholeAnimList.Size64;
						}

						// Facing a player applies only to vertical or stationary objects.
						// Horizontal patrols set their facing at each end turn instead.
						if (turnTimer <= 0.0f
							&& (MovingVertical || MovementZone.IsEmpty))
						{
							int targetID = EnemyManager.Singleton.FindTarget(Position2D, ParisMath.OffsetExt(new Rectangle(-1500, -1500, 3000, 3000), Position2D), true);
							// A result of 0xFF means FindTarget found no target.
							if (targetID != 0xFF)
							{
								Player player = EnemyManager.Singleton.GetPlayer(targetID);
								Vector3 diff = player.Position - this.Position;
								// The 32-unit dead zone keeps the object from flipping back and
								// forth while a player is nearly level with it horizontally.
								if (Math.Abs(diff.X) > 32)
								{
									// A turn starts only when facing away. Flipped is the facing
									// for a player to the right, since desiredHorizontalFlip
									// becomes diff.X > 0, so flipped with the player on the left
									// triggers a turn.
									if ((diff.X < 0 && Animator.HorizontalFlipped)
										|| (diff.X > 0 && !Animator.HorizontalFlipped))
									{
										Animator.CurrentAnimation = (int)AnimationData.BlackholeAnimList.Size64turn;
										desiredHorizontalFlip = diff.X > 0;
										turnTimer = 0.12f;
									}
								}
							}
						}
						

						if (!MovementZone.IsEmpty)
						{
							// A zero MaxSpeed marks the pause at a zone end.
							if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
							{
								pauseTimer += deltaTime;
								if (pauseTimer > PauseDuration)
								{
									// movingForward was already toggled at the end, so movement
									// resumes in the opposite direction.
									BodyComponent.Displacement.MaxSpeed = ((movingForward ? MovementSpeed : -MovementSpeed) * MovementAxis);
									BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
								}
							}
							else if (MovingVertical)
							{
								// Ends are measured from the zone around InitialPosition, not from
								// the current position.
								if ((movingForward && Position.Y >= ParisMath.OffsetExt(MovementZone, InitialPosition).Bottom) || (!movingForward && Position.Y <= ParisMath.OffsetExt(MovementZone, InitialPosition).Top))
								{
									// The clamp removes the overshoot from the last frame's
									// movement before stopping.
									Position = new Vector3(Position.X, ParisMath.Clamp(Position.Y, ParisMath.OffsetExt(MovementZone, InitialPosition).Top, ParisMath.OffsetExt(MovementZone, InitialPosition).Bottom), Position.Z);
									BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
									BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
									movingForward = !movingForward;
									pauseTimer = 0.0f;
								}
							}
							else
							{
								if ((movingForward && Position.X >= ParisMath.OffsetExt(MovementZone, InitialPosition).Right) || (!movingForward && Position.X <= ParisMath.OffsetExt(MovementZone, InitialPosition).Left))
								{
									Position = new Vector3(ParisMath.Clamp(Position.X, ParisMath.OffsetExt(MovementZone, InitialPosition).Left, ParisMath.OffsetExt(MovementZone, InitialPosition).Right), Position.Y, Position.Z);
									BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
									BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
									movingForward = !movingForward;
									pauseTimer = 0.0f;
									// Only horizontal patrols play the turn animation here. They
									// face the new direction, flipped when moving forward along
									// +X.
									Animator.CurrentAnimation = (int)AnimationData.BlackholeAnimList.Size64turn;
									desiredHorizontalFlip = movingForward;
									turnTimer = 0.12f;
								}
							}
						}
						break;
					}
			}
		}

		#endregion
	}
}

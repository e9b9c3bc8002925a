/*
 * Drives a flying enemy that hovers cloaked until a player is acquired, then uncloaks and steers
 * toward the player's last seen position. A finite state machine runs it through Idle, Fly, Turn,
 * Pause and Dead, and the state methods share private timers and the lastSeen point. Steering
 * never sets a velocity directly: each state writes a target MaxSpeed and an Acceleration rate,
 * and the body eases its speed toward them. The chase ends when the player stays unseen for
 * ChaseStopDelay seconds or when the berserker moves too little over a check interval. Reset must
 * run before the states, since it sets the collision masks, clears the timers and enters Idle.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    public class FlyingBerserker : Enemy
	{
		#region States
		/// <summary>
		/// Fly starts at the base enemy's Custom value, so these states follow the inherited ones
		/// without overlap; Custom equals Count so a subclass can append its own states after Turn
		/// and Pause.
		/// </summary>
		protected enum FlyingBerserkerStates
		{
			Fly = (int)EnemyStates.Custom,
			Turn,
			Pause,
			Count,
			Custom = Count
		}
		#endregion

		#region Properties
		public override bool FacePlayerOnStart
		{
			get { return true; }
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class"), Description("The speed to chase toward the player.")]
		public float FlySpeed { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("The rate to change the speed when chasing.")]
	    public float FlyAccel { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("The rate to change the speed when idle.")]
	    public float IdleAccel { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("Delay to stop chasing after the player.")]
	    public float ChaseStopDelay { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class"), Description("Delay to apply before chasing after uncloaking.")]
		public float ChaseWarningDuration { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class"), Description("The delay to wait before moving again after hurting the player.")]
		public float HurtPlayerDelay { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("The delay to wait before recalculating the chase direction.")]
	    public float DirectionChangeDelayMin { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("The delay to wait before recalculating the chase direction.")]
	    public float DirectionChangeDelayMax { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("Max spread in degrees to apply to chase direction.")]
	    public float DirectionRandomSpread { get; set; }
	    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
	    [Category("Class"), Description("Whether this enemy should respect obstructions and avoid chasing through walls.")]
	    public bool RespectObstructions { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class"), Description("The minimum distance needed to travel every TravelDistanceCheckInterval to continue chasing.")]
		public float TravelDistanceMinimumToKeepChasing { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class"), Description("The time between travel distance checks, used to possibly stop chasing early if the chaser can see you but gets stuck in a wall.")]
		public float TravelDistanceCheckInterval { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class"), Description("Opacity of the berserker when cloaked. 1f = opaque")]
		public float CloakOpacity
		{
			get { return cloakOpacity; }
			// Only editor mode tints the sprite at once; at run time the opacity is applied when
			// Idle is entered without a chase, or when the idle animation is restored after
			// cloaking.
			set
			{
				cloakOpacity = value;
				if (ContextManager.Singleton.EditorMode)
				{
					Animator.AnimColor = new Color( 1f, 1f, 1f, value);
				}
			}
		}

		protected override bool FallOnDeath
		{
			get { return false; }
		}

		protected override float SpreadForDebrisFX
		{
			get { return 6.2831855f; }
		}
		#endregion

		#region Members
		private float waitTimer;
	    private float updateDirectionTimer;
	    private Vector3 lastSeen;
	    private float chaseStopTimer;
	    private bool wasChasing;
		private float cloakOpacity = 1f;
		private float travelDistanceCheckTimer;
		private float travelDistance;
		private Vector3 prevPosition;
		#endregion

		#region Constructors, Init
		/// <summary>
		/// The view zone is 400 by 400 with its corner at -200, -200, so it is centred on the
		/// berserker and reaches 200 units in each direction.
		/// </summary>
		public FlyingBerserker()
		{
			FlySpeed = 40f;
			FlyAccel = 200f;
			// IdleAccel copies FlyAccel's value here (200), so both rates match unless one is
			// serialized differently.
			IdleAccel = FlyAccel;
			HurtPlayerDelay = 1.5f;
			viewDistance.Width = 400;
			viewDistance.Height = 400;
			viewDistance.X = -200;
			viewDistance.Y = -200;
			DirectionChangeDelayMin = 0.3f;
			DirectionChangeDelayMax = 1.5f;
			DirectionRandomSpread = 45;
			RespectObstructions = false;
			ChaseWarningDuration = 0.22f;
			ChaseStopDelay = 10f;
			CloakOpacity = 1f;
			TravelDistanceMinimumToKeepChasing = 10f;
			TravelDistanceCheckInterval = 0.5f;
		}

		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState(new FSM.State(StateFly));
			fsm.AddState(new FSM.State(StateTurn));
			fsm.AddState(new FSM.State(StatePause));
		}

		public override void Init()
		{
			base.Init();
			UpdateViewZone(ViewDistance);
		}

		public override void Reset()
		{
			base.Reset();

			// A zero MaxSpeed makes the body ease to a stop at the Acceleration rate instead of
			// halting at once.
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Speed = Vector3.Zero;
			BodyComponent.Displacement.Acceleration = new Vector3( FlyAccel, FlyAccel, 0f);
			BodyComponent.LinkIgnore = true;

			// With RespectObstructions off the body collides with nothing and flies through walls;
			// only the on branch also sets tile collision.
			if (RespectObstructions)
			{
				BodyComponent.CollideWith = CollisionMask.Solid;
				BodyComponent.CollideWithTiles = PlayfieldMask.Solid;
			}
			else
			{
				BodyComponent.CollideWith = CollisionMask.None;
			}

			waitTimer = 0.0f;
		    updateDirectionTimer = 0f;
			chaseStopTimer = 0f;
			// Setting lastSeen to the current position leaves no pending destination until the
			// player is actually seen.
			lastSeen = Position;
			wasChasing = false;
			ResetTravelDistance();

			fsm.SetState((byte) States.Idle);
		}
		#endregion

		#region Logic handling
		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			// Only a hit landed during Fly starts the pause; the message is still passed to the
			// base class in every case.
			if (messageType == ((int)MessageType.DidDamage) &&
					fsm.IsInState((byte)FlyingBerserkerStates.Fly))
			{
				waitTimer = HurtPlayerDelay;
				fsm.ChangeState((byte) FlyingBerserkerStates.Pause);
			}
			base.ProcessMessage(sender, messageType, param);
		}

		/// <summary>
		/// Checks if the berserker is inside actual tiles, so that it becomes able to trigger the sensors 
		/// when RespectObstructions is false.
		/// </summary>
		private bool IsInPhysicalTiles()
		{
			// The collision rectangle is local to the body, so it is offset by Position before
			// being tested against solid tiles.
			Rectangle rect = BodyComponent.CollisionRect;
			return Scene2d.Active.Playfield.CollisionLayer.HasCollidableTileOfType( PlayfieldMask.Solid, rect.OffsetExt( Position));
		}

		private void ResetTravelDistance()
		{
			travelDistanceCheckTimer = TravelDistanceCheckInterval;
			travelDistance = 0f;
		}

		/// <summary>
		/// Distance is summed each frame, and at each interval the sum is compared with the
		/// minimum; for example, with the defaults of 0.5 s and 10 units, a berserker stuck against
		/// a wall that moved 8 units in half a second has chaseStopTimer forced to ChaseStopDelay,
		/// so Fly's next direction check sends it to Idle.
		/// </summary>
		private void UpdateTravelDistance( float deltaTime)
		{
			travelDistance += (float)(prevPosition - BodyComponent.Position).Length();
			prevPosition = BodyComponent.Position;
			travelDistanceCheckTimer -= deltaTime;
			if (travelDistanceCheckTimer <= 0f)
			{
				if (travelDistance < TravelDistanceMinimumToKeepChasing)
				{
					chaseStopTimer = ChaseStopDelay;
				}
				ResetTravelDistance();
			}
		}
		#endregion

		#region Debug
		public override void RenderDebug()
		{
			base.RenderDebug();

			if (IsDead)
				return;

			// Draws a small red box at lastSeen, the point the berserker is currently steering
			// toward.
			Renderer.Singleton.DrawBox( new Rectangle( -3, -3, 6, 6).OffsetExt( lastSeen), Color.Red, 0f);
		}
		#endregion

		#region State methods
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);

			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// Coming back from a chase plays the cloak sound and animation; the cloak
					// opacity is applied later, once that animation finishes.
					if (wasChasing)
					{
						AudioManager.Singleton.PlaySound( (int) Data.SndID.SP_Chaser_Cloak, -1);
						Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01Cloak;
					}
					else
					{
						Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01Idle;
						Animator.AnimColor = new Color(1f, 1f, 1f, CloakOpacity);
					}
					wasChasing = false;
					// Idle clears the chase timers and zeroes MaxSpeed so the berserker drifts to
					// rest at IdleAccel.
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					BodyComponent.Displacement.Acceleration = new Vector3( IdleAccel, IdleAccel, 0f);
					lastSeen = Position;
					chaseStopTimer = 0f;
					updateDirectionTimer = 0f;
					travelDistanceCheckTimer = 0f;
					travelDistance = 0f;
					ResetTravelDistance();
					break;

				case FSM.StateStep.Update: {
					BodyComponent.FallThru = true;
					// When the cloak animation ends, the idle loop and the reduced opacity replace
					// it.
					if (Animator.Finished && Animator.CurrentAnimation != (int) AnimationData.Sp_chaser01AnimList.Chaser01Idle)
					{
						Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01Idle;
						Animator.AnimColor = new Color(1f, 1f, 1f, CloakOpacity);
					}

					// Wait!
					if (waitTimer > 0.0f)
					{
						waitTimer -= deltaTime;
						return;
					}

					// Pursue the player
					if (UpdateTarget( (!RespectObstructions || IsInPhysicalTiles())))
					{
						fsm.ChangeState((byte) FlyingBerserkerStates.Fly);
					}
				} break;

				case FSM.StateStep.Exit:
					// Leaving Idle restores full opacity, so the berserker is drawn opaque for the
					// whole chase.
					Animator.AnimColor = Color.White;
					break;
			}
		}

		public override void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateDead(stateStep, deltaTime);

			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// Dying stops all motion and hides the sprite, leaving only the spawned
					// explosion visible.
					BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
					Animator.Visible = false;
					GameFX.Spawn(GameFX.Types.Explosion, Position);
					break;
			}
		}

		public void StateFly(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// A fresh chase starts with the uncloak animation as a warning; steering waits
					// ChaseWarningDuration, and MaxSpeed stays at zero from Idle until then.
					if (!wasChasing)
					{
						Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01Uncloak;
						updateDirectionTimer = ChaseWarningDuration;
						// Both timers absorb the warning delay; with the default 0.22 s the stop
						// timer starts at -0.22, so an unseen player ends the chase after 10.22 s,
						// not 10, and the first travel check lands 0.72 s in.
						travelDistanceCheckTimer = TravelDistanceCheckInterval + ChaseWarningDuration;
						chaseStopTimer = -ChaseWarningDuration;
						AudioManager.Singleton.PlaySound((ParisMath.GetRandom((int) Data.SndID.SP_Chaser_UnCloak01,
								(int) Data.SndID.SP_Chaser_UnCloak02)), -1);

						Vector3 displacement = lastSeen - Position;
						// The sprite flips only when lastSeen lies on the side it is not facing.
						if (displacement.Length() > 0f &&
								(displacement.X < 0f && IsFacingRight || displacement.X > 0f && !IsFacingRight))
							{ Animator.HorizontalFlipped = displacement.X < 0f; }
					}
					else
					{
						// Re-entering from Turn skips the warning and sets the direction timer to
						// zero, so steering is recomputed on the first update.
						Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01ChasingIdle;
						updateDirectionTimer = 0f;
					}
					wasChasing = true;
					BodyComponent.Displacement.Acceleration = new Vector3( FlyAccel, FlyAccel, 0f);
					break;

				case FSM.StateStep.Update:
					BodyComponent.FallThru = true;
					updateDirectionTimer -= deltaTime;
					chaseStopTimer += deltaTime;
					
					UpdateTarget( (!RespectObstructions));
					UpdateTravelDistance( deltaTime);

					// While the player is in view the stop timer stays at zero and lastSeen
					// follows the centre of the player's vulnerability box.
					if (IsTargetInViewZone())
					{
						chaseStopTimer = 0f;
						lastSeen = GetTargetPlayer().GetVulnerabilityBox().Center.ToVector3();
					}

					if (Animator.Finished && Animator.CurrentAnimation != (int) AnimationData.Sp_chaser01AnimList.Chaser01ChasingIdle)
					{
						Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01ChasingIdle;
					}

					// Stopping, turning and steering are only decided when the random direction
					// delay runs out, not on every frame.
					if (updateDirectionTimer <= 0f)
					{
						// The give-up check comes before steering, so a forced stop from the
						// travel check takes effect here.
						if (chaseStopTimer >= ChaseStopDelay)
						{
							fsm.ChangeState((byte) States.Idle);
							break;
						}

                        Vector3 displacement = lastSeen - Position;
                        if (displacement.Length() > 0f)
                        {
                            // A target behind the berserker sends it to Turn, which halts, plays
                            // the turn animation and flips the sprite before Fly resumes.
                            if (displacement.X < 0f && IsFacingRight || displacement.X > 0f &&
                                !IsFacingRight && Animator.CurrentAnimation !=
                                (int) AnimationData.Sp_chaser01AnimList.Chaser01Uncloak)
                            {
                                fsm.ChangeState((byte) FlyingBerserkerStates.Turn);
                                break;
                            }

                            // The delay is interpolated between min and max; if GetRandom returns
                            // 0.5 with the defaults, 0.5 * (1.5 - 0.3) + 0.3 = 0.9 s.
                            updateDirectionTimer = (float) ParisMath.GetRandom()*(DirectionChangeDelayMax -
                                DirectionChangeDelayMin) + DirectionChangeDelayMin;
                            if (RespectObstructions)
                            {
                                // Blocked sideways against the direction of travel, or with the
                                // target straight above or below, the berserker steers purely
                                // vertically and re-aims four times sooner, for example 0.9 s
                                // becomes 0.225 s.
                                if (BodyComponent.PlayfieldCollision.X != 0f &&
                                    (Math.Sign(BodyComponent.PlayfieldCollision.X) == -Math.Sign(displacement.X) ||
                                    displacement.X == 0f))
                                {
                                    displacement.Y = displacement.Y*16f;
                                    displacement.X = 0f;
                                    updateDirectionTimer /= 4f;
                                }
                                else if (BodyComponent.PlayfieldCollision.Y != 0f)
                                {
                                    if (Math.Sign(BodyComponent.PlayfieldCollision.Y) == -Math.Sign(displacement.Y) ||
                                        displacement.Y == 0f)
                                    {
                                        displacement.X = displacement.X*16f;
                                        displacement.Y = 0f;
                                        updateDirectionTimer /= 4f;
                                    }
                                }
                            }
                            displacement.Normalize();

						// The random offset (GetRandom * 2 - 1) / 2 covers half the spread on each
						// side, so with 45 degrees the heading varies by up to 22.5 degrees either
						// way.
						float angle = ParisMath.Angle(displacement) +
								((float)(ParisMath.GetRandom() * 2 - 1))/2f *
								ParisMath.DegreeToRadian(DirectionRandomSpread);
						displacement = ParisMath.Vector3FromAngle(angle);

						// MaxSpeed receives a unit heading times FlySpeed; the body then
						// accelerates toward it at FlyAccel.
						BodyComponent.Displacement.MaxSpeed = displacement * FlySpeed;
                        }
					}
					break;

				case FSM.StateStep.Exit:
					TargetPlayerID = 255;
					break;
			}
		}

		public void StateTurn(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// The berserker halts while turning, but the stop timer and lastSeen keep
					// updating so the chase can still expire.
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					Animator.CurrentAnimation = (int) AnimationData.Sp_chaser01AnimList.Chaser01ChasingTurn;
					break;

				case FSM.StateStep.Update:
					chaseStopTimer += deltaTime;

					UpdateTarget( (!RespectObstructions));
					if (IsTargetInViewZone())
					{
						chaseStopTimer = 0f;
						lastSeen = GetTargetPlayer().GetVulnerabilityBox().Center.ToVector3();
					}

					if (Animator.Finished)
					{
						// The flip happens only after the turn animation ends, and Fly is
						// re-entered with wasChasing still true, so no second uncloak is played.
						Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
						fsm.ChangeState((byte) FlyingBerserkerStates.Fly);
					}
					break;
			}
		}

		public void StatePause(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// Pause is entered after hitting a player: motion eases to zero, lastSeen is
					// cleared to the current spot, and waitTimer already holds HurtPlayerDelay.
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					BodyComponent.Displacement.Acceleration = new Vector3( IdleAccel, IdleAccel, 0f);
					lastSeen = Position;
					chaseStopTimer = 0f;
					updateDirectionTimer = 0f;
					break;

				case FSM.StateStep.Update:
					BodyComponent.FallThru = true;

					// Wait!
					if (waitTimer > 0.0f)
					{
						waitTimer -= deltaTime;
						return;
					}

					// Pursue the player
					if (UpdateTarget( (!RespectObstructions || IsInPhysicalTiles())))
					{
						fsm.ChangeState((byte) FlyingBerserkerStates.Fly);
					}
					else
					{
						fsm.ChangeState((byte) States.Idle);
					}
					break;
			}
		}
		#endregion
	}
}

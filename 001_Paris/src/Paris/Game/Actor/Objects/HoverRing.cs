using System.ComponentModel;
using System.Linq;

using Paris;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Pickups;
using Paris.System.FSM;

using Microsoft.Xna.Framework;

namespace Paris.Game.Actor.Objects
{
	/// <summary>
	/// Platform to hover on, controlled by the platform messages.
	/// </summary>
	public class HoverRing : Actor2d, IFreezable
	{
		public enum HoverRingStates
		{
			Idle,
			Count,
		}

		#region Fields

		// Hovering variables
		float hoverTimer;
		float hoverPauseTimer;
		bool hoverDirection;

		// Destroy variables
		bool hide;
		bool stopped;
		Platform.SummonTypes summonType;
		float summonTimer;
		float summonDuration;
		Vector3 summonOrigin = Vector3.Zero;

		// Freeze variables
		float freezeTimer;
		bool freezePreviousRigidBodyState;

		#endregion // Fields

		#region Properties

		public override GameRenderPriority.GamePriority GamePriority
		{
			get { return GameRenderPriority.GamePriority.Doors; }
		}

		#region Hovering Properties

		/// <summary>
		/// The max speed to hover up and down.
		/// </summary>
		[Category("Class")]
		[Description("The max speed to hover up and down")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.CopyToClone)]
		public float HoverSpeed { get; set; }

		/// <summary>
		/// Hover acceleration.
		/// </summary>
		[Category("Class")]
		[Description("The rate of change of the hover speed")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.CopyToClone)]
		public float HoverAccel { get; set; }

		/// <summary>
		/// Timer used for hover pausing in order to reverse the direction.
		/// </summary>
		[Category("Class")]
		[Description("Time to pause movement before reversing starts.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.CopyToClone)]
		public float HoverPauseDuration { get; set; }

		/// <summary>
		/// How long before setting the pause timer and reversing the hover direction.
		/// </summary>
		[Category("Class")]
		[Description("Time to move up before pausing and the hover direction reverses.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.CopyToClone)]
		public float HoverReverseDuration { get; set; }

		#endregion // Hovering Properties

		#endregion // Properties

		#region Initializing

		/// <summary>
		/// Constructor
		/// </summary>
		public HoverRing( )
		{
			HoverSpeed = 30;
			HoverAccel = 12;
			HoverPauseDuration = 0.8f;
			HoverReverseDuration = 1;
		}

		#endregion // Initializing

		#region Loading/Unloading

		/// <summary>
		/// Initialize all data and components
		/// </summary>
		public override void Init( )
		{
			base.Init( );
		}

		/// <summary>
		/// Adds the links between the messages and their handlers.
		/// </summary>
		protected override void AddMessageLinks( )
		{
			base.AddMessageLinks();

			LinkMessage( (int)MessageType.PlatformsStartMoving );
			LinkMessage( (int)MessageType.PlatformsHideImmediately );
			LinkMessage( (int)MessageType.PlatformsSummon );
			LinkMessage( (int)MessageType.PlatformsDestroy );
		}

		/// <summary>
		/// Resets the data and components.
		/// </summary>
		public override void Reset( )
		{
			base.Reset( );

			hide = false;
			stopped = false;
			hoverTimer = 0.0f;
			// Starting the pause at a random point in [0, 2 * HoverPauseDuration) desynchronizes
			// rings that reset together, so they do not bob in lockstep.
			hoverPauseTimer = ParisMath.GetRandom( 0, HoverPauseDuration * 2 );
			hoverDirection = false;
			summonType = Platform.SummonTypes.None;
			summonTimer = 0.0f;
			summonDuration = 0.0f;
			summonOrigin = Vector3.Zero;

			fsm.SetState( (byte)HoverRingStates.Idle );
		}

		/// <summary>
		/// Uninitializes all data and components
		/// </summary>
		public override void Uninit( )
		{
			base.Uninit( );
		}

		/// <summary>
		/// Called when the scene is suspended.
		/// </summary>
		public override void OnSuspendScene( )
		{
			base.OnSuspendScene( );

			// A ring without a body has nothing registered with the collision manager, so the
			// reset and invalidation are skipped for it.
			if( BodyComponent != null )
			{
				Reset();

				// After Reset the cached collision data for this object and its body is stale, so
				// both are invalidated before the scene resumes.
				Scene2d.Active.CollisionManager.InvalidateGameObject( this );
				Scene2d.Active.CollisionManager.InvalidateRigidBody( BodyComponent );
			}
		}

		/// <summary>
		/// Add new states in order to perform more complex actions.
		/// </summary>
		protected override void AddStates( )
		{
			base.AddStates( );

			fsm.AddState( new FSM.State( StateIdle ) );
		}

		/// <summary>
		/// Creates the rigid body and sets its collision masks.
		/// </summary>
		public override void CreateBody( )
		{
			base.CreateBody();

			BodyComponent.CollisionType = CollisionMask.Rail | CollisionMask.Platform;
			BodyComponent.CollideWith = CollisionMask.Player;
			BodyComponent.CollideWithTiles = PlayfieldMask.None;
		}

		#endregion // Loading/Unloading

		#region Updating

		/// <summary>
		/// Indicates what kind of object this is.
		/// </summary>
		public override GameObjectGroup.GroupType GetGroupType( )
		{
			return GameObjectGroup.GroupType.Foreground;
		}

		/// <summary>
		/// Method to refactor collision code. This method is called when a collision with game object is detected.
		/// </summary>
		/// <param name="childBody">The body component that detected the collision.</param>
		/// <param name="otherBody">The body component that caused the collision.</param>
		public override bool OnCollision( RigidBody childBody, RigidBody otherBody )
		{
			// Collision with a body that collides with the player mask.
			if( otherBody.Owner != null && ( otherBody.CollideWith & CollisionMask.Player ) == CollisionMask.Player && BodyComponent.Enabled )
			{
				// Hit the player every frame so long as collision is occurring.
				this.SendMessage( otherBody.Owner, (int)MessageType.HookAttached, new HookMessageInfo( childBody ) );
			}

			return base.OnCollision( childBody, otherBody );
		}

		/// <summary>
		/// Gets the attack box of the actor.
		/// </summary>
		/// <returns>A Rectangle with the attack box.</returns>
		public override Rectangle GetAttackBox( )
		{
			return Rectangle.Empty;
		}

		/// <summary>
		/// Gets the collisions type used to determine actor's attack collisions.
		/// </summary>
		/// <returns>The type of the attack box</returns>
		public override CollisionMask GetAttackBoxType( )
		{
			return CollisionMask.None;
		}

		/// <summary>
		/// Gets the collisions type used to determine actor's vulnerability.
		/// </summary>
		/// <returns>The type of the attack box</returns>
		public override CollisionMask GetVulnerabilityType( )
		{
			return CollisionMask.None;
		}

		/// <summary>
		/// This is where the movement for the hovering platform is set.
		/// </summary>
		/// <param name="deltaTime">Time since last frame.</param>
		private void HandleMovement( float deltaTime )
		{
			// Pausing, moving up/down.
			if( hoverPauseTimer > 0 )
			{
				hoverPauseTimer -= deltaTime;

				if( hoverPauseTimer <= 0 )
				{
					hoverTimer = 0;
					hoverPauseTimer = 0;
					hoverDirection = !hoverDirection;

					// Set movement.
					BodyComponent.Displacement.MaxSpeed = ((hoverDirection == true) ? -1 : +1) * HoverSpeed * Vector3.UnitY;
					// Speed is zeroed so each new leg accelerates from rest toward the new max
					// speed.
					BodyComponent.Displacement.Speed = Vector3.Zero;
					BodyComponent.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
				}
				else
				{
					// While pausing, a zero max speed holds the ring still.
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					BodyComponent.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
				}
			}
			else
			{
				hoverTimer += deltaTime;

				// If moving up longer than hover reverse duration, hover reverse.
				if( hoverTimer >= HoverReverseDuration )
				{
					hoverPauseTimer = HoverPauseDuration;
				}
			}
		}

		/// <summary>
		/// Standard processing for a received message.
		/// </summary>
		/// <param name="sender">Who dispatched this message.</param>
		/// <param name="messageType">The message type.</param>
		/// <param name="param">An object with data specific for this message.</param>
		public override void ProcessMessage( ParisObject sender, int messageType, MessageExtraInfo param )
		{
			base.ProcessMessage( sender, messageType, param );

			switch( (MessageType)messageType )
			{
				case MessageType.PlatformsStartMoving:
					stopped = false;
					break;

				case MessageType.PlatformsHideImmediately:
					hide = true;
					stopped = true;
					break;

				case MessageType.PlatformsSummon:
					// The cast assumes a summon message always carries PlatformsSummonMessageInfo;
					// any other payload throws.
					PlatformsSummonMessageInfo summonInfo = (PlatformsSummonMessageInfo)param;
					summonType = Platform.SummonTypes.Summon;
					summonDuration = summonInfo.Duration;
					// summonTimer counts down from summonDuration and drives both the slide from
					// summonOrigin and the fade.
					summonTimer = summonDuration;
					summonOrigin = summonInfo.Origin;
					// A summon makes the ring visible again after a hide, but it leaves stopped as
					// it was.
					hide = false;
					break;

				case MessageType.PlatformsDestroy:
					// The cast assumes a destroy message always carries
					// PlatformsDestroyMessageInfo.
					PlatformsDestroyMessageInfo destroyInfo = (PlatformsDestroyMessageInfo)param;
					summonType = Platform.SummonTypes.Destroy;
					summonDuration = destroyInfo.Duration;
					summonTimer = summonDuration;
					break;
			}
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Render the actor
		/// </summary>
		public override void Render( )
		{
			if( hide )
			{
				return;
			}

			if( summonType == Platform.SummonTypes.Summon )
			{
				// A zero duration would divide by zero, so the interpolation is skipped and the
				// ring draws at its own position.
				if( summonTimer > 0 && summonDuration > 0 )
				{
					// lerp rises from 0 to 1 as the timer runs down; with a duration of 2 and 0.5
					// left it is 0.75, drawing the ring three quarters of the way from
					// summonOrigin to Position.
					float lerp = 1 - ParisMath.Clamp( summonTimer / summonDuration, 0.0f, 1.0f );

					Animator.SetPosition( ( 1 - lerp ) * summonOrigin + lerp * Position );
				}
			}

			base.Render();

			if( summonTimer > 0 && summonDuration > 0 && summonType != Platform.SummonTypes.None )
			{
				// The second pass draws the same frame in black with alpha from lerp; on summon it
				// fades from 255 to 0, revealing the ring.
				float lerp = ParisMath.Clamp( summonTimer / summonDuration, 0.0f, 1.0f );

				if( summonType == Platform.SummonTypes.Destroy )
				{
					// On destroy the overlay is inverted so it darkens from 0 to 255 as the timer
					// ends.
					lerp = 1 - lerp;
				}

				Color col = new Color( 0, 0, 0, (int)( 255 * lerp ) );

				Animator.Render( GetRenderPriority(), (int)Animator.CurrentAnimation, Animator.CurrentFrameID, 1, col );
			}
		}

		#endregion // Rendering

		#region Helpers

		/// <summary>
		/// Freeze the ring for a duration.
		/// </summary>
		/// <param name="duration">The time to stop moving for.</param>
		/// <param name="friendly">Whether this is from a friendly source.</param>
		public void Freeze( float duration, bool friendly )
		{
			if( duration > 0 )
			{
				if( friendly )
				{
					// A summoning or destroying ring ignores freezes, and only friendly sources
					// with a positive duration freeze it.
					if( summonType == Platform.SummonTypes.None )
					{
						// The displacement state is saved only on the first freeze; a refreeze
						// just extends the timer so the saved state is not overwritten with false.
						if( freezeTimer <= 0 )
						{
							freezePreviousRigidBodyState = BodyComponent.Displacement.Enabled;
							BodyComponent.Displacement.Enabled = false;
						}

						freezeTimer = duration;
					}
				}
			}
		}

		/// <summary>
		/// Update the actor, take care of all the processing.
		/// </summary>
		/// <param name="deltaTime">Time since last frame.</param>
		public override void Tick( float deltaTime )
		{
			// Frozen?
			if( freezeTimer > 0 && summonType == Platform.SummonTypes.None )
			{
				freezeTimer -= deltaTime;

				if( freezeTimer <= 0 )
				{
					// On thaw the saved state is restored rather than forced on, keeping a ring
					// that was already disabled disabled.
					BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;
				}

				// If on top of the ring, animate.
				if( Scene2d.Active.CollisionManager.IsContactedByAny( BodyComponent.GetCollisionAtWorldPos(), CollisionMask.Platform | CollisionMask.Rail, CollisionMask.Player, 1.0f ) )
				{
					Animator.CurrentAnimation = (int)AnimationData.HoverringAnimList.RingShake;
				}

				if( Animator.CurrentAnimation == (int)AnimationData.HoverringAnimList.RingShake )
				{
					Animator.Tick( deltaTime );
				}
			}
			else
			{
				base.Tick( deltaTime );

				// summonTimer goes negative once no summon is running; the checks elsewhere treat
				// values at or below zero as finished.
				summonTimer -= deltaTime;

				if( summonType == Platform.SummonTypes.Destroy && summonTimer < 0 )
				{
					// A destroy deactivates the ring only after its full fade has played.
					Active = false;
				}
			}
		}

		#endregion // Helpers

		#region FSM

		/// <summary>
		/// Hovering up and down unless stopped.
		/// </summary>
		public void StateIdle( FSM.StateStep stateStep, float deltaTime )
		{
			switch( stateStep )
			{
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = (int)AnimationData.HoverringAnimList.RingIdle;
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					break;

				case FSM.StateStep.Run:
					{
						// A stopped ring keeps its last speed settings and animation; movement
						// resumes only after PlatformsStartMoving.
						if( stopped == false )
						{
							// This is where the movement for the hovering platform is set.
							HandleMovement( deltaTime );

							// If the player is on the ring, use standing animation.
							if( Scene2d.Active.CollisionManager.IsContactedByAny( BodyComponent.GetCollisionAtWorldPos(), CollisionMask.Platform | CollisionMask.Rail, CollisionMask.Player, 1.0f ) )
							{
								Animator.CurrentAnimation = (int)AnimationData.HoverringAnimList.RingShake;
							}
							else if( Animator.Finished )
							{
								Animator.CurrentAnimation = (int)AnimationData.HoverringAnimList.RingIdle;
							}
						}
					}
					break;
			}
		}

		#endregion // FSM
	}
}

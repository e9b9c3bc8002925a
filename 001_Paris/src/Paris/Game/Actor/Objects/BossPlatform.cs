/*
 * BossPlatformHide sends Raised, Raising or PauseBeforeRaising into Closing, which disables the
 * body from animation frame 4 and moves to Closed when the animation finishes. BossPlatformRestore
 * acts only from Closing or Closed, entering the pause, after which Raising re-enables the body
 * from frame 3. Both messages are ignored while the WalkThroughWalls cheat is active. The
 * collision rect is mirrored to the left of the origin when the platform does not face right.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
	/// <summary>
	/// Boss cover that closes on BossPlatformHide and reopens on BossPlatformRestore after a 0.5 s
	/// pause. It is solid only while raised.
	/// </summary>
	class BossPlatform : Engine.Actor2d
	{
		#region FSM

		/// <summary>
		/// Keep this order in step with AddStates, which registers the handlers in the same
		/// sequence that the byte casts refer to.
		/// </summary>
		enum States
		{
			Raised,
			Closing,
			Closed,
			PauseBeforeRaising,
			Raising,
		}

		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState(new FSM.State(StateRaised));
			fsm.AddState(new FSM.State(StateClosing));
			fsm.AddState(new FSM.State(StateClosed));
			fsm.AddState(new FSM.State(StatePauseBeforeRaising));
			fsm.AddState(new FSM.State(StateRaising));
		}

		#endregion

		public override bool FaceRightOnStart
		{
			get
			{
				return base.FaceRightOnStart;
			}
			set
			{
				// Re-running AdjustCollisionBox mirrors the box as soon as the facing changes.
				base.FaceRightOnStart = value;
				AdjustCollisionBox();
			}
		}

		public void AdjustCollisionBox()
		{
			if (BodyComponent != null)
			{
				if (!base.IsFacingRight)
				{
					// The box is shifted left by its own width. For example, X 0 and Width 64
					// becomes X -64, so the box lies left of the origin.
					BodyComponent.CollisionRect = ParisMath.OffsetExt(this.CollisionBox, new Vector2(-CollisionBox.Width, 0));
				}
				else
				{
					BodyComponent.CollisionRect = CollisionBox;
				}
			}
		}

		public override void Init()
		{
			base.Init();
			BodyComponent.CollisionType = CollisionMask.GenericSolid;
			BodyComponent.PlayfieldType = PlayfieldMask.solid;
		}

		protected override void AddMessageLinks()
		{
			base.AddMessageLinks();
			LinkMessage((int)MessageType.BossPlatformHide);
			LinkMessage((int)MessageType.BossPlatformRestore);
		}

		public override void Reset()
		{
			base.Reset();
			// The body is re-enabled because a reset may happen while the platform is closed.
			BodyComponent.Enabled = true;
			pauseTimer = 0;
			fsm.SetState((byte)States.Raised);
		}

		public override void CreateBody()
		{
			base.CreateBody();
			// AdjustCollisionBox runs after the base creates the body, which it needs.
			AdjustCollisionBox();
		}

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			base.ProcessMessage(sender, messageType, param);
			switch (messageType)
			{
				case (int)MessageType.BossPlatformHide:
					{
						if (!CheatManager.Singleton.IsActive((int)CheatManager.Cheats.WalkThroughWalls)
							&& !fsm.IsInState((byte)States.Closing)
							&& !fsm.IsInState((byte)States.Closed))
						{
							fsm.ChangeState((byte)States.Closing);
						}
						break;
					}

				case (int)MessageType.BossPlatformRestore:
					{
						if (!CheatManager.Singleton.IsActive((int)CheatManager.Cheats.WalkThroughWalls)
							&& !fsm.IsInState((byte)States.Raising)
							&& !fsm.IsInState((byte)States.Raised)
							&& !fsm.IsInState((byte)States.PauseBeforeRaising))
						{
							fsm.ChangeState((byte)States.PauseBeforeRaising);
						}
						break;
					}
			}
		}

		#region State Raised

		private void StateRaised(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimationData.BossplatformAnimList.Raised;
						break;
					}
			}
		}

		#endregion

		#region State Closing

		private void StateClosing(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimationData.BossplatformAnimList.Closing;
						AudioManager.Singleton.PlaySound((int)Data.SndID.PlatformBossIN, -1);
						break;
					}

				case FSM.StateStep.Tick:
					{
						// The Enabled check makes this run once. The body stops being solid from
						// frame 4 of the closing animation.
						if (Animator.CurrentFrameID >= 4 
							&& BodyComponent.Enabled)
						{
							BodyComponent.Enabled = false;
							// Invalidation makes the collision manager pick up the body's new
							// Enabled state.
							Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
						}
						if (Animator.Finished)
						{
							fsm.ChangeState((byte)States.Closed);
						}
						break;
					}
			}
		}

		#endregion

		#region State Closed

		private void StateClosed(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimationData.BossplatformAnimList.Closed;
						break;
					}
			}
		}

		#endregion

		#region State PauseBeforeRaising

		private float pauseTimer;
		private const float PAUSE_BEFORE_RAISE_DURATION = 0.5f;
		private void StatePauseBeforeRaising(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					{
						// Zeroing on each entry gives every restore a full pause.
						this.pauseTimer = 0;
						break;
					}

				case FSM.StateStep.Tick:
					{
						this.pauseTimer += deltaTime;
						// At 60 ticks per second, the 0.5 s pause lasts about 30 ticks.
						if (this.pauseTimer >= PAUSE_BEFORE_RAISE_DURATION)
						{
							fsm.ChangeState((byte)States.Raising);
						}
						break;
					}
			}
		}
		#endregion

		#region State Raising

		private void StateRaising(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimationData.BossplatformAnimList.Raising;
						AudioManager.Singleton.PlaySound((int)Data.SndID.PlatformBossOUT, -1);
						break;
					}

				case FSM.StateStep.Tick:
					{
						// The body becomes solid again from frame 3 of the raising animation, once
						// only, because of the Enabled check.
						if (Animator.CurrentFrameID >= 3
							&& !BodyComponent.Enabled)
						{
							BodyComponent.Enabled = true;
							Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
						}
						if (Animator.Finished)
						{
							fsm.ChangeState((byte)States.Raised);
						}
						break;
					}
			}
		}

		#endregion
	}
}

/*
 * Runs a keeper actor that idles until a compass object sends it message 22. After a wait it moves
 * to an evenly spaced slot around that compass and spins there, faster and faster, leaving a trail
 * of fading afterimages. It then swings outward and in to the compass centre, starts the compass's
 * cutscene, and finally hides and deactivates itself. An FSM drives the sequence: Reset enters
 * Idle, ProcessMessage stores the compass and sets ready, and each state's PROCESS step advances
 * stateTimer and picks the next state. Tick saves animator snapshots into a ring buffer and Render
 * draws them behind the live sprite.
 */
using System;
using FSMState = Paris.System.FSM.FSM.State;
using FSMStateStep = Paris.System.FSM.FSM.StateStep;
using Paris;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Messaging;
using Paris.Game.Data;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Actor
{
	class BossGwarlockFinalShrineKeeper : Actor2d
	{
		public enum KeeperTypes
		{
			Keeper,
			GhostKeeper,
		}

		/// <summary>
		/// Five snapshots taken 0.02 s apart, so the trail covers about 0.1 s of motion.
		/// </summary>
		const int MOTION_BUFFER_SIZE = 5;
		const float MOTION_BUFFER_INTERVAL = 0.02f;

		const float WAIT_DURATION = 9;
		const float SPREAD_DURATION = 0.8f;
		const float SPREAD_RADIUS = 64;

		const int KEEPER_COUNT = 6;

		/// <summary>
		/// Spin speeds are in revolutions per second, because the angle moves by
		/// 2π·spinSpeed·deltaTime. Rising from 0.7 to 1.1 at 0.333 per second takes about 1.2 s.
		/// </summary>
		const float SPIN_SPEED_START = 0.7f;
		const float SPIN_SPEED_END = 1.1f;
		const float SPIN_ACCEL_DELAY = 1.0f;
		const float SPIN_ACCEL = 0.33333334f;

		const float SPIN_DURATION = 2.0f;

		/// <summary>
		/// Rush radius offsets in world units over time: pull in 8 for 0.5 s, swing out 40 for 1 s,
		/// hold for 1.5 s, then come in 32 more over 0.15 s.
		/// </summary>
		const float RUSH_PRE_FLING_INTENSITY = 8;
		const float RUSH_PRE_FLING_DURATION = 0.5f;
		const float RUSH_FLING_DURATION = 1.0f;
		const float RUSH_FLING_POST_PAUSE_DURATION = 1.5f;
		const float RUSH_FLING_INTENSITY = 32;
		const float RUSH_NORMAL_MOVE_DURATION = 0.15f;

		public enum States
		{
			Idle,
			Spread,
			Spin,
			Rush,

			Finished,
		}

		/// <summary>
		/// Only message 22 from a GoodEndingCompass sets this, and Idle does not count time until
		/// it is set, so compass is non-null in every later state.
		/// </summary>
		bool ready = false;

		/// <summary>
		/// Reset takes this modulo the current animation's frame count. An offset of 7 on a 4-frame
		/// animation starts on frame 3.
		/// </summary>
		[GameObjectAttributes]
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Starting frame offset, to give each keeper its own slightly desynchronized idle.")]
		public int StartingFrameOffset { get; set; }

		[GameObjectAttributes]
		[global::System.ComponentModel.Description("Starting animation")]
		[global::System.ComponentModel.Category("Instance")]
		public KeeperTypes KeeperType { get; set; }

		[GameObjectAttributes]
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Keeper's index position in the orbit around the compass.")]
		public int KeeperIndex { get; set; }

		/// <summary>
		/// Shared by every state and zeroed in each state's BEGIN step.
		/// </summary>
		float stateTimer = 0;

		InGameCutscene.GoodEndingCompass compass;

		/// <summary>
		/// Rush reuses spreadStartRadius to hold the radius it started from.
		/// </summary>
		float spreadStartRadius;
		float spreadStartAngle;

		/// <summary>
		/// Polar position around the compass, with the angle in radians. The angle decreases while
		/// spinning.
		/// </summary>
		float radius;
		float angle;
		float spinSpeed;

		/// <summary>
		/// One afterimage snapshot. Reset sets both IDs to -1, and Render skips slots marked that
		/// way.
		/// </summary>
		class MotionBufferItem
		{
			public int AnimationID;
			public int FrameID;
			public Vector2 Position2D;
			public bool HorizontalFlipped;

			public void Reset()
			{
				AnimationID = -1;
				FrameID = -1;
			}
		}

		/// <summary>
		/// motionBufferOffset is the next slot to overwrite, which is also the oldest snapshot.
		/// </summary>
		MotionBufferItem[] motionBufferItems = new MotionBufferItem[MOTION_BUFFER_SIZE];
		int motionBufferOffset = 0;
		float motionBufferTimer = 0;
		bool motionBufferActive = false;

		public BossGwarlockFinalShrineKeeper()
		{
		}

		public override GameRenderPriority.GamePriority GamePriority { get { return GameRenderPriority.GamePriority.LargeFX; } }

		public override void Init()
		{
			base.Init();

			GameObjectPoolManager.Singleton.AddPool("Pickup\\Pickup");
			
			GameFX.AllocateFX(GameFX.Types.KeeperAppear, 1);

			// The items are created only here, and Reset only clears them, so Init must run before
			// Reset.
			for (int i = 0; i < motionBufferItems.Length; ++i)
			{
				motionBufferItems[i] = new MotionBufferItem();
			}
		}

		protected override void AddMessageLinks()
		{
			base.AddMessageLinks();

			// Subscribes to message 22, the one ProcessMessage uses to receive the compass.
			LinkMessage(22);
		}

		public override void Reset()
		{
			base.Reset();

			ready = false;
			compass = null;

			stateTimer = 0;

			ApplyStartingAnimation();

			Animator.CurrentFrameID = StartingFrameOffset % Animator.CurrentAnimationFrameCount;

			motionBufferTimer = 0;
			motionBufferOffset = 0;
			for (int i = 0; i < motionBufferItems.Length; ++i)
			{
				motionBufferItems[i].Reset();
			}
			motionBufferActive = false;

			fsm.SetState((byte)States.Idle); // default state on init

		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSMState(StateIdle));
			fsm.AddState(new FSMState(StateSpread));
			fsm.AddState(new FSMState(StateSpin));
			fsm.AddState(new FSMState(StateRush));

			fsm.AddState(new FSMState(StateFinished));
		}

		/// <summary>
		/// Any KeeperType other than the two listed leaves the current animation unchanged.
		/// </summary>
		public void ApplyStartingAnimation()
		{
			switch (KeeperType)
			{
				case KeeperTypes.Keeper:
					{
						Animator.CurrentAnimation = 52;
					}
					break;
				case KeeperTypes.GhostKeeper:
					{
						Animator.CurrentAnimation = 51;
					}
					break;
			}
		}

		public override void Render()
		{
			if (motionBufferActive)
			{
				int colorParam = 0;

				// Walks backwards from the write slot, so the newest snapshot is drawn first and
				// each older one is fainter. With 5 slots the alpha values are 140, 114, 88, 62
				// and 36. The loop ends after visiting the write slot itself, so every slot is
				// visited once.
				int itemIndex = motionBufferOffset;

				do
				{
					itemIndex = (itemIndex + motionBufferItems.Length - 1) % motionBufferItems.Length;

					MotionBufferItem item = motionBufferItems[itemIndex];

					if (item.AnimationID >= 0 && item.FrameID >= 0)
					{
						Animator.Render(item.Position2D, GetRenderPriority(), item.AnimationID, item.FrameID, 1, item.HorizontalFlipped, false,
							Color.FromNonPremultiplied((int)(160), (int)(205), (int)(204), (int)(140 - (colorParam * 130 / motionBufferItems.Length))));
					}

					++colorParam;
				} while (itemIndex != motionBufferOffset);
			}

			// Applying the animation on every editor frame lets a changed KeeperType show without
			// a Reset.
			if (ContextManager.Singleton.EditorMode)
			{
				ApplyStartingAnimation();
			}

			base.Render();
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			if (motionBufferActive)
			{
				// The timer starts at 0, so the first snapshot is taken on the first tick after
				// the trail turns on.
				motionBufferTimer -= deltaTime;

				if (motionBufferTimer < 0)
				{
					MotionBufferItem item = motionBufferItems[motionBufferOffset];
					item.AnimationID = Animator.CurrentAnimation;
					item.FrameID = Animator.CurrentFrameID;
					item.Position2D = Animator.Position2D;
					item.HorizontalFlipped = Animator.HorizontalFlipped;

					motionBufferOffset = (motionBufferOffset + 1) % motionBufferItems.Length;

					motionBufferTimer = MOTION_BUFFER_INTERVAL;
				}
			}
		}

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			base.ProcessMessage(sender, messageType, param);

			switch (messageType)
			{
				case 22:
					{
						if (sender is InGameCutscene.GoodEndingCompass)
						{
							compass = (InGameCutscene.GoodEndingCompass)sender;
							ready = true;
						}
						break;
					}
				default: break;
			}
		}

		void StateIdle(FSMStateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSMStateStep.BEGIN:
					{
						stateTimer = 0;
						break;
					}

				case FSMStateStep.PROCESS:
					{
						if (!ready) break;

						stateTimer += deltaTime;

						if (stateTimer >= WAIT_DURATION)
						{
							fsm.ChangeState((byte)States.Spread);
						}
						break;
					}
			}
		}


		void StateSpread(
			FSM.StateStep stateStep,
			float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.BEGIN:
					{
						stateTimer = 0;

						// Converts the current offset from the compass into a radius and angle so
						// the spread can blend from them.
						Vector3 spreadStartDelta = Position - compass.Position;
						spreadStartRadius = spreadStartDelta.Length();
						spreadStartAngle = ParisMath.Angle(Vector3.Normalize(spreadStartDelta));
						// Adds a full turn to angles below π. The starting direction is unchanged,
						// but this changes which way the linear blend below sweeps toward the slot
						// angle.
						if (spreadStartAngle < (float)global::System.Math.PI) spreadStartAngle += 2 * (float)global::System.Math.PI;

						AudioManager.Singleton.PlaySound((int)SndID.Warning02);
					}
					break;

				case FSM.StateStep.PROCESS:
					{
						stateTimer += deltaTime;

						float spreadProgress = ParisMath.Clamp(stateTimer / SPREAD_DURATION, 0, 1);
						// Blends linearly over 0.8 s toward slot angle KeeperIndex·2π/6 and radius
						// 64. For example, index 2 ends at 2π/3.
						angle = (1 - spreadProgress) * spreadStartAngle + spreadProgress * KeeperIndex * 2 * (float)global::System.Math.PI / 6;
						radius = (1 - spreadProgress) * spreadStartRadius + spreadProgress * SPREAD_RADIUS;
						Position = compass.Position + radius * ParisMath.Vector3FromAngle(angle);

						if (stateTimer >= SPREAD_DURATION)
						{
							fsm.ChangeState((byte)States.Spin);
						}
						break;
					}
			}
		}


		void StateSpin(
			FSM.StateStep stateStep,
			float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.BEGIN:
					{
						// These values equal the ones Spread ends on, so the keeper does not jump
						// when entering Spin.
						Animator.HorizontalFlipped = true;
						stateTimer = 0;
						angle = KeeperIndex * 2 * (float)global::System.Math.PI / 6;
						spinSpeed = SPIN_SPEED_START;
						radius = SPREAD_RADIUS;
					}
					break;

				case FSM.StateStep.PROCESS:
					{
						stateTimer += deltaTime;

						Position = compass.Position + radius * ParisMath.Vector3FromAngle(angle);

						angle -= 2 * (float)global::System.Math.PI * spinSpeed * deltaTime;

						// Acceleration starts after 1 s, so when Spin ends at 2 s the speed is
						// about 1.03 revolutions per second, still below the 1.1 cap.
						if (stateTimer >= 1)
						{
							spinSpeed = global::System.Math.Min(spinSpeed + SPIN_ACCEL * deltaTime, SPIN_SPEED_END);
						}

						// The afterimage trail turns on 0.2 s into the spin and stays on from then
						// on.
						if (stateTimer >= .2f)
						{
							motionBufferActive = true;
						}

						if (stateTimer >= SPIN_DURATION)
						{
							fsm.ChangeState((byte)States.Rush);
						}
						break;
					}
			}
		}

		void StateRush(
			FSM.StateStep stateStep,
			float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.BEGIN:
					{
						stateTimer = 0;
						// Normally 64, since Spin keeps the radius fixed.
						spreadStartRadius = radius;
					}
					break;

				case FSM.StateStep.PROCESS:
					{
						stateTimer += deltaTime;

						Position = compass.Position + radius * ParisMath.Vector3FromAngle(angle);

						angle -= 2 * (float)global::System.Math.PI * spinSpeed * deltaTime;
						// Keeps accelerating up to the cap for the first 3 s of the rush, then
						// slows back toward 0.7.
						if (stateTimer < 3)
						{
							spinSpeed = global::System.Math.Min(spinSpeed + SPIN_ACCEL * deltaTime, SPIN_SPEED_END);
						}
						else
						{
							spinSpeed = global::System.Math.Max(spinSpeed - SPIN_ACCEL * deltaTime, SPIN_SPEED_START);
						}

						float preFlingProgress = ParisMath.Clamp(stateTimer / RUSH_PRE_FLING_DURATION, 0, 1);
						float flingProgress = ParisMath.Clamp((stateTimer - RUSH_PRE_FLING_DURATION) / RUSH_FLING_DURATION, 0, 1);
						float normalMoveProgress = ParisMath.Clamp((stateTimer - RUSH_PRE_FLING_DURATION - RUSH_FLING_DURATION - RUSH_FLING_POST_PAUSE_DURATION) / RUSH_NORMAL_MOVE_DURATION, 0, 1);
						// Traced from a base of 64: 56 at 0.5 s, 96 from 1.5 s to 3.0 s, then
						// falling to 0 at 3.15 s, which puts the keeper on the compass centre.
						radius = ((1 - normalMoveProgress) * spreadStartRadius)
							+ (normalMoveProgress * -RUSH_FLING_INTENSITY)
							+ (flingProgress * (RUSH_FLING_INTENSITY + RUSH_PRE_FLING_INTENSITY))
							- (preFlingProgress * RUSH_PRE_FLING_INTENSITY);

						// The condition holds from 3.03 s until the state changes at 3.15 s, so
						// LaunchCutscene is called on every PROCESS frame in that window.
						if (stateTimer >= RUSH_PRE_FLING_DURATION + RUSH_FLING_DURATION + RUSH_FLING_POST_PAUSE_DURATION + 0.03f)
						{
							compass.LaunchCutscene();
						}

						if (stateTimer >= RUSH_PRE_FLING_DURATION + RUSH_FLING_DURATION + RUSH_FLING_POST_PAUSE_DURATION + RUSH_NORMAL_MOVE_DURATION)
						{
							fsm.ChangeState((byte)States.Finished);
						}
						break;
					}
			}
		}

		void StateFinished(
			FSM.StateStep stateStep,
			float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.BEGIN:
					{
						stateTimer = 0;
					}
					break;

				case FSM.StateStep.PROCESS:
					{
						// Comparing the old and new timer makes the hide run only on the frame
						// that crosses 0.5 s.
						float oldTimer = stateTimer;
						stateTimer += deltaTime;

						if (stateTimer >= 0.5f &&
							oldTimer < 0.5f)
						{
							Animator.Visible = false;
							Active = false;
						}

						break;
					}
			}
		}
	}
}

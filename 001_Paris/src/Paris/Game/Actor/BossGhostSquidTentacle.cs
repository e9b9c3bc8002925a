/*
 * Drives one boss tentacle through a five-state cycle: Idle, Warning, GoIntoAttack, Active,
 * Retracting. Reset hides it one animation frame below its placed position and stores that spot as
 * the retracted position. StartAttack then makes it rise to a warning offset, pause, sink back,
 * ease up to InitialPosition with debris and camera shake, hold, and retract to Idle. Every eased
 * move uses the shared stateDurationTimer and startPosition, which each state's Enter resets. A
 * move that crosses the static WaterVerticalPosition spawns one splash, and a freeze stops all
 * ticking except during retraction.
 */
namespace Paris.Game.Actor
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Linq;
	using global::System.Text;
	using global::System.Threading.Tasks;
	using Microsoft.Xna.Framework;
	using Paris.Damage;
	using Paris.Engine;
	using Paris.Engine.Audio;
	using Paris.Engine.Context;
	using Paris.Engine.Graphics;
	using Paris.Engine.Physic;
	using Paris.Engine.Scene;
	using Paris.Game.Actor.Objects;

	class BossGhostSquidTentacle : Actor2d, IFreezable
	{
		public enum TentacleTypes
		{
			Tentacle01,
			Tentacle02,
			Tentacle03,
			[Browsable(false)]
			Count
		}

		public enum States
		{
			Idle,
			Warning,
			GoIntoAttack,
			Active,
			Retracting,
		}
		/// <summary>
		/// Time spent in the current state, or in the current warning sub-step. Each eased move
		/// divides it by that move's duration to get its easing fraction.
		/// </summary>
		float stateDurationTimer;
		/// <summary>
		/// Sub-step of the Warning state: 0 moves to warningPosition, 1 pauses there, 2 moves back
		/// to retractedPosition.
		/// </summary>
		int warningStep;
		/// <summary>
		/// Captured at the start of each eased move, so the ease begins where the tentacle really
		/// is, for example when Retract cuts into an attack halfway.
		/// </summary>
		Vector3 startPosition;
		Microsoft.Xna.Framework.Vector3 warningPosition;
		/// <summary>
		/// Only Reset assigns this, and only outside editor mode.
		/// </summary>
		Microsoft.Xna.Framework.Vector3 retractedPosition;
		/// <summary>
		/// Limits GenerateSplash to one call per move even though the water check runs every frame;
		/// each moving state clears it on Enter.
		/// </summary>
		bool splashed;

		/// <summary>
		/// While positive, Tick returns early, so the state machine and all timers stop.
		/// </summary>
		float freezeTimer;

		[Description("Which tentacle it is")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		public int TentacleIndex
		{
			get;
			set;
		}

		[Description("Type of tentancle (for visual)")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public TentacleTypes TentacleType
		{
			get;
			set;
		}

		[Description("Where to stop for the warning (magenta dot)")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Microsoft.Xna.Framework.Vector3 WarningOffset
		{
			get;
			set;
		}

		[Description("Time for tentacle to move up/down to Warning Position")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float TentacleWarningMoveDuration
		{
			get;
			set;
		}

		[Description("Time for tentacle to move up/down to Attack Position")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float TentacleAttackMoveDuration
		{
			get;
			set;
		}

		[Description("Time for tentacle to move up/down to Retracted Position")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float TentacleRetractedMoveDuration
		{
			get;
			set;
		}

		[Description("Where to stop for the warning (magenta dot)")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float TentacleWarningPauseDuration
		{
			get;
			set;
		}

		[Description("Time before it retracts once it’s up.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float TentacleActiveDuration
		{
			get;
			set;
		}

		/// <summary>
		/// Write-only. Each set builds a new DamageInfo from the given amount and sets DamageID to
		/// int.MinValue.
		/// </summary>
		public float RawDamage
		{
			set
			{
				attackBoxDmgInfo = new DamageInfo(this, value);
				attackBoxDmgInfo.DamageID = int.MinValue;
			}
		}

		public bool IsRetracted
		{
			get
			{
				// Compares squared distance so no square root is needed. A limit of 8 accepts
				// positions within about 2.83 units of retractedPosition.
				return Vector3.DistanceSquared(Position, retractedPosition) < 8.0f;
			}
		}

		/// <summary>
		/// Indexed by (int)TentacleType, so only the three real types have an entry; Count has
		/// none.
		/// </summary>
		static readonly int[] TENTACLES_ANIMS = { 1, 2, 3 };

		/// <summary>
		/// Static and shared by all tentacles. It is the line whose crossing triggers a splash and
		/// the Y coordinate where splashes spawn.
		/// </summary>
		public static float WaterVerticalPosition { get; set; }

		/// <summary>
		/// Durations are compared with summed deltaTime. With these defaults one full cycle lasts
		/// about 0.3 + 0.6 + 0.3 + 0.2 + 0.8 + 0.3 = 2.5 time units.
		/// </summary>
		public BossGhostSquidTentacle()
		{
			TentacleActiveDuration = 0.8f;
			TentacleAttackMoveDuration = 0.2f;
			TentacleRetractedMoveDuration = 0.3f;
			TentacleWarningMoveDuration = 0.3f;
			TentacleWarningPauseDuration = 0.6f;
		}

		public override void Init()
		{
			base.Init();

			// Pool sizes match the spawn counts: GoIntoAttack spawns four debris pieces and
			// GenerateSplash three splashes.
			GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_LONG, 4);
			GameObjectPoolManager.Singleton.AddPool(@"FX\SplashFX", 3);
		}

		protected override void AddStates()
		{
			fsm.AddState(new Paris.System.FSM.FSM.State(StateIdle));
			fsm.AddState(new Paris.System.FSM.FSM.State(StateWarning));
			fsm.AddState(new Paris.System.FSM.FSM.State(StateGoIntoAttack));
			fsm.AddState(new Paris.System.FSM.FSM.State(StateActive));
			fsm.AddState(new Paris.System.FSM.FSM.State(StateRetracting));
		}

		public override void CreateBody()
		{
			base.CreateBody();
			if (BodyComponent != null)
			{
				BodyComponent.CollisionType = CollisionMask.Target;
			}
		}

		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.Foe;
		}
		public override CollisionMask GetVulnerabilityType()
		{
			return CollisionMask.Target;
		}

		public override void Reset()
		{
			base.Reset();
			if (BodyComponent != null)
			{
				BodyComponent.Displacement.Enabled = false;
			}

			stateDurationTimer = 0.0f;
			splashed = false;

			// The animation must be set before the frame height is read below, because that height
			// sets how far the tentacle is hidden.
			Animator.CurrentAnimation = TENTACLES_ANIMS[(int)TentacleType];

			// Relative to InitialPosition, the placed spot, not to the lowered Position.
			warningPosition = InitialPosition + WarningOffset;

			if (!ContextManager.Singleton.EditorMode)
			{
				// Moves the tentacle down by one frame height. With the frame 40 high and Y at
				// 100, the retracted Y becomes 140.
				Position += new Vector3(0, Animator.CurrentFrame.rect.Height, 0);
				retractedPosition = Position;
			}

			fsm.ChangeState((byte)States.Idle);
		}

		public override void RenderDebug()
		{
			base.RenderDebug();
			Renderer.Singleton.DrawText(0, Position2D, TentacleIndex.ToString(), Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.Black);
		}

		public override void RenderEditor()
		{
			base.RenderEditor();

			Animator.CurrentAnimation = TENTACLES_ANIMS[(int)TentacleType];

			Renderer.Singleton.DrawText(0, Position2D, TentacleIndex.ToString(), Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.Black);
			// Draws the magenta dot named in WarningOffset's description, at Position plus
			// WarningOffset.
			Renderer.Singleton.DrawCircle(((Microsoft.Xna.Framework.Vector3)(this.Position + this.WarningOffset)).ToVector2(), 1f, Microsoft.Xna.Framework.Color.Magenta);
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.Entity;
		}

		public void StartAttack()
		{
			fsm.ChangeState((byte)States.Warning);
		}

		/// <summary>
		/// Re-entering Retracting would reset startPosition and the timer and restart the ease, so
		/// the call is ignored while already retracting.
		/// </summary>
		public void Retract()
		{
			if (fsm.CurrentState != (byte)States.Retracting)
			{
				fsm.ChangeState((byte)States.Retracting);
			}
		}

		/// <summary>
		/// A freeze is accepted only when the duration is positive, friendly is true and the
		/// tentacle is not retracting. It replaces any remaining time instead of adding to it.
		/// </summary>
		public void Freeze(float duration, bool friendly)
		{
			if (duration > 0.0f)
			{
				if (friendly)
				{
					if (!fsm.IsInState((byte)States.Retracting))
					{
						this.freezeTimer = duration;
					}
				}
			}
		}

		public override void Tick(float deltaTime)
		{
			// Retracting ignores the freeze and does not count it down, so leftover freeze time
			// takes effect again once the tentacle is back in Idle.
			if (freezeTimer > 0.0f && !fsm.IsInState((byte)States.Retracting))
			{
				freezeTimer -= deltaTime;
				return;
			}

			base.Tick(deltaTime);
		}

		void StateIdle(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case Paris.System.FSM.FSM.StateStep.Enter:
					break;

				case Paris.System.FSM.FSM.StateStep.Update:
					break;

				case Paris.System.FSM.FSM.StateStep.CheckTransition:
					break;

				case Paris.System.FSM.FSM.StateStep.Exit:
					break;
			}
		}

		void GenerateSplash()
		{
			// Places splashes at X offsets of -16, 0 and +16 around the tentacle. The middle one
			// uses animation 12 and the two sides use 13.
			for (int i = 0; i < 3; ++i)
			{
				FX fx = GameObjectPoolManager.Singleton.SpawnObject(@"FX\SplashFX", new Vector3(this.Position.X + ((i - 1) * 16), BossGhostSquidTentacle.WaterVerticalPosition, 0)) as FX;
				if (fx != null)
				{
					fx.Animator.CurrentAnimation = ((i == 1) ? 12 : 13);
					fx.SetPriorityOverride(0.0f);
				}
			}
		}

		void StateWarning(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case Paris.System.FSM.FSM.StateStep.Enter:
					{
						stateDurationTimer = 0.0f;
						warningStep = 0;
						startPosition = Position;
						splashed = false;

						AudioManager.Singleton.PlaySound(ParisMath.GetRandom(ParisMath.GetDefaultRandomStream(), 70, 73), -1);
						break;
					}

				case Paris.System.FSM.FSM.StateStep.Update:
					{
						switch (warningStep)
						{
							case 0: // Going to warning
								{
									// The fraction is elapsed time over duration; for example,
									// 0.15 of 0.3 gives 0.5. The timer grows after this switch, so
									// the last frame's fraction can go past 1.
									Position = ParisMath.EaseTo(startPosition, warningPosition, stateDurationTimer / this.TentacleWarningMoveDuration);

									if (!splashed && Position.Y < BossGhostSquidTentacle.WaterVerticalPosition)
									{
										this.GenerateSplash();
										splashed = true;
									}

									if (stateDurationTimer >= TentacleWarningMoveDuration)
									{
										stateDurationTimer = 0.0f;
										warningStep++;
									}
									break;
								}

							case 1: // Warning Pause
								{
									if (stateDurationTimer >= TentacleWarningPauseDuration)
									{
										// Takes the pause position as the start of the way back.
										startPosition = Position;
										stateDurationTimer = 0.0f;
										warningStep++;
									}
									break;
								}

							case 2: // Going back
								{
									// The way back reuses TentacleWarningMoveDuration, not the
									// retract duration.
									Position = ParisMath.EaseTo(startPosition, retractedPosition, stateDurationTimer / this.TentacleWarningMoveDuration);

									if (stateDurationTimer >= this.TentacleWarningMoveDuration)
									{
										fsm.ChangeState((byte)States.GoIntoAttack);
									}

									break;
								}
						}

						stateDurationTimer += deltaTime;
						break;
					}

				case Paris.System.FSM.FSM.StateStep.CheckTransition:
					{
						break;
					}
			}
		}

		void StateGoIntoAttack(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case Paris.System.FSM.FSM.StateStep.Enter:
					{
						splashed = false;
						stateDurationTimer = 0.0f;

						startPosition = Position;

						AudioManager.Singleton.PlaySound(67, -1);
						break;
					}

				case Paris.System.FSM.FSM.StateStep.Update:
					{
						// The attack rises to InitialPosition, the placed position.
						this.Position = ParisMath.EaseTo(startPosition, InitialPosition, stateDurationTimer / this.TentacleAttackMoveDuration);

						if (!splashed && Position.Y < WaterVerticalPosition)
						{
							GenerateSplash();
							splashed = true;
						}

						if (stateDurationTimer >= this.TentacleAttackMoveDuration)
						{
							// Spawns four debris pieces and applies one camera shake per piece.
							// Any random value other than 2 to 4 falls through to the same index
							// as 1.
							for (int i = 0; i < 4; i++)
							{
								int index;

								switch (ParisMath.GetRandom(1, 4))
								{
									case 1:
									default:
										{
											index = 31;
											break;
										}
									case 2:
										{
											index = 33;
											break;
										}
									case 3:
										{
											index = 2;
											break;
										}
									case 4:
										{
											index = 4;
											break;
										}
								}

								Scene2d.Active.ApplyGeneralCameraShake(new Microsoft.Xna.Framework.Vector2(3, 3), 0.2f);

								BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_LONG, @"2d\Animations\GameObjects\Objects\Breakables\Breakables", index, true, (float)150.0, (float)400.0, Position + new Vector3(0, 10, 0), ParisMath.Angle(Vector3.UnitY), (float)(Math.PI / 4), 0);
							}
							// Starts Active only after the burst, so the burst happens once per
							// attack.
							fsm.ChangeState((byte)States.Active);
						}

						stateDurationTimer += deltaTime;
						break;
					}

				case Paris.System.FSM.FSM.StateStep.CheckTransition:
					{
						break;
					}
			}
		}

		void StateActive(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case Paris.System.FSM.FSM.StateStep.Enter:
					{
						stateDurationTimer = 0.0f;
						break;
					}

				case Paris.System.FSM.FSM.StateStep.Update:
					{
						// Active does not move the tentacle. Unlike the moving states, it adds
						// time before the check.
						stateDurationTimer += deltaTime;

						if (stateDurationTimer >= this.TentacleActiveDuration)
						{
							fsm.ChangeState((byte)States.Retracting);
						}
						break;
					}

				case Paris.System.FSM.FSM.StateStep.CheckTransition:
					{
						break;
					}
			}
		}

		void StateRetracting(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case Paris.System.FSM.FSM.StateStep.Enter:
					{
						splashed = false;
						stateDurationTimer = 0.0f;

						startPosition = Position;
						break;
					}

				case Paris.System.FSM.FSM.StateStep.Update:
					{
						this.Position = ParisMath.EaseTo(startPosition, retractedPosition, stateDurationTimer / this.TentacleRetractedMoveDuration);

						// Going down, the splash and sound fire when Y first reaches the water
						// line instead of passing above it.
						if (!splashed && Position.Y >= BossGhostSquidTentacle.WaterVerticalPosition)
						{
							GenerateSplash();
							Paris.Engine.Audio.AudioManager.Singleton.PlaySound(69, -1);
							splashed = true;
						}

						if (stateDurationTimer >= this.TentacleRetractedMoveDuration)
						{
							// Idle does nothing until StartAttack is called again.
							fsm.ChangeState((byte)States.Idle);
						}

						stateDurationTimer += deltaTime;
						break;
					}

				case Paris.System.FSM.FSM.StateStep.CheckTransition:
					{
						break;
					}
			}
		}
	}
}

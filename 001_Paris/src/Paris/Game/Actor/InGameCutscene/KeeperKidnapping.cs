/*
 * Plays a kidnapping cutscene from a placed actor that owns a separate gwarlockAnim object. The
 * actor ticks and renders that object itself and places it at Position + GwarlockOffset. Once a
 * player exists, Idle starts a cutscene and camera override and waits AppearDelay. Appear swaps in
 * custom room music, shows Gwarlock and asks players for a surprised pose. Kidnap plays the
 * kidnapping animation and then the prekidnapping animation, switching this actor's own Animator
 * from animation 1 to 0 between them. PostKidnapWait hides Gwarlock for PostKidnapWaitDuration,
 * and Finished restores the saved music and ends the cutscene.
 */
using Paris.System.FSM;
using Microsoft.Xna.Framework;
using Paris.Game.Actor.Objects;
using Paris.Engine.Messaging;
using Paris.Engine;
using System.ComponentModel;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.AnimationData;
using Paris.Game.Data;

namespace Paris.Game.Actor.InGameCutscene
{
	public class KeeperKidnapping : Actor2d
	{
		/// <summary>
		/// Values are cast to byte for fsm calls, and AddStates registers the handlers in this same
		/// order.
		/// </summary>
		public enum KeeperKidnappingStates : int
		{
			Idle,
			Appear,
			Kidnap,
			PostKidnapWait,
			Finished,

			Count,
		}
		
		/// <summary>
		/// Compared against delayTimer, which StateIdle accumulates from entry, whether or not the
		/// intro message has been sent.
		/// </summary>
		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.ConstructorProperty)]
		[Description("Delay for gwarlock to appear.")]
		public float AppearDelay { get; set; }

		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.ConstructorProperty)]
		[Description("Delay before gwarlock kidnaps.")]
		public float KidnapDelay { get; set; }

		/// <summary>
		/// Measured from entering PostKidnapWait, when Gwarlock is hidden.
		/// </summary>
		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.ConstructorProperty)]
		[Description("Duration to wait after kindapping finishes before resuming gameplay.")]
		public float PostKidnapWaitDuration { get; set; }

		/// <summary>
		/// Applied through SetPosition in StateAppear and in RenderEditor.
		/// </summary>
		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.ConstructorProperty)]
		[Description("Offset of gwarlock relative to this.")]
		public Vector3 GwarlockOffset { get; set; }

		string gwarlockAnimSet = "";
		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.ConstructorProperty)]
		[Description("Animation set to use for gwarlock.")]
		public string GwarlockAnimationSet
		{
			get { return gwarlockAnimSet; }
			// The setter forwards the new path to gwarlockAnim right away, so an edit takes effect
			// on an object that already exists.
			set
			{
				gwarlockAnimSet = value;
				if (gwarlockAnim != null)
				{
					gwarlockAnim.AnimationSetPath = gwarlockAnimSet;
				}
			}
		}

		/// <summary>
		/// previousCustomMusic holds the room music saved in StateAppear, for StateFinished to put
		/// back.
		/// </summary>
		bool sentIntroMessage;
		string previousCustomMusic;
		float delayTimer;

		/// <summary>
		/// Created with this actor, so it is never null when the setter or Init reaches it.
		/// </summary>
		private AnimatedObject2d gwarlockAnim = new AnimatedObject2d();

		/// <summary>
		/// Defaults, compared against summed deltaTime values.
		/// </summary>
		public KeeperKidnapping()
		{
			AppearDelay = 1.5f;
			KidnapDelay = 1.5f;
			PostKidnapWaitDuration = 2.5f;
		}

		public override void Init()
		{
			base.Init();

			// The path is pushed again before Init so gwarlockAnim loads the configured set.
			gwarlockAnim.AnimationSetPath = GwarlockAnimationSet;
			gwarlockAnim.Init();
		}

		public override void Uninit()
		{
			base.Uninit();
		}

		public override void Reset()
		{
			base.Reset();

			gwarlockAnim.Reset();
			// RenderEditor leaves gwarlockAnim visible, so Reset hides it again before play.
			gwarlockAnim.Visible = false;

			Animator.CurrentAnimation = 1;

			sentIntroMessage = false;
			delayTimer = 0.0f;
			fsm.SetState((byte)KeeperKidnappingStates.Idle);
		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateAppear));
			fsm.AddState(new FSM.State(StateKidnap));
			fsm.AddState(new FSM.State(StatePostKidnapWait));
			fsm.AddState(new FSM.State(StateFinished));
		}

		public override void Render()
		{
			base.Render();
			// Drawn at this actor's render priority so Gwarlock layers with it.
			gwarlockAnim.Render(this.GetRenderPriority());
		}

		public override void RenderEditor()
		{
			base.RenderEditor();

			gwarlockAnim.Visible = true;
			// Editor preview of the prekidnapping pose at the offset, drawn more opaque (alpha
			// 224) when selected and fainter (112) when not.
			gwarlockAnim.AnimColor = Selected ? Color.FromNonPremultiplied(255, 255, 255, 224) : Color.FromNonPremultiplied(255, 255, 255, 112);
			gwarlockAnim.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedPrekidnapping;
			gwarlockAnim.SetPosition(Position + GwarlockOffset);
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			// gwarlockAnim is not advanced by anything else, so its Finished checks depend on this
			// tick.
			gwarlockAnim.Tick(deltaTime);
		}

		public void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						delayTimer = 0.0f;
					}
					break;
				case FSM.StateStep.Exec:
					{
						// Setup waits for at least one player and runs once per Reset.
						if (((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && !sentIntroMessage)
						{
							SendMessageAll((uint)MessageType.CutsceneStart, new CutsceneStartMessageInfo(60));
							SendMessageAll((uint)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo()
							{
								Target = null,
								CameraOffset = Vector2.Zero,
								OverrideDuration = 60

							});
							sentIntroMessage = true;
						}
						
						delayTimer += deltaTime;
						if (delayTimer >= AppearDelay)
						{
							fsm.ChangeState((byte)KeeperKidnappingStates.Appear);
						}
					}
					break;
			}
		}

		public void StateAppear(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						// The room's music is saved so StateFinished can restore it after the
						// swap.
						previousCustomMusic = Scene2d.Active.CustomRoomMusic;
						Scene2d.Active.CustomRoomMusic = "00_Flinthook_Death";

						gwarlockAnim.Visible = true;
						AudioManager.Singleton.PlaySound((int)SndID.Gwarlockappears);
						gwarlockAnim.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedAppear;
						gwarlockAnim.Replay();
						gwarlockAnim.SetPosition(Position + GwarlockOffset);

						// Players loop the surprised pose until PostKidnapWait asks for the
						// disappointed pose.
						SendMessageAll((uint)MessageType.CutscenePlayerAnimationRequested, new CutscenePlayerAnimationRequestedMessageInfo()
							{
								AnimationType = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Surprised,
								ShouldLoop = true
							});

						delayTimer = 0.0f;
					}
					break;
				case FSM.StateStep.Exec:
					{
						// Checking the animation id as well as Finished keeps the state from
						// leaving on a different animation's end.
						if (gwarlockAnim.CurrentAnimation == (int)GwarlockhoodAnimList.GwarlockhoodedAppear && gwarlockAnim.Finished)
						{
							fsm.ChangeState((byte)KeeperKidnappingStates.Kidnap);
						}

					}
					break;
			}
		}

		public void StateKidnap(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						AudioManager.Singleton.PlaySound((int)SndID.Gwarlockkidnapping);
						gwarlockAnim.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedKidnapping;

						delayTimer = 0.0f;
					}
					break;
				case FSM.StateStep.Exec:
					{
						// Two phases inside Exec: when the kidnapping animation ends, Gwarlock
						// switches to prekidnapping and this actor to animation 0; when that
						// animation ends, the state moves on.
						if (gwarlockAnim.CurrentAnimation == (int)GwarlockhoodAnimList.GwarlockhoodedKidnapping && gwarlockAnim.Finished)
						{
							gwarlockAnim.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedPrekidnapping;
							Animator.CurrentAnimation = 0;
						}
						else if (gwarlockAnim.CurrentAnimation == (int)GwarlockhoodAnimList.GwarlockhoodedPrekidnapping && gwarlockAnim.Finished)
						{
							fsm.ChangeState((byte)KeeperKidnappingStates.PostKidnapWait);
						}
					}
					break;
			}
		}

		public void StatePostKidnapWait(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						// Hides Gwarlock and restarts delayTimer for the PostKidnapWaitDuration
						// count.
						gwarlockAnim.Visible = false;
						delayTimer = 0;

						SendMessageAll((uint)MessageType.CutscenePlayerAnimationRequested, new CutscenePlayerAnimationRequestedMessageInfo()
							{
								AnimationType = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Disappointed,
								ShouldLoop = true
							});
					}
					break;
				case FSM.StateStep.Exec:
					{
						delayTimer += deltaTime;
						if (delayTimer >= PostKidnapWaitDuration)
						{
							fsm.ChangeState((byte)KeeperKidnappingStates.Finished);
						}
					}
					break;
			}
		}

		public void StateFinished(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						// Restores the saved music before ending the cutscene. Finished has no
						// Exec branch, so the actor stays here until Reset.
						Scene2d.Active.CustomRoomMusic = previousCustomMusic;
						AudioManager.Singleton.StopMusic(1.0f);

						SendMessageAll((uint)MessageType.CutsceneStop, null);
						SendMessageAll((uint)MessageType.CameraRestore, null);
					}
					break;
			}
		}
	}
}

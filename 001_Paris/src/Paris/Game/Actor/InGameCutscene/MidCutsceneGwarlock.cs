/*
 * Plays a short scripted reveal for a hooded character in four timed steps. It uses two animators:
 * the base Animator shows the hooded figure, and a second animator, loaded from the
 * UnhoodedAnimationSet path, shows the unhooded one. The steps run in order: wait, play base
 * animation 9 with a sound, hide the hooded figure and show the unhooded one, then wait and laugh.
 * The states share one timer that each state resets on entry. Tick and Render forward to both
 * animators every frame, so the hidden one keeps updating.
 */
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.System.FSM;
using Paris.Engine.Audio;

namespace Paris.Game.Actor.InGameCutscene
{
	class MidCutsceneGwarlock : Paris.Engine.Actor2d
	{
		/// <summary>
		/// The values are cast to byte to select FSM states, and they are listed in the same order
		/// that AddStates registers the four handlers.
		/// </summary>
		enum States
		{
			WaitToRemoveHood,
			RemoveHood,
			WaitToLaughUnhooded,
			LaughUnhooded
		}
		#region Folders
		#endregion

		#region Animations
		#endregion

		#region Audio
		#endregion

		#region VFX
		#endregion

		#region Fields
		#endregion

		#region Properties
		[Category("Class"), Description("Duration to wait to remove hood"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float WaitToRemoveHoodDuration { get; set; }
		[Category("Class"), Description("Duration to wait before laughing while unhooded"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float WaitToLaughUnhoodedDuration { get; set; }
		[Category("Class"), Description("Path to unhooded animation set for gwarlock"), 
		FilePath("2d\\Animations\\","JSON (.json)|*.json"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public string UnhoodedAnimationSet { get; set; }
		#endregion

		#region Members
		/// <summary>
		/// Every state sets this to zero on entry, so each wait is measured from the moment its
		/// state began.
		/// </summary>
		float introTimer = 0;
		/// <summary>
		/// Separate animator for the unhooded look. It is ticked and rendered alongside the base
		/// Animator, and only its Visible flag decides which figure shows.
		/// </summary>
		AnimatedObject2d unhoodedAnimator = new AnimatedObject2d();
		#endregion

		#region Init
		public MidCutsceneGwarlock()
		{
		}

		public override void Init()
		{
			base.Init();
			// The path is copied only here, so UnhoodedAnimationSet must be set before Init. A
			// later change to the property is not picked up unless Init runs again.
			unhoodedAnimator.AnimationSetPath = UnhoodedAnimationSet;
		}

		public override void Reset()
		{
			base.Reset();
			unhoodedAnimator.Visible = false;
			// The null check lets an actor without a body component reset as well.
			if (BodyComponent != null)
				BodyComponent.Enabled = false;
			fsm.SetState((byte)States.WaitToRemoveHood);
		}
		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState(new FSM.State(StateWaitToRemoveHood));
			fsm.AddState(new FSM.State(StateRemoveHood));
			fsm.AddState(new FSM.State(StateWaitToLaughUnhooded));
			fsm.AddState(new FSM.State(StateLaughUnhooded));
		}
		#endregion

		#region Render
		public override void Render()
		{
			base.Render();
			// The unhooded figure is mirrored opposite to the base animator and snapped to the
			// actor's Position every frame before it is drawn.
			unhoodedAnimator.HorizontalFlipped = !Animator.HorizontalFlipped;
			unhoodedAnimator.SetPosition(Position);

			unhoodedAnimator.Render();
		}
		#endregion

		#region Tick
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			unhoodedAnimator.Tick(deltaTime);
		}
		#endregion

		#region State Machine

		#region StateWaitToRemoveHood
		void StateWaitToRemoveHood(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.IN:
				introTimer = 0;
				Animator.Visible = true;
				Animator.CurrentAnimation = 3;
				unhoodedAnimator.Visible = false;
				break;

			case FSM.StateStep.TICK:
				introTimer += deltaTime;
				// With WaitToRemoveHoodDuration = 1.5, about 90 ticks of 1/60 s pass before the
				// hood comes off. A duration of zero or less leaves on the first tick.
				if (introTimer >= WaitToRemoveHoodDuration)	
				{
					fsm.ChangeState((byte)States.RemoveHood);
				}
				break;

			case FSM.StateStep.OUT:
				break;
			}
		}
		#endregion
		#region StateRemoveHood
		void StateRemoveHood(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.IN:
				introTimer = 0;
				AudioManager.Singleton.PlaySound(196, -1);
				Animator.CurrentAnimation = 9;
				break;

			case FSM.StateStep.TICK:
				// There is no timer here; the state lasts exactly as long as base animation 9
				// takes to report Finished.
				if (Animator.Finished)	
					fsm.ChangeState((byte)States.WaitToLaughUnhooded);
				break;

			case FSM.StateStep.OUT:
				break;
			}
		}
		#endregion
		#region StateWaitToLaughUnhooded
		void StateWaitToLaughUnhooded(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.IN:
				introTimer = 0;
				// This is the swap point: the hooded animator is hidden and the unhooded one takes
				// over, starting its own animation 9.
				Animator.Visible = false;
				unhoodedAnimator.Visible = true;
				unhoodedAnimator.CurrentAnimation = 9;
				break;

			case FSM.StateStep.TICK:
				introTimer += deltaTime;
				if (introTimer >= WaitToLaughUnhoodedDuration)	
				{
					fsm.ChangeState((byte)States.LaughUnhooded);
				}
				break;

			case FSM.StateStep.OUT:
				break;
			}
		}
		#endregion
		#region StateLaughUnhooded
		void StateLaughUnhooded(FSM.StateStep stateStep, float deltaTime)
		{
			switch(stateStep)
			{
			case FSM.StateStep.IN:
				introTimer = 0;
				unhoodedAnimator.CurrentAnimation = 38;
				break;

			case FSM.StateStep.TICK:				
				introTimer += deltaTime;
				// There is no exit from this state. Once 0.08 s have accumulated, animation 14 is
				// assigned again on every tick until something else changes state or Reset runs.
				if (introTimer >= 0.08f)
					unhoodedAnimator.CurrentAnimation = 14;
				break;

			case FSM.StateStep.OUT:
				break;
			}
		}
		#endregion

		#endregion
	}
}

/*
 * Provides the base for characters a player can walk up to and interact with. In Idle, each tick
 * checks every player's collision box against this NPC's box and asks any overlapping player to
 * focus on it. Focus changes toggle an action indicator, which is drawn in the overlay at the
 * NPC's position plus an offset. A PlayerInteract message stores the sender and moves the NPC to
 * Inactive, but only from Idle. The base class has no way back to Idle except Reset, so subclasses
 * leave Inactive themselves.
 */
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Engine.Messaging;
using Microsoft.Xna.Framework;
using Paris.Game.HUD;
using Paris.System.FSM;


namespace Paris.Game.Actor.NPC
{
	public class NPC : Actor2d, IInteractionTarget
	{
		/// <summary>
		/// Time given to the cutscene a player enters when talking to an NPC.
		/// </summary>
		protected const float CUTSCENE_PAUSE_DELAY = 60f;

		/// <summary>
		/// The player who last interacted; it stays null until the first PlayerInteract message.
		/// </summary>
		protected Player player;
        
        protected ActionIndicatorRenderer actionIndicator = new ActionIndicatorRenderer();

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Offset of the action indicator when this object is in focus by the player."), Category("Class")]
        public Vector2 ActionIndicatorOffset { get; set; }

		protected enum States
		{
			Idle = 0,
			Inactive,
			Count,
			/// <summary>
			/// Custom equals Count so that subclasses can number their own states after these.
			/// </summary>
			Custom = Count,
		}

		#region Game2dActor virtual methods
		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateInactive));
		}

		public override void Init()
		{
			base.Init();

			actionIndicator.Init();
		}

		public override void Reset()
		{
			base.Reset();

			actionIndicator.Reset();
			fsm.SetState((byte)States.Idle);
		}

        public override void LoseFocus()
        {
            base.LoseFocus();
        }

        public virtual void EnterFocus(Player player)
		{
			actionIndicator.Focused = true;			
		}

		public virtual void LeaveFocus()
		{
			actionIndicator.Focused = false;
		}

		public override void RenderOverlay()
		{
			base.RenderOverlay();

			float depth = 0;
			// The indicator is placed at the NPC's position plus the offset and drawn at depth 0.
			actionIndicator.Position2D = Position2D + ActionIndicatorOffset;
			actionIndicator.Render(depth);
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			actionIndicator.Tick(deltaTime);
		}

		protected virtual bool CanInteract()
		{
			// Only an idle NPC accepts interaction, so a second interact during Inactive is
			// ignored.
			return fsm.IsInState((byte)States.Idle);
		}
		#endregion

		#region IInteractionTarget methods
		public bool AutoInteract { get { return false; } }

		public void UpdateFocusDetection(float deltaTime)
		{
			// The collision box is read once per tick and tested against each player.
			Rectangle col = BodyComponent.GetCollisionAtWorldPos();

			PlayerSpawner manager = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
			/// Scan for every player
			foreach (Player player in manager.Players)
			{
				// Players without a body are skipped.
				if (player.BodyComponent != null)
				{
					if (player.BodyComponent.GetCollisionAtWorldPos().Intersects(col))
						player.RequestInteractionFocus(this);
				}
			}
		}
		#endregion

		#region GameObject2d methods
		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			switch (messageType)
			{
				case (int)MessageType.PlayerInteract:
					if (CanInteract())
					{
						// The sender is stored before the state changes, so the Inactive Init step
						// can use it.
						player = (Player)sender;
						fsm.ChangeState((byte)States.Inactive);
					}
					break;
			}
		}
		#endregion

		#region FSM states
		public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Tick:
				/// Detection
				UpdateFocusDetection(deltaTime);
				break;
			}
		}

		public virtual void StateInactive(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Init:
				break;
			}
		}
		#endregion
	}
}

// Engine stand-in: Actor2d, an animated game object with a body and a state machine.
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine.GameObject;
using Paris.Engine.Physic;
using Paris.System.FSM;

namespace Paris.Engine
{
	/// <summary>
	/// An animated object with a body (made by CreateBody from CollisionBox, moved by the scene's
	/// collision manager, and the object's position) and a state machine (whose states AddStates
	/// registers). Init makes both; Tick runs the state machine, Render draws the Animator and the
	/// current state.
	/// </summary>
	public class Actor2d : AnimatedGameObject, IObjectWithBodyComponent
	{
		private Rectangle collisionBox;

		/// <summary>
		/// The states of the actor; a class's states get their ids in the order AddStates adds
		/// them, after the ones its base classes add.
		/// </summary>
		protected FSM fsm = new FSM();

		public RigidBody BodyComponent { get; protected set; }

		/// <summary>
		/// The box of the body, relative to the position.
		/// </summary>
		public Rectangle CollisionBox
		{
			get { return collisionBox; }
			set
			{
				collisionBox = value;
				if (BodyComponent != null)
				{
					BodyComponent.CollisionRect = value;
				}
			}
		}

		/// <summary>
		/// The position is the body's while there is one.
		/// </summary>
		public override Vector3 Position
		{
			get { return BodyComponent != null ? BodyComponent.Position : base.Position; }
			set
			{
				base.Position = value;
				if (BodyComponent != null)
				{
					BodyComponent.Position = value;
				}
			}
		}

		/// <summary>
		/// Whether the actor's state goes to the other players of a network game this frame.
		/// </summary>
		public virtual bool ShouldUpdateNetwork
		{
			get { return false; }
		}

		/// <summary>
		/// Whether the state goes out in a packet that is sure to arrive.
		/// </summary>
		public virtual bool SendReliable
		{
			get { return false; }
		}

		public override void Init()
		{
			base.Init();
			CreateBody();
			AddStates();
		}

		public override void Uninit()
		{
			base.Uninit();
			fsm.Uninit();
			if (BodyComponent != null)
			{
				BodyComponent.Destroy();
				BodyComponent = null;
			}
		}

		public override void Reset()
		{
			base.Reset();
			if (BodyComponent != null)
			{
				BodyComponent.Reset();
				BodyComponent.Enabled = true;
				BodyComponent.Position = Position;
			}
		}

		public override void Tick(float deltaTime)
		{
			fsm.Tick(deltaTime);
			base.Tick(deltaTime);
		}

		public override void Render()
		{
			base.Render();
			fsm.Render();
		}

		/// <summary>
		/// Makes the body from CollisionBox, if the actor has none yet.
		/// </summary>
		public virtual void CreateBody()
		{
			if (BodyComponent == null)
			{
				BodyComponent = new RigidBody(this, CollisionBox);
				BodyComponent.Position = base.Position;
			}
		}

		/// <summary>
		/// Registers the actor's states in the state machine.
		/// </summary>
		protected virtual void AddStates()
		{
		}

		/// <summary>
		/// The actor stops being what a player interacts with.
		/// </summary>
		public virtual void LoseFocus()
		{
		}

		/// <summary>
		/// Writes the actor's state for the other players: its position.
		/// </summary>
		public virtual void WritePacket(BinaryWriter packetWriter)
		{
			packetWriter.Write(Position.X);
			packetWriter.Write(Position.Y);
		}

		/// <summary>
		/// Reads what WritePacket wrote; returns whether the packet was taken.
		/// </summary>
		public virtual bool ReadPacket(BinaryReader packetReader)
		{
			float x = packetReader.ReadSingle();
			float y = packetReader.ReadSingle();
			Position = new Vector3(x, y, Position.Z);
			return true;
		}
	}
}

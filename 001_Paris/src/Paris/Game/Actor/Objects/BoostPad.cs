/*
 * A floor pad that pushes a touching player away from the side they hit, at BoostSpeed. It holds
 * two bodies: the main solid body and a side sensor. OnCollision works out the push direction from
 * overlap depths and sends a Boost message carrying a reused BoostMessageInfo. When the player
 * answers with BoostAccepted carrying that same instance, the pad plays a woosh sound,
 * rate-limited by soundTimer, and starts animation 1. Tick returns the pad to animation 4 once
 * animation 1 finishes.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Paris.Game.Actor.Objects
{
	class BoostPad : Engine.Actor2d, IObjectWithMultipleBodyComponents
	{
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Category("Class")]
		[Description("The speed the boost pad will propel the player")]
		public float BoostSpeed { get; set; }

		public override GameRenderPriority.GamePriority GamePriority
		{
			get { return GameRenderPriority.GamePriority.InFrontPlayers; }
		}

		/// <summary>
		/// Index 0 is BodyComponent and index 1 is the side sensor. Reset, Uninit and RenderDebug
		/// all rely on this order.
		/// </summary>
		List<Engine.Physic.RigidBody> bodyComponents = new List<Engine.Physic.RigidBody>();
		public List<Engine.Physic.RigidBody> BodyComponents
		{
			get { return bodyComponents; }
		}
		
		private float soundTimer;
		private bool boostSent;
		/// <summary>
		/// This single instance is reused for every boost. ProcessMessage matches acceptances
		/// against it by reference.
		/// </summary>
		BoostMessageInfo boostMessage;

		public BoostPad()
		{
			BoostSpeed = 380;
		}

		public override void Init()
		{
			base.Init();
			// Clearing first keeps a repeated Init from adding extra bodies.
			bodyComponents.Clear();
			bodyComponents.Add(BodyComponent);
			Rectangle boosterSidesCollision = BodyComponent.CollisionRect;
			// Inflate(-8, 1) narrows the rect by 8 on each side and grows it by 1 above and below.
			// For example, 64x16 becomes 48x18.
			boosterSidesCollision.Inflate(-8, 1);
			bodyComponents.Add(new Engine.Physic.RigidBody(this, boosterSidesCollision));
		}

		protected override void AddMessageLinks()
		{
 			base.AddMessageLinks();
			LinkMessage((int)MessageType.BoostAccepted);
		}

		public override void Uninit()
		{
			base.Uninit();
			// Index 0 is skipped because it is BodyComponent. Destroyed entries are nulled, so
			// Reset's use of index 1 needs Init to run again.
			for (int i = 1; i < bodyComponents.Count; ++i)
			{
				if (bodyComponents[i] != null)
				{
					bodyComponents[i].Destroy();
					bodyComponents[i] = null;
				}
			}
		}

		public override void Reset()
		{
			base.Reset();
			BodyComponent.Enabled = true;
			BodyComponent.Displacement.Enabled = false;
			BodyComponent.LinkIgnore = true;
			BodyComponent.CollisionType = CollisionMask.GenericSolid | CollisionMask.Environment;
			BodyComponent.CollideWith = CollisionMask.Player;
			BodyComponent.PlayfieldType = PlayfieldMask.boostPad;
			BodyComponent.CollideWithTiles = 0;
			bodyComponents[1].Reset();
			bodyComponents[1].Enabled = true;
			bodyComponents[1].LinkIgnore = true;
			bodyComponents[1].Displacement.Enabled = false;
			// The sensor gets no collision or playfield type of its own and only reports contact
			// with players.
			bodyComponents[1].CollisionType = 0;
			bodyComponents[1].CollideWith = CollisionMask.Player;
			bodyComponents[1].PlayfieldType = 0;
			bodyComponents[1].CollideWithTiles = 0;
			// The sensor is placed at the actor's current position.
			bodyComponents[1].Position = this.Position;
			Animator.CurrentAnimation = 4;
			boostSent = false;
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.Object;
		}

		public override void RenderDebug()
		{
			base.RenderDebug();
			for (int i = 1; i < bodyComponents.Count; ++i)
			{
				bodyComponents[i].RenderDebug();
			}
		}

		public bool IsBodyVulnerable(int bodyIndex)
		{
			return false;
		}

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            MessageType mt = (MessageType)messageType;
            switch (mt)
            {
                case MessageType.BoostAccepted:
                    {
						// Only an acceptance of this pad's own pending boost is handled, matched
						// by reference.
						if (boostSent && param == boostMessage)
						{
							// soundTimer drops every Tick, so the woosh plays at most once per 0.2
							// s.
							if (soundTimer <= 0)
							{
								soundTimer = 0.2f;
								AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)Data.SndID.Woosh, (int)Data.SndID.Woosh2), -1);
							}
							if (Animator.CurrentAnimation != 1)
							{
								Animator.CurrentAnimation = 1;
							}
							// Clearing the flag means a duplicate acceptance of the same boost is
							// ignored.
							boostSent = false;
						}
                        break;
                    }
			}
        }

		public override bool OnCollision(Engine.Physic.RigidBody childBody, Engine.Physic.RigidBody otherBody)
		{
			Engine.GameObject2d other = otherBody.Owner;
			if (other != null && otherBody.Owner is Player)
			{
				CollisionManager CM = Scene2d.Active.CollisionManager;
				float hDepth = CM.GetHorizontalIntersectionDepth(childBody.Position, childBody.CollisionRect, otherBody.Position, otherBody.CollisionRect);
				float vDepth = CM.GetVerticalIntersectionDepth(childBody.Position, childBody.CollisionRect, otherBody.Position, otherBody.CollisionRect);

				Rectangle ccWorld = childBody.GetCollisionAtWorldPos();
				Rectangle otherCC = otherBody.GetCollisionAtWorldPos();

				Vector3 boostOrientation = Vector3.Zero;
				// A vertical overlap no larger than the horizontal one pushes along Y, opposite to
				// the sign of the vertical depth.
				if (Math.Abs(vDepth) <= Math.Abs(hDepth))
					boostOrientation = new Vector3(0, -Math.Sign(vDepth), 0);
				else
				{
					// A player box within 6 units of the top or bottom edge is still pushed
					// vertically. For example, with the pad top at 100, a player bottom at 104
					// satisfies 104 ≤ 106 and is pushed up, giving (0,-1,0).
					if (otherCC.Bottom <= ccWorld.Top + 6)
						boostOrientation = new Vector3(0, -1, 0);
					else if (otherCC.Top >= ccWorld.Bottom - 6)
						boostOrientation = new Vector3(0, 1, 0);
					else
						boostOrientation = new Vector3(-Math.Sign(hDepth), 0, 0);
				}

				// The orientation stays zero when the chosen depth is 0, and then no boost is
				// sent.
				if (boostOrientation != Vector3.Zero)
				{
					boostMessage = boostMessage != null ? boostMessage : new BoostMessageInfo();
					boostMessage.BoostDirection = boostOrientation;
					boostMessage.BoostSpeed = BoostSpeed;
                    boostSent = true;
                    SendMessage(other, (int)MessageType.Boost, boostMessage);
					return true;
				}
			}

			return false;
		}

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
			soundTimer -= deltaTime;
			// Animation 1 plays once, after which the pad returns to animation 4.
			if (Animator.CurrentAnimation == 1 && Animator.Finished)
			{
				Animator.CurrentAnimation = 4;
			}
        }
	}
}

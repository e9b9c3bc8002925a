/*
 * A player-thrown object that spirals outward around a centre point, hitting monsters and
 * projectiles and fading out after ten seconds or when killed. Throw arms it with the angle, owner
 * and damage, and the Idle state then advances the spiral each frame by steering the body onto the
 * next point. Every 0.02 seconds Idle also records an animation snapshot in an eight-slot ring
 * buffer, which Render draws as a fading tinted trail. Damage reports are forwarded to the owner.
 */
using System;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Game.Actor;
using Paris.Game.Actor.Projectiles;
using Paris.System;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
	public class SpinningBuddy: Actor2d, IDeflectable
	{
		private enum States
		{
			Idle,
			Dead,

			Count
		};

		/// <summary>
		/// Eight snapshots at 0.02 s apart give a trail about 0.16 s long.
		/// </summary>
		private const int MOTION_BUFFER_SIZE = 8;
		private const float MOTION_BUFFER_INTERVAL = 0.02f;

		private float localTimer;
		private float timeLeft;
		private float angle, rotationSpeed;
		private float distance, speed;
		private Vector3 origin;
		private Player owner;

		/// <summary>
		/// Ring buffer of afterimages, and motionBufferOffset is the next slot to overwrite.
		/// </summary>
		private MotionBufferItem[] motionBufferItems = new MotionBufferItem[MOTION_BUFFER_SIZE];
		private int motionBufferOffset;
		private float motionBufferTimer;

		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.MASK_MONSTER | CollisionMask.MASK_PROJECTILE;
		}

		public override CollisionMask GetVulnerabilityType()
		{
			return CollisionMask.MASK_PROJECTILE;
		}	

		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateDead));
		}

		public override void Init()
		{
			base.Init();

			for (int i = 0; i < motionBufferItems.Length; ++i) {
				// The items are created once here, so Reset and Kill can clear and reuse them.
				motionBufferItems[i] = new MotionBufferItem();
			}
		}

		public override void Reset()
		{
			base.Reset();

			timeLeft = 0;
			angle = rotationSpeed = distance = speed = 0;

			BodyComponent.CollideWith = CollisionMask.MASK_MONSTER | CollisionMask.MASK_PROJECTILE;
			BodyComponent.CollideWithTiles = PlayfieldMask.MASK_NONE;
			BodyComponent.CollisionType = CollisionMask.MASK_PLAYER_ATTACK | CollisionMask.MASK_PROJECTILE;
			BodyComponent.Displacement.Enabled = true;
			BodyComponent.Displacement.Acceleration = Vector3.Zero;
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Speed = Vector3.Zero;
			motionBufferTimer = 0;
			motionBufferOffset = 0;
			for (int i = 0; i < motionBufferItems.Length; ++i) {
				motionBufferItems[i].Reset();
			}

			// Reset clears all motion and the trail before re-entering Idle, so a pooled instance
			// starts with no leftover state.
			fsm.SetState((int)States.Idle);
		}

		public override void OnSuspendScene()
		{
			// the object should not survive through scenes
			base.OnSuspendScene();
			Active = false;
		}

		/// <summary>
		/// The damage info names the owner as the source of the 15 damage.
		/// </summary>
		public void Throw(float angle, Player owner)
		{
			this.angle = angle;
			this.owner = owner;
			Position = origin = ParisMath.ToVector3(owner.BodyComponent.GetCollisionAtWorldPos().Center);
			distance = 0;
			speed = 30;
			rotationSpeed = 90;
			attackBoxDmgInfo = new DamageInfo(owner, 15);
		}

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			base.ProcessMessage(sender, messageType, param);

			switch ((MessageType)messageType) {
			case MessageType.DidDamage:
				if (owner != null) {
					// Passes the hit on to the owner.
					SendMessage(owner, (int)MessageType.DidDamage, param);
				}
				break;
			}
		}

		public override void Render()
		{
			// render the image a few render before
			uint t = 0;
			int i = motionBufferOffset;
			// The index is stepped back before each read, so drawing starts at the newest snapshot
			// and ends at the oldest. Slots with negative IDs are skipped.
			do {
				i = (i + motionBufferItems.Length - 1) % motionBufferItems.Length;
				MotionBufferItem item = motionBufferItems[i];
				if (item.AnimationID >= 0 && item.FrameID >= 0) {
					Animator.Render(
						item.Position2D,
						GetRenderPriority(),
						item.AnimationID,
						item.FrameID,
						1,
						item.HorizontalFlipped,
						false,
						Color.FromNonPremultiplied(255, 76, 114, 160 - (int)(t * 150 / motionBufferItems.Length))
					);
				}
				++t;
			} while (i != motionBufferOffset);

			base.Render();
		}

		#region IDeflectable implementation
		public bool IsFriendly {
			get {
				return true;
			}
		}

		public bool KnifeCanDeflect {
			get {
				return false;
			}
		}

		public bool Deflect()
		{
			// Reports success without changing the object.
			return true;
		}

		public void Kill()
		{
			// Guards against a second kill that would replay the effect and sound.
			if (fsm.IsInState((int)States.Dead)) {
				return;
			}

			GameFX.Spawn(GameFX.Types.HitSolid, Position);
			AudioManager.Singleton.PlaySound(ParisMath.GetRandom(117, 120));

			// The trail is cleared so no afterimages are drawn while it dies.
			motionBufferOffset = 0;
			for (int i = 0; i < motionBufferItems.Length; ++i) {
				motionBufferItems[i].Reset();
			}

			fsm.ChangeState((int)States.Dead);
		}
		#endregion

		#region States
		public void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep) {
			case FSM.StateStep.Init:
				Animator.CurrentAnimation = 0;
				timeLeft = 10;
				break;

			case FSM.StateStep.Run: {
				// This stops the dir / deltaTime steps below from dividing by zero.
				if (deltaTime == 0) {
					break;
				}

				// Speed grows by 10 per second and rotation by 30 degrees per second up to 360.
				// Starting from Throw's 30 and 90, one second later they are about 40 and 120.
				speed += Math.Min(10 * deltaTime, 200);
				rotationSpeed = Math.Min(rotationSpeed + 30 * deltaTime, 360);
				distance += speed * deltaTime;
				angle += rotationSpeed * ParisMath.Deg2Rad * deltaTime;

				// The spiral centre is taken from InitialPosition each step, replacing the value
				// Throw set.
				origin = InitialPosition;
				Vector3 target = origin + ParisMath.Vector3FromAngle(angle) * distance;
				Vector3 dir = target - Position;
				BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
				// Setting speed to dir / deltaTime moves the body onto the target point in this
				// one step.
				BodyComponent.Displacement.Speed = dir / deltaTime;
				BodyComponent.Displacement.Acceleration = dir / deltaTime;

				motionBufferTimer -= deltaTime;
				if (motionBufferTimer < 0) {
					MotionBufferItem item = motionBufferItems[motionBufferOffset];
					item.AnimationID = Animator.CurrentAnimation;
					item.FrameID = Animator.CurrentFrameID;
					item.Position2D = Animator.Position2D;
					item.HorizontalFlipped = Animator.HorizontalFlipped;
					motionBufferOffset = (motionBufferOffset + 1) % motionBufferItems.Length;
					motionBufferTimer = MOTION_BUFFER_INTERVAL;
				}

				timeLeft -= deltaTime;

				if (timeLeft < 2) {
					if (Animator.BlinkType != AnimatedObject2d.BlinkTypes.AlphaBlend)
						Animator.BlinkType = AnimatedObject2d.BlinkTypes.AlphaBlend;
					// In the last two seconds the blink period shrinks with the time left, for
					// example 0.075 at one second left, so the blinking speeds up.
					Animator.BlinkTime = 0.15f * timeLeft/2;
				}

				if (timeLeft <= 0) {
					fsm.ChangeState((int)States.Dead);
				}
				break;
			}
			}
		}

		public void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep) {
			case FSM.StateStep.Init :
				BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
				BodyComponent.Displacement.Enabled = false;
				// A short 0.03 s blink before the object is hidden and deactivated.
				localTimer = 0.03f;
				break;

			case FSM.StateStep.Run :
				localTimer -= deltaTime;
				if (localTimer > 0) {
					if (Animator.BlinkType != AnimatedObject2d.BlinkTypes.AlphaBlend)
						Animator.BlinkType = AnimatedObject2d.BlinkTypes.AlphaBlend;
					Animator.BlinkTime = 0.15f * localTimer / 0.03f;
				} else {
					Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
					Animator.Visible = false;
					Active = false;
				}
				break;
			}
		}
		#endregion
	}
}

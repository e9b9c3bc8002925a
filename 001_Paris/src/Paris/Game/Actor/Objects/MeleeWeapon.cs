/*
 * Drives a short-lived melee hitbox that follows its owning Character. Start snaps the swing
 * direction to the nearest 45-degree step, arms a 0.2 s timer and places the body. While that
 * timer runs, Tick calls UpdateMelee every frame to move the body to the owner's position plus the
 * link offset and re-register it with the collision manager. PostTick applies rotation, flip and
 * the next swing animation on the first frame after Start. SetOwner and Reset must run before
 * Start, since Start dereferences the owner and UpdateMelee needs the ray that Reset allocates.
 */
#region

using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;

#endregion

namespace Paris.Game.Actor.Objects
{
	public class MeleeWeapon : AnimatedGameObject, IObjectWithBodyComponent
	{
		/// <summary>
		/// Supplies the position, collision body and facing that every swing is measured from.
		/// </summary>
		private Character owner;
		private float rawDamage;
		private RigidBody body;
		private float attackTimer;
		private float attackDelay;
		private bool justStarted;
		private int meleeIndex;
		private RayCastInfo ray;

		public MeleeWeapon()
		{
		}


		public override Vector3 Position
		{
			get { return base.Position; }
			set
			{
				base.Position = value;
				if (body != null)
				{
					body.Position = Position;
				}
			}
		}


		public float RawDamage
		{
			get { return rawDamage; }
		}
		

		public RigidBody BodyComponent
		{
			get { return body; }
		}

		public override void Init()
		{
			base.Init();
			body = new RigidBody(this, Rectangle.Empty);

			body.CollideWith = CollisionMask.PlayerCollider;
			body.CollideWithTiles = PlayfieldMask.Mask_0; // Off
			body.CollisionType = CollisionMask.AttackBox;
			impactAnim.AnimationSetPath = @"2d\Animations\GameObjects\Bullet\EnemyBullet\Enemybullet";
			impactAnim.Init();
		}

		public override void Reset()
		{
			base.Reset();

			Hide();

			impactAnim.Reset();

			// Reallocate
			if (ray == null)
			{
				// Allocated once and reused; UpdateMelee rewrites its start, end and test mask on
				// every call.
				ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.ALL, PlayfieldMask.Mask_4,
					CollisionMask.EnemyCollider);
				ray.IgnoreFallThru = false; // Fall thrus are ok to fall thru. ;)
			}
		}

		public override void Uninit()
		{
			base.Uninit();
			impactAnim.Uninit();
		}

		private Vector3 linkPos = Vector3.Zero;
		private Vector3 shotDir = Vector3.Zero;
		private Vector2 playfieldIntersection = Vector2.Zero;
		private AnimatedObject2d impactAnim = new AnimatedObject2d();

		public bool Ready
		{
			// Hide and every active swing frame refill attackDelay to 0.05, so Ready turns true
			// only about 0.05 s after a swing ends.
			get { return attackDelay <= 0.0f; }
		}

		public void Hide()
		{
			impactAnim.Visible = false;
			attackDelay = 0.05f;
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			impactAnim.Tick(deltaTime);

			if (attackDelay > 0.0f)
			{
				attackDelay -= deltaTime;
			}

			if (attackTimer > 0.0f)
			{
				// Keeps the delay topped up so Ready stays false for the whole swing.
				attackDelay = 0.05f;

				UpdateMelee();

				attackTimer -= deltaTime;
				if (attackTimer <= 0.0f)
				{
					Hide();
				}
			}
		}

		public override void PostTick(float deltaTime)
		{
			// check if we want to start
			if (justStarted)
			{
				Animator.Visible = true;

				// get angle
				var rad = ParisMath.Angle(shotDir);
				Animator.HorizontalFlipped = owner.Animator.HorizontalFlipped;

				if (Animator.HorizontalFlipped)
				{
					// A mirrored sprite already faces the other way, so half a turn is removed to
					// keep the rotated art on the shot direction.
					rad -= MathHelper.Pi;
				}

				// cycle between diagonals
				meleeIndex++;
				// The index is advanced before use and wraps to 0, so consecutive swings step
				// through all animations in turn.
				if (meleeIndex >= Animator.AnimationCount)
				{
					meleeIndex = 0;
				}

				Animator.Rotation = rad;
				Animator.CurrentAnimation = meleeIndex;
				Animator.CurrentFrameID = 0;
				Animator.Paused = false;

				justStarted = false;
			}
		}

		public void SetOwner(Character i_owner)
		{
			owner = i_owner;
		}

		public void StartPos(Vector3 i_vStartPos)
		{
			linkPos = i_vStartPos;
		}

		/// <summary>
		/// The angle is divided by PiOver4, rounded and multiplied back, so it snaps to a 45-degree
		/// multiple; for example, a ratio of 0.76 rounds to 1, giving one PiOver4 step.
		/// </summary>
		public void Start(Vector2 i_vDir, float i_damage)
		{
			// convert to 45 degrees
			i_vDir =
				ParisMath.Vector2FromAngle(
					(float) global::System.Math.Round(ParisMath.Angle(i_vDir)/ParisMath.PiOver4)*
					ParisMath.PiOver4);

			// A purely vertical swing drops the horizontal offset so the weapon lines up with the
			// owner horizontally.
			if (i_vDir.X == 0.0f)
			{
				linkPos.X = 0;
			}

			// calculate shoot dir
			shotDir = ParisMath.ToVector3(i_vDir);
			shotDir.Normalize();

			justStarted = true;
			// Stays hidden until PostTick sets rotation and animation, so no frame shows the
			// previous pose.
			Animator.Visible = false;

			attackTimer = 0.2f;
			attackBoxDmgInfo = new DamageInfo(owner, i_damage);

			// Move the weapon first time.
			UpdateMelee();
		}

		private void UpdateMelee()
		{
			// The link offset is relative to the owner and is re-added every frame, so the weapon
			// moves with its owner.
			var pos = linkPos + owner.Position;

			// calculate collision with playfield
			var rect = owner.BodyComponent.GetCollisionAtWorldPos();
			var vFrom = ParisMath.ToVector2(rect.Center);
			// The ray runs from the centre of the owner's body to a point one attack-box width
			// past the weapon along the shot direction.
			var vTo = ParisMath.ToVector2(pos + shotDir*Animator.GetAttackBox().Width);

			var dir = DirectionTests.NONE;


			// Only axes with a non-zero component are tested; a diagonal swing sets both flags.
			if (shotDir.X != 0)
			{
				dir |= DirectionTests.HORIZONTAL;
			}
			if (shotDir.Y != 0)
			{
				dir |= DirectionTests.VERTICAL;
			}

			ray.Start = vFrom;
			ray.End = vTo;
			ray.TestMask = dir;

			playfieldIntersection = Vector2.Zero;
			Scene2d.Active.CollisionManager.RayCast(ray, out playfieldIntersection);


			// update rigidbody
			Position = pos;

			body.Enabled = true;

			// set direction
			body.Displacement.Enabled = true;

			body.Displacement.Speed = (owner.IsFacingRight ? 1.0f : -1.0f)*new Vector3(1.4e-44f, 0, 0);
			body.Displacement.MaxSpeed = body.Displacement.Speed;

			// force a sort, and an update;
			Scene2d.Active.CollisionManager.InvalidateGameObject(this);
		}

		public override Rectangle GetAttackBox()
		{
			// The box exists only while the swing timer runs; otherwise an empty rectangle means
			// no hit.
			if (attackTimer > 0.0f)
			{
				// Generate
				var rect = Animator.GetAttackBox();

				return rect;
			}

			return Rectangle.Empty;
		}

		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.PlayerCollider;
		}

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			base.ProcessMessage(sender, messageType, param);
			var type = (MessageType) messageType;

			switch (type)
			{
				case MessageType.DidDamage:

					// short pause
					
					Scene2d.Active.DramaticPauseDuration = 0.04f;

					// The owner receives the same DidDamage message and parameters.
					SendMessage(owner, (int) MessageType.DidDamage, param);

					// Make impact
					impactAnim.Visible = true;
					impactAnim.CycleOnLastFrame = true;
					impactAnim.Rotation = Animator.Rotation;
					impactAnim.CurrentAnimation = 1;
					impactAnim.CurrentFrameID = 0;
					impactAnim.Paused = false;
					impactAnim.SetPosition(Position2D);

					break;
			}
		}

		public override float GetRenderPriority()
		{
			return 0.0f;
		}

		public DamageInfo GetDmgInfo()
		{
			var damage = RawDamage;

			var dmgInfo = new DamageInfo(owner, damage);
			return dmgInfo;
		}

		public override void RenderDebug()
		{
			base.RenderDebug();
			if (attackTimer > 0.0f)
			{
				Renderer.Singleton.DrawRectangle(GetAttackBox(), Color.Red);
			}
		}

		public override void Render()
		{
			// Outside a swing nothing is drawn, including the impact animation.
			if (attackTimer > 0.0f)
			{
				base.Render();
				impactAnim.Render();
			}
		}
	}
}

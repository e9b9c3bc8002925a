// Engine stand-in: GameCamera2d, a camera of a scene: what part of the world the screen shows, following a target.
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// A camera placed in a scene. Its position is the top left corner of the view, whose size in
	/// the world is Size divided by Zoom. Each Tick it moves toward its target (plus FollowOffset)
	/// as far as the target leaves the dead zone, at a speed that accelerates by Accel between
	/// MinSpeed and MaxSpeed, and stays within LockedZone when one is set; ForceReset makes it
	/// jump there at once. It shakes on demand and carries the fader that covers the view.
	/// </summary>
	public class GameCamera2d : GameObject2d
	{
		/// <summary>
		/// The area around the view's centre, relative to it, in which the target moves without
		/// moving the camera.
		/// </summary>
		public static readonly Rectangle CAMERA_DEAD_ZONE = new Rectangle(-16, -24, 32, 48);

		/// <summary>
		/// The movement settings of the camera during cutscenes.
		/// </summary>
		public const float CUTSCENE_MIN_SPEED_X = 60f;
		public const float CUTSCENE_MAX_SPEED_X = 240f;
		public const float CUTSCENE_ACCEL_X = 480f;

		public const float DEFAULT_MIN_SPEED = 0f;
		public const float DEFAULT_MAX_SPEED = 1200f;
		public const float DEFAULT_ACCEL = 2400f;

		private GameObject2d target;

		private float speed;

		private Vector2 shakeAmount;

		private float shakeTimer;

		private Vector2 shakeOffset;

		private static readonly global::System.Random shakeRandom = new global::System.Random();

		public GameCamera2d()
		{
			Size = Renderer.DEFAULT_SCREEN_SIZE;
			Zoom = 1f;
			Fader = new Fader();
			CustomDeadZone = Rectangle.Empty;
			MinSpeed = DEFAULT_MIN_SPEED;
			MaxSpeed = DEFAULT_MAX_SPEED;
			Accel = DEFAULT_ACCEL;
		}

		/// <summary>
		/// The size of the screen the camera fills.
		/// </summary>
		public Vector2 Size { get; set; }

		public float Zoom { get; set; }

		public Fader Fader { get; private set; }

		/// <summary>
		/// The heads-up display of the player this camera shows.
		/// </summary>
		public GameObject2d HUD { get; set; }

		/// <summary>
		/// Added to the target's position to get the point the camera centres on.
		/// </summary>
		public Vector2 FollowOffset { get; set; }

		/// <summary>
		/// A dead zone that replaces CAMERA_DEAD_ZONE while not empty.
		/// </summary>
		public Rectangle CustomDeadZone { get; set; }

		/// <summary>
		/// The area the view stays within while not empty.
		/// </summary>
		public Rectangle LockedZone { get; set; }

		/// <summary>
		/// An actor the view keeps in frame besides its target.
		/// </summary>
		public GameObject2d MustFrameActor { get; set; }

		/// <summary>
		/// Set to make the camera jump to its place on its next Tick instead of moving there.
		/// </summary>
		public bool ForceReset { get; set; }

		public float MinSpeed { get; set; }

		public float MaxSpeed { get; set; }

		public float Accel { get; set; }

		public GameObject2d Target
		{
			get { return target; }
		}

		public bool IsShaking
		{
			get { return shakeTimer > 0f; }
		}

		/// <summary>
		/// The size of the view in the world.
		/// </summary>
		public Vector2 ViewSize
		{
			get { return Zoom > 0f ? Size / Zoom : Size; }
		}

		/// <summary>
		/// The centre of the view.
		/// </summary>
		public Vector2 CenterPos
		{
			get { return Position2D + ViewSize / 2f; }
		}

		/// <summary>
		/// The part of the world the camera shows.
		/// </summary>
		public Rectangle ViewZone
		{
			get
			{
				Vector2 size = ViewSize;
				return new Rectangle((int)Position.X, (int)Position.Y, (int)size.X, (int)size.Y);
			}
		}

		/// <summary>
		/// Where the view is drawn from, shake included.
		/// </summary>
		public Vector2 ShakenPosition
		{
			get { return Position2D + shakeOffset; }
		}

		/// <summary>
		/// Follows target from now on; null stops following.
		/// </summary>
		public void SwitchTarget(GameObject2d newTarget)
		{
			target = newTarget;
			speed = MinSpeed;
		}

		/// <summary>
		/// Shakes the view by up to amount for duration seconds; a stronger shake replaces a weaker one.
		/// </summary>
		public void Shake(Vector2 amount, float duration)
		{
			if (amount.LengthSquared() >= shakeAmount.LengthSquared() || shakeTimer <= 0f)
			{
				shakeAmount = amount;
			}
			shakeTimer = global::System.Math.Max(shakeTimer, duration);
		}

		/// <summary>
		/// Runs the shake; the scene calls it each frame, also during a dramatic pause.
		/// </summary>
		public void TickShake(float deltaTime)
		{
			if (shakeTimer <= 0f)
			{
				shakeOffset = Vector2.Zero;
				return;
			}
			shakeTimer -= deltaTime;
			shakeOffset = new Vector2((float)(shakeRandom.NextDouble() * 2.0 - 1.0) * shakeAmount.X, (float)(shakeRandom.NextDouble() * 2.0 - 1.0) * shakeAmount.Y);
		}

		public override void Reset()
		{
			base.Reset();
			Fader.StopFade(0f);
			shakeTimer = 0f;
			shakeOffset = Vector2.Zero;
			ForceReset = true;
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			Fader.Tick(deltaTime);
			Vector2 size = ViewSize;
			Vector2 position = Position2D;
			Vector2 goal = position;
			if (target != null)
			{
				Vector2 focus = target.Position2D + FollowOffset;
				if (MustFrameActor != null)
				{
					focus = (focus + MustFrameActor.Position2D) / 2f;
				}
				Rectangle deadZone = CustomDeadZone.IsEmpty ? CAMERA_DEAD_ZONE : CustomDeadZone;
				Vector2 center = position + size / 2f;
				Vector2 relative = focus - center;
				Vector2 move = Vector2.Zero;
				if (relative.X < deadZone.Left)
				{
					move.X = relative.X - deadZone.Left;
				}
				else if (relative.X > deadZone.Right)
				{
					move.X = relative.X - deadZone.Right;
				}
				if (relative.Y < deadZone.Top)
				{
					move.Y = relative.Y - deadZone.Top;
				}
				else if (relative.Y > deadZone.Bottom)
				{
					move.Y = relative.Y - deadZone.Bottom;
				}
				goal = ForceReset ? focus - size / 2f : position + move;
			}
			goal = ClampToLockedZone(goal, size);
			if (ForceReset)
			{
				position = goal;
				speed = MinSpeed;
				ForceReset = false;
			}
			else
			{
				Vector2 toGoal = goal - position;
				float distance = toGoal.Length();
				if (distance > 0f)
				{
					speed = MathHelper.Clamp(speed + Accel * deltaTime, MinSpeed, MaxSpeed);
					float step = speed * deltaTime;
					position = step >= distance ? goal : position + toGoal / distance * step;
				}
				else
				{
					speed = MinSpeed;
				}
			}
			Position = new Vector3(position, Position.Z);
		}

		private Vector2 ClampToLockedZone(Vector2 position, Vector2 size)
		{
			if (LockedZone.IsEmpty)
			{
				return position;
			}
			Vector2 result = position;
			result.X = LockedZone.Width <= size.X ? LockedZone.Center.X - size.X / 2f : MathHelper.Clamp(result.X, LockedZone.Left, LockedZone.Right - size.X);
			result.Y = LockedZone.Height <= size.Y ? LockedZone.Center.Y - size.Y / 2f : MathHelper.Clamp(result.Y, LockedZone.Top, LockedZone.Bottom - size.Y);
			return result;
		}
	}
}

/*
 * A hazard that slides at a fixed speed along one axis of a zone anchored at its initial position,
 * stops at each end, waits, reverses and plays a turn animation, while its attack box hurts the
 * player. Reset rebuilds the contact damage, restores the start direction and enters the single
 * Idle state. The Idle Enter step sets the velocity, and each Execute step either counts down a
 * pause or checks the zone edge. UpdateRotationAndFlip keeps the sprite flips, the rotation and
 * the body's collision rectangle in line with the direction and orientation flags. Friendly
 * freezes skip the whole tick and disable body displacement until the timer runs out.
 */
#region

using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;

#endregion

namespace Paris.Game.Actor.Objects
{
	/// <summary>
	/// A saw that travels back and forth through the given zone (horizontally, or vertically when rotated),
	/// with a choice of initial direction (forwards or backwards) and initial orientation (upside-down or not)
	/// </summary>
	class HazardWallSaw : Actor2d, IFreezable
	{
		#region Properties
		[Category("Class")]
		[Description("Damage to deal when the player touches the saw")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Class)]
		public float ContactDamage { get; set; }

		[Category("Class")]
		[Description("The speed to move back and forth.")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Class)]
		public float MovementSpeed { get; set; }

		[Category("Class")]
		[Description("The duration for to pause when reaching a wall, in seconds.")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Class)]
		public float PauseDuration { get; set; }

		[Category("Instance")]
		[Description("Margin subtracted from the movement zone, used to ensure the sprite doesn't clip outside during turning.")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Instance)]
		public float TurningMargin { get; set; }

		[Category("Instance")]
		[Description("The restricted zone for the saw to move.")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Instance)]
		public Rectangle MovementZone { get; set; }

		private bool startMovingForward;

		[Category("Instance")]
		[Description("Whether the saw should start moving forwards or backwards.")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Instance)]
		public bool StartMovingForward {
			get { return startMovingForward; }
			set
			{
				startMovingForward = value;
				// Setting the start direction also sets the current direction and facing, then
				// refreshes the sprite so the editor preview matches at once.
				movingForward = value;
				facingForward = movingForward;
				UpdateRotationAndFlip ();
			}
		}

		[Category("Instance")]
		[Description("Whether the saw should be upside-down.")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Instance)]
		public bool StartUpsideDown {
			get { return upsideDown; }
			set
			{
				upsideDown = value;
				UpdateRotationAndFlip ();
			}
		}

		[Category("Instance")]
		[Description("Rotate this object 90 degrees (vertical)")]
		[GameObjectAttributes (GameObjectAttributes.PropertyScope.Instance)]
		public bool Rotate90 {
			get { return rotate90; }
			set
			{
				rotate90 = value;
				UpdateRotationAndFlip ();
			}
		}

		/// <summary>
		/// Multiplied by the signed MovementSpeed in StateIdle to form the velocity; for example,
		/// speed 150 going backwards while rotated gives (0, -150, 0).
		/// </summary>
		public Vector3 MovementAxis {
			get { return rotate90 ? Vector3.UnitY : Vector3.UnitX; }
		}

		[Browsable(false)]
		public override bool FaceRightOnStart {
			get { return base.FaceRightOnStart ; }
			set { base.FaceRightOnStart = value; }
		}

		public override GameRenderPriority.GamePriority GamePriority {
			get
			{
				return GameRenderPriority.GamePriority.Interactive;
			}
		}

		#endregion

		public enum States : int 
		{
			Idle
		}

		/// <summary>
		/// Travel direction; it flips as soon as an edge is reached, while facingForward only
		/// catches up when the turn animation finishes.
		/// </summary>
		bool movingForward;
		bool facingForward;
		/// <summary>
		/// Seconds spent stopped at an edge; it is reset to zero on each turn.
		/// </summary>
		float pauseTimer;

		bool upsideDown;
		bool rotate90;

		public HazardWallSaw ()
		{
			MovementSpeed = 150;
			PauseDuration = 0.4f;

			MovementZone = new Rectangle (0, 0, 128, 128);

			StartMovingForward = true;
			StartUpsideDown = false;

			ContactDamage = 10;

			TurningMargin = 2;
		}

		public override void Init()
		{
			base.Init ();
		}

		public override void Reset()
		{
			base.Reset ();

			// ContactDamage is read here, so a changed value only takes effect on the next Reset.
			attackBoxDmgInfo = new DamageInfo(this, ContactDamage, DamageFlag.Owner) { DamageID = int.MinValue };
			movingForward = StartMovingForward;
			facingForward = movingForward;
			pauseTimer = 0;
			UpdateRotationAndFlip ();
			// Starting on the idle animation keeps the Execute check from treating it as an
			// unfinished turn.
			Animator.CurrentAnimation = (int)Paris.AnimationData.WallsawAnimList.SawHorizontalIdle;
			fsm.ChangeState ((byte)States.Idle);
		}

		public override void Uninit()
		{
			base.Uninit ();
		}

		public override void CreateBody ()
		{
			base.CreateBody ();

			if (BodyComponent != null)
			{
				// The body collides with nothing and ignores tiles, so only the zone checks in
				// StateIdle bound the motion.
				BodyComponent.CollideWith = CollisionMask.None;
				BodyComponent.CollisionType = CollisionMask.Enemies;
				BodyComponent.CollideWithTiles = PlayfieldMask.None;
			}
		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateIdle));
		}

		public override void OnSuspendScene()
		{
			base.OnSuspendScene();
			// Suspending the scene puts the saw back to its starting direction, position state and
			// animation.
			Reset();
		}

		private void UpdateRotationAndFlip()
		{
			// The sprite is flipped when facingForward equals rotate90: unrotated and forward is
			// not flipped, rotated and forward is flipped, so the -90 degree rotation still shows
			// the right way.
			Animator.HorizontalFlipped = facingForward == rotate90 ? true : false;
			Animator.VerticalFlipped = upsideDown;
			Animator.Rotation = rotate90 ? -MathHelper.Pi * 0.5f : 0;
			
			Rectangle collision = CollisionBox;
			if (Animator.VerticalFlipped) {
				// The vertical flip moves the box down by its own height before any rotation; for
				// example, a box at Y -16 with height 16 moves to Y 0.
				collision.Y += collision.Height;
			}
			if (rotate90) {
				collision = ParisMath.Rotate90D (collision);
			}
			// The setters can run before CreateBody, so the rectangle is only copied once a body
			// exists.
			if (BodyComponent != null) {
				BodyComponent.CollisionRect = collision;
			}

		}

		/// <summary>
		/// Draws a one-pixel line along the travel axis covering the zone, widened by the body's
		/// collision offsets, plus the attack box in red.
		/// </summary>
		private void RenderBoxes(Vector3 pos)
		{
			if (Rotate90)
			{
				Rectangle temp = ParisMath.OffsetExt(MovementZone, pos);
				temp.Width = 1;
				temp.Y += BodyComponent.CollisionRect.Y;
				temp.Height += BodyComponent.CollisionRect.Height;
				Renderer.Singleton.DrawRectangle(temp, Color.Plum);
			}
			else
			{
				Rectangle temp = ParisMath.OffsetExt(MovementZone, pos);
				temp.Height = 1;
				temp.X += BodyComponent.CollisionRect.X;
				temp.Width += BodyComponent.CollisionRect.Width;
				Renderer.Singleton.DrawRectangle(temp, Color.Plum);
			}

			Renderer.Singleton.DrawRectangle (Animator.GetAttackBox(), Color.Red);
		}

		public override void RenderDebug()
		{
			base.RenderDebug ();

			// The runtime zone is anchored to InitialPosition, so debug drawing uses it, while the
			// editor uses the current Position.
			RenderBoxes (InitialPosition);	
		}

		public override void RenderEditor ()
		{
			base.RenderEditor ();
			if (Selected)
			{
				RenderBoxes (Position);
			}
		}

		public override Rectangle GetSelectionZone()
		{
			Rectangle selection = Animator.GetCurrentFrameRect (false);
			// Tiny frames get a usable click area: width 2 or less becomes 10x10, and widths 3 to
			// 7 grow by 2 on each side (for example, 5 becomes 9).
			if (selection.Width <= 2) {
				selection.Width = 10;
				selection.Height = 10;
			}
			if (selection.Width < 8) {
				selection.Inflate (2, 0);
			}

			if (rotate90)
			{
				selection = ParisMath.Rotate90D(selection);
			}

			return ParisMath.OffsetExt (selection, Position);
		}

		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.Player;
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.Hostile;
		}

		private float freezeTimer = 0;
		private bool previousRigidBodyState = false;

		public void Freeze(float duration, bool friendly)
		{
			// Only a friendly freeze with a positive duration has any effect; other calls are
			// ignored.
			if (duration > 0) {
				if (friendly) {
					// The displacement state is saved only when not already frozen, so a refresh
					// cannot overwrite the saved state with the disabled one.
					if (freezeTimer <= 0 && BodyComponent != null) {
						// Freeze on first time if friendly
						previousRigidBodyState = BodyComponent.Displacement.Enabled;
						BodyComponent.Displacement.Enabled = false;
					}
					freezeTimer = duration;	// Refresh freeze if friendly
				}
			}
		}

		public override void Tick (float deltaTime)
		{
			// While frozen, base.Tick is skipped, so the state machine and animation stall; the
			// tick on which the timer expires only restores displacement.
			if (freezeTimer > 0) {
				freezeTimer -= deltaTime;
				if (freezeTimer <= 0) {
					// unfreeze
					BodyComponent.Displacement.Enabled = previousRigidBodyState;
				}
			} else {
				base.Tick (deltaTime);
			}

		}

		public void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						// On entry, velocity is set straight to full speed along the axis in the
						// current direction.
						BodyComponent.Displacement.MaxSpeed = (movingForward ? MovementSpeed : -MovementSpeed) * MovementAxis;
						BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
					}
					break;

				case FSM.StateStep.Execute:
					{
						// Finished transition
						if (Animator.Finished && Animator.CurrentAnimation != (int)Paris.AnimationData.WallsawAnimList.SawHorizontalIdle)
						{
							Animator.CurrentAnimation = (int)Paris.AnimationData.WallsawAnimList.SawHorizontalIdle;
							facingForward = movingForward;
						}

						// A zero MaxSpeed marks the pause at an edge.
						if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
						{
							pauseTimer += deltaTime;

							// After more than PauseDuration seconds (0.4 by default), motion
							// resumes in the direction already flipped at the edge.
							if (pauseTimer > PauseDuration)
							{
								BodyComponent.Displacement.MaxSpeed = (movingForward ? MovementSpeed : -MovementSpeed) * MovementAxis;
								BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
							}
						}
						else
						{
							// Limit movement in respective axes
							if (rotate90) {
								// Edges are the zone offset by InitialPosition; for example, an
								// initial Y of 50 with the default zone gives a range of 50 to
								// 178. Any overshoot beyond the edge is clamped back onto it.
								if (movingForward && Position.Y >= ParisMath.OffsetExt(MovementZone, InitialPosition).Bottom ||
									!movingForward && Position.Y <= ParisMath.OffsetExt(MovementZone, InitialPosition).Top) {
									
									Position = new Vector3(
										Position.X,
										ParisMath.Clamp(Position.Y, ParisMath.OffsetExt(MovementZone, InitialPosition).Top, ParisMath.OffsetExt(MovementZone, InitialPosition).Bottom),
										Position.Z);

									BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
									BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;

									// The direction flips before the pause, so the resume step and
									// the next edge check use the new direction.
									movingForward = !movingForward;
									pauseTimer = 0;

									Animator.CurrentAnimation = (int)Paris.AnimationData.WallsawAnimList.SawHorizontalBounceturn;
								}
							} else {
								// This is the horizontal case; it works like the vertical one but
								// on X against the zone's Left and Right.
								if (movingForward && Position.X >= ParisMath.OffsetExt(MovementZone, InitialPosition).Right ||
									!movingForward && Position.X <= ParisMath.OffsetExt(MovementZone, InitialPosition).Left) {
									
									Position = new Vector3(
										ParisMath.Clamp(Position.X, ParisMath.OffsetExt(MovementZone, InitialPosition).Left, ParisMath.OffsetExt(MovementZone, InitialPosition).Right),
										Position.Y,
										Position.Z);
									
									BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
									BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
									
									movingForward = !movingForward;
									pauseTimer = 0;
									
									Animator.CurrentAnimation = (int)Paris.AnimationData.WallsawAnimList.SawHorizontalBounceturn;
								}
							}


						}

						// Runs every tick so the flip follows facingForward as soon as a turn
						// completes.
						UpdateRotationAndFlip ();

					}
					break;
			}
		}
	}
}

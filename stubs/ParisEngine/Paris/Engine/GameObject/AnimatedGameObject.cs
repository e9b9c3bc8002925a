// Engine stand-in: AnimatedGameObject, a game object drawn by an animated sprite (its Animator).
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Animations;

namespace Paris.Engine.GameObject
{
	/// <summary>
	/// A game object with an Animator that plays the animation set named by AnimationSet. The
	/// Animator follows the object's position (plus AnimationOffset), ticks with it and is drawn
	/// at its render priority; its frame boxes are the object's attack and vulnerability boxes.
	/// A sprite faces right unless it is flipped.
	/// </summary>
	public class AnimatedGameObject : GameObject2d
	{
		private string animationSet;

		private bool faceRightOnStart = true;

		public AnimatedGameObject()
		{
			Animator = new AnimatedObject2d();
		}

		public AnimatedObject2d Animator { get; protected set; }

		/// <summary>
		/// The content path of the animation set the Animator plays.
		/// </summary>
		public virtual string AnimationSet
		{
			get { return animationSet; }
			set
			{
				animationSet = value;
				Animator.AnimationSetPath = value;
				if (Initialized)
				{
					Animator.Init();
				}
			}
		}

		/// <summary>
		/// Where the Animator is drawn relative to the position.
		/// </summary>
		public virtual Vector3 AnimationOffset { get; set; }

		/// <summary>
		/// The facing Reset gives the object.
		/// </summary>
		public virtual bool FaceRightOnStart
		{
			get { return faceRightOnStart; }
			set
			{
				faceRightOnStart = value;
				Animator.HorizontalFlipped = !value;
			}
		}

		public bool IsFacingRight
		{
			get { return !Animator.HorizontalFlipped; }
		}

		public override void Init()
		{
			base.Init();
			Animator.Init();
		}

		public override void Reset()
		{
			base.Reset();
			Animator.Reset();
			Animator.HorizontalFlipped = !FaceRightOnStart;
			UpdateAnimatorPosition();
		}

		public override void Uninit()
		{
			base.Uninit();
			Animator.Uninit();
		}

		public override void Load()
		{
			base.Load();
			Animator.Init();
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			Animator.Tick(deltaTime);
			UpdateAnimatorPosition();
		}

		public override void Render()
		{
			base.Render();
			UpdateAnimatorPosition();
			Animator.Render(GetRenderPriority());
		}

		public override void RenderDebug()
		{
			base.RenderDebug();
			Animator.RenderDebug();
		}

		public override Rectangle GetSelectionZone()
		{
			Rectangle rect = Animator.GetCurrentFrameRect(true);
			return rect.IsEmpty ? base.GetSelectionZone() : rect;
		}

		public override Rectangle GetVisibilityZone()
		{
			return GetSelectionZone();
		}

		public override Rectangle GetAttackBox()
		{
			return Animator.GetAttackBox();
		}

		public override Rectangle GetVulnerabilityBox()
		{
			return Animator.GetVulnerabilityBox();
		}

		public override Vector2 GetHookPoint(int bodyIndex)
		{
			Vector2 point = Animator.GetHookPoint();
			return point == Vector2.Zero ? point : Position2D + point;
		}

		private void UpdateAnimatorPosition()
		{
			Animator.SetPosition(Position + AnimationOffset);
		}
	}
}

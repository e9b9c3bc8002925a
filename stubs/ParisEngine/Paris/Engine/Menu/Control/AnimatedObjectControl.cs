// Engine stand-in: AnimatedObjectControl, an animation shown in a menu.
using Paris.Engine.Graphics.Animations;

namespace Paris.Engine.Menu.Control
{
	/// <summary>
	/// Plays an animation of the set at AnimationPath at its position, starting with
	/// StartAnimation each time it is reset.
	/// </summary>
	public class AnimatedObjectControl : MenuObject
	{
		private string animationPath;

		public AnimatedObjectControl()
		{
			Animator = new AnimatedObject2d();
		}

		public AnimatedObject2d Animator { get; private set; }

		public string AnimationPath
		{
			get { return animationPath; }
			set
			{
				animationPath = value;
				Animator.AnimationSetPath = value;
			}
		}

		/// <summary>
		/// The animation played after a reset.
		/// </summary>
		public int StartAnimation { get; set; }

		/// <summary>
		/// Seconds left of a flash; it counts down each tick.
		/// </summary>
		public float FlashTimer { get; set; }

		public override void Init()
		{
			base.Init();
			Animator.Init();
		}

		public override void Reset()
		{
			base.Reset();
			Animator.Reset();
			Animator.CurrentAnimation = StartAnimation;
			FlashTimer = 0f;
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			Animator.Tick(deltaTime);
			FlashTimer -= deltaTime;
		}

		public override void Render()
		{
			base.Render();
			Animator.SetPosition(Position2D);
			Animator.Render();
		}
	}
}

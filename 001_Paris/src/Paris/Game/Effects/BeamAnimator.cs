using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game.Effects
{
	// Encapsulates three AnimatedObject2d objects that work together to form a beam.
	public class BeamAnimator
	{
		public enum Axis
		{
			X,
			Y
		}
		AnimatedObject2d startAnimator = new AnimatedObject2d();
		AnimatedObject2d midAnimator = new AnimatedObject2d();
		AnimatedObject2d endAnimator = new AnimatedObject2d();
		public bool DEBUGME;

		#region Properties

		public AnimatedObject2d StartAnimator { get { return startAnimator; } }
		public AnimatedObject2d MidAnimator { get { return midAnimator; } }
		public AnimatedObject2d EndAnimator { get { return endAnimator; } }

		public bool Visible { get; set; }
		public Vector2 StartPosition { get; set; }
		public Vector2 EndPosition { get; set; }
		public float StartSpacing { get; set; }	// buffer space between StartPosition and whatever is to the left of it from the actual start of midAnimation
		public float MidSpacing { get; set; }	// distance between iterations of midAnimation
		public float EndSpacing { get; set; }	//buffer space between StartPosition and whatever is right of it from the actual end of midAnimation
		public Axis RepeatedAxis { get; set; }
		public float Priority { get; set; }
		public bool ClipFromStart { get; set; }	// true: mid and end animations clip from their beginning. False: clip from ending.
		public bool SwapEnds { get; set; } //whether or not the ends of the midanimator get swapped, or just get x set to -x
		public bool DoStartAnimatorFlash { get; set; }
		public bool DoEndAnimatorFlash { get; set; }
		public bool DoMidAnimatorFlash { get; set; }
		public Color StartAnimatorFlashColor { get; set; }
		public Color EndAnimatorFlashColor { get; set; }
		public Color MidAnimatorFlashColor { get; set; }
		/// <summary>
		/// Write-only shortcut that sets all three per-part rotation flags to the same value.
		/// </summary>
		public bool NoRotation { set { NoStartRotation = value; NoMiddleRotation=value; NoEndRotation = value; } }
		public bool NoStartRotation { get; set; }
		public bool NoMiddleRotation { get; set; }
		public bool NoEndRotation { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Init, Uninit, Replay, Tick and the path and colour setters forward to all three parts in
		/// start, mid, end order.
		/// </summary>
		public void Init()
		{
			StartAnimator.Init();
			MidAnimator.Init();
			EndAnimator.Init();
		}

		/// <summary>
		/// Hides all three parts but leaves the beam itself Visible. StartSpacing, EndSpacing,
		/// SwapEnds, the start and end flash flags, the flash colours and the rotation flags are
		/// not touched and keep their values across Reset.
		/// </summary>
		public void Reset()
		{
			StartAnimator.Reset();
			MidAnimator.Reset();
			EndAnimator.Reset();
			StartAnimator.Visible = false;
			MidAnimator.Visible = false;
			EndAnimator.Visible = false;
			Visible = true;

			StartPosition = EndPosition = Vector2.Zero;
			MidSpacing = 0;
			RepeatedAxis = Axis.X;
			Priority = 0;
			ClipFromStart = false;
            DoMidAnimatorFlash = false;
		}

		public void Uninit()
		{
			StartAnimator.Uninit();
			MidAnimator.Uninit();
			EndAnimator.Uninit();
		}

		public void SetAnimationPaths(string path)
		{
			StartAnimator.AnimationSetPath = path;
			MidAnimator.AnimationSetPath = path;
			EndAnimator.AnimationSetPath = path;
		}

		public void Replay()
		{
			StartAnimator.Replay();
			MidAnimator.Replay();
			EndAnimator.Replay();
		}

		public void SetAnimColor(Color color)
		{
			StartAnimator.AnimColor = color;
			MidAnimator.AnimColor = color;
			EndAnimator.AnimColor = color;
		}
		public void Tick(float deltaTime)
		{
			startAnimator.Tick(deltaTime);
			midAnimator.Tick(deltaTime);
			endAnimator.Tick(deltaTime);
		}

		/// <summary>
		/// Draws the start part at StartPosition, the mid part every MidSpacing between the start
		/// and end spacings (laid from the start when ClipFromStart, else from the end), and the end
		/// part at EndPosition, each turned from RepeatedAxis onto the beam unless its rotation is
		/// off. A part whose flash is on is drawn from its flash frames in its flash colour.
		/// </summary>
		public void Render()
		{
			if (!Visible)
			{
				return;
			}

			Vector2 beam = EndPosition - StartPosition;
			float length = beam.Length();
			Vector2 direction = length > 0 ? beam / length : (RepeatedAxis == Axis.X ? Vector2.UnitX : Vector2.UnitY);
			float rotation = (float)global::System.Math.Atan2(direction.Y, direction.X) - (RepeatedAxis == Axis.X ? 0f : MathHelper.PiOver2);

			RenderPart(startAnimator, StartPosition, NoStartRotation ? 0f : rotation, DoStartAnimatorFlash, StartAnimatorFlashColor);
			if (MidSpacing > 0)
			{
				float first = StartSpacing;
				float last = length - EndSpacing;
				for (float distance = 0; distance <= last - first; distance += MidSpacing)
				{
					float along = ClipFromStart ? first + distance : last - distance;
					RenderPart(midAnimator, StartPosition + direction * along, NoMiddleRotation ? 0f : rotation, DoMidAnimatorFlash, MidAnimatorFlashColor);
				}
			}
			RenderPart(endAnimator, EndPosition, NoEndRotation ? 0f : rotation, DoEndAnimatorFlash, EndAnimatorFlashColor);
		}

		private void RenderPart(AnimatedObject2d part, Vector2 position, float rotation, bool flash, Color flashColor)
		{
			part.Rotation = rotation;
			part.Render(position, Priority, part.CurrentAnimation, part.CurrentFrameID, flash ? 1 : 0, part.HorizontalFlipped, false, flash ? flashColor : part.AnimColor);
		}
		#endregion
	}
}

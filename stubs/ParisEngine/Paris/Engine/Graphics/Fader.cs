// Engine stand-in: Fader, a coloured overlay that fades over the view and away again.
using Microsoft.Xna.Framework;

namespace Paris.Engine.Graphics
{
	/// <summary>
	/// A full-screen overlay. StartFade brings it in to its colour, StopFade takes it away; the
	/// owner ticks and renders it.
	/// </summary>
	public class Fader
	{
		private float alpha;
		private float duration;
		private Color color = Color.Black;

		public FadeState Fadestate { get; private set; }

		public bool IsFading
		{
			get { return Fadestate == FadeState.FadingIn || Fadestate == FadeState.FadingOut; }
		}

		/// <summary>
		/// How much the overlay covers the view, 0 to 1.
		/// </summary>
		public float Alpha
		{
			get { return alpha; }
		}

		public Color Color
		{
			get { return color; }
		}

		/// <summary>
		/// Brings the overlay in over duration seconds; 0 covers the view at once.
		/// </summary>
		public void StartFade(float duration, Color color)
		{
			this.color = color;
			this.duration = duration;
			if (duration <= 0f)
			{
				alpha = 1f;
				Fadestate = FadeState.FadedIn;
			}
			else if (Fadestate != FadeState.FadedIn)
			{
				Fadestate = FadeState.FadingIn;
			}
		}

		/// <summary>
		/// Takes the overlay away over duration seconds; 0 clears the view at once.
		/// </summary>
		public void StopFade(float duration, Color color)
		{
			this.color = color;
			StopFade(duration);
		}

		public void StopFade(float duration)
		{
			this.duration = duration;
			if (duration <= 0f)
			{
				alpha = 0f;
				Fadestate = FadeState.Idle;
			}
			else if (Fadestate != FadeState.Idle)
			{
				Fadestate = FadeState.FadingOut;
			}
		}

		/// <summary>
		/// Covers the view at once, as a state of its own (the loading screen of a switch).
		/// </summary>
		public void Hold(FadeState state)
		{
			alpha = 1f;
			Fadestate = state;
		}

		public void Tick(float deltaTime)
		{
			switch (Fadestate)
			{
				case FadeState.FadingIn:
					alpha += deltaTime / duration;
					if (alpha >= 1f)
					{
						alpha = 1f;
						Fadestate = FadeState.FadedIn;
					}
					break;
				case FadeState.FadingOut:
					alpha -= deltaTime / duration;
					if (alpha <= 0f)
					{
						alpha = 0f;
						Fadestate = FadeState.Idle;
					}
					break;
			}
		}

		/// <summary>
		/// Draws the overlay over the whole screen.
		/// </summary>
		public void Render()
		{
			if (alpha > 0f)
			{
				Renderer renderer = Renderer.Singleton;
				renderer.DrawBox(new Rectangle(0, 0, (int)renderer.ScreenSize.X, (int)renderer.ScreenSize.Y), color * alpha);
			}
		}
	}
}

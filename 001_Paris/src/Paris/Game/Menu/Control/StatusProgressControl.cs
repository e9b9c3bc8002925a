using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;

namespace Paris.Game.Menu.Control
{
	/// <summary>
	/// Experience bar of one level: the part already earned (OldValue) in white, the part being
	/// gained up to NewValue in mint, with the level before the bar and XP/XPMax after it.
	/// </summary>
	public class StatusProgressControl : MenuObject
	{
		private const int WIDTH = 100;
		private const int HEIGHT = 6;
		private const int TEXT_SPACE = 4;
		private const int FONT = (int)FontData.FontType.SharpKnifeSlim;
		private static readonly Color COLOR_EMPTY = new Color(51, 51, 51);

		public int XP { get; set; }
		public int XPMax { get; set; }
		public int Level { get; set; }

		/// <summary>
		/// Fill before the gain, from 0 to 1.
		/// </summary>
		public float OldValue { get; set; }

		/// <summary>
		/// Fill after the gain, from 0 to 1.
		/// </summary>
		public float NewValue { get; set; }

		public override void Render()
		{
			base.Render();
			Renderer renderer = Renderer.Singleton;
			Vector2 pos = Position2D;

			int oldWidth = (int)(MathHelper.Clamp(OldValue, 0f, 1f) * WIDTH);
			int newWidth = (int)(MathHelper.Clamp(NewValue, 0f, 1f) * WIDTH);
			renderer.DrawBox(new Rectangle((int)pos.X, (int)pos.Y, WIDTH, HEIGHT), COLOR_EMPTY);
			if (newWidth > oldWidth)
			{
				renderer.DrawBox(new Rectangle((int)pos.X + oldWidth, (int)pos.Y, newWidth - oldWidth, HEIGHT), FlinthookColors.Mint);
			}
			if (oldWidth > 0)
			{
				renderer.DrawBox(new Rectangle((int)pos.X, (int)pos.Y, oldWidth, HEIGHT), Color.White);
			}

			renderer.DrawTextAligned(FONT, pos + new Vector2(-TEXT_SPACE, HEIGHT), Level.ToString(), Color.White, Color.Black, Renderer.Alignment.Right);
			renderer.DrawTextAligned(FONT, pos + new Vector2(WIDTH + TEXT_SPACE, HEIGHT), string.Format("{0}/{1}", XP, XPMax), Color.White, Color.Black, Renderer.Alignment.Left);
		}

		public override Rectangle GetSelectionZone()
		{
			return new Rectangle((int)Position2D.X, (int)Position2D.Y, WIDTH, HEIGHT);
		}
	}
}

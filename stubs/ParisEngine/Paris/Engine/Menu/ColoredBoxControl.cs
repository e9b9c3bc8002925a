// Engine stand-in: ColoredBoxControl, a filled box of one colour in a menu.
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;

namespace Paris.Engine.Menu
{
	/// <summary>
	/// Fills a box of Size from its position with Color.
	/// </summary>
	public class ColoredBoxControl : MenuObject
	{
		public ColoredBoxControl()
		{
			Color = Color.Black;
		}

		public Color Color { get; set; }

		public Vector2 Size { get; set; }

		public override void Render()
		{
			base.Render();
			Renderer.Singleton.DrawBox(GetSelectionZone(), Color);
		}

		public override Rectangle GetSelectionZone()
		{
			return new Rectangle((int)Position.X, (int)Position.Y, (int)Size.X, (int)Size.Y);
		}
	}
}

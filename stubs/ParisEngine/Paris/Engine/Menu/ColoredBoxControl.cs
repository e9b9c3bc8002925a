// Engine stand-in: ColoredBoxControl, a filled box of one colour in a menu, holding the controls drawn on it.
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;

namespace Paris.Engine.Menu
{
	/// <summary>
	/// Fills a box of Size from its position with Color, under the controls it holds (placed
	/// from its position, hidden with it, as in a group).
	/// </summary>
	public class ColoredBoxControl : GroupControl
	{
		public ColoredBoxControl()
		{
			Color = Color.Black;
		}

		public Color Color { get; set; }

		public Vector2 Size { get; set; }

		public override void Render()
		{
			Renderer.Singleton.DrawBox(GetSelectionZone(), Color);
			base.Render();
		}

		public override Rectangle GetSelectionZone()
		{
			return new Rectangle((int)Position.X, (int)Position.Y, (int)Size.X, (int)Size.Y);
		}
	}
}

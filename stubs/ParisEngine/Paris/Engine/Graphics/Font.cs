// Engine stand-in: Font, one of the game's fonts as loaded for drawing.
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Engine.Graphics
{
	/// <summary>
	/// A loaded font: the SpriteFont text is drawn with and its line height.
	/// </summary>
	public class Font
	{
		public Font(SpriteFont spriteFont)
		{
			SpriteFont = spriteFont;
		}

		public SpriteFont SpriteFont { get; private set; }

		public int LineSpacing
		{
			get { return SpriteFont.LineSpacing; }
		}
	}
}

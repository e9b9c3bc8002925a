// Engine stand-in: FontManager, the fonts by id, loaded from the content or made as blank placeholders.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;

namespace Paris.Engine.Graphics
{
	/// <summary>
	/// Loads each font of FontData on first use. A font whose file is not in the content gets a
	/// placeholder of its size whose glyphs are plain blocks.
	/// </summary>
	public class FontManager
	{
		private readonly GraphicsDevice device;
		private readonly Dictionary<int, Font> fonts = new Dictionary<int, Font>();

		public FontManager(GraphicsDevice device)
		{
			this.device = device;
		}

		public Font GetFontInfo(int fontId)
		{
			if (fontId < 0 || fontId >= FontData.FONT_PATHS.Length)
			{
				fontId = 0;
			}
			Font font;
			if (!fonts.TryGetValue(fontId, out font))
			{
				SpriteFont spriteFont = null;
				if (ContextManager.Singleton != null)
				{
					spriteFont = ContextManager.Singleton.LoadContentIfPresent<SpriteFont>(FontData.FONT_PATHS[fontId]);
				}
				if (spriteFont == null)
				{
					spriteFont = CreatePlaceholder(FontData.PLACEHOLDER_HEIGHTS[fontId]);
				}
				font = new Font(spriteFont);
				fonts[fontId] = font;
			}
			return font;
		}

		/// <summary>
		/// A font of the printable ASCII characters, each a block of the given height; the space
		/// is empty.
		/// </summary>
		private SpriteFont CreatePlaceholder(int height)
		{
			int width = (height * 3 + 4) / 5;
			Texture2D texture = new Texture2D(device, width * 2, height);
			Color[] pixels = new Color[width * 2 * height];
			for (int y = 1; y < height; y++)
			{
				for (int x = 0; x < width - 1; x++)
				{
					pixels[y * width * 2 + x] = Color.White;
				}
			}
			texture.SetData(pixels);

			List<Rectangle> bounds = new List<Rectangle>();
			List<Rectangle> cropping = new List<Rectangle>();
			List<char> characters = new List<char>();
			List<Vector3> kerning = new List<Vector3>();
			for (char c = ' '; c <= '~'; c++)
			{
				bounds.Add(c == ' ' ? new Rectangle(width, 0, width, height) : new Rectangle(0, 0, width, height));
				cropping.Add(new Rectangle(0, 0, width, height));
				characters.Add(c);
				kerning.Add(new Vector3(0, width, 0));
			}
			return new SpriteFont(texture, bounds, cropping, characters, height + 1, 0f, kerning, '?');
		}
	}
}

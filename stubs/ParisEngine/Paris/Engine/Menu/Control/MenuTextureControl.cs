// Engine stand-in: MenuTextureControl, a texture shown in a menu.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.Engine.Graphics;

namespace Paris.Engine.Menu.Control
{
	/// <summary>
	/// Draws its texture at its position, tinted by Color; OverrideTexture, when set, is drawn
	/// instead.
	/// </summary>
	public class MenuTextureControl : MenuObject
	{
		private string texturePath;

		public MenuTextureControl()
		{
			Color = Color.White;
		}

		public string TexturePath
		{
			get { return texturePath; }
			set
			{
				texturePath = value;
				Texture = string.IsNullOrEmpty(value) ? null : ContextManager.Singleton.LoadContent<Texture2D>(value);
			}
		}

		public Texture2D Texture { get; private set; }

		public Texture2D OverrideTexture { get; set; }

		public Color Color { get; set; }

		public override void Render()
		{
			base.Render();
			Texture2D texture = OverrideTexture != null ? OverrideTexture : Texture;
			if (texture != null)
			{
				Renderer.Singleton.DrawTexture(texture, Vector2.Zero, Vector2.Zero, Position2D, Vector2.Zero, Color);
			}
		}

		public override Rectangle GetSelectionZone()
		{
			Texture2D texture = OverrideTexture != null ? OverrideTexture : Texture;
			if (texture == null)
			{
				return base.GetSelectionZone();
			}
			return new Rectangle((int)Position.X, (int)Position.Y, texture.Width, texture.Height);
		}
	}
}

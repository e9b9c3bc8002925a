// Engine stand-in: Renderer, all the game's drawing (textures, boxes, lines, text) through one MonoGame SpriteBatch.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.System.Input;

namespace Paris.Engine.Graphics
{
	/// <summary>
	/// Draws into the game's screen, a render target of ScreenSize that the context manager shows
	/// scaled in the window. Text is drawn with its bottom at the given position unless the
	/// alignment says otherwise.
	/// </summary>
	public class Renderer
	{
		/// <summary>
		/// Where text sits against the position it is drawn at.
		/// </summary>
		public enum Alignment
		{
			Left,
			Right,
			/// <summary>
			/// Centred across the position, bottom on it.
			/// </summary>
			Center,
			TopLeft,
			TopRight,
			/// <summary>
			/// Centred across the position, top on it.
			/// </summary>
			Top,
			/// <summary>
			/// Centred both ways on the position.
			/// </summary>
			MiddleCenter,
			CenterLeft,
			CenterRight,

			LEFT = Left,
			RIGHT = Right,
			Centered = Center,
			CENTER = Center,
			HorizontalCentered = Center,
			CenterDown = Center,
			CENTER_BOTTOM = Center,
		}

		/// <summary>
		/// The game's screen size when the host sets none.
		/// </summary>
		public static readonly Vector2 DEFAULT_SCREEN_SIZE = new Vector2(480, 270);

		/// <summary>
		/// Passed to Begin to keep the viewport of the current target.
		/// </summary>
		public static readonly Viewport INVALID_VIEWPORT = new Viewport(0, 0, 0, 0);

		public static Renderer Singleton { get; private set; }

		private const int SLOWMO_PLACEHOLDER_KEY = 0x534C4F57;

		/// <summary>
		/// The parameters of the slow-motion effect, by size in floats (0 for a texture).
		/// </summary>
		private static readonly Dictionary<string, int> SLOWMO_PARAMETERS = new Dictionary<string, int>
		{
			{ "Intensity", 1 },
			{ "Timer", 1 },
			{ "MaskStrength", 1 },
			{ "MaskInvert", 1 },
			{ "MaskTexture", 0 },
			{ "MaskPos", 2 },
			{ "MaskSize", 2 },
			{ "ColorIntensity", 1 },
			{ "GlowIntensity", 1 },
			{ "DiffuseColor", 4 },
		};

		private readonly Microsoft.Xna.Framework.Game game;
		private readonly GraphicsDeviceManager graphics;
		private readonly Texture2D pixel;
		private RenderTarget2D screenTarget;
		private RenderTarget2D currentTarget;
		private bool begun;
		private Effect slowmoEffect;
		private Rectangle shownArea;

		public Renderer(Microsoft.Xna.Framework.Game game)
		{
			Singleton = this;
			this.game = game;
			graphics = game.Services.GetService(typeof(IGraphicsDeviceManager)) as GraphicsDeviceManager;
			GraphicsDevice = game.GraphicsDevice;
			SpriteBatch = new SpriteBatch(GraphicsDevice);
			pixel = new Texture2D(GraphicsDevice, 1, 1);
			pixel.SetData(new Color[] { Color.White });
			Fontmanager = new FontManager(GraphicsDevice);
			ButtonRender = new ButtonRender();
			ScreenSize = DEFAULT_SCREEN_SIZE;
			CameraTransform = Matrix.Identity;
		}

		public GraphicsDevice GraphicsDevice { get; private set; }
		public SpriteBatch SpriteBatch { get; private set; }
		public FontManager Fontmanager { get; private set; }
		public ButtonRender ButtonRender { get; private set; }

		/// <summary>
		/// The size of the game's screen in pixels, whatever the window's size.
		/// </summary>
		public Vector2 ScreenSize { get; set; }

		/// <summary>
		/// The view of the active camera, used by Begin when it draws in the world.
		/// </summary>
		public Matrix CameraTransform { get; set; }

		/// <summary>
		/// When set, every texture is drawn with this colour instead of its own.
		/// </summary>
		public Color? ForcedTint { get; set; }

		/// <summary>
		/// When set, every text is drawn in this colour instead of its own.
		/// </summary>
		public Color? ForcedTextColor { get; set; }

		/// <summary>
		/// True where the machine has no mouse; menus then ignore it.
		/// </summary>
		public bool HasNoMouse { get; set; }

		public bool IsMouseVisible
		{
			get { return game.IsMouseVisible; }
			set { game.IsMouseVisible = value; }
		}

		public bool Fullscreen
		{
			get { return graphics != null && graphics.IsFullScreen; }
			set
			{
				if (graphics != null && graphics.IsFullScreen != value)
				{
					graphics.IsFullScreen = value;
					graphics.ApplyChanges();
				}
			}
		}

		/// <summary>
		/// The screen effect that menus draw through: the content's Effects\Slowmo, or a
		/// placeholder with its parameters that draws unchanged.
		/// </summary>
		public Effect SlowmoEffect
		{
			get
			{
				if (slowmoEffect == null)
				{
					slowmoEffect = ContextManager.Singleton.LoadContentIfPresent<Effect>("Effects\\Slowmo");
				}
				if (slowmoEffect == null)
				{
					slowmoEffect = PlaceholderEffect.Create(GraphicsDevice, SLOWMO_PLACEHOLDER_KEY, SLOWMO_PARAMETERS);
				}
				return slowmoEffect;
			}
		}

		/// <summary>
		/// Starts a frame: draws into the game's screen target, cleared to the given colour.
		/// </summary>
		internal void BeginFrame(Color clearColor)
		{
			if (screenTarget == null || screenTarget.Width != (int)ScreenSize.X || screenTarget.Height != (int)ScreenSize.Y)
			{
				if (screenTarget != null)
				{
					screenTarget.Dispose();
				}
				screenTarget = new RenderTarget2D(GraphicsDevice, (int)ScreenSize.X, (int)ScreenSize.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
			}
			currentTarget = screenTarget;
			GraphicsDevice.SetRenderTarget(screenTarget);
			GraphicsDevice.Clear(clearColor);
		}

		/// <summary>
		/// Ends a frame: shows the game's screen in the window, scaled to fit and letterboxed.
		/// </summary>
		internal void EndFrame()
		{
			End();
			GraphicsDevice.SetRenderTarget(null);
			GraphicsDevice.Clear(Color.Black);
			Rectangle window = GraphicsDevice.Viewport.Bounds;
			float scale = Math.Min(window.Width / ScreenSize.X, window.Height / ScreenSize.Y);
			int width = (int)(ScreenSize.X * scale);
			int height = (int)(ScreenSize.Y * scale);
			shownArea = new Rectangle((window.Width - width) / 2, (window.Height - height) / 2, width, height);
			InputManager.Singleton.MouseTransform = Matrix.CreateTranslation(-shownArea.X, -shownArea.Y, 0) * Matrix.CreateScale(ScreenSize.X / width, ScreenSize.Y / height, 1);
			SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointClamp, null, null);
			SpriteBatch.Draw(screenTarget, shownArea, Color.White);
			SpriteBatch.End();
		}

		/// <summary>
		/// Where the mouse is on the game's screen.
		/// </summary>
		internal Point MousePosition()
		{
			Point mouse = Microsoft.Xna.Framework.Input.Mouse.GetState().Position;
			if (shownArea.Width == 0 || shownArea.Height == 0)
			{
				return mouse;
			}
			return new Point((int)((mouse.X - shownArea.X) * ScreenSize.X / shownArea.Width), (int)((mouse.Y - shownArea.Y) * ScreenSize.Y / shownArea.Height));
		}

		/// <summary>
		/// Makes target the one drawn into, cleared; End(true) goes back to the game's screen.
		/// </summary>
		public void SetRenderTarget(RenderTarget2D target, Matrix projection)
		{
			End();
			currentTarget = target;
			GraphicsDevice.SetRenderTarget(target);
			GraphicsDevice.Clear(Color.Transparent);
		}

		/// <summary>
		/// Starts a batch. With useCamera the batch draws in the world through CameraTransform;
		/// offset moves everything drawn, scale zooms it.
		/// </summary>
		public void Begin(bool useCamera, Vector2 offset, SpriteSortMode sortMode, Viewport viewport, float scale, Effect effect)
		{
			Begin(useCamera, offset, sortMode, viewport, scale, effect, SamplerState.PointClamp);
		}

		public void Begin(bool useCamera, Vector2 offset, SpriteSortMode sortMode, Viewport viewport, float scale)
		{
			Begin(useCamera, offset, sortMode, viewport, scale, null);
		}

		public void Begin(bool useCamera, Vector2 offset, Viewport viewport, float scale)
		{
			Begin(useCamera, offset, SpriteSortMode.Deferred, viewport, scale, null);
		}

		public void Begin(bool useCamera, Vector2 offset)
		{
			Begin(useCamera, offset, SpriteSortMode.Deferred, INVALID_VIEWPORT, 1f, null);
		}

		/// <summary>
		/// Starts a batch whose textures repeat past their edges, so a source rectangle may run
		/// beyond the texture.
		/// </summary>
		public void BeginWrap(bool useCamera)
		{
			Begin(useCamera, Vector2.Zero, SpriteSortMode.Deferred, INVALID_VIEWPORT, 1f, null, SamplerState.PointWrap);
		}

		private void Begin(bool useCamera, Vector2 offset, SpriteSortMode sortMode, Viewport viewport, float scale, Effect effect, SamplerState sampler)
		{
			End();
			if (viewport.Width > 0 && viewport.Height > 0)
			{
				GraphicsDevice.Viewport = viewport;
			}
			Matrix transform = (useCamera ? CameraTransform : Matrix.Identity) * Matrix.CreateTranslation(offset.X, offset.Y, 0f) * Matrix.CreateScale(scale);
			SpriteBatch.Begin(sortMode, BlendState.NonPremultiplied, sampler, null, RasterizerState.CullNone, effect, transform);
			begun = true;
		}

		public void End()
		{
			if (begun)
			{
				SpriteBatch.End();
				begun = false;
			}
		}

		/// <summary>
		/// Ends the batch; with restoreTarget, drawing goes back to the game's screen.
		/// </summary>
		public void End(bool restoreTarget)
		{
			End();
			if (restoreTarget && currentTarget != screenTarget)
			{
				currentTarget = screenTarget;
				GraphicsDevice.SetRenderTarget(screenTarget);
			}
		}

		private void EnsureBegun()
		{
			if (!begun)
			{
				Begin(false, Vector2.Zero);
			}
		}

		private Color Tint(Color color)
		{
			return ForcedTint.HasValue ? ForcedTint.Value : color;
		}

		/// <summary>
		/// Draws the part of texture at srcPos of srcSize (zero: all of it) at destPos, stretched to
		/// destSize (zero: its own size).
		/// </summary>
		public void DrawTexture(Texture2D texture, Vector2 srcPos, Vector2 srcSize, Vector2 destPos, Vector2 destSize, Color color)
		{
			DrawTexture(texture, srcPos, srcSize, destPos, destSize, 0f, Vector2.Zero, SpriteEffects.None, color, 0f);
		}

		public void DrawTexture(Texture2D texture, Vector2 srcPos, Vector2 srcSize, Vector2 destPos, Vector2 destSize, float rotation, Vector2 origin, SpriteEffects effects, Color color, float priority)
		{
			if (texture == null)
			{
				return;
			}
			EnsureBegun();
			if (srcSize == Vector2.Zero)
			{
				srcSize = new Vector2(texture.Width, texture.Height) - srcPos;
			}
			if (destSize == Vector2.Zero)
			{
				destSize = srcSize;
			}
			Rectangle source = new Rectangle((int)srcPos.X, (int)srcPos.Y, (int)srcSize.X, (int)srcSize.Y);
			Vector2 scale = new Vector2(srcSize.X != 0 ? destSize.X / srcSize.X : 0f, srcSize.Y != 0 ? destSize.Y / srcSize.Y : 0f);
			SpriteBatch.Draw(texture, destPos, source, Tint(color), rotation, origin, scale, effects, priority);
		}

		/// <summary>
		/// Draws the source rectangle of texture at position, its origin on it.
		/// </summary>
		public void DrawTexture(Texture2D texture, Rectangle source, Vector2 position, Vector2 origin, float rotation, float scale, SpriteEffects effects, Color color, float priority)
		{
			if (texture == null)
			{
				return;
			}
			EnsureBegun();
			SpriteBatch.Draw(texture, position, source, Tint(color), rotation, origin, scale, effects, priority);
		}

		/// <summary>
		/// Fills the rectangle.
		/// </summary>
		public void DrawBox(Rectangle rectangle, Color color)
		{
			DrawBox(rectangle, color, 0f);
		}

		public void DrawBox(Rectangle rectangle, Color color, float priority)
		{
			EnsureBegun();
			SpriteBatch.Draw(pixel, rectangle, null, color, 0f, Vector2.Zero, SpriteEffects.None, priority);
		}

		/// <summary>
		/// Draws the outline of the rectangle, one pixel wide.
		/// </summary>
		public void DrawRectangle(Rectangle rectangle, Color color)
		{
			DrawBox(new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1), color);
			DrawBox(new Rectangle(rectangle.Left, rectangle.Bottom - 1, rectangle.Width, 1), color);
			DrawBox(new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height), color);
			DrawBox(new Rectangle(rectangle.Right - 1, rectangle.Top, 1, rectangle.Height), color);
		}

		public void DrawLine(Vector2 start, Vector2 end, Color color)
		{
			DrawLine(start, end, 1f, color, 0f);
		}

		public void DrawLine(Vector2 start, Vector2 end, float width, Color color, float priority)
		{
			EnsureBegun();
			Vector2 delta = end - start;
			float angle = (float)Math.Atan2(delta.Y, delta.X);
			SpriteBatch.Draw(pixel, start, null, color, angle, new Vector2(0f, 0.5f), new Vector2(delta.Length(), width), SpriteEffects.None, priority);
		}

		/// <summary>
		/// Draws the line pixel by pixel, each a square of the given width.
		/// </summary>
		public void DrawBresenhamLine(Vector2 start, Vector2 end, int width, Color color)
		{
			DrawBresenhamLine(start, end, width, color, 0f);
		}

		public void DrawBresenhamLine(Vector2 start, Vector2 end, int width, Color color, float priority)
		{
			int x0 = (int)Math.Round(start.X);
			int y0 = (int)Math.Round(start.Y);
			int x1 = (int)Math.Round(end.X);
			int y1 = (int)Math.Round(end.Y);
			int dx = Math.Abs(x1 - x0);
			int dy = -Math.Abs(y1 - y0);
			int sx = x0 < x1 ? 1 : -1;
			int sy = y0 < y1 ? 1 : -1;
			int error = dx + dy;
			while (true)
			{
				DrawBox(new Rectangle(x0 - width / 2, y0 - width / 2, width, width), color, priority);
				if (x0 == x1 && y0 == y1)
				{
					break;
				}
				int e2 = 2 * error;
				if (e2 >= dy)
				{
					error += dy;
					x0 += sx;
				}
				if (e2 <= dx)
				{
					error += dx;
					y0 += sy;
				}
			}
		}

		public void DrawCircle(Vector2 center, float radius, Color color)
		{
			DrawEllipse(center, new Vector2(radius, radius), color);
		}

		public void DrawEllipse(Vector2 center, Vector2 radius, Color color)
		{
			const int SEGMENTS = 24;
			Vector2 previous = center + new Vector2(radius.X, 0f);
			for (int i = 1; i <= SEGMENTS; i++)
			{
				float angle = MathHelper.TwoPi * i / SEGMENTS;
				Vector2 next = center + new Vector2((float)Math.Cos(angle) * radius.X, (float)Math.Sin(angle) * radius.Y);
				DrawLine(previous, next, color);
				previous = next;
			}
		}

		public void DrawFullCircle(Vector2 center, float radius, Color color)
		{
			DrawFullCircle(center, radius, color, 0f);
		}

		public void DrawFullCircle(Vector2 center, float radius, Color color, float priority)
		{
			int r = (int)Math.Ceiling(radius);
			for (int y = -r; y <= r; y++)
			{
				int half = (int)Math.Sqrt(Math.Max(0f, radius * radius - y * y));
				DrawBox(new Rectangle((int)center.X - half, (int)center.Y + y, half * 2 + 1, 1), color, priority);
			}
		}

		public Vector2 MeasureString(int fontId, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Vector2.Zero;
			}
			return Fontmanager.GetFontInfo(fontId).SpriteFont.MeasureString(Printable(fontId, text));
		}

		/// <summary>
		/// Splits text into lines no wider than maxWidth, breaking at spaces and at line breaks,
		/// and adds them to lines. The first line is shorter by firstLineIndent.
		/// </summary>
		public void WrapString(int fontId, string text, int firstLineIndent, int maxWidth, List<string> lines)
		{
			if (text == null)
			{
				return;
			}
			float available = maxWidth - firstLineIndent;
			foreach (string paragraph in text.Split('\n'))
			{
				string line = "";
				foreach (string word in paragraph.Split(' '))
				{
					string candidate = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && MeasureString(fontId, candidate).X > available)
					{
						lines.Add(line);
						available = maxWidth;
						line = word;
					}
					else
					{
						line = candidate;
					}
				}
				lines.Add(line);
				available = maxWidth;
			}
		}

		public void DrawText(int fontId, Vector2 position, string text)
		{
			DrawText(fontId, position, text, Color.White, Color.Transparent);
		}

		public void DrawText(int fontId, Vector2 position, string text, Color color, Color outlineColor)
		{
			DrawTextAligned(fontId, position, text, color, outlineColor, Alignment.Left, 1f, 0f);
		}

		public void DrawTextAligned(int fontId, Vector2 position, string text, Color color, Color outlineColor, Alignment alignment)
		{
			DrawTextAligned(fontId, position, text, color, outlineColor, alignment, 1f, 0f);
		}

		/// <summary>
		/// Draws text placed by alignment against position; a colour other than transparent for
		/// the outline draws one pixel around it.
		/// </summary>
		public void DrawTextAligned(int fontId, Vector2 position, string text, Color color, Color outlineColor, Alignment alignment, float scale, float priority)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			EnsureBegun();
			SpriteFont font = Fontmanager.GetFontInfo(fontId).SpriteFont;
			text = Printable(fontId, text);
			Vector2 size = font.MeasureString(text) * scale;
			Vector2 topLeft = new Vector2((float)Math.Round(position.X - size.X * HorizontalFactor(alignment)), (float)Math.Round(position.Y - size.Y * VerticalFactor(alignment)));
			if (ForcedTextColor.HasValue)
			{
				color = ForcedTextColor.Value;
			}
			if (outlineColor.A > 0)
			{
				for (int x = -1; x <= 1; x++)
				{
					for (int y = -1; y <= 1; y++)
					{
						if (x != 0 || y != 0)
						{
							SpriteBatch.DrawString(font, text, topLeft + new Vector2(x, y), outlineColor, 0f, Vector2.Zero, scale, SpriteEffects.None, priority);
						}
					}
				}
			}
			SpriteBatch.DrawString(font, text, topLeft, color, 0f, Vector2.Zero, scale, SpriteEffects.None, priority);
		}

		public void DrawTextDropShadow(int fontId, Vector2 position, Vector2 shadowOffset, string text, Color color)
		{
			DrawTextDropShadow(fontId, position, shadowOffset, text, color, Color.Transparent, Color.Black);
		}

		public void DrawTextDropShadow(int fontId, Vector2 position, Vector2 shadowOffset, string text, Color color, Color outlineColor, Color shadowColor)
		{
			DrawTextAlignedDropShadow(fontId, position, shadowOffset, text, color, outlineColor, shadowColor, Alignment.Left, 1f, 0f);
		}

		public void DrawTextAlignedDropShadow(int fontId, Vector2 position, Vector2 shadowOffset, string text, Color color, Color outlineColor, Color shadowColor)
		{
			DrawTextAlignedDropShadow(fontId, position, shadowOffset, text, color, outlineColor, shadowColor, Alignment.Left, 1f, 0f);
		}

		public void DrawTextAlignedDropShadow(int fontId, Vector2 position, Vector2 shadowOffset, string text, Color color, Color outlineColor, Color shadowColor, Alignment alignment)
		{
			DrawTextAlignedDropShadow(fontId, position, shadowOffset, text, color, outlineColor, shadowColor, alignment, 1f, 0f);
		}

		/// <summary>
		/// Draws text with a copy in shadowColor behind it, moved by shadowOffset; a zero offset
		/// draws no shadow.
		/// </summary>
		public void DrawTextAlignedDropShadow(int fontId, Vector2 position, Vector2 shadowOffset, string text, Color color, Color outlineColor, Color shadowColor, Alignment alignment, float scale, float priority)
		{
			if (shadowOffset != Vector2.Zero && shadowColor.A > 0)
			{
				Color? forced = ForcedTextColor;
				ForcedTextColor = null;
				DrawTextAligned(fontId, position + shadowOffset, text, shadowColor, Color.Transparent, alignment, scale, priority);
				ForcedTextColor = forced;
			}
			DrawTextAligned(fontId, position, text, color, outlineColor, alignment, scale, priority);
		}

		internal static float HorizontalFactor(Alignment alignment)
		{
			switch (alignment)
			{
				case Alignment.Right:
				case Alignment.TopRight:
				case Alignment.CenterRight:
					return 1f;
				case Alignment.Center:
				case Alignment.Top:
				case Alignment.MiddleCenter:
					return 0.5f;
				default:
					return 0f;
			}
		}

		internal static float VerticalFactor(Alignment alignment)
		{
			switch (alignment)
			{
				case Alignment.TopLeft:
				case Alignment.TopRight:
				case Alignment.Top:
					return 0f;
				case Alignment.MiddleCenter:
				case Alignment.CenterLeft:
				case Alignment.CenterRight:
					return 0.5f;
				default:
					return 1f;
			}
		}

		/// <summary>
		/// Replaces the characters the font lacks by its default character.
		/// </summary>
		private string Printable(int fontId, string text)
		{
			SpriteFont font = Fontmanager.GetFontInfo(fontId).SpriteFont;
			char[] chars = null;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c != '\n' && c != '\r' && !font.Characters.Contains(c))
				{
					if (chars == null)
					{
						chars = text.ToCharArray();
					}
					chars[i] = font.DefaultCharacter.HasValue ? font.DefaultCharacter.Value : ' ';
				}
			}
			return chars == null ? text : new string(chars);
		}
	}
}

/*
 * Draws a boss health gauge split into equal sections, each bar built from textures whose paths
 * are set as properties. Render lays out the sections and draws a drop shadow and a background bar
 * for each. It then draws the OldValue fill and the Value fill over it, in that order, so where
 * OldValue exceeds Value the old-value colour shows between the two fills. RenderBar draws one bar
 * in a given rectangle and colour, and Render calls it for every layer. Textures come from the
 * path setters, or from Init when the setters ran during serialization.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;

namespace Paris.Game.Menu.Control
{
	internal class BossHealthBarControl : MenuObject
	{
		private const string VALUE_LABEL_DEFAULT_FORMAT = "{0}/{1}";

		private static readonly Color COLOR_CURRENT = FlinthookColors.Mint;
		private static readonly Color COLOR_OLD = new Color(255, 255, 255);
		private static readonly Color COLOR_BG = new Color(52, 70, 63);
		private static readonly Vector2 TEXT_LABEL_OFFSET = new Vector2(11, 15);

		/// <summary>
		/// Each bar is made of four pieces: a horizontal strip stretched across the middle, a left
		/// and a right end piece, and a line texture stamped one pixel at a time when the bar is
		/// too narrow for the end pieces. The empty set draws the shadow and background, and the
		/// fill set draws both value layers.
		/// </summary>
		private Texture2D emptyLineTexture = null;
		private Texture2D emptyHLineTexture = null;
		private Texture2D emptyTriangleLeftTexture = null;
		private Texture2D emptyTriangleRightTexture = null;

		private Texture2D fillLineTexture = null;
		private Texture2D fillHLineTexture = null;
		private Texture2D fillTriangleLeftTexture = null;
		private Texture2D fillTriangleRightTexture = null;

		private string emptyLinePath;
		private string emptyHLinePath;
		private string emptyTriangleLeftPath;
		private string emptyTriangleRightPath;

		private string fillLinePath;
		private string fillHLinePath;
		private string fillTriangleLeftPath;
		private string fillTriangleRightPath;

		/// <summary>
		/// The defaults give a single 200-pixel section at 80 of 100. OldValue stays 0, so the
		/// old-value layer draws nothing until it is set.
		/// </summary>
		public BossHealthBarControl() : base()
		{
			Value = 80;
			MaxValue = 100;
			Sections = 1;
			Width = 200;
			Tint = Color.White;
			DropShadowColor = Color.Black;
			DropShadowOffset = Vector2.Zero;
			ValueColor = COLOR_CURRENT;
			OldValueColor = COLOR_OLD;
			BackgroundColor = COLOR_BG;
			TextColor = Color.Black;
			TextFont = FontData.FontType.FlinthookSmall;
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Current value.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public int Value { get; set; }

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Maximum value.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public int MaxValue { get; set; }

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Previous value (used for rolling down damage).")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public int OldValue { get; set; }

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Number of sections.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public int Sections { get; set; }

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Width of the full gauge.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public int Width { get; set; }
		[global::System.ComponentModel.Category("Instance")]

		[global::System.ComponentModel.Description("Current color tint.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color Tint { get; set; }
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Color fill for the meter.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color DropShadowColor { get; set; }
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Offset for the dropshadow on the empty meter.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Vector2 DropShadowOffset { get; set; }
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Offset for the empty meter.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Vector2 EmptyBarOffset { get; set; }
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Color fill for the value.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color ValueColor { get; set; }
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Color fill for the in-between/old value.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color OldValueColor { get; set; }
		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Background color.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color BackgroundColor { get; set; }

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the diagonal line empty.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string EmptyLinePath
		{
			get { return emptyLinePath; }
			// The path is always stored, but the texture is loaded only outside serialization;
			// otherwise the previous texture stays until Init reloads it. The other seven path
			// setters work the same way.
			set
			{
				emptyLinePath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					emptyLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyLinePath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the horizontal line empty.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string EmptyHLinePath
		{
			get { return emptyHLinePath; }
			set
			{
				emptyHLinePath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					emptyHLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyHLinePath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the left triangle.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string EmptyTriangleLeftPath
		{
			get { return emptyTriangleLeftPath; }
			set
			{
				emptyTriangleLeftPath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					emptyTriangleLeftTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTriangleLeftPath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the right triangle.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string EmptyTriangleRightPath
		{
			get { return emptyTriangleRightPath; }
			set
			{
				emptyTriangleRightPath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					emptyTriangleRightTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTriangleRightPath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the diagonal line fill.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string FillLinePath
		{
			get { return fillLinePath; }
			set
			{
				fillLinePath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					fillLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillLinePath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the horizontal line fill.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string FillHLinePath
		{
			get { return fillHLinePath; }
			set
			{
				fillHLinePath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					fillHLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillHLinePath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the left triangle.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string FillTriangleLeftPath
		{
			get { return fillTriangleLeftPath; }
			set
			{
				fillTriangleLeftPath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					fillTriangleLeftTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTriangleLeftPath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Texture path for the right triangle.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[FilePathAttribute("", "PNG (.png)|*.png")]
		public string FillTriangleRightPath
		{
			get { return fillTriangleRightPath; }
			set
			{
				fillTriangleRightPath = value;

				if (!ContextManager.Singleton.Serializing)
				{
					fillTriangleRightTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTriangleRightPath);
				}
			}
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Color of the text")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color TextColor { get; set; }


		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Font of the text")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public FontData.FontType TextFont { get; set; }

		public String Text { get; set; }

		public override void Init()
		{
			base.Init();

			// Both the empty and the fill textures are reloaded here, since path setters do not
			// load them while serializing.
			emptyLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyLinePath);
			emptyHLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyHLinePath);
			emptyTriangleLeftTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTriangleLeftPath);
			emptyTriangleRightTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTriangleRightPath);
			fillLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillLinePath);
			fillHLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillHLinePath);
			fillTriangleLeftTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTriangleLeftPath);
			fillTriangleRightTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTriangleRightPath);
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void Uninit()
		{
			base.Uninit();
		}

		public override Rectangle GetSelectionZone()
		{
			// Without the fill line texture there is no height to use, so the base zone is
			// returned. Otherwise the zone spans Width plus one line-texture width, and the fill
			// height plus 2 pixels, moved to Position.
			if (fillLineTexture == null)
				return base.GetSelectionZone();

			return ParisMath.OffsetExt(new Rectangle(0, 0, Width + fillLineTexture.Width, fillLineTexture.Height + 2), Position);
		}

		/// <summary>
		/// The width of line decides the shape. A bar at least twice as wide as line gets the
		/// stretched middle strip and both end pieces, while a narrower bar is built by stamping
		/// line one pixel apart.
		/// </summary>
		public void RenderBar(Rectangle area, Color color, Texture2D hline, Texture2D line, Texture2D triangleLeft, Texture2D triangleRight)
		{
			Renderer renderer = Renderer.Singleton;
			Vector2 pos = ParisMath.Origin2D(area);
			Vector2 realPos = pos;

			if (area.Width <= 0)
				return;

			if (area.Width >= line.Width * 2)
			{
				renderer.DrawTexture(hline,
				Vector2.Zero,
				Vector2.Zero,
				realPos + Vector2.UnitX * line.Width,
				new Vector2(area.Width - line.Width - 1, hline.Height), 0.0f,
				Vector2.Zero,
				SpriteEffects.None, color, GetRenderPriority());
			}

			realPos = pos;
			// For a narrow bar, the left run stamps area.Width - line.Width copies, capped at
			// line.Width. When the bar is narrower than line this is negative and nothing is
			// stamped. Example: line width 6 and bar width 8 stamp at x+0 and x+1.
			int toRender = Math.Min(area.Width - line.Width, line.Width);

			if (area.Width >= line.Width * 2)
			{
				renderer.DrawTexture(triangleLeft,
					Vector2.Zero,
					Vector2.Zero,
					realPos, Vector2.Zero, 0.0f,
					Vector2.Zero, SpriteEffects.None,
					color, GetRenderPriority());
			}
			else
			{
				for (int i = 0; i < toRender; i++)
				{
					renderer.DrawTexture(line, Vector2.Zero, Vector2.Zero, realPos, Vector2.Zero, 0.0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
					realPos.X += 1;
				}
			}

			// The right run stamps up to line.Width copies that end on the bar's last pixel. In
			// the example, six copies start at x+2, so the two runs cover x+0 to x+7. A bar 4 wide
			// skips the left run and stamps x+0 to x+3 here.
			toRender = Math.Min(area.Width, line.Width);

			if (area.Width >= line.Width * 2)
			{
				realPos = pos + Vector2.UnitX * (area.Width - 1);

				renderer.DrawTexture(triangleRight, Vector2.Zero, Vector2.Zero, realPos, Vector2.Zero, 0.0f,
					Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
			}
			else
			{
				realPos = pos + Vector2.UnitX * (area.Width - toRender);

				for (int i = 0; i < toRender; i++)
				{
					renderer.DrawTexture(line, Vector2.Zero, Vector2.Zero, realPos, Vector2.Zero, 0.0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
					realPos.X += 1;
				}
			}
		}

		public override void Render()
		{
			base.Render();

			Renderer renderer = Renderer.Singleton;

			// With no sections there is nothing to draw, and this check also keeps Sections from
			// being a zero divisor below.
			if (Sections <= 0)
				return;

			// In the editor the pieces may not be loaded yet, so drawing stops early when they are
			// null.
			if (ContextManager.Singleton.EditorMode)
			{
				if (emptyLineTexture == null ||
					emptyHLineTexture == null ||
					emptyTriangleLeftTexture == null ||
					emptyTriangleRightTexture == null ||
					fillLineTexture == null ||
					fillHLineTexture == null ||
					fillTriangleLeftPath == null ||
					fillTriangleRightPath == null)
					return;
			}

			int sections = Sections;

			// When the maximum is smaller than the section count, each section would be worth zero
			// points, so one section is used instead. Example: MaxValue 3 with Sections 5 gives 3
			// / 5 = 0. A MaxValue of zero or less also lands here.
			if ((MaxValue / Sections) < 1)
				sections = 1;

			int lineSpacing = 0;

			if (sections > 1)
				lineSpacing = 2;

			int barwidth = Width - lineSpacing * (sections - 1);

			// The width left after the gaps is split evenly, and the remainder res adds one pixel
			// to each of the first res sections. Example: Width 200 with 3 sections leaves 196
			// pixels, cells of 65 and res 1. That gives widths of 66, 65 and 65, which with two
			// 2-pixel gaps total 200.
			int barcellwidth = barwidth / sections;
			int res = barwidth % sections;

			Vector2 realPos = Position2D;

			for (int i = 0; i < sections; i++)
			{
				int w = barcellwidth + (i < res ? 1 : 0);

				// The shadow is drawn only for a nonzero offset, and before the background, so the
				// background lies on top of it.
				if (DropShadowOffset != Vector2.Zero)
				{
					RenderBar(ParisMath.OffsetExt(new Rectangle(0, 0, w, emptyLineTexture.Height), realPos + DropShadowOffset), DropShadowColor,
						emptyHLineTexture, emptyLineTexture, emptyTriangleLeftTexture, emptyTriangleRightTexture);
				}

				RenderBar(ParisMath.OffsetExt(new Rectangle(0, 0, w, emptyLineTexture.Height), realPos + EmptyBarOffset), BackgroundColor,
					emptyHLineTexture, emptyLineTexture, emptyTriangleLeftTexture, emptyTriangleRightTexture);
				realPos.X += w + lineSpacing;
			}

			// The empty gauge is still shown when there is no maximum. The fill math below divides
			// by MaxValue / sections, which is at least 1 once MaxValue is positive because of the
			// section adjustment above.
			if (MaxValue <= 0)
				return;

			// Each section is worth MaxValue / sections points, truncated. The clamped value gives
			// the number of full sections and the leftover points, which scale to a pixel width
			// within one cell. Example: MaxValue 100 with 3 sections gives 33 points each, so 50
			// gives one full section, 17 left over, and 17 * 65 / 33 = 33 pixels.
			int oldClampedValue = ParisMath.Clamp(OldValue, 0, MaxValue);
			int oldsectionpossible = oldClampedValue / (MaxValue / sections);
			int oldleftover = oldClampedValue - (oldsectionpossible * (MaxValue / sections));
			int oldfillme = oldleftover * barcellwidth / (MaxValue / sections);

			realPos = Position2D;
			for (int i = 0; i < sections; i++)
			{
				// Sections before the count are drawn full, the one at the count is drawn partial,
				// and later ones are skipped. Because the section worth is truncated, any value of
				// 99 or more in the 100/3 example fills all three sections.
				if (i <= oldsectionpossible)
				{
					int w = i < oldsectionpossible ? barcellwidth : oldfillme;

					// The remainder pixel is added only to non-empty cells, so a zero-width
					// partial draws nothing in RenderBar. Fill bars are placed at Position2D
					// without EmptyBarOffset.
					if (w != 0 && i < res)
						w++;

					RenderBar(ParisMath.OffsetExt(new Rectangle(0, 0, w, fillLineTexture.Height), realPos), OldValueColor,
						fillHLineTexture, fillLineTexture, fillTriangleLeftTexture, fillTriangleRightTexture);

					realPos.X += w + lineSpacing;
				}
			}

			// The current value goes through the same steps and is drawn after the old value, so
			// the old colour shows only past its end.
			int clampedValue = ParisMath.Clamp(Value, 0, MaxValue);
			int sectionpossible = clampedValue / (MaxValue / sections);
			int leftover = clampedValue - (sectionpossible * (MaxValue / sections));
			int fillme = leftover * barcellwidth / (MaxValue / sections);

			realPos = Position2D;

			for (int i = 0; i < sections; i++)
			{
				if (i <= sectionpossible)
				{
					int w = i < sectionpossible ? barcellwidth : fillme;

					if (w != 0 && i < res)
						w++;

					RenderBar(ParisMath.OffsetExt(new Rectangle(0, 0, w, fillLineTexture.Height), realPos), ValueColor,
						fillHLineTexture, fillLineTexture, fillTriangleLeftTexture, fillTriangleRightTexture);
					realPos.X += w + lineSpacing;
				}
			}

			if (!String.IsNullOrEmpty(Text))
			{
				// The label is centred on Width. Vertically it is offset by half the fill texture
				// height plus half the text height.
				Vector2 mSize = Renderer.Singleton.MeasureString((int)TextFont, Text);
				Renderer.Singleton.DrawText((int)TextFont, Position2D + new Vector2((Width / 2f) - (mSize.X / 2f),
					(fillLineTexture.Height / 2f) + (mSize.Y / 2f)), Text, TextColor, Color.Transparent);
			}
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
		}
	}
}

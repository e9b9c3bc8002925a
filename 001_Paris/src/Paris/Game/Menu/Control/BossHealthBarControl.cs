/*
 * Draws a segmented boss health gauge from eight textures: for each section a background bar with
 * an optional drop shadow, then an old-value fill, then a current-value fill, and finally an
 * optional centered text. The path setters and Init load the textures through ContextManager, and
 * Render reads them every frame. Render splits Width into Sections pieces separated by 2-pixel
 * gaps and maps Value and OldValue onto those pieces. RenderBar builds each piece from a stretched
 * horizontal line capped by two triangles, or from diagonal lines stepped one pixel apart when the
 * piece is too narrow.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.Context;
using LocId = Paris.Game.Data.LocID;


namespace Paris.Game.Menu.Control
{
	class BossHealthBarControl : MenuObject
	{
		private const string VALUE_LABEL_DEFAULT_FORMAT = "{0}/{1}";
		/// <summary>
		/// Default colors for the current value, the old value and the background, assigned in the
		/// constructor.
		/// </summary>
		private static readonly Color COLOR_CURRENT = FlinthookColors.Mint;
		private static readonly Color COLOR_OLD = new Color(255, 255, 255);
		private static readonly Color COLOR_BG = new Color(52, 70, 63);
		private static readonly Vector2 TEXT_LABEL_OFFSET = new Vector2(11, 15);
		/* Textures */
		private Texture2D emptyLineTexture;
		/// <summary>
		/// The empty textures draw the background and drop shadow passes; emptyLineTexture's height
		/// sets the height of those passes.
		/// </summary>
		private Texture2D emptyHLineTexture;
		private Texture2D emptyTriangleLeftTexture;
		private Texture2D emptyTriangleRightTexture;
		/// <summary>
		/// The fill textures draw both value layers; fillLineTexture's height also sets the text
		/// position and the selection zone.
		/// </summary>
		private Texture2D fillLineTexture;
		private Texture2D fillHLineTexture;
		private Texture2D fillTriangleLeftTexture;
		private Texture2D fillTriangleRightTexture;
		/// <summary>
		/// These paths back the texture properties; Init turns them back into textures.
		/// </summary>
		private string emptyLinePath;
		private string emptyHLinePath;
		private string emptyTriangleLeftPath;
		private string emptyTriangleRightPath;
		private string fillLinePath;
		private string fillHLinePath;
		private string fillTriangleLeftPath;
		private string fillTriangleRightPath;

		/// <summary>
		/// The defaults show an 80 of 100 bar in one 200-pixel section; OldValue stays 0, so the
		/// old-value layer draws nothing until it is set.
		/// </summary>
		public BossHealthBarControl()
			: base()
		{
			this.Value = 80;
			this.MaxValue = 100;
			this.Sections = 1;
			this.Width = 200;
			this.Tint = Color.White;
			this.DropShadowColor = Color.Black;
			this.DropShadowOffset = Vector2.Zero;
			this.ValueColor = COLOR_CURRENT;
			this.OldValueColor = COLOR_OLD;
			this.BackgroundColor = COLOR_BG;
			this.TextColor = Color.Black;
			this.TextFont = Engine.Graphics.FontData.FontType.FlinthookSmall;
		}
		/*
		 * Properties
		 */

		/// <summary>
		/// Current value;
		/// </summary>
		[Category("Instance"), Description("Current value.")]
		[GameObjectAttributes]
		public int Value
		{
			// Render clamps this to 0..MaxValue, so values out of range only show an empty or full
			// bar.
			get;
			set;
		}
		/// <summary>
		/// Maximum value.
		/// </summary>
		[Category("Instance"), Description("Maximum value.")]
		[GameObjectAttributes]
		public int MaxValue
		{
			get;
			set;
		}
		/// <summary>
		/// Previous value (used for rolling down damage).
		/// </summary>
		[Category("Instance"), Description("Previous value (used for rolling down damage).")]
		[GameObjectAttributes]
		public int OldValue
		{
			// Render draws this in OldValueColor before the current value, so it stays visible
			// only where it is larger than Value; a smaller OldValue is covered by the current
			// fill.
			get;
			set;
		}
		/// <summary>
		/// Number of sections.
		/// </summary>
		[Category("Instance"), Description("Number of sections.")]
		[GameObjectAttributes]
		public int Sections
		{
			// Zero or less makes Render draw nothing; if MaxValue is smaller than Sections, Render
			// uses a single section.
			get;
			set;
		}
		/// <summary>
		/// Width of the full gauge.
		/// </summary>
		[Category("Instance"), Description("Width of the full gauge.")]
		[GameObjectAttributes]
		public int Width
		{
			// Total pixels across all sections, including the 2-pixel gaps between them.
			get;
			set;
		}
		/// <summary>
		/// Current color tint.
		/// </summary>
		[Category("Instance"), Description("Current color tint.")]
		[GameObjectAttributes]
		public Color Tint
		{
			get;
			set;
		}
		/// <summary>
		/// Color fill for the meter.
		/// </summary>
		[Category("Instance"), Description("Color fill for the meter.")]
		[GameObjectAttributes]
		public Color DropShadowColor
		{
			get;
			set;
		}
		/// <summary>
		/// Offset for the dropshadow on the empty meter.
		/// </summary>
		[Category("Instance"), Description("Offset for the dropshadow on the empty meter.")]
		[GameObjectAttributes]
		public Vector2 DropShadowOffset
		{
			// Vector2.Zero skips the shadow pass entirely.
			get;
			set;
		}
		/// <summary>
		/// Offset for the empty meter.
		/// </summary>
		[Category("Instance"), Description("Offset for the empty meter.")]
		[GameObjectAttributes]
		public Vector2 EmptyBarOffset
		{
			// Applied only to the background pass; both fill layers start at Position2D.
			get;
			set;
		}
		/// <summary>
		/// Color fill for the value.
		/// </summary>
		[Category("Instance"), Description("Color fill for the value.")]
		[GameObjectAttributes]
		public Color ValueColor
		{
			get;
			set;
		}
		/// <summary>
		/// Color fill for the in-between/old value.
		/// </summary>
		[Category("Instance"), Description("Color fill for the in-between/old value.")]
		[GameObjectAttributes]
		public Color OldValueColor
		{
			get;
			set;
		}
		/// <summary>
		/// Background color.
		/// </summary>
		[Category("Instance"), Description("Background color.")]
		[GameObjectAttributes]
		public Color BackgroundColor
		{
			get;
			set;
		}
		/// <summary>
		/// Texture path for the diagonal line empty.
		/// </summary>
		[Category("Instance"), Description("Texture path for the diagonal line empty.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string EmptyLinePath
		{
			get
			{
				return emptyLinePath;
			}
			set
			{
				emptyLinePath = value;
				// While the context is serializing, only the path is stored and no texture is
				// loaded. Init reloads both the fill and the empty textures.
				if (!ContextManager.Singleton.Serializing)
				{
					emptyLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyLinePath);
				}
			}
		}
		/// <summary>
		/// Texture path for the horizontal line empty.
		/// </summary>
		[Category("Instance"), Description("Texture path for the horizontal line empty.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string EmptyHLinePath
		{
			get
			{
				return emptyHLinePath;
			}
			set
			{
				emptyHLinePath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					emptyHLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyHLinePath);
				}
			}
		}
		/// <summary>
		/// Texture path for the left triangle.
		/// </summary>
		[Category("Instance"), Description("Texture path for the left triangle.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string EmptyTriangleLeftPath
		{
			get
			{
				return emptyTriangleLeftPath;
			}
			set
			{
				emptyTriangleLeftPath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					emptyTriangleLeftTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTriangleLeftPath);
				}
			}
		}
		/// <summary>
		/// Texture path for the right triangle.
		/// </summary>
		[Category("Instance"), Description("Texture path for the right triangle.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string EmptyTriangleRightPath
		{
			get
			{
				return emptyTriangleRightPath;
			}
			set
			{
				emptyTriangleRightPath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					emptyTriangleRightTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTriangleRightPath);
				}
			}
		}
		/// <summary>
		/// Texture path for the diagonal line fill.
		/// </summary>
		[Category("Instance"), Description("Texture path for the diagonal line fill.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string FillLinePath
		{
			get
			{
				return fillLinePath;
			}
			set
			{
				fillLinePath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					fillLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillLinePath);
				}
			}
		}
		/// <summary>
		/// Texture path for the horizontal line fill.
		/// </summary>
		[Category("Instance"), Description("Texture path for the horizontal line fill.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string FillHLinePath
		{
			get
			{
				return fillHLinePath;
			}
			set
			{
				fillHLinePath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					fillHLineTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillHLinePath);
				}
			}
		}
		/// <summary>
		/// Texture path for the left triangle.
		/// </summary>
		[Category("Instance"), Description("Texture path for the left triangle.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string FillTriangleLeftPath
		{
			get
			{
				return fillTriangleLeftPath;
			}
			set
			{
				fillTriangleLeftPath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					fillTriangleLeftTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTriangleLeftPath);
				}
			}
		}
		/// <summary>
		/// Texture path for the right triangle.
		/// </summary>
		[Category("Instance"), Description("Texture path for the right triangle.")]
		[GameObjectAttributes]
		[FilePath("", "PNG (.png)|*.png")]
		public string FillTriangleRightPath
		{
			get
			{
				return fillTriangleRightPath;
			}
			set
			{
				fillTriangleRightPath = value;
				if (!ContextManager.Singleton.Serializing)
				{
					fillTriangleRightTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTriangleRightPath);
				}
			}
		}
		/// <summary>
		/// Color of the text
		/// </summary>
		[Category("Instance"), Description("Color of the text")]
		[GameObjectAttributes]
		public Color TextColor
		{
			get;
			set;
		}
		/// <summary>
		/// Font of the text
		/// </summary>
		[Category("Instance"), Description("Font of the text")]
		[GameObjectAttributes]
		public Engine.Graphics.FontData.FontType TextFont
		{
			get;
			set;
		}
		/// <summary>
		/// Drawn centered over Width when it is neither null nor empty.
		/// </summary>
		public string Text
		{
			get;
			set;
		}

		/// <summary>
		/// The four empty-frame textures and the four fill textures are reloaded here.
		/// </summary>
		public override void Init()
		{
			base.Init();
			// Reloading here covers paths that were assigned while ContextManager was serializing,
			// when the setters skipped loading.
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
			// Without the fill texture the bar has no known height, so the base zone is used.
			if (fillLineTexture == null)
			{
				return base.GetSelectionZone();
			}
			// The zone is Width plus one diagonal-line width wide and two pixels taller than the
			// fill texture, moved to Position.
			return Paris.ParisMath.OffsetExt(new Rectangle(0, 0, Width + fillLineTexture.Width, fillLineTexture.Height + 2), this.Position);
		}
		/// <summary>
		/// Draws one bar piece in area with color. If the piece is at least two diagonal-line
		/// widths wide, it stretches hline between the ends and caps them with triangleLeft at the
		/// start and triangleRight at the last column. If it is narrower, it stacks copies of line
		/// one pixel apart. For example, with a 6-pixel line an 8-pixel area draws two copies at x
		/// 0 and 1 and six at x 2 to 7, while a 4-pixel area draws only the right run, at x 0 to 3.
		/// </summary>
		public void RenderBar(Rectangle area, Color color, Texture2D hline, Texture2D line, Texture2D triangleLeft, Texture2D triangleRight)
		{
			Renderer renderer = Renderer.Singleton;
			Vector2 pos = ParisMath.Origin2D(area);
			Vector2 pos2 = pos;

			// Empty pieces draw nothing, such as a partial section whose value scales to zero
			// pixels.
			if (area.Width <= 0)
			{
				return;
			}
			if (area.Width >= (line.Width * 2))
			{
				renderer.DrawTexture(hline, Vector2.Zero, Vector2.Zero, pos2 + ((float)line.Width * Vector2.UnitX), new Vector2((float)(area.Width - line.Width - 1), (float)hline.Height), 0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
			}
			pos2 = pos;
			// The left run covers whatever exceeds one line width, capped at one line width; it is
			// negative when area is narrower than line, so the loop is skipped.
			int width = Math.Min(area.Width - line.Width, line.Width);
			if (area.Width >= (line.Width * 2))
			{
				renderer.DrawTexture(triangleLeft, Vector2.Zero, Vector2.Zero, pos2, Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
			}
			else
			{
				for (int i = 0; i < width; ++i)
				{
					renderer.DrawTexture(line, Vector2.Zero, Vector2.Zero, pos2, Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
					pos2.X += 1f;

				}
			}

			width = Math.Min(area.Width, line.Width);
			if (area.Width >= (line.Width * 2))
			{
				pos2 = pos + ((float)(area.Width - 1)) * Vector2.UnitX;
				renderer.DrawTexture(triangleRight, Vector2.Zero, Vector2.Zero, pos2, Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
			}
			else
			{
				// The right run starts where the left run ends and covers the last min(area.Width,
				// line.Width) columns.
				pos2 = pos + ((float)(area.Width - width)) * Vector2.UnitX;
				for (int i = 0; i < width; ++i)
				{
					renderer.DrawTexture(line, Vector2.Zero, Vector2.Zero, pos2, Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.None, color, GetRenderPriority());
					pos2.X += 1f;

				}
			}
		}
		public override void Render()
		{
			base.Render();
			Renderer renderer = Renderer.Singleton;
			// With no sections there is nothing to draw, not even the background.
			if (Sections <= 0)
			{
				return;
			}
			// In editor mode, rendering stops while any of the checked texture or path fields is
			// still null; outside editor mode the textures are used without these checks.
			if (ContextManager.Singleton.EditorMode)
			{
				if (emptyLineTexture == null)
				{
					return;
				}
				if (emptyHLineTexture == null)
				{
					return;
				}
				if (emptyTriangleLeftTexture == null)
				{
					return;
				}
				if (emptyTriangleRightTexture == null)
				{
					return;
				}
				if (fillLineTexture == null)
				{
					return;
				}
				if (fillHLineTexture == null)
				{
					return;
				}
				if (fillTriangleLeftPath == null)
				{
					return;
				}
				if (fillTriangleRightPath == null)
				{
					return;
				}
			}
			//Calculate remaining width, and pixel gaps
			int sections = Sections;
			// This is integer division: with MaxValue below Sections each section would hold zero
			// value and the later divisions by MaxValue / sections would divide by zero, so one
			// section is used.
			if ((MaxValue / Sections) < 1)
			{
				sections = 1;
			}
			int gapPerSection = sections > 1 ? 2 : 0;
			// Example: Width 200 with 3 sections gives 2-pixel gaps and 196 pixels left, so 65 per
			// section with a rest of 1; widths 66, 65 and 65 plus 4 gap pixels make exactly 200.
			int remainingWidth = Width - (gapPerSection * (sections - 1));

			int offsetPerSection = remainingWidth / sections;
			int sectionRest = remainingWidth % sections;
			Vector2 pos;
			//Render backgrounds
			//Render shadows
			pos = Position2D;
			int i = 0;
			int sectionWidth;


			for (i = 0; i < sections; ++i)
			{
				// The first sectionRest sections each take one extra pixel so the pieces sum to
				// remainingWidth.
				sectionWidth = offsetPerSection + ((i < sectionRest) ? 1 : 0);
				if (DropShadowOffset != Vector2.Zero)
				{
					RenderBar(Paris.ParisMath.OffsetExt(new Rectangle(0, 0, sectionWidth, emptyLineTexture.Height), pos + DropShadowOffset), DropShadowColor, emptyHLineTexture, emptyLineTexture, emptyTriangleLeftTexture, emptyTriangleRightTexture);
				}
				RenderBar(Paris.ParisMath.OffsetExt(new Rectangle(0, 0, sectionWidth, emptyLineTexture.Height), pos + EmptyBarOffset), BackgroundColor, emptyHLineTexture, emptyLineTexture, emptyTriangleLeftTexture, emptyTriangleRightTexture);
				pos.X += sectionWidth + gapPerSection;
			}
			// Backgrounds are still drawn for a zero maximum; the value layers stop here because
			// they divide by MaxValue.
			if (MaxValue <= 0)
			{
				return;
			}
			//Render old value
			int oldValue = Paris.ParisMath.Clamp(OldValue, 0, MaxValue);
			// MaxValue / sections is the value held by one section. The quotient counts full
			// sections, and the remainder is scaled to pixels of the partial one. Example:
			// MaxValue 100, 3 sections and value 80 give 33 per section, 2 full sections, a
			// remainder of 14, and 14 * 65 / 33 = 27 pixels.
			int valueSection = oldValue / (MaxValue / sections);
			int subValue = oldValue - valueSection * (MaxValue / sections);
			int maxSubValueWidth = (subValue * offsetPerSection) / (MaxValue / sections);
			int sectionWidthPadding;
			pos = Position2D;
			for (i = 0; i < sections; ++i)
			{
				// Sections after the partial one stay unfilled; when the value fills every section
				// the quotient reaches sections and the loop ends normally.
				if (i > valueSection)
				{
					//We don't draw if the section is empty.
					break;
				}
				sectionWidth = (i < valueSection) ? offsetPerSection : maxSubValueWidth;
				// Filled pieces get the same extra pixel as their background piece; a zero-width
				// partial piece stays at zero so RenderBar skips it.
				sectionWidthPadding = (sectionWidth != 0 && i < sectionRest) ? 1 : 0;
				RenderBar(Paris.ParisMath.OffsetExt(new Rectangle(0, 0, sectionWidth + sectionWidthPadding, fillLineTexture.Height), pos), OldValueColor, fillHLineTexture, fillLineTexture, fillTriangleLeftTexture, fillTriangleRightTexture);
				pos.X += sectionWidth + sectionWidthPadding + gapPerSection;
			}
			//Render current value
			int value = Paris.ParisMath.Clamp(Value, 0, MaxValue);
			// Same section and pixel mapping as the old-value pass.
			valueSection = value / (MaxValue / sections);
			subValue = value - valueSection * (MaxValue / sections);
			maxSubValueWidth = (subValue * offsetPerSection) / (MaxValue / sections);
			pos = Position2D;
			for (i = 0; i < sections; ++i)
			{
				if (i > valueSection)
				{
					//We don't draw if the section is empty.
					break;
				}
				sectionWidth = (i < valueSection) ? offsetPerSection : maxSubValueWidth;
				sectionWidthPadding = (sectionWidth != 0 && i < sectionRest) ? 1 : 0;
				RenderBar(Paris.ParisMath.OffsetExt(new Rectangle(0, 0, sectionWidth + sectionWidthPadding, fillLineTexture.Height), pos), ValueColor, fillHLineTexture, fillLineTexture, fillTriangleLeftTexture, fillTriangleRightTexture);
				pos.X += sectionWidth + sectionWidthPadding + gapPerSection;
			}
			if (!string.IsNullOrEmpty(Text))
			{
				Vector2 size = Renderer.Singleton.MeasureString((int)TextFont, Text);
				// Centered horizontally on Width; vertically, the text is offset by half the fill
				// height plus half the text height.
				Renderer.Singleton.DrawText((int)TextFont, Position2D + new Vector2(Width / 2f - size.X / 2f, fillLineTexture.Height / 2f + size.Y / 2f), Text, TextColor, Color.Transparent);
			}
		}
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
		}
	}
}

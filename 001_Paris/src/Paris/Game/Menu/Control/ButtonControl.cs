/*
 * Draws a controller button glyph followed by a localized label as one unit, placed at Position2D
 * according to Alignement. GetWidth adds the glyph width, a 2-pixel gap and the label width.
 * Render and GetSelectionZone both use that width to shift the unit left for center or right
 * alignment. The glyph is always drawn, and the label only when Text is not LocId.Count.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Renderer = Paris.Engine.Graphics.Renderer;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using LocId = Paris.Game.Data.LocID;
using Paris.Engine;
using Paris.Engine.System.Localisation;
using Paris.Menu;

namespace Paris.Game.Menu.Control
{
	public class ButtonControl : MenuObject
	{
		/// <summary>
		/// Pixel gap between the button glyph and the start of the label.
		/// </summary>
		public const int BUTTON_TEXT_OFFSET = 2;

		public ButtonControl() { }

		private Engine.Graphics.FontData.FontType font;
		[GameObjectAttributes, Description("Draw text with this font."), Category("Instance")]
		public Engine.Graphics.FontData.FontType TextFont
		{
			get { return font; }
			set { font = value; }
		}

		Vector2 dropShadow = Vector2.Zero;
		[Description("Offset of drop shadow. (0,0 to have none"), GameObjectAttributes, Category("Instance")]
		public Vector2 DropShadowOffset
		{
			get { return dropShadow; }
			set { dropShadow = value; }
		}

		Renderer.Alignment alignment;
		[GameObjectAttributes, Category("Instance"), Description("Alignement of text.")]
		public Renderer.Alignment Alignement
		{
			get { return alignment; }
			set { alignment = value; }
		}


		ButtonRender.BRButtons button;
		[GameObjectAttributes, Category("Instance"), Description("Button to display.")]
		public ButtonRender.BRButtons Button
		{
			get { return button; }
			set { button = value; }
		}

		
		private Color color = Color.White;
		[GameObjectAttributes, Description("Text color."), Category("Instance")]
		public Color TextColor
		{
			get { return color; }
			set { color = value; }
		}

		TextCase textCase;
		[GameObjectAttributes, Category("Instance"), Description("Affects rendering of text")]
		public TextCase Case
		{
			get { return textCase; }
			set { textCase = value; }
		}

		/// <summary>
		/// LocId.Count means no label, so Render, GetWidth and GetSelectionZone then measure only
		/// the button.
		/// </summary>
		LocId locId = LocId.Count;
		[GameObjectAttributes, Description("Text to draw."), Category("Instance")]
		public LocId Text
		{
			get { return locId; }
			set { locId = value; }
		}

		public override void Render()
		{
			base.Render();

			Renderer renderer = Renderer.Singleton;
			float localWidth = GetWidth();
			Vector2 localPos = Position2D;

			// Center moves the whole unit left by half its width and Right by its full width;
			// other alignments start at Position2D.
			if (Alignement == Renderer.Alignment.Center)
				localPos.X -= localWidth / 2;
			else if (Alignement == Renderer.Alignment.Right)
				localPos.X -= localWidth;

			Vector2 localButtonSize = renderer.ButtonRender.MeasureButton(renderer.ButtonRender.CurrentPadType, Button, (int)TextFont);
			Vector2 buttonDrawLocation = localPos;

			// The label starts after the glyph and the gap; the glyph keeps the shifted start.
			localPos.X += localButtonSize.X + BUTTON_TEXT_OFFSET;

			Vector2 textWidth = Vector2.Zero;
			if (Text != LocId.Count)
			{
				var localeText = LocManager.Singleton.GetString((int)Text);

				switch (Case)
				{
					case TextCase.Lowercase:
						localeText = localeText.ToLower();
						break;
					case TextCase.Uppercase:
						localeText = localeText.ToUpper();
						break;
				}

				textWidth = renderer.MeasureString((int)TextFont, localeText);

				if (DropShadowOffset != Vector2.Zero)
				{
					// ForcedTextColor is cleared so the shadow stays black, then restored before
					// the main text is drawn.
					Color? tempTextColor = renderer.ForcedTextColor;
					renderer.ForcedTextColor = null;

					renderer.DrawTextAligned((int)TextFont, localPos + DropShadowOffset, localeText, Color.Black, Color.Transparent, Renderer.Alignment.Left);

					renderer.ForcedTextColor = tempTextColor;
				}

				renderer.DrawTextAligned((int)TextFont, localPos, localeText, TextColor, Color.Black, Renderer.Alignment.Left);
			}

			// The offset is ceil((label height - glyph height) / 2), subtracted from the glyph's
			// Y. Example: a 10-pixel label and a 14-pixel glyph give -2, so the glyph is drawn 2
			// pixels lower; with no label the height is 0 and the glyph moves down by half its
			// height.
			Vector2 buttonOffset = new Vector2(0, (int)global::System.Math.Ceiling((textWidth.Y - localButtonSize.Y) / 2));
			renderer.ButtonRender.Render(renderer.ButtonRender.CurrentPadType, Button, (int)TextFont, buttonDrawLocation - buttonOffset, Renderer.Alignment.Left, TextColor, GetRenderPriority());
		}

		/// <summary>
		/// Width is the label width (when Text is set) plus the glyph width plus
		/// BUTTON_TEXT_OFFSET.
		/// </summary>
		public float GetWidth()
		{
			float textWidth = 0;
			if (locId != LocId.Count)
			{
				textWidth = Paris.Engine.Graphics.Renderer.Singleton.MeasureString((int)TextFont, LocManager.Singleton.GetString((int)Text)).X;
			}

			textWidth += Paris.Engine.Graphics.Renderer.Singleton.ButtonRender.MeasureButton(Paris.Engine.Graphics.Renderer.Singleton.ButtonRender.CurrentPadType, Button, (int)TextFont).X + ButtonControl.BUTTON_TEXT_OFFSET;

			return textWidth;
		}
		public override Rectangle GetSelectionZone()
		{
			float textWidth = GetWidth();
			Vector2 textHeight = Text != LocId.Count ? Paris.Engine.Graphics.Renderer.Singleton.MeasureString((int)TextFont, LocManager.Singleton.GetString((int)Text)) : Vector2.Zero;
			// The zone's top is Position.Y minus the label height, and its height is the glyph
			// height; it shifts for alignment the same way Render does.
			Rectangle rect = new Rectangle((int)Position.X, (int)(Position.Y - textHeight.Y),
				(int)textWidth, (int)Renderer.Singleton.ButtonRender.MeasureButton(Renderer.Singleton.ButtonRender.CurrentPadType, Button, (int)TextFont).Y);

			switch (Alignement)
			{
				case Renderer.Alignment.Center:
					rect.X -= (int)(textWidth / 2);
					break;
				case Renderer.Alignment.Right:
					rect.X -= (int)textWidth;
					break;
			}

			return rect;
		}
	}
}

/*
 * Draws a controller button glyph with an optional localized label to its right, placed relative
 * to Position according to Alignement. GetWidth gives the combined width of the glyph, a 2-pixel
 * gap and the label. Render uses that width to shift the drawing left for centre and right
 * alignment, and GetSelectionZone uses it for the selection rectangle. LocID.Count is the default
 * and means no label.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using BRButtons = Paris.Engine.Graphics.ButtonRender.BRButtons;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Menu;

namespace Paris.Game.Menu.Control
{
	public class ButtonControl : MenuObject
	{
		public const int BUTTON_TEXT_OFFSET = 2;

		private FontData.FontType font;
		private Renderer.Alignment alignment = Renderer.Alignment.Left;
		private TextCase textCase;

		private Color color = Color.White;
		private BRButtons button;
		private LocID locId = LocID.Count;
		private Vector2 dropShadow = Vector2.Zero;

		public ButtonControl()
		{
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Draw text with this font.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public FontData.FontType TextFont
		{
			get { return font; }
			set { font = value; }
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Offset of drop shadow. (0,0 to have none")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Vector2 DropShadowOffset
		{
			get { return dropShadow; }
			set { dropShadow = value; }
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Button to display.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public BRButtons Button
		{
			get { return button; }
			set { button = value; }
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Affects rendering of text")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public TextCase Case
		{
			get { return textCase; }
			set { textCase = value; }
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Text color.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Color TextColor
		{
			get { return color; }
			set { color = value; }
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Text to draw.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public LocID Text
		{
			get { return locId; }
			set { locId = value; }
		}

		[global::System.ComponentModel.Category("Instance")]
		[global::System.ComponentModel.Description("Alignement of text.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		public Renderer.Alignment Alignement
		{
			get { return alignment; }
			set { alignment = value; }
		}

		public override void Render()
		{
			base.Render();

			Renderer r = Renderer.Singleton;
			float width = GetWidth();
			Vector2 pos = Position2D;
			// Centre alignment moves the start left by half the total width, and right alignment
			// by all of it, so Position marks the middle or the right edge. Example: a centred
			// width of 80 starts 40 pixels left of Position.
			switch (Alignement)
			{
				case Renderer.Alignment.Center:
					pos.X -= width / 2;
					break;
				case Renderer.Alignment.Right:
					pos.X -= width;
					break;
			}

			Vector2 buttonSize = r.ButtonRender.MeasureButton(r.ButtonRender.CurrentPadType, Button, (int)TextFont);
			Vector2 realPos = pos;

			// realPos keeps the glyph's start, and the label begins after the glyph width plus
			// BUTTON_TEXT_OFFSET.
			pos.X += buttonSize.X + BUTTON_TEXT_OFFSET;

			Vector2 builtText = Vector2.Zero;

			//input label
			if (Text != LocID.Count)
			{
				string text = LocManager.Singleton.GetString((int)Text);

				// Case changes only the drawn text; GetWidth measures the string exactly as
				// LocManager returns it.
				switch (Case)
				{
					case TextCase.Lowercase:
						text = text.ToLower();
						break;
					case TextCase.Uppercase:
						text = text.ToUpper();
						break;
				}

				builtText = r.MeasureString(0, text);

				if (DropShadowOffset != Vector2.Zero)
				{
					// ForcedTextColor is set to null only for the shadow draw and restored right
					// after, so any value the caller set still applies to the main label.
					Color? oldColor = r.ForcedTextColor;
					r.ForcedTextColor = null;
					r.DrawTextAligned((int)TextFont, pos + DropShadowOffset, text, Color.Black, Color.Transparent, Renderer.Alignment.Left);
					r.ForcedTextColor = oldColor;
				}

				r.DrawTextAligned((int)TextFont, pos, text, TextColor, Color.Black, Renderer.Alignment.Left);
			}

			// The glyph is shifted up by half the difference between the label and glyph heights,
			// rounded up. Example: a label 20 high with a glyph 16 high moves it up 2, and a label
			// 12 high moves it down 2. With no label, builtText stays zero and the glyph moves
			// down by half its height.
			Vector2 buttonpos = new Vector2(0, (int)Math.Ceiling(((builtText.Y - buttonSize.Y) / 2)));

			r.ButtonRender.Render(r.ButtonRender.CurrentPadType, Button, (int)TextFont, realPos - buttonpos, Renderer.Alignment.Left, TextColor, GetRenderPriority());
		}

		public float GetWidth()
		{
			float width = 0;

			// Without a label, the width is just the glyph width plus the 2-pixel gap.
			if (locId != LocID.Count)
			{
				width = Renderer.Singleton.MeasureString((int)TextFont,
							LocManager.Singleton.GetString((int)Text)).X;
			}

			width += Renderer.Singleton.ButtonRender.MeasureButton(Renderer.Singleton.ButtonRender.CurrentPadType, Button, (int)TextFont).X + BUTTON_TEXT_OFFSET;

			return width;
		}

		public override Rectangle GetSelectionZone()
		{
			float width = GetWidth();

			Vector2 textSize = Vector2.Zero;
			if (locId != LocID.Count)
			{
				textSize = Renderer.Singleton.MeasureString((int)TextFont,
							LocManager.Singleton.GetString((int)Text));
			}


			// The zone starts one label height above Position, is as tall as the glyph, and gets
			// the same alignment shift as Render.
			Rectangle controlSize = new Rectangle((int)Position.X, (int)(Position.Y - textSize.Y), (int)width,
					(int)Renderer.Singleton.ButtonRender.MeasureButton(Renderer.Singleton.ButtonRender.CurrentPadType, Button, (int)TextFont).Y);

			switch (Alignement)
			{
				case Renderer.Alignment.Center:
					controlSize.X -= (int)(width / 2);
					break;
				case Renderer.Alignment.Right:
					controlSize.X -= (int)width;
					break;
			}

			return controlSize;
		}
	}
}

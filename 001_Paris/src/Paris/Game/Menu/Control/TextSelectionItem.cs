/*
 * A menu selection entry that draws one line of text. Text returns the explicit string when one is
 * set, and otherwise asks LocManager for the stored LocID. ToString applies the letter case, and
 * both Render and GetSelectionZone work on that cased string, so the hit area is measured from
 * exactly what is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Menu;

namespace Paris.Game.Menu.Control
{
	/// <summary>
	/// Menu entry drawn as one line of text, localised from a LocID unless Text is set, in the
	/// selected, unselected or disabled colour.
	/// </summary>
	public class TextSelectionItem : SelectionItem
	{
		public TextSelectionItem(String text, int fontID, Color selected, Color unselected, Color disabled)
		{
			this.text = text;
			this.fontID = fontID;
			selectedColor = selected;
			unselectedColor = unselected;
			disabledColor = disabled;
		}

		/// <summary>
		/// Passing null text makes the Text getter fall through to the localised string for locID.
		/// </summary>
		public TextSelectionItem(LocID locID, int fontID, Color selected, Color unselected, Color disabled)
			: this((String)null, fontID, selected, unselected, disabled)
		{
			this.locID = locID;
		}

		/// <summary>
		/// The shown text; setting it replaces the localised one.
		/// </summary>
		public String Text
		{
			// Only null falls back, so an empty string set here shows as empty rather than as the
			// localised text.
			get { return text != null ? text : LocManager.Singleton.GetString((int)locID); }
			set { text = value; }
		}

		public Vector2 ShadowOffset { get; set; }
		public TextCase Case { get; set; }
		public Renderer.Alignment Alignement { get; set; }
		public bool ShowArrows { get; set; }

		/// <summary>
		/// Set when the item's value changed; the owner clears it once handled.
		/// </summary>
		public bool Changed { get; set; }

		public override String ToString()
		{
			String str = Text ?? String.Empty;
			// Case values other than Lowercase and Uppercase leave the string as it is.
			switch (Case)
			{
				case TextCase.Lowercase: str = str.ToLower(); break;
				case TextCase.Uppercase: str = str.ToUpper(); break;
			}
			return str;
		}

		public override void Render(Vector2 pos, bool selected, bool centered)
		{
			base.Render(pos, selected, centered);
			if (Hidden)
			{
				return;
			}

			// Disabled is checked first, so a disabled item keeps its disabled colour even while
			// selected.
			Color color = Disabled ? disabledColor : selected ? selectedColor : unselectedColor;
			// Centering only turns Left into Center; Right stays Right.
			Renderer.Alignment alignment = (centered && Alignement == Renderer.Alignment.Left) ? Renderer.Alignment.Center : Alignement;
			String str = ToString();
			// The black shadow is drawn before the main text, so the coloured line lies on top of
			// it.
			if (ShadowOffset != Vector2.Zero)
			{
				Renderer.Singleton.DrawTextAligned(fontID, pos + Position2D + ShadowOffset, str, Color.Black, Color.Transparent, alignment);
			}
			Renderer.Singleton.DrawTextAligned(fontID, pos + Position2D, str, color, Color.Transparent, alignment);
		}

		public override Rectangle GetSelectionZone(Vector2 pos, bool centered)
		{
			Vector2 size = Renderer.Singleton.MeasureString(fontID, ToString());
			// The zone reaches upward from the draw point. For pos (100, 50), no Position2D offset
			// and a 40×12 string it is (100, 38, 40, 12); centered then shifts X by half the
			// width, to 80.
			Rectangle zone = new Rectangle((int)(pos.X + Position2D.X), (int)(pos.Y + Position2D.Y - size.Y), (int)size.X, (int)size.Y);
			if (centered)
			{
				zone.X -= (int)(size.X / 2f);
			}
			return zone;
		}

		protected int fontID;
		protected Color selectedColor;
		protected Color unselectedColor;
		protected Color disabledColor;
		private String text;
		private LocID locID = LocID.Count;
	}
}

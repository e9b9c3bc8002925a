// Engine stand-in: SelectionItem, one entry of a SelectionMenuControl.
using System;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Menu.Control
{
	/// <summary>
	/// An entry of a selection list. The list gives it the position of its slot; Position2D
	/// moves it from there. Subclasses draw it.
	/// </summary>
	public class SelectionItem
	{
		/// <summary>
		/// What the entry stands for, for the code that made it.
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// A hidden entry is not drawn and is skipped when moving through the list.
		/// </summary>
		public bool Hidden { get; set; }

		public bool Disabled { get; set; }

		/// <summary>
		/// Set when the entry's value changed during the last tick.
		/// </summary>
		public bool Changed { get; set; }

		public Vector2 Position2D { get; set; }

		/// <summary>
		/// Called when the entry is chosen.
		/// </summary>
		public Action<SelectionItem> SelectCallback { get; set; }

		public virtual void Tick(bool selected, bool hovered, float deltaTime)
		{
			Changed = false;
		}

		public virtual void Render(Vector2 position, bool selected, bool centered)
		{
		}

		/// <summary>
		/// The area the mouse selects the entry in, for an entry drawn at position.
		/// </summary>
		public virtual Rectangle GetSelectionZone(Vector2 position, bool centered)
		{
			Vector2 at = position + Position2D;
			return new Rectangle((int)at.X, (int)at.Y, 0, 0);
		}

		public virtual void HandleMouseHover(Vector2 mousePosition, bool mouseClick, Vector2 position, bool centered)
		{
		}

		public virtual void PressedLeft()
		{
		}

		public virtual void PressedRight()
		{
		}
	}
}

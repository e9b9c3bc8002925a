// Engine stand-in: MenuObject, the base of every control of a menu.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Controller;

namespace Paris.Engine
{
	/// <summary>
	/// A control of a GameMenu. The menu ticks and renders its controls; the one that has the
	/// menu's focus also gets TickFocus with the menu's controller. A control in a group moves
	/// with the group.
	/// </summary>
	public class MenuObject : GameObject2d
	{
		public MenuObject()
		{
			Visible = true;
		}

		public string Name { get; set; }

		/// <summary>
		/// Where the control is drawn; a control in a group moves with it.
		/// </summary>
		public virtual Vector3 Position { get; set; }

		/// <summary>
		/// The position the control was loaded at; Reset puts it back there.
		/// </summary>
		public Vector3 InitialPosition { get; set; }

		public Vector2 Position2D
		{
			get { return new Vector2(Position.X, Position.Y); }
			set { Position = new Vector3(value, Position.Z); }
		}

		public bool Visible { get; set; }

		/// <summary>
		/// True while the control is selected in the editor.
		/// </summary>
		public bool Selected { get; set; }

		public virtual void Tick(float deltaTime)
		{
		}

		public virtual void Render()
		{
		}

		/// <summary>
		/// Draws what only the editor shows.
		/// </summary>
		public virtual void RenderEditor()
		{
		}

		public virtual void Uninit()
		{
		}

		public virtual void OnEnterScene()
		{
		}

		public virtual void OnLanguageChanged()
		{
		}

		/// <summary>
		/// The area the mouse selects the control in.
		/// </summary>
		public virtual Rectangle GetSelectionZone()
		{
			return new Rectangle((int)Position.X, (int)Position.Y, 0, 0);
		}

		public float GetRenderPriority()
		{
			return 0f;
		}

		/// <summary>
		/// The group this control is in, or null.
		/// </summary>
		public MenuObject Parent { get; internal set; }

		/// <summary>
		/// The controls this one holds; empty but for groups.
		/// </summary>
		public virtual List<MenuObject> Children
		{
			get { return NO_CHILDREN; }
		}

		private static readonly List<MenuObject> NO_CHILDREN = new List<MenuObject>();

		/// <summary>
		/// Takes the position the control was loaded at as its initial one.
		/// </summary>
		public virtual void Init()
		{
			InitialPosition = Position;
		}

		/// <summary>
		/// Puts the control back at its initial position.
		/// </summary>
		public virtual void Reset()
		{
			Position = InitialPosition;
		}

		/// <summary>
		/// Called each tick, after Tick, on the control that has the menu's focus.
		/// </summary>
		public virtual void TickFocus(float deltaTime, BaseController controller)
		{
		}

		/// <summary>
		/// The focused control's answer to the confirm button.
		/// </summary>
		public virtual void Accept()
		{
		}

		public virtual void PressedUp()
		{
		}

		public virtual void PressedDown()
		{
		}
	}
}

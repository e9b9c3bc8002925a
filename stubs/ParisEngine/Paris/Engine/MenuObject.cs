// Engine stand-in: MenuObject, the base of every control of a menu.
using System.Collections.Generic;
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
		private static readonly List<MenuObject> NO_CHILDREN = new List<MenuObject>();

		public MenuObject()
		{
			Visible = true;
		}

		/// <summary>
		/// The name the menu finds the control by.
		/// </summary>
		public string Name { get; set; }

		public bool Visible { get; set; }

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

		/// <summary>
		/// Takes the position the control was loaded at as its initial one.
		/// </summary>
		public override void Init()
		{
			base.Init();
			InitialPosition = Position;
		}

		/// <summary>
		/// Called when the game's language changes, for controls that show text.
		/// </summary>
		public virtual void OnLanguageChanged()
		{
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

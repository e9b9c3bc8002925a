// Engine stand-in: MenuObject, the base of every control of a menu.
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

		public bool Visible { get; set; }

		/// <summary>
		/// The group this control is in, or null.
		/// </summary>
		public MenuObject Parent { get; internal set; }

		/// <summary>
		/// Takes the position the control was loaded at as its initial one.
		/// </summary>
		public override void Init()
		{
			base.Init();
			InitialPosition = Position;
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

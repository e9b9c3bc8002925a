// Engine stand-in: BaseController, the actions a player's input device answers, all off by default.
using Microsoft.Xna.Framework;
using Paris.System.Input;

namespace Paris.Engine.Controller
{
	/// <summary>
	/// The engine's view of a controller: menus and players ask it for actions and directions. Every
	/// action answers false or zero here; a game's controller overrides what its devices do.
	/// </summary>
	public class BaseController
	{
		public virtual ParisInputType GetControllerType()
		{
			return ParisInputType.Count;
		}

		public virtual GamePadButtonType GetButtonType()
		{
			return GamePadButtonType.Unknown;
		}

		/// <summary>
		/// Binds the controller to an input device.
		/// </summary>
		public virtual void SetController(ParisInputType controllerType)
		{
		}

		public virtual bool Disconnected()
		{
			return false;
		}

		/// <summary>
		/// Runs once a frame.
		/// </summary>
		public virtual void Tick(float deltaTime)
		{
		}

		public virtual Vector2 GetDirection(bool shouldGetMouseDelta = false)
		{
			return Vector2.Zero;
		}

		public virtual Vector2 GetMenuDirection(bool justPressed)
		{
			return Vector2.Zero;
		}

		public virtual Vector2 GetSmoothDirection()
		{
			return Vector2.Zero;
		}

		public virtual Vector2 GetQuickItemDirection(bool justPressed)
		{
			return Vector2.Zero;
		}

		public virtual Vector2 GetRightDirection()
		{
			return Vector2.Zero;
		}

		public virtual bool Accept()
		{
			return false;
		}

		public virtual bool MouseAccept()
		{
			return false;
		}

		public virtual bool Cancel()
		{
			return false;
		}

		public virtual bool Overwrite()
		{
			return false;
		}

		public virtual bool PressedStart()
		{
			return false;
		}

		public virtual bool PressedMenuActionX()
		{
			return false;
		}

		public virtual bool PressedMenuActionY()
		{
			return false;
		}

		public virtual bool FlipPageLeft(bool hold)
		{
			return false;
		}

		public virtual bool FlipPageRight(bool hold)
		{
			return false;
		}

		public virtual bool JustPressedUp()
		{
			return false;
		}

		public virtual bool JustPressedDown()
		{
			return false;
		}

		public virtual bool JustPressedLeft()
		{
			return false;
		}

		public virtual bool JustPressedRight()
		{
			return false;
		}
	}
}

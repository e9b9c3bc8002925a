/*
 * Gives menus a per-device view of input from the InputManager singleton, for the one
 * ParisInputType chosen at construction. Direction reads pass straight through. Select and Back
 * report only presses that just began: Enter or Escape for the keyboard, A or Start and B or Back
 * for types whose numeric value is 0 to 3, and false for any other type.
 */
using Paris.System.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Controller
{
    public class MenuController
    {
        public MenuController( ParisInputType i_controllerType )
        {
            controllerType = i_controllerType;
        }

        /// <summary>
        /// Starts true and is only stored here; nothing in this class checks it before reading
        /// input.
        /// </summary>
        public bool Available
        {
            get { return available; }
            set { available = value; }
        }

        /// <summary>
        /// Get direction of stick from input manager
        /// </summary>
        /// <returns></returns>
        public Vector2 GetDirection()
        {
            return InputManager.Singleton.GetDirection( controllerType, false );
        }

        /// <summary>
        /// Gets the new direction.
        /// </summary>
        /// <returns></returns>
        public Vector2 GetNewDirection()
        {
            return InputManager.Singleton.GetDirectionJustPressed( controllerType );
        }

        /// <summary>
        /// Selects this instance.
        /// </summary>
        /// <returns></returns>
        public bool Select()
        {
            // Keyboard is tested first; for pad types the enum's number is passed on as the pad
            // index, so a type outside 0 to 3 gets false instead of a pad lookup.
            if ( controllerType == ParisInputType.Keyboard )
            {
                return InputManager.Singleton.IsKeyJustPressed( Keys.Enter, false );
            }
            else if ( (int)controllerType >= 0 && (int)controllerType <= 3 )
            {
                return InputManager.Singleton.IsButtonJustPressed( (int)controllerType, Buttons.A )
                    || InputManager.Singleton.IsButtonJustPressed( (int)controllerType, Buttons.Start );
            }

            return false;
        }

        /// <summary>
        /// Backs this instance.
        /// </summary>
        /// <returns></returns>
        public bool Back()
        {
            if ( controllerType == ParisInputType.Keyboard )
            {
                return InputManager.Singleton.IsKeyJustPressed( Keys.Escape, false );
            }
            else if ( (int)controllerType >= 0 && (int)controllerType <= 3 )
            {
                return InputManager.Singleton.IsButtonJustPressed( (int)controllerType, Buttons.B )
                    || InputManager.Singleton.IsButtonJustPressed( (int)controllerType, Buttons.Back );
            }

            return false;
        }

        private ParisInputType controllerType;
        private bool available = true;
    }
}

/*
 * Answers menu input for one input source fixed at construction by forwarding to the InputManager
 * singleton. It reports held or newly pressed directions, and confirm or cancel presses whose keys
 * and buttons depend on the source. Sources other than the keyboard count as gamepads only when
 * their integer value is 0 to 3.
 */
using Microsoft.Xna.Framework;
using Paris.System.Input;
using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Controller
{
    public class MenuController
    {
        public MenuController( ParisInputType i_controllerType )
        {
            controllerType = i_controllerType;
        }

        private ParisInputType controllerType;

        public bool Available
        {
            get { return available; }
            set  { available = value; }
        }

        /// <summary>
        /// Defaults to true; this class only stores the flag and does not consult it when reading
        /// input.
        /// </summary>
        bool available = true;

        public Vector2 GetDirection()
        {
            return InputManager.Singleton.GetDirection(controllerType, false);
        }

        public Vector2 GetNewDirection()
        {
            return InputManager.Singleton.GetDirectionJustPressed( controllerType );
        }

        public bool Select()
        {
            if (controllerType == ParisInputType.Keyboard )
            {
                return InputManager.Singleton.IsKeyJustPressed( Keys.Enter, false );
            }
            else if ( (int) controllerType >= 0 && (int) controllerType <= 3 )
            {
                return InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.A) ||
                       InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.Start);
            }

            return false;
        }

        public bool Back()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                return InputManager.Singleton.IsKeyJustPressed(Keys.Escape, false);
            }
            else if ((int)controllerType >= 0 && (int)controllerType <= 3)
            {
                return InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.B) ||
                       InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.Back);
            }

            return false;
        }
    }
}

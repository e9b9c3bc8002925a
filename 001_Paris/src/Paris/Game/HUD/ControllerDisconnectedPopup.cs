/*
 * Shows a menu-based popup that Init loads from content, so Init must run before Render or Uninit.
 * Tick hides the popup when anyone presses A. Render draws regardless of IsVisible, so callers
 * must check that flag themselves.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.System.Input;

namespace Paris.Game.HUD
{
    class ControllerDisconnectedPopup
    {
        const string MENU = "Menu\\Project\\ControllerDisconnectedPopup";

        GameMenu menu;

        public bool IsVisible { get; set; }

        public void Init()
        {
            IsVisible = false;

            menu = ContextManager.Singleton.LoadContent<GameMenu>(MENU);
            menu.Init();
        }

        public void Uninit()
        {
            menu.Uninit();
        }

        public void Tick()
        {
            if(IsVisible)
            {
                var pressed = InputManager.Singleton.SomeonePressedA(false, false);
                if(pressed != ParisInputType.None)
                {
                    IsVisible = false;
                }
            }
        }

        public void Render()
        {
            // The full-screen black box has an alpha of 200 out of 255, which dims the game behind
            // the menu.
            Renderer.Singleton.DrawBox(new Rectangle(0, 0, (int)Constants.GAME_SCREENSIZE.X, (int)Constants.GAME_SCREENSIZE.Y), new Color(Color.Black, 200));
            menu.Render();
        }
    }
}
